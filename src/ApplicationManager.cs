/*
 * Keeps app-wide timing state: at startup it turns off vsync, caps the frame rate at 30, stops
 * running in the background and stores the first-launch time in PlayerPrefs. Focus changes drive
 * GameDeactivated and GameActivated, which share _deactivateTime so OnActivated can report how
 * many seconds the app was away.
 */
using System;
using UnityEngine;

public class ApplicationManager : Singleton<ApplicationManager>
{
	public ActivateDelegate OnActivated;
	public DeactivateDelegate OnDeactivated;

	private int _deactivateTime = 0;

	public delegate void ActivateDelegate ( int inactiveDuration );
	public delegate void DeactivateDelegate ();

	public override void SingletonAwake ()
	{
		#region disable synchronization with refreshrate
		// This disables the nasty 30Hz 60Hz sync when playing on some devices.
		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = 30;
		#endregion

		Application.runInBackground = false;

		// A missing key reads as 0, so the install time is written only on the first launch and
		// kept afterwards.
		if ( InstallTime == 0 ) {
			InstallTime = GetTime();
		}
	}

	private int InstallTime 
	{
		get { 
			if ( PlayerPrefs.HasKey( "InstallTime" ) ) {
				return PlayerPrefs.GetInt( "InstallTime" );
			} 
			return 0;
		}
		set {
			PlayerPrefs.SetInt( "InstallTime" , value );
		}
	}

	private int GetTime () {
		DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		// Whole seconds since 1970 UTC; the int cast truncates the fraction.
		int timestamp = (int) (System.DateTime.UtcNow - epochStart).TotalSeconds;
		return timestamp;
	}

	public float GetTimeElapsedAfterInstall () {
		int currentTimeInSeconds = GetTime();

		int seconds = currentTimeInSeconds - InstallTime;
		return seconds;
	}

	private void OnApplicationFocus ( bool focus )
	{
		if ( !focus ) {
			
			GameDeactivated();
			
		} else {
			
			GameActivated();

		}
	}

	private void GameActivated ()
	{
		// Calculate the inactive duration
		if ( _deactivateTime == 0 ) { return; }

		// Losing focus at 1000 and regaining it at 1090 gives 90; a focus gain before any loss has
		// already returned early above.
		int duration = GetTime() - _deactivateTime;

		if ( OnActivated != null ) {
			OnActivated( duration );
		}
	}
	
	private void GameDeactivated ()
	{
		_deactivateTime = GetTime();

		if ( OnDeactivated != null ) {
			OnDeactivated();
		}
	}

	// Update is called once per frame
	private void Update ()
	{

	}
}
