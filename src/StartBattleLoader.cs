/*
 * Shows the matchmaking panel in one of two phases. The searching phase shows a spinning icon, an
 * abort button and a searching subtitle; the opponent-found phase shows a subtitle with the
 * opponent's name and a random seconds value. The remove-ads button follows
 * GameModel.AllowedToShowAds on each Show and is hidden after a purchase once ads are no longer
 * allowed. The button handlers forward to OnRemoveAdsClicked and OnAbortSearchClicked, and abort
 * hides the panel first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class StartBattleLoader : MonoBehaviour
{
	public delegate void EmptyDelegate();
	public EmptyDelegate OnRemoveAdsClicked;
	public EmptyDelegate OnAbortSearchClicked;

	public enum Fase { searching, opponentFound };

	public Image icon;
	public Text title;
	public Text subOpponentFound;
	public Text subSearchingOpponent;
	public Button abortButton;
	public Button removeAdsButton;

	private void Awake()
	{
		// The subscription lasts until OnDestroy, not only while the panel is visible.
		Singleton<ItemHandler>.Instance.OnItemBought += ItemBought;
	}

	private void OnDestroy()
	{
		Singleton<ItemHandler>.Instance.OnItemBought -= ItemBought;
	}

	private void ItemBought(Item item)
	{
		// This only ever hides the button; only Show turns it back on.
		if(!GameModel.Instance.AllowedToShowAds)
		{
			removeAdsButton.gameObject.SetActive(false);
		}
	}

	private void OpponentFound(BattleInitObj battleInitObj)
	{
		abortButton.gameObject.SetActive(false);
	}

	public void Show(Fase fase)
	{
		if(fase == Fase.searching)
		{
			// 5f * 60f is 300 seconds; the first-five-minutes event is sent in addition to the
			// general one below.
			if(Singleton<ApplicationManager>.Instance.GetTimeElapsedAfterInstall() < (5f * 60f))
			{
				//send analytics within the first 5 minutes
				ApiManager.AnalyticsAPI.Track("FIRST5MIN_SearchingOpponent");
			}
			ApiManager.AnalyticsAPI.Track("SearchingOpponent");
			title.text = LanguageManager.Instance.GetText("SEARCHING_OPPONENT");
		}
		else if(fase == Fase.opponentFound)
		{
			title.text = LanguageManager.Instance.GetText("OPPONENT_FOUND");
		}

		if(fase == Fase.searching)
		{
			icon.gameObject.SetActive(true);
		}
		else if(fase == Fase.opponentFound)
		{
			icon.gameObject.SetActive(false);
		}

		if(fase == Fase.searching)
		{
			abortButton.gameObject.SetActive(true);
		}
		else if(fase == Fase.opponentFound)
		{
			abortButton.gameObject.SetActive(false);
		}

		if(!GameModel.Instance.AllowedToShowAds)
		{
			removeAdsButton.gameObject.SetActive(false);
		}
		else
		{
			removeAdsButton.gameObject.SetActive(true);
		}
		
		if(fase == Fase.searching)
		{
			subSearchingOpponent.gameObject.SetActive(true);
			subOpponentFound.gameObject.SetActive(false);
		}
		else if(fase == Fase.opponentFound)
		{
			subSearchingOpponent.gameObject.SetActive(false);
			subOpponentFound.gameObject.SetActive(true);

			string opponentName = Singleton<BattleHandler>.Instance.OpponentName;
			// Random.Range with int arguments excludes the upper bound, so seconds is between 30
			// and 40 inclusive.
			int seconds = UnityEngine.Random.Range(30, 41);
			// The opponent name is wrapped in single quotes before it replaces [name].
			subOpponentFound.text =	LanguageManager.Instance.GetText("OPPONENT_FOUND_SUB").Replace("[name]", "'" + opponentName + "'").Replace("[seconds]", seconds.ToString());
		}

		//turn it on
		gameObject.SetActive(true);
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	
	void FixedUpdate()
	{
		// Spins only while both the panel and the icon are active, and Show turns the icon on only
		// in the searching phase.
		if(!this.gameObject.activeInHierarchy || !icon.gameObject.activeInHierarchy)
		{
			return;
		}

		Vector3 rotation = icon.transform.eulerAngles;
		//move it to the right
		rotation.z += -200 * Time.deltaTime;
		icon.transform.eulerAngles = rotation;

	}
	
	public void RemoveAdsClicked()
	{
		if(OnRemoveAdsClicked != null)
		{
			OnRemoveAdsClicked();
		}
	}
	
	public void AbortSearchClicked()
	{
		// Hides before notifying, so a listener that calls Show again leaves the panel visible.
		Hide ();
		if(OnAbortSearchClicked != null)
		{
			OnAbortSearchClicked();
		}
	}
}
