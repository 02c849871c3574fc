using UnityEngine;
using UnityEngine.UI;

public class ResetProgressMenu : MenuBase
{
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}
	
	public void Show()
	{
		Open ();
	}
	
	public void OnExitPressed()
	{
		Close ();
	}
	
	public void OnResetPressed()
	{
		// Closes before wiping the saved data.
		Close ();

		//Reset the save and load
		SaveAndLoad.Instance.ResetAll();
	}
}
