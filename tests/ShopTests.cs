using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameTest
{
	[Fact]
	public void CatalogueAtStartListsItemsPerTypeWithoutTheInvisibleBackgrounds()
	{
		Assert.Equal(new[] { 6, 1, 5, 9, 2, 11 }, Shop.CategoryItems.Select(c => c.itemId));
		Assert.Equal(new[] { 1, 2, 3, 4 }, Shop.AvatarItems.Select(i => i.itemId));
		Assert.Equal(new[] { 20, 21 }, Shop.SlotItems.Select(i => i.itemId));
		Assert.Equal(new[] { 229, 230, 231, 232 }, Shop.UnitItems.Select(i => i.itemId));
		Assert.Equal(new[] { 80, 81 }, Shop.BackgroundItems.Select(i => i.itemId));
		Assert.Equal(new[] { 90 }, Shop.RemoveAdsItems.Select(i => i.itemId));
		Assert.Equal(50, Shop.GetBattleCoinsReward("like"));
	}

	private static void Buy(int itemId)
	{
		Shop.BuyItem(Shop.GetItem(itemId));
		EngineHost.Run(0.3f);
	}

	private static void AssertNear(DateTime expected, DateTime actual)
	{
		Assert.InRange(actual, expected.AddMinutes(-1), expected.AddMinutes(1));
	}

	/// <summary>
	/// After anna buys 81, fetches her assets and logs in again, the owned background comes first
	/// at cost 0. Avatar 3 is owned, only avatar 4 costs 300, unit 230 is owned and remove-ads runs
	/// for 10 more days.
	/// </summary>
	[Fact]
	public void LoginMarksOwnedItemsAndCoinsAndSortsOwnedStylesFreeAndFirst()
	{
		Login("anna");
		Buy(81);
		MultiplayerManager.Service.GetAssets();
		EngineHost.Run(0.3f);
		Login("anna");

		Assert.Equal(1100, Shop.BattleCoins);
		Assert.Equal(new[] { 81, 80 }, Shop.BackgroundItems.Select(i => i.itemId));
		Assert.Equal(new[] { 0, 100 }, Shop.BackgroundItems.Select(i => i.cost));
		Assert.Equal(new[] { false, false, true, false }, Shop.AvatarItems.Select(i => i.owned));
		Assert.Equal(new[] { 0, 0, 0, 300 }, Shop.AvatarItems.Select(i => i.cost));
		Assert.True(Shop.UserHasItem(230));
		Assert.False(Shop.UserHasItem(231));
		AssertNear(DateTime.UtcNow.AddDays(10), Shop.RemoveAdsItems[0].expireDate);
		Assert.Equal(new[] { 500, 1200, 3000 }, Shop.BattleCoinsItems.Select(i => i.amount));
	}

	[Fact]
	public void BuyingWithCoinsChargesOwnsTheItemAndRemovesAdsOrReportsTooFewCoins()
	{
		Login("bram");
		List<int> coins = new List<int>();
		List<int> bought = new List<int>();
		Item tooDear = null;
		Shop.OnBattleCoinsUpdated += c => coins.Add(c);
		Shop.OnItemBought += i => bought.Add(i == null ? 0 : i.itemId);
		Shop.OnNotEnoughCoins += i => tooDear = i;
		Assert.True(GameModel.Instance.AllowedToShowAds);

		// Item 90 costs 300 coins and slot 20 costs 200. Unit 231 is too dear, so it raises
		// OnNotEnoughCoins and charges nothing. The service reply with ids 101 and 4 raises
		// OnItemBought twice; the test records 0 for the first and marks item 4 owned. Slot 20 is
		// charged but not marked owned, and buying item 90 turns ads off for 30 days.
		Buy(90);
		Buy(20);
		Buy(231);
		MultiplayerManager.Service.OnItemBought(new JSONObject("{\"UserItemList\":[{\"UserItemId\":101},{\"UserItemId\":4}]}"));

		Assert.Equal(new[] { 300, 200 }, coins);
		Assert.Equal(new[] { 90, 20, 0, 4 }, bought);
		Assert.True(Shop.GetItem(4).owned);
		Assert.Equal(231, tooDear.itemId);
		Assert.True(Shop.GetItem(90).owned);
		Assert.False(Shop.GetItem(20).owned);
		AssertNear(DateTime.UtcNow.AddDays(30), Shop.GetItem(90).expireDate);
		Assert.False(GameModel.Instance.AllowedToShowAds);
	}

	[Theory]
	[InlineData(PlatformTypes.IOS, "coins.large.ios", "coins.large.android")]
	[InlineData(PlatformTypes.GOOGLE_PLAY, "coins.large.android", "coins.large.ios")]
	public void CoinPacksComeOnceFromThePlatformsBrokerAndInitialiseTheStore(PlatformTypes platform, string own, string other)
	{
		GameModel.Instance.PlatformType = platform;
		Login("bram");
		Login("bram");
		ApiManager.PurchaseAPI.Paid = true;
		ApiManager.PurchaseAPI.Buy(own);
		ApiManager.PurchaseAPI.Buy(other);

		Assert.Equal(new[] { "coins.small", "coins.medium", own }, Shop.BattleCoinsItems.Select(i => i.productId));
		Assert.Equal(platform == PlatformTypes.IOS, Log.ToString().Contains("GetITunesPurchaseOptionsCompleted"));
		Assert.Contains("productId = " + own + ", paid = True", Log.ToString());
		Assert.Contains("productId = " + other + ", paid = False", Log.ToString());
	}

	[Theory]
	[InlineData(PlatformTypes.GOOGLE_PLAY)]
	[InlineData(PlatformTypes.IOS)]
	public void StorePaymentFailsUnpaidAndOtherwiseAddsTheCoinsOncePerOrder(PlatformTypes platform)
	{
		GameModel.Instance.PlatformType = platform;
		Login("carla");
		ApiManager.PurchaseAPI.Buy("coins.medium");
		Assert.Contains("Purchase Failed; productId = coins.medium", Log.ToString());

		ApiManager.PurchaseAPI.Paid = true;
		Server.Paid = true;
		ApiManager.PurchaseAPI.Buy("coins.medium");
		EngineHost.Run(0.3f);
		ApiManager.PurchaseAPI.Buy("coins.medium");
		EngineHost.Run(0.3f);

		Assert.Equal(2440, Shop.BattleCoins);
	}

	[Fact]
	public void CoinRewardAddsTheCoinsAndShowsTheAmountAfterASecond()
	{
		Login("anna");
		string shown = null;
		Shop.OnShowRewardMenu += (image, title, text, amount) => shown = string.Join(" ", image, title, text, amount.key, amount.value);
		Assert.Equal(25, Shop.GetBattleCoinsReward("watchVideo"));
		Assert.Equal(3, Shop.GetBattleCoinsRewardAmountLeft("watchVideo"));

		Shop.GiveBattleCoinsReward("watchVideo");
		EngineHost.Run(0.8f);
		Assert.Null(shown);
		Assert.Equal(1200, Shop.BattleCoins);
		EngineHost.Run(0.5f);

		Assert.Equal("MediumBattleCoins BATTLECOINS_REWARD_TITLE BATTLECOINS_REWARD_TEXT [amount] 25", shown);
		Assert.Equal(1225, Shop.BattleCoins);
		Assert.Equal(2, Shop.GetBattleCoinsRewardAmountLeft("watchVideo"));
	}

	[Theory]
	[InlineData(20, "Items/5/0", "You have bought 1 new setup slots!")]
	[InlineData(21, "Items/5/1", "You have bought 3 new setup slots!")]
	[InlineData(4, "Items/1/4", "You have bought this avatar!")]
	[InlineData(231, "Items/9/small_231", "You have bought this unit style!")]
	[InlineData(80, "Items/2/small_80", "You have bought this battlefield!")]
	[InlineData(102, "Items/6/1", "You have bought 1200 battle coins!")]
	[InlineData(90, "Items/11/0", "No more ads for 30 days!")]
	public void PurchaseConfirmationShowsTheItemsIconAndText(int itemId, string icon, string text)
	{
		Login("bram");
		PurchaseSuccesMenu menu = Add<PurchaseSuccesMenu>("PurchaseSuccesMenu");
		menu.menu = Child("menu", menu.gameObject);
		menu.content = Child("content", menu.gameObject);
		menu._icon = Add<Image>("icon", menu.content);
		menu.itemDescriptionText = Label("text", menu.content).gameObject.AddComponent<MultiLanguageComponent>();

		// When GetItem gives null for an id, the id is looked up among the coin packs instead, as
		// for pack 102.
		menu.Show(Shop.GetItem(itemId) ?? Shop.BattleCoinsItems.Find(i => i.itemId == itemId));

		Assert.Equal(icon, menu._icon.sprite.name);
		Assert.Equal(text, menu.itemDescriptionText.GetComponent<Text>().text);
	}
}
