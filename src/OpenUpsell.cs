/*
 * Plays an ad video as soon as this component wakes and counts each showing in PlayerPrefs. For
 * the first 5 showings an intro text is shown and the ad waits 2.5 seconds. Through AdManager
 * events, it hides the black overlay and saves the mute settings when the ad starts, tells
 * AdManager to continue and restores the mute settings when the ad ends, and on continue leaves
 * the multiplayer room and loads the given level.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class OpenUpsell : MonoBehaviour
{


	private InterfaceManager _interfaceManager;

	public Image BlackOverlay;
	public Text adsIntroText;

	private bool _previousMuteAudio;
	private bool _previousMuteMusic;

	private void Awake()
	{
		_interfaceManager = FindObjectOfType<InterfaceManager>();

		HandleListeners(true);
		// The increment reads and writes PlayerPrefs through the property; a fresh install has no
		// key and reads 0, so the first showing stores 1 and gets the intro.
		AdsCount++; 
		float delay = 0f;
		adsIntroText.gameObject.SetActive(false);
		if (AdsCount <= 5)
		{
			adsIntroText.gameObject.SetActive(true);
			delay = 2.5f;
		}
		StartCoroutine(ShowDelayedAds(delay));
	}

	private void Start()
	{


	}

	/// <summary>
	/// Stored under the AdsCount key; a missing key counts as 0.
	/// </summary>
	private int AdsCount
	{
		get{
			int adsCount = 0;
			if(PlayerPrefs.HasKey("AdsCount"))
			{
				adsCount = PlayerPrefs.GetInt("AdsCount");
			}
			return adsCount;
		}
		set{
			PlayerPrefs.SetInt("AdsCount", value);
		}
	}
		
	private IEnumerator ShowDelayedAds(float delay)
	{
		yield return new WaitForSeconds (delay);
		AdManager.Instance.ShowAdVideo();
	}
			
	protected virtual void HandleListeners(bool add)
	{
		if(add)
		{
			AdManager.Instance.OnContinueAfterAd += ContinueStartingBattle;
			AdManager.Instance.OnAdFinished += OnAdFinished;
			AdManager.Instance.OnShowAd += OnShowAd;
		}
		else
		{
			AdManager.Instance.OnContinueAfterAd -= ContinueStartingBattle;
			AdManager.Instance.OnAdFinished -= OnAdFinished;
			AdManager.Instance.OnShowAd -= OnShowAd;
		}
	}

	private void OnShowAd()
	{
		BlackOverlay.gameObject.SetActive(false);

		// Saved here and written back in OnAdFinished, so mute changes made during the ad are
		// undone.
		_previousMuteMusic = SoundEngine.Instance.MuteMusic;
		_previousMuteAudio = SoundEngine.Instance.MuteAudio;
	}
	
	private void ContinueStartingBattle(string _levelName)
	{
		MultiplayerManager.Battle.ChallangeType = ChallangeTypes.NONE;
		Singleton<MultiplayerManager>.Instance.LeaveRoom();
		LoadLevel(_levelName);
	}

	protected virtual void LoadLevel(string levelName)
	{
		GameModel.Instance.LevelToLoad = levelName;
		
		_interfaceManager.ShowLoader(string.Empty, true, null, string.Empty, true);

		Application.LoadLevelAsync(levelName);
	}

	private void OnAdFinished(bool success)
	{
		AdManager.Instance.OnContinue ();

		SoundEngine.Instance.MuteMusic = _previousMuteMusic;
		SoundEngine.Instance.MuteAudio = _previousMuteAudio;
	}

	public void OnStuckInLevel()
	{
		AdManager.Instance.OnContinue();
	}

	// Update is called once per frame
	void Update () 
	{

	}
	
	private void OnDestroy()
	{
		HandleListeners(false);

	}
}
