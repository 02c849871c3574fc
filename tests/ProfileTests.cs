using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ProfileTests : GameTest
{
	private static Profiles Profiles
	{
		get { return MultiplayerManager.Profiles; }
	}

	private static ProfileData Met(string name)
	{
		return Profiles.RecentlyMetList.Find(p => p.displayName == name);
	}

	private static void MakeFriend(string name)
	{
		MultiplayerManager.Smartfox.ReceiveFriendRequest(Met(name));
		MultiplayerManager.Messages.AcceptMessage(MultiplayerManager.Messages.MessageList[0].messageId);
	}

	/// <summary>
	/// One frame after each request the old id (3, 63, 230) is still in place. Only after the
	/// server reply within 0.2 s is the new id stored and its event raised, in call order.
	/// </summary>
	[Fact]
	public void StyleChangesApplyOnlyAfterTheServerConfirmsAndRaiseTheirEvent()
	{
		Login("anna");
		UserProfileData user = Profiles.UserProfileData;
		List<string> events = new List<string>();
		Profiles.OnAvatarUpdated += id => events.Add("avatar " + id);
		Profiles.OnBoardStyleUpdated += id => events.Add("board " + id);
		Profiles.OnUnitStyleUpdated += id => events.Add("unit " + id);

		Profiles.UpdateProfileAvatar(4);
		EngineHost.Step();
		Assert.Equal(3, user.avatarId);
		EngineHost.Run(0.2f);
		Profiles.UpdateProfileBoardStyle(80);
		EngineHost.Step();
		Assert.Equal(63, user.boardStyleId);
		EngineHost.Run(0.2f);
		Profiles.UpdateProfileUnitStyle(231);
		EngineHost.Step();
		Assert.Equal(230, user.unitStyleId);
		EngineHost.Run(0.2f);

		Assert.Equal(new[] { "avatar 4", "board 80", "unit 231" }, events);
		Assert.Equal(new[] { 4, 80, 231 }, new[] { user.avatarId, user.boardStyleId, user.unitStyleId });
	}

	[Fact]
	public void FriendsAreAddedAndRemovedOnceWithOneBuddyListEventPerFrameAndCopiesHandedOut()
	{
		Login("anna");
		List<string> updates = new List<string>();
		Profiles.OnBuddyListUpdate += buddies => updates.Add(string.Join(",", buddies.Select(b => b.displayName)));

		// Both friends are added in one frame, and no event comes until frames run. After that a
		// single event lists both.
		MakeFriend("Eve");
		MakeFriend("Hugo");
		Assert.Empty(updates);
		EngineHost.Step();
		EngineHost.Step();
		// Adding Eve again and removing Kim, who is not a friend, only log an error with code 666.
		Profiles.AddFriend("Eve");
		Profiles.RemoveFriend("Kim");

		Assert.Equal(new[] { "Eve,Hugo" }, updates);
		Assert.Contains("ExceptionHandler; 666 : AddFriend; User is already your friend: Eve", Log.ToString());
		Assert.Contains("ExceptionHandler; 666 : RemoveFriend; User is not your friend: Kim", Log.ToString());
		Assert.True(Profiles.IsFriend(5));
		Assert.False(Profiles.IsFriend(11));
		Assert.Equal("Hugo", Profiles.GetBuddy(8).displayName);
		// Renaming an entry of the returned list leaves the stored buddy unchanged, since Eve is
		// still found by name.
		Profiles.GetBuddyList()[0].displayName = "Changed";
		Assert.True(Profiles.IsFriendByName("Eve"));

		Profiles.RemoveFriend("Eve");
		EngineHost.Step();
		Assert.Equal("Hugo", updates[1]);
		Assert.False(Profiles.IsFriendByName("Eve"));
	}

	[Fact]
	public void BattleEndPutsTheOpponentFirstCopiesTheNewStatsAndPassesTheStateOn()
	{
		// EndBattle puts the opponent at the front even though Kim is already in the list, so Kim
		// appears twice. Rating, wins, losses, ties, ratio and match count are taken from the
		// stats, but the avatar id stays at 3 instead of the sent 1.
		Login("anna");
		Assert.Equal(new[] { "Eve", "Bram", "Hugo", "Kim" }, Profiles.RecentlyMetList.Select(p => p.displayName));
		ProfileData stats = new ProfileData(Profiles.UserProfileData) { rating = 870, wins = 41, losses = 23, ties = 4, winLossRatio = 1.78f, totalMatches = 68, avatarId = 1 };

		MultiplayerManager.Smartfox.EndBattle(Met("Kim"), stats, "flagCaptured", 1);
		Profiles.UpdateUserBattleData();
		Profiles.SetState("InLobby");

		Assert.Equal(new[] { "Kim", "Eve", "Bram", "Hugo", "Kim" }, Profiles.RecentlyMetList.Select(p => p.displayName));
		UserProfileData user = Profiles.UserProfileData;
		Assert.Equal(new object[] { 870, 41, 23, 4, 1.78f, 68, 3 }, new object[] { user.rating, user.wins, user.losses, user.ties, user.winLossRatio, user.totalMatches, user.avatarId });
		Assert.Contains("SmartfoxComponent; SetState; state = InLobby", Log.ToString());
	}

	private static int RateMinMatches()
	{
		return PlayerPrefs.GetInt("RateMinMatchAmount");
	}

	[Fact]
	public void RatePromptIsSetOnFirstLoginAndMovedByHowTheMenuWasClosed()
	{
		Login("carla");
		Assert.Equal(2, RateMinMatches());
		Assert.True(Profiles.AllowedToShowRateMenu());
		Profiles.RateMenuClosed("remind");
		Assert.Equal(8, RateMinMatches());
		Assert.False(Profiles.AllowedToShowRateMenu());
		Login("carla");
		Assert.Equal(8, RateMinMatches());
		Profiles.RateMenuClosed("declined");
		Assert.Equal(-1, RateMinMatches());
		Profiles.RateMenuClosed("remind");
		Profiles.RateMenuClosed("rated");
		Assert.Equal(-1, RateMinMatches());

		// Even with all preferences deleted, anna's login gives -1 and no prompt.
		PlayerPrefs.DeleteAll();
		Login("anna");
		Assert.Equal(-1, RateMinMatches());
		Assert.False(Profiles.AllowedToShowRateMenu());
	}

	[Fact]
	public void FreeCoinsCountersAreSavedInFiveFieldsAndReadBack()
	{
		// Before any save, a counter reads 0. The five counters share one "|"-joined PlayerPrefs
		// string in the order of types. Writing them in reverse order still gives
		// "10|11|12|13|14", so each write changes only its own slot.
		string[] types = { "watchVideoBtnCount", "likeBtnCount", "rateBtnCount", "menuShownCount", "lastTimeShown" };
		Assert.Equal(0, Profiles.GetFreeBattlecoinsData("menuShownCount"));

		for (int i = 4; i >= 0; i--)
		{
			Profiles.SaveFreeBattlecoinsData(types[i], 10 + i);
		}

		Assert.Equal("10|11|12|13|14", PlayerPrefs.GetString("FreeBattlecoinsMenu"));
		Assert.Equal(new[] { 10, 11, 12, 13, 14 }, types.Select(Profiles.GetFreeBattlecoinsData));
	}

	[Fact]
	public void LeagueAndPercentageComeFromTheRankListAndAPageListsTheLeaguesPlayersByRating()
	{
		Login("anna");
		Leagues leagues = Singleton<Leagues>.Instance;
		List<string> page = null;
		leagues.OnPageLoaded += users => page = users.Select(u => u.displayName).ToList();

		// Worked bounds: 399 is in league 1, 400 in 2, 999 in 3, 1000 and 2999 in 4, and 3000 in
		// league 1. LoadPage(3, 1, 10) lists that league's players by rating after a server round
		// trip.
		Assert.Equal(new[] { 1, 2, 3, 4, 4, 1 }, new[] { 399, 400, 999, 1000, 2999, 3000 }.Select(leagues.GetLeagueId));
		Assert.Equal(new[] { 0f, 50f, 50f, 0f }, new[] { 50, 250, 550, 1500 }.Select(leagues.GetLeaguePercentage));
		leagues.LoadPage(3, 1, 10);
		EngineHost.Run(0.2f);

		Assert.Equal(new[] { "Iris", "Anna", "Hugo" }, page);
	}
}
