// Stand-in for the ad network's manager: there is no ad network, so every ad ends at once without being shown.
using UnityEngine;

public class AdManager : Singleton<AdManager>
{
	public delegate void EmptyDelegate();
	public EmptyDelegate OnShowAd;

	public delegate void AdFinishedDelegate(bool success);
	public AdFinishedDelegate OnAdFinished;

	public delegate void ContinueDelegate(string levelName);
	public ContinueDelegate OnContinueAfterAd;

	public void ShowAdVideo()
	{
		if (OnShowAd != null)
		{
			OnShowAd();
		}
		if (OnAdFinished != null)
		{
			OnAdFinished(false);
		}
	}

	public void OnContinue()
	{
		if (OnContinueAfterAd != null)
		{
			OnContinueAfterAd(GameModel.Instance.LevelToLoad);
		}
	}
}
