using UnityEngine;

public class SaveAndLoad : Singleton<SaveAndLoad>
{
	/// <summary>
	/// Wipes every saved setting and the event counters.
	/// </summary>
	public void ResetAll()
	{
		PlayerPrefs.DeleteAll();
		if (EventManager.Instance != null)
		{
			EventManager.Instance.SetSavedData(new JSONObject());
		}
	}
}
