/*
 * Exercises the menus, the battle loader, the upsell screen, FillScreen, ApplicationManager and
 * EventManager inside the engine that GameTest starts. Each test builds its objects by hand with
 * Add, Child and Label, and wires their public and serialized fields. It then drives time with
 * EngineHost.Step or EngineHost.Run and checks scales, positions, active flags, texts and
 * PlayerPrefs. Where a check sits matters: checks right after a call see the state before any
 * frame has run, and checks after Run see it once the animations or delays are over.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
	/// <summary>
	/// Gives the menu the two children that Show animates and reveals. The keep-open and
	/// close-others flags are private serialized fields, so they are written through Set, as a
	/// scene would write them.
	/// </summary>
	private static T Menu<T>(string name, GameObject parent, bool closeOthers, bool keepOpen) where T : MenuBase
	{
		T menu = Add<T>(name, parent);
		menu.menu = Child("menu", menu.gameObject);
		menu.content = Child("content", menu.gameObject);
		Set(menu, "_closeOtherMenus", closeOthers);
		Set(menu, "_keepOpen", keepOpen);
		return menu;
	}

	/// <summary>
	/// Three sibling menus share one parent. Only the guide closes other menus, so showing it hides
	/// Other at once but leaves Kept active because its keep-open flag is set. The guide starts at
	/// scale 0 with its content hidden.
	/// </summary>
	[Fact]
	public void OpenScalesTheMenuInShowsTheContentWhenDoneAndClosesTheOtherMenus()
	{
		GameObject menus = new GameObject("Menus");
		ResetProgressMenu other = Menu<ResetProgressMenu>("Other", menus, false, false);
		ResetProgressMenu kept = Menu<ResetProgressMenu>("Kept", menus, false, true);
		GuideMenu guide = Menu<GuideMenu>("Guide", menus, true, false);
		guide.Page1 = Child("Page1", guide.gameObject);
		guide.Page2 = Child("Page2", guide.gameObject);

		guide.Show();

		Assert.False(other.gameObject.activeSelf);
		Assert.True(kept.gameObject.activeSelf);
		Assert.False(guide.content.activeSelf);
		Assert.Equal(0f, guide.menu.transform.localScale.x);

		// After two frames the scale is partway through its tween. The upper bound of 1.5 leaves
		// room for an overshoot, and the content stays hidden until the tween ends.
		EngineHost.Step();
		EngineHost.Step();
		Assert.InRange(guide.menu.transform.localScale.x, 0.01f, 1.5f);
		Assert.False(guide.content.activeSelf);

		// By 0.3 s the tween is over: scale is exactly one and the content is shown.
		EngineHost.Run(0.3f);
		Assert.Equal(Vector3.one, guide.menu.transform.localScale);
		Assert.True(guide.content.activeSelf);

		guide.Close();
		Assert.False(guide.gameObject.activeSelf);
	}

	/// <summary>
	/// One frame runs with the menu at (10, 20, 0) before the keyboard flag changes. While the
	/// keyboard is visible, only y moves, by 400, to 420. Hiding the keyboard brings the menu back
	/// to its first position.
	/// </summary>
	[Fact]
	public void TheKeyboardMovesTheMenuByTweenDistAndBack()
	{
		MenuBase menu = Add<MenuBase>("Menu");
		menu.transform.localPosition = new Vector3(10, 20, 0);
		EngineHost.Step();

		TouchScreenKeyboard.visible = true;
		EngineHost.Run(1.5f);
		Assert.True(menu.transform.localPosition == new Vector3(10, 420, 0));

		TouchScreenKeyboard.visible = false;
		EngineHost.Run(1.5f);
		Assert.True(menu.transform.localPosition == new Vector3(10, 20, 0));
	}

	/// <summary>
	/// The right button is inactive during the first Show. At the second Show the left button is
	/// reset to (0, 0, 1) for its pop-in, but the right button stays at scale one even though it is
	/// now active.
	/// </summary>
	[Fact]
	public void LaterOpensAnimateOnlyTheButtonsThatWereActiveAtTheFirstOpen()
	{
		ResetProgressMenu menu = Menu<ResetProgressMenu>("Reset", null, false, false);
		menu.leftButton = Child("left", menu.gameObject);
		menu.rightButton = Child("right", menu.gameObject);
		menu.rightButton.SetActive(false);
		menu.Show();
		EngineHost.Run(1f);
		menu.Close();

		menu.rightButton.SetActive(true);
		menu.Show();

		Assert.Equal(new Vector3(0, 0, 1), menu.leftButton.transform.localScale);
		Assert.Equal(Vector3.one, menu.rightButton.transform.localScale);
	}

	[Fact]
	public void GuideReopensOnPageOneAndResetProgressClosesAndWipesTheSavedData()
	{
		// One Step runs before Show. After page 2 was shown and the menu closed, the next Show
		// starts again on page 1.
		GuideMenu guide = Menu<GuideMenu>("Guide", null, false, false);
		guide.Page1 = Child("Page1", guide.gameObject);
		guide.Page2 = Child("Page2", guide.gameObject);
		EngineHost.Step();
		guide.Show();
		guide.ShowPage2();
		Assert.False(guide.Page1.activeSelf);
		Assert.True(guide.Page2.activeSelf);
		guide.Close();
		guide.Show();
		Assert.True(guide.Page1.activeSelf);
		Assert.False(guide.Page2.activeSelf);

		ResetProgressMenu reset = Menu<ResetProgressMenu>("Reset", null, false, false);
		// AdsCount is set first, so its absence afterwards shows that the reset deleted the stored
		// preferences.
		PlayerPrefs.SetInt("AdsCount", 3);
		reset.Show();
		reset.OnResetPressed();

		Assert.False(reset.gameObject.activeSelf);
		Assert.False(PlayerPrefs.HasKey("AdsCount"));
	}

	[Fact]
	public void BattleLoaderShowsTheFaseSpinsAbortsAndOffersRemoveAdsOnlyWhileAdsAreAllowed()
	{
		StartBattleLoader loader = Add<StartBattleLoader>("Loader");
		loader.icon = Add<Image>("icon", loader.gameObject);
		loader.title = Label("title", loader.gameObject);
		loader.subOpponentFound = Label("found", loader.gameObject);
		loader.subSearchingOpponent = Label("searching", loader.gameObject);
		loader.abortButton = Add<Button>("abort", loader.gameObject);
		loader.removeAdsButton = Add<Button>("removeAds", loader.gameObject);

		// In the searching phase the searching subtext, the abort button and the remove-ads button
		// are shown. After 0.5 s the icon has turned to -100 on z, checked to two decimals.
		loader.Show(StartBattleLoader.Fase.searching);
		EngineHost.Run(0.5f);
		Assert.Equal("Searching for an opponent", loader.title.text);
		Assert.True(loader.subSearchingOpponent.gameObject.activeSelf);
		Assert.False(loader.subOpponentFound.gameObject.activeSelf);
		Assert.True(loader.abortButton.gameObject.activeSelf);
		Assert.True(loader.removeAdsButton.gameObject.activeSelf);
		Assert.Equal(-100, loader.icon.transform.eulerAngles.z, 2);

		// Login and StartBattle give an opponent named Iris. In the opponentFound phase the text
		// names her with a countdown from 30 to 40 seconds, the search controls are hidden, and
		// the icon angle stays the same over 0.5 s.
		Login("anna");
		MultiplayerManager.Smartfox.StartBattle(new ProfileData(MultiplayerManager.Profiles.UserProfileData) { displayName = "Iris" });
		loader.Show(StartBattleLoader.Fase.opponentFound);
		float stopped = loader.icon.transform.eulerAngles.z;
		EngineHost.Run(0.5f);
		Assert.Equal("Opponent found", loader.title.text);
		Assert.Matches(@"^You will battle 'Iris'\. The battle starts in (3\d|40) seconds\.$", loader.subOpponentFound.text);
		Assert.False(loader.subSearchingOpponent.gameObject.activeSelf);
		Assert.False(loader.abortButton.gameObject.activeSelf);
		Assert.False(loader.removeAdsButton.gameObject.activeSelf);
		Assert.Equal(stopped, loader.icon.transform.eulerAngles.z);

		// The handler records whether the loader was already inactive when the event fired, so
		// this checks that the loader hides before it tells listeners.
		bool hiddenWhenTold = false;
		loader.OnAbortSearchClicked += () => hiddenWhenTold = !loader.gameObject.activeSelf;
		loader.AbortSearchClicked();
		Assert.True(hiddenWhenTold);
	}

	/// <summary>
	/// With 4 ads counted, the intro text shows and no level is loaded at 2.4 s. With 5 the intro
	/// is skipped and the level is already loaded by then. In both cases, by 2.6 s the level is
	/// loaded, the overlay is hidden, the loader is shown, the battle state is cleared and AdsCount
	/// has gone up by one.
	/// </summary>
	[Theory]
	[InlineData(4, true)]
	[InlineData(5, false)]
	public void UpsellPlaysTheAdRestoresMuteThenLeavesTheRoomAndLoadsTheLevel(int adsShown, bool intro)
	{
		Login("anna");
		// Ending a battle and setting challenge type 1 gives the upsell a battle state to clear,
		// to NONE and an empty opponent name.
		MultiplayerManager.Smartfox.EndBattle(MultiplayerManager.Profiles.RecentlyMetList[0], null, "", 1);
		MultiplayerManager.Battle.ChallangeType = (ChallangeTypes)1;
		InterfaceManager ui = Add<InterfaceManager>("Interface");
		ui.loader = Child("loader", ui.gameObject);
		ui.loader.SetActive(false);
		ui.loaderTitle = Label("title", ui.gameObject);
		ui.loaderIcon = Add<Image>("icon", ui.gameObject);
		ui.loaderText = Label("text", ui.gameObject);
		ui.loaderSpinner = Child("spinner", ui.gameObject);
		PlayerPrefs.SetInt("AdsCount", adsShown);
		GameModel.Instance.LevelToLoad = "GRASS_Battle";
		SoundEngine.Instance.MuteMusic = true;
		GameObject go = new GameObject("Upsell");
		// The object stays inactive until its overlay and intro text are set, because a component
		// on an inactive object does not start running until the object is activated.
		go.SetActive(false);
		OpenUpsell upsell = go.AddComponent<OpenUpsell>();
		upsell.BlackOverlay = Add<Image>("black", go);
		upsell.adsIntroText = Label("intro", go);

		go.SetActive(true);
		// The ad mutes both music and audio. The final checks find music muted and audio not,
		// which were the values before the ad.
		AdManager.Instance.OnShowAd += () => SoundEngine.Instance.MuteMusic = SoundEngine.Instance.MuteAudio = true;
		EngineHost.Run(2.4f);
		Assert.Equal(intro, upsell.adsIntroText.gameObject.activeSelf);
		Assert.Equal(intro ? "" : "GRASS_Battle", Application.loadedLevelName);
		EngineHost.Run(0.2f);

		Assert.Equal("GRASS_Battle", Application.loadedLevelName);
		Assert.False(upsell.BlackOverlay.gameObject.activeSelf);
		Assert.True(SoundEngine.Instance.MuteMusic);
		Assert.False(SoundEngine.Instance.MuteAudio);
		Assert.True(ui.loader.activeSelf);
		Assert.Equal(ChallangeTypes.NONE, MultiplayerManager.Battle.ChallangeType);
		Assert.Equal("", MultiplayerManager.Battle.OpponentName);
		Assert.Equal(adsShown + 1, PlayerPrefs.GetInt("AdsCount"));
	}

	[Fact]
	public void FillScreenCoversTheCameraViewAndAgainAfterAResize()
	{
		// After one frame at the default 1280x720 screen, width = 2*5*1280/720 + 10 ≈ 27.78 and
		// height = 2*5 + 10 = 20. At 1000x500 the ratio is 2, so width = 2*5*2 + 10 = 30 and
		// height stays 20.
		RectTransform fill = Add<FillScreen>("Fill").GetComponent<RectTransform>();
		EngineHost.Step();
		Assert.Equal(2 * 5 * 1280 / 720f + 10, fill.sizeDelta.x, 3);
		Assert.Equal(20, fill.sizeDelta.y, 3);

		Screen.width = 1000;
		Screen.height = 500;
		EngineHost.Step();

		Assert.Equal(30, fill.sizeDelta.x, 3);
		Assert.Equal(20, fill.sizeDelta.y, 3);
	}

	[Fact]
	public void ApplicationManagerSetsTheFrameRateKeepsTheInstallTimeAndReportsTheInactiveSeconds()
	{
		// Startup has already written InstallTime within the last two seconds. Moving it 1000 s
		// back makes the elapsed time 1000 to 1002, and adding the manager must not overwrite it.
		int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		Assert.InRange(PlayerPrefs.GetInt("InstallTime"), now - 2, now);
		PlayerPrefs.SetInt("InstallTime", now - 1000);
		// Frame rate, background running and vsync are first set to other values, so the checks
		// below show that adding the component applies 30 fps, vsync off and no background
		// running.
		Application.targetFrameRate = 60;
		Application.runInBackground = true;
		QualitySettings.vSyncCount = 1;

		ApplicationManager app = Add<ApplicationManager>("ApplicationManager");
		Assert.Equal(30, Application.targetFrameRate);
		Assert.Equal(0, QualitySettings.vSyncCount);
		Assert.False(Application.runInBackground);
		Assert.Equal(now - 1000, PlayerPrefs.GetInt("InstallTime"));
		Assert.InRange(app.GetTimeElapsedAfterInstall(), 1000, 1002);

		// Gaining focus without losing it first reports nothing. A loss, a 1.1 s wait and a regain
		// report exactly once, with 1 or 2 seconds.
		List<int> reported = new List<int>();
		app.OnActivated += seconds => reported.Add(seconds);
		EngineHost.Focus(true);
		Assert.Empty(reported);
		EngineHost.Focus(false);
		Thread.Sleep(1100);
		EngineHost.Focus(true);
		Assert.InRange(Assert.Single(reported), 1, 2);
	}

	[Fact]
	public void EventManagerCountsTellsListenersSavesLoadsAndIsEmptiedByResetAll()
	{
		// Events sent before Activate(true) are not counted. After that each event adds to its
		// total and tells listeners the new total. With false as the third argument, wins is set
		// to 10 rather than raised to 17. With false as the fourth argument, games is counted but
		// listeners are not told.
		EventManager events = Add<EventManager>("EventManager");
		List<string> told = new List<string>();
		events.OnEventAdded += (name, total) => told.Add(name + "=" + total);
		events.SetEventOccurred((EventTypes)0, 1);
		Assert.Equal(0, events.GetTotalEventAmount((EventTypes)0));

		events.Activate(true);
		events.SetEventOccurred((EventTypes)0, 2);
		events.SetEventOccurred("wins", 3);
		events.SetEventOccurred("wins", 4);
		events.SetEventOccurred("wins", 10, false);
		events.SetEventOccurred("games", 5, true, false);
		Assert.Equal(2, events.GetTotalEventAmount((EventTypes)0));
		Assert.Equal(10, events.GetTotalEventAmount("wins"));
		Assert.Equal(5, events.GetTotalEventAmount("games"));
		Assert.Equal(new[] { "0=2", "wins=3", "wins=7", "wins=10" }, told);

		// Data is saved, then ResetAll empties the manager to "{}". Loading the saved JSON back
		// gives the same totals and an identical serialization.
		string saved = events.GetDataToSave().ToString();
		SaveAndLoad.Instance.ResetAll();
		Assert.Equal(0, events.GetTotalEventAmount("wins"));
		Assert.Equal("{}", events.GetDataToSave().ToString());

		events.SetSavedData(new JSONObject(saved));
		Assert.Equal(10, events.GetTotalEventAmount("wins"));
		Assert.Equal(saved, events.GetDataToSave().ToString());
	}
}
