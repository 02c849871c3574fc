using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MessageTests : GameTest
{
	private static SmartfoxComponent Smartfox
	{
		get { return MultiplayerManager.Smartfox; }
	}

	private static ProfileData Met(string name)
	{
		return MultiplayerManager.Profiles.RecentlyMetList.Find(p => p.displayName == name);
	}

	private static T Popup<T>(string name) where T : Notification
	{
		T popup = Add<T>(name);
		// The width of 300 is also how far the popup slides in: x goes from 0 to 300.
		popup.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 100);
		Set(popup, "_title", Label("title", popup.gameObject));
		Set(popup, "_avatar", Add<Image>("avatar", popup.gameObject).gameObject.AddComponent<AvatarScript>());
		return popup;
	}

	private static FriendRequestNotification FriendRequestPopup(out starLeagues stars)
	{
		FriendRequestNotification popup = Popup<FriendRequestNotification>("FriendRequest");
		stars = Add<starLeagues>("stars", popup.gameObject);
		// Five star children. The league is read from how many of them are active.
		for (int i = 0; i < 5; i++)
		{
			Child("star", stars.gameObject);
		}
		Set(popup, "_stars", stars);
		return popup;
	}

	private static float X(Component popup)
	{
		return popup.GetComponent<RectTransform>().anchoredPosition.x;
	}

	[Fact]
	public void FriendRequestSlidesInWithTheSendersLeagueAndClosesItselfAfterThreeSeconds()
	{
		Login("anna");
		starLeagues stars;
		FriendRequestNotification popup = FriendRequestPopup(out stars);
		bool closed = false;
		popup.OnClosed += () => closed = true;
		Smartfox.ReceiveFriendRequest(Met("Eve"));

		popup.Show(MultiplayerManager.Messages.MessageList[0]);
		EngineHost.Run(0.6f);

		Assert.Equal(300, X(popup));
		Assert.Equal("Eve", popup.GetComponentInChildren<Text>().text);
		Assert.Equal("Items/1/2", popup.GetComponentInChildren<Image>().sprite.name);
		// The sender's league turns on exactly one of the five stars.
		Assert.Equal(1, Enumerable.Range(0, 5).Count(i => stars.transform.GetChild(i).gameObject.activeSelf));
		// The popup is still open 3.1 s after Show, and closed and back at x 0 by 4.1 s.
		EngineHost.Run(2.5f);
		Assert.False(closed);
		EngineHost.Run(1f);
		Assert.True(closed);
		Assert.Equal(0, X(popup));
	}

	[Fact]
	public void AcceptingAFriendRequestMakesTheSenderAFriendAndRemovesTheMessage()
	{
		Login("anna");
		starLeagues stars;
		FriendRequestNotification popup = FriendRequestPopup(out stars);
		Smartfox.ReceiveFriendRequest(Met("Hugo"));
		popup.Show(MultiplayerManager.Messages.MessageList[0]);
		EngineHost.Run(0.6f);

		popup.AcceptPressed();
		// Accepting slides the popup out and removes the message from the list.
		EngineHost.Run(0.5f);

		Assert.Empty(MultiplayerManager.Messages.MessageList);
		Assert.True(MultiplayerManager.Profiles.IsFriendByName("Hugo"));
		Assert.Equal(0, X(popup));
	}

	private static NotificationMenu Dialog()
	{
		NotificationMenu dialog = Add<NotificationMenu>("Dialog");
		dialog.menu = Child("menu", dialog.gameObject);
		dialog.leftButton = Child("red", dialog.gameObject);
		dialog.rightButton = Child("blue", dialog.gameObject);
		dialog.popupTitle = Label("title", dialog.gameObject);
		dialog.popupText = Label("text", dialog.gameObject);
		dialog.buttonRedText = Label("redText", dialog.leftButton);
		dialog.buttonBlueText = Label("blueText", dialog.rightButton);
		return dialog;
	}

	[Fact]
	public void SetContentOpensTheDialogWithItsTextsAndOneCentredRedButton()
	{
		NotificationMenu dialog = Dialog();
		// SetContent centres the single button on x and keeps its y of 10.
		dialog.leftButton.transform.localPosition = new Vector3(-224, 10, 0);

		dialog.SetContent("OPPONENT_FOUND", "SEARCHING_OPPONENT");
		EngineHost.Run(0.5f);

		Assert.Equal("Opponent found", dialog.popupTitle.text);
		Assert.Equal("Searching for an opponent", dialog.popupText.text);
		Assert.True(dialog.leftButton.activeSelf);
		Assert.False(dialog.rightButton.activeSelf);
		Assert.Equal(new Vector3(0, 10, 0), dialog.leftButton.transform.localPosition);
		Assert.Equal(Vector3.one, dialog.menu.transform.localScale);
	}

	[Fact]
	public void TwoButtonDialogRunsTheActionsHonoursKeepOpenAndClosesWhenTheConnectionIsLostAfterAPause()
	{
		NotificationMenu dialog = Dialog();
		int red = 0;
		int blue = 0;
		DefaultMenuSettings settings = new DefaultMenuSettings();
		settings.useButtonBlue = true;
		settings.buttonBlueText = "Yes";
		settings.buttonBlueAction = () => blue++;
		settings.buttonRedAction = () => red++;
		settings.keepOpen = true;

		dialog.ShowWithSettings(settings);
		dialog.BlueButtonClicked();

		// With two buttons, each sits 224 from the centre at y 0.
		Assert.Equal(new Vector3(-224, 0, 0), dialog.leftButton.transform.localPosition);
		Assert.Equal(new Vector3(224, 0, 0), dialog.rightButton.transform.localPosition);
		Assert.Equal("Yes", dialog.buttonBlueText.text);
		Assert.Equal(1, blue);
		Assert.True(dialog.gameObject.activeSelf);

		// Without keep-open, a button press closes the dialog after running its action.
		settings.keepOpen = false;
		dialog.ShowWithSettings(settings);
		dialog.RedButtonClicked();
		Assert.Equal(1, red);
		Assert.False(dialog.gameObject.activeSelf);

		dialog.ShowWithSettings(settings);
		// A service call followed by losing and regaining focus closes a dialog that is open.
		MultiplayerManager.Service.GetAssets();
		EngineHost.Focus(false);
		EngineHost.Focus(true);
		Assert.False(dialog.gameObject.activeSelf);
	}

	[Fact]
	public void UnreadBadgeIsHiddenAtZeroCountsUpToNinePlusAndPulsesEarlyInASession()
	{
		Login("anna");
		MessageButtonIndicator badge = Add<MessageButtonIndicator>("MessagesButton");
		Image dot = Add<Image>("dot", badge.gameObject);
		Text count = Label("count", badge.gameObject);
		Set(badge, "_redDot", dot);
		Set(badge, "_messageCount", count);
		EngineHost.Step();
		// With no unread messages, both the dot and the count stay hidden.
		Assert.False(dot.gameObject.activeSelf);
		Assert.False(count.gameObject.activeSelf);

		Smartfox.ReceiveFriendRequest(Met("Eve"));
		Assert.True(dot.gameObject.activeSelf);
		Assert.Equal("1", count.text);
		// Early in the session the badge pulses, which adds 12 iTween components.
		Assert.Equal(12, badge.GetComponents<iTween>().Length);

		for (int i = 0; i < 9; i++)
		{
			Smartfox.ReceiveFriendRequest(Met("Bram"));
		}
		// Ten unread messages show as "9+".
		Assert.Equal("9+", count.text);

		EngineHost.Run(6f);
		MessageButtonIndicator late = Add<MessageButtonIndicator>("LateButton");
		Set(late, "_redDot", Add<Image>("dot", late.gameObject));
		Set(late, "_messageCount", Label("count", late.gameObject));
		EngineHost.Step();
		// A badge started after 6 s of the session gets no pulse.
		Assert.Empty(late.GetComponents<iTween>());
	}

	[Fact]
	public void PopUpsShowOneAtATimeWithoutDoublesPerNameAndNoneInTheFirstSeconds()
	{
		Login("anna");
		MessageNotifications notifications = Add<MessageNotifications>("Notifications");
		Notification online = Popup<Notification>("Online");
		starLeagues stars;
		FriendRequestNotification request = FriendRequestPopup(out stars);
		Set(notifications, "_friendOnlineNotification", online);
		Set(notifications, "_friendRequestNotification", request);
		EngineHost.Step();
		Smartfox.ReceiveFriendRequest(Met("Bram"));
		MultiplayerManager.Messages.AcceptMessage(MultiplayerManager.Messages.MessageList[0].messageId);
		EngineHost.Run(0.6f);
		// A request that arrives in the first seconds is not shown, so the popup stays at x 0.
		Assert.Equal(0, X(request));

		EngineHost.Run(5f);
		// A plain "message" makes no popup. The doubled online notice for Bram is shown only once.
		MultiplayerManager.Messages.AddMessage(new MessageObj { type = "message", sender = Met("Eve") });
		Smartfox.ReceiveFriendRequest(Met("Hugo"));
		Smartfox.SetBuddyOnline("Bram", true);
		Smartfox.SetBuddyOnline("Bram", true);
		EngineHost.Run(0.6f);
		// The popups come one at a time: the request first, then the online notice about 4 s
		// later, gone again after another 4 s.
		Assert.Equal(300, X(request));
		Assert.Equal("Hugo", request.GetComponentInChildren<Text>().text);
		Assert.Equal(0, X(online));

		EngineHost.Run(4f);
		Assert.Equal(300, X(online));
		Assert.Equal("Bram", online.GetComponentInChildren<Text>().text);
		EngineHost.Run(4f);
		Assert.Equal(0, X(online));
	}
}
