/*
 * Keeps the shop's item catalogue and the player's battle coin balance, both filled from server
 * events. Loading assets rebuilds a list per item type, plus one category entry per type present.
 * Login then marks owned items, stores reward counts, adds coin packs and sorts each list. Owned
 * flags only stick to items InitAssets has already loaded, because login looks items up by id and
 * a later asset load rebuilds every list. Coin spending goes through BuyItem and comes back in
 * ItemBought; store payments come back in VerifyPayment and are forwarded to the server. Every
 * balance change passes through SetBattleCoins, which raises OnBattleCoinsUpdated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ItemHandler : Singleton<ItemHandler>
{
	/// <summary>
	/// Raised by BuyItem when the item costs more than the current balance; no server request is
	/// made in that case.
	/// </summary>
	public delegate void NotEnoughCoinsDelegate(Item item);
	public NotEnoughCoinsDelegate OnNotEnoughCoins;

	public delegate void ItemBoughtDelegate(Item item);
	/// <summary>
	/// Raised once per entry in a purchase result's UserItemList, with null for ids that GetItem
	/// cannot find.
	/// </summary>
	public ItemBoughtDelegate OnItemBought;

	/// <summary>
	/// Raised after a battle coin reward arrives; the LanguageObject carries the amount gained for
	/// the "[amount]" placeholder.
	/// </summary>
	public delegate void RewardMenuDelegate(string imageType, string titleIds, string textIds, LanguageObject langObj);
	public RewardMenuDelegate OnShowRewardMenu;

	/// <summary>
	/// Category ids are this offset plus the item type id, so with 0 a category id equals its type
	/// id.
	/// </summary>
	public const int CATEGORY_START_ID = 0;

	private Services _services;

	private List<CategoryItem> _categoryItems = new List<CategoryItem>();
	private List<AvatarItem> _avatarItems = new List<AvatarItem>();
	private List<BoardSetupSlotItem> _slotItems = new List<BoardSetupSlotItem>();
	private List<BattleCoinsItem> _battleCoinsItems = new List<BattleCoinsItem>();
	private List<RemoveAdsItem> _removeAdsItems = new List<RemoveAdsItem>();
	private List<UnitItem> _unitItems = new List<UnitItem>();
	private List<BackgroundItem> _backgroundItems = new List<BackgroundItem>();

	public delegate void BattleCoinDelegate(int battleCoins);
	public BattleCoinDelegate OnBattleCoinsUpdated;
	private int _battleCoins;

	/// <summary>
	/// Reward name to the coins that reward grants, filled from the asset data.
	/// </summary>
	private Dictionary<string, int> _battleCoinsRewards = new Dictionary<string, int>();
	/// <summary>
	/// Reward name to the number of times the reward is left, filled at login and lowered locally
	/// by GiveBattleCoinsReward.
	/// </summary>
	private Dictionary<string, int> _battleCoinsRewardResults = new Dictionary<string, int>();

	public override void SingletonAwake()
	{
		_services = Singleton<Services>.Instance;
		Singleton<LoginHandler>.Instance.OnLoginComplete += OnLoginCompleted;
		_services.OnItemBought += ItemBought;
		_services.OnPaymentCompleted += PaymentCompleted;
		_services.OnBattleCoinsRewardGiven += RewardCompleted;
	}

	private void Start()
	{
		MultiplayerManager.Service.OnAssetsLoaded += InitAssets;
		ApiManager.PurchaseAPI.OnBuyCompleted += VerifyPayment;
		MultiplayerManager.Service.OnPurchaseOptionsReceived += PurchaseOptionsReceived;
	}

	private void Update()
	{
	}

	/// <summary>
	/// Empties the per-type lists and sets the balance to 0, which raises OnBattleCoinsUpdated with
	/// 0, so a repeated asset load does not add items twice.
	/// </summary>
	private void Reset()
	{
		_categoryItems.Clear();
		_avatarItems.Clear();
		_unitItems.Clear();
		_backgroundItems.Clear();
		_slotItems.Clear();
		_removeAdsItems.Clear();
		SetBattleCoins(0);
	}

	/// <summary>
	/// Only iOS requests purchase options here; they arrive later through PurchaseOptionsReceived.
	/// On Google Play nothing is requested.
	/// </summary>
	private void GetPurchaseOptions()
	{
		switch (GameModel.Instance.PlatformType)
		{
			case PlatformTypes.IOS:
				MultiplayerManager.Service.GetITunesPurchaseOptions();
				break;
			case PlatformTypes.GOOGLE_PLAY:
				break;
		}
	}

	private void InitAssets(JSONObject items)
	{
		List<JSONObject> itemList = items["UserItemList"].list;

		Reset();
		// The battle coins category is added first, so it exists even though this list never
		// supplies coin packs.
		AddCategoryItem(ItemType.BATTLE_COINS);

		for (int i=0; i<itemList.Count; i++)
		{
			// AddItem skips battle coin entries from this list; packs come only from purchase
			// option lists.
			AddItem(itemList[i], "UserItemList");
		}

		_battleCoinsRewards.Clear();
		if(items.HasField("BattleCoinsRewards"))
		{
			List<JSONObject> battleCoinRewardObjs = items["BattleCoinsRewards"].list;
			for (int i=0; i<battleCoinRewardObjs.Count; i++)
			{
				JSONObject obj = battleCoinRewardObjs[i];
				// Dictionary.Add throws on a duplicate key, so each reward name may appear once
				// per response; the Clear above keeps repeated loads from colliding.
				_battleCoinsRewards.Add(obj["Key"].str, (int)obj["Value"].n);
			}
		}
	}

	private void OnLoginCompleted(JSONObject result)
	{
		if(result.HasField("PlayerUserItemObjectList"))
		{
			List<JSONObject> ownedItems = result["PlayerUserItemObjectList"].list;

			for (int j=0; j<ownedItems.Count; j++)
			{
				int itemId = (int)ownedItems[j]["UserItemId"].n;
				Item item = GetItem(itemId);
				if(item != null)
				{
					// TimeLeft is in seconds from now; for example 86400 gives an expiry one day
					// after the current UTC time.
					int expireDateInSeconds = (int)ownedItems[j]["TimeLeft"].n;
					item.expireDate = DateTime.UtcNow.AddSeconds(expireDateInSeconds);
					item.owned = true;
					if(item.itemType == ItemType.BACKGROUNDS || item.itemType == ItemType.UNITS || item.itemType == ItemType.AVATAR)
					{
						item.cost = 0; // When the itemshave been unlocked free you need to set this to zero so it will always show as a free product
					}
				}
			}
		}

		_battleCoinsRewardResults.Clear();
		if(result.HasField("BattleCoinsRewardResults"))
		{
			List<JSONObject> rewardResults = result["BattleCoinsRewardResults"].list;
			for (int i=0; i<rewardResults.Count; i++)
			{
				JSONObject rewardResult = rewardResults[i];
				// Add throws on a repeated key, so each reward name may appear once in the result.
				_battleCoinsRewardResults.Add(rewardResult["Key"].str, (int)rewardResult["Value"].n);
			}
		}

		if(result.HasField("PurchaseOptionsList"))
		{
			List<JSONObject> purchaseOptions = result["PurchaseOptionsList"].list;
			AddPurchaseItems(purchaseOptions);
		}

		// The JSON overload returns early on a null user object, leaving the balance unchanged.
		SetBattleCoins(result["User"]);
		GetPurchaseOptions();

		// Sorting runs after every addition above, so coin packs added from the login list are
		// ordered too.
		_categoryItems = _categoryItems.OrderBy (o => o.cost).ToList();
		SortList(ItemType.AVATAR);
		SortList(ItemType.BOARD_SETUP_SLOTS);
		SortList(ItemType.REMOVE_ADS);
		SortList(ItemType.UNITS);
		SortList(ItemType.BACKGROUNDS);
	}

	private void PurchaseOptionsReceived(JSONObject obj)
	{
		_battleCoinsItems.Clear(); // NOTE If you don't do this item's will be added double when switching betwheen region

		Debug.Log("PurchaseOptionsReceived " + obj);
		List<JSONObject> purchaseOptions = obj.list;
		AddPurchaseItems(purchaseOptions);
	}

	/// <summary>
	/// Adds only packs whose BrokerMethodId is allowed, then hands every pack's product id to the
	/// purchase API. It returns early when no pack exists, so Init is never called with an empty
	/// list.
	/// </summary>
	private void AddPurchaseItems(List<JSONObject> purchaseOptionsList)
	{
		for (int i=0; i<purchaseOptionsList.Count; i++)
		{
			int brokerMethodId = (int)purchaseOptionsList[i]["BrokerMethodId"].n;
			if(BrokerMethods.IsBattlecoinPackAllowed(brokerMethodId))
			{
				AddItem(purchaseOptionsList[i], "PurchaseOptionsList");
			}
		}

		if(_battleCoinsItems.Count == 0)
			return;

		List<string> productList = new List<string>();
		for (int j=0; j<_battleCoinsItems.Count; j++)
		{
			productList.Add(_battleCoinsItems[j].productId);
		}

		ApiManager.PurchaseAPI.Init(productList, null);
		SortList(ItemType.BATTLE_COINS);
	}

	private void AddItem(JSONObject item, string listName)
	{
		int itemTypeId = (int)item["ItemTypeId"].n;

		// Battle coin packs are accepted only from a purchase option list.
		if(itemTypeId == ItemType.BATTLE_COINS && listName != "PurchaseOptionsList")
			return;

		switch (itemTypeId)
		{
			case ItemType.AVATAR:
				AddCategoryItem(itemTypeId);
				_avatarItems.Add(new AvatarItem(item));
				break;
			case ItemType.BOARD_SETUP_SLOTS:
				AddCategoryItem(itemTypeId);
				_slotItems.Add(new BoardSetupSlotItem(item));
				break;
			case ItemType.BATTLE_COINS:
				AddCategoryItem(itemTypeId);

				// Packs with a product id already present are skipped, so the same options
				// arriving twice add nothing.
				if(!CheckBattleCoinsAlreadyContainsItem(item["ProductId"].str))
					_battleCoinsItems.Add(new BattleCoinsItem(item));
				break;
			case ItemType.REMOVE_ADS:
				AddCategoryItem(itemTypeId);
				_removeAdsItems.Add(new RemoveAdsItem(item));
				break;
			case ItemType.UNITS:
				AddCategoryItem(itemTypeId);
				_unitItems.Add(new UnitItem(item));
				break;
			case ItemType.BACKGROUNDS:
				// The backgrounds in this set are not listed. Every other background is.
				int[] invisibleBackgrounds = new []{62, 72, 75, 63};
				int backgroundId = (int)item["UserItemId"].n;
				if(!invisibleBackgrounds.Contains(backgroundId))
				{
					AddCategoryItem(itemTypeId);
					_backgroundItems.Add(new BackgroundItem(item));
				}
				break;
		}
	}

	private bool CheckBattleCoinsAlreadyContainsItem(string _productId)
	{
		for (int i=0, l=_battleCoinsItems.Count; i<l; i++)
		{
			if(_battleCoinsItems[i].productId == _productId)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Adds at most one category per type: the first avatar creates category id 1, and later
	/// avatars find it and return.
	/// </summary>
	private void AddCategoryItem(int itemType)
	{
		int categoryItemId = CATEGORY_START_ID + itemType;
		if(IsCategoryAvailable(categoryItemId))
			return;

		CategoryItem categoryItem = new CategoryItem();
		categoryItem.itemType = ItemType.CATEGORY;
		categoryItem.itemId = categoryItemId;
		categoryItem.amount = 1;

		_categoryItems.Add(categoryItem);
	}

	/// <summary>
	/// Each branch replaces the list with a new sorted one, so a list obtained earlier through a
	/// property keeps the old order. OrderBy is stable, so equal keys keep their insertion order.
	/// </summary>
	private void SortList(int itemTypeId)
	{
		switch (itemTypeId)
		{
			case ItemType.AVATAR:
				_avatarItems = _avatarItems.OrderBy(o => o.cost).ToList();
				break;
			case ItemType.BOARD_SETUP_SLOTS:
				_slotItems = _slotItems.OrderBy(o => o.cost).ToList();
				break;
			case ItemType.BATTLE_COINS:
				_battleCoinsItems = _battleCoinsItems.OrderBy(o => o.amount).ToList();
				break;
			case ItemType.REMOVE_ADS:
				_removeAdsItems = _removeAdsItems.OrderBy(o => o.cost).ToList();
				break;
			case ItemType.UNITS:
				_unitItems = _unitItems.OrderBy(o => o.cost).ToList();
				break;
			case ItemType.BACKGROUNDS:
				_backgroundItems = _backgroundItems.OrderBy (o => o.cost).ToList();
				break;
		}
	}

	private bool IsCategoryAvailable(int itemId)
	{
		for (int i=0, l=_categoryItems.Count; i<l; i++)
		{
			if(_categoryItems[i].itemId == itemId)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True when the item is owned or costs 0 or less. Ids GetItem cannot find, coin packs
	/// included, give false.
	/// </summary>
	public bool UserHasItem(int itemId)
	{
		Item item = GetItem(itemId);
		if(item != null)
		{
			if(item.owned == true || item.cost <= 0)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Returns the first unit flagged as default, or 229 when none is.
	/// </summary>
	public int GetDefaultUnitStyle()
	{
		for (int i=0; i<_unitItems.Count; i++)
		{
			if(_unitItems[i].isDefault)
				return _unitItems[i].itemId;
		}
		return 229;
	}

	/// <summary>
	/// Searches avatars, slots, remove-ads items, units and backgrounds in that order, returning
	/// the first match. Battle coin packs are not searched.
	/// </summary>
	public Item GetItem(int itemId)
	{
		for (int i=0; i<_avatarItems.Count; i++)
		{
			if(_avatarItems[i].itemId == itemId)
				return _avatarItems[i];
		}
		for (int j=0; j<_slotItems.Count; j++)
		{
			if(_slotItems[j].itemId == itemId)
				return _slotItems[j];
		}
		for (int k=0; k<_removeAdsItems.Count; k++)
		{
			if(_removeAdsItems[k].itemId == itemId)
				return _removeAdsItems[k];
		}
		for (int i=0; i<_unitItems.Count; i++)
		{
			if(_unitItems[i].itemId == itemId)
				return _unitItems[i];
			;
		}
		for (int i=0; i<_backgroundItems.Count; i++)
		{
			if(_backgroundItems[i].itemId == itemId)
				return _backgroundItems[i];
		}
		return null;
	}

	/// <summary>
	/// The properties below return the live lists, so changes made by callers show up in the
	/// handler.
	/// </summary>
	public List<CategoryItem> CategoryItems
	{
		get {return _categoryItems;}
	}

	public List<AvatarItem> AvatarItems
	{
		get {return _avatarItems;}
	}

	public List<BoardSetupSlotItem> SlotItems
	{
		get {return _slotItems;}
	}

	public List<BattleCoinsItem> BattleCoinsItems
	{
		get {return _battleCoinsItems;}
	}

	public List<RemoveAdsItem> RemoveAdsItems
	{
		get {return _removeAdsItems;}
	}

	public List<UnitItem> UnitItems
	{
		get {return _unitItems;}
	}

	public List<BackgroundItem> BackgroundItems
	{
		get {return _backgroundItems;}
	}

	/// <summary>
	/// Returns the first remove-ads item whose expiry is still in the future, or null when none is.
	/// </summary>
	public RemoveAdsItem PlayerHasRemoveAdsItem()
	{
		for (int i=0; i<_removeAdsItems.Count; i++)
		{
			if(_removeAdsItems[i].expireDate > DateTime.UtcNow)
			{
				return _removeAdsItems[i];
			}
		}
		return null;
	}

	private BattleCoinsItem GetBattleCoinsItem(string productId)
	{
		for (int i=0, l=_battleCoinsItems.Count; i<l; i++)
		{
			if(_battleCoinsItems[i].productId == productId)
			{
				return _battleCoinsItems[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Unknown reward names give 0.
	/// </summary>
	public int GetBattleCoinsReward(string rewardName)
	{
		if(_battleCoinsRewards.ContainsKey(rewardName))
		{
			return _battleCoinsRewards[rewardName];
		}
		return 0;
	}

	public int GetBattleCoinsRewardAmountLeft(string rewardName)
	{
		if(_battleCoinsRewardResults.ContainsKey(rewardName))
		{
			return _battleCoinsRewardResults[rewardName];
		}
		return 0;
	}

	/// <summary>
	/// The name must already be a key from the login result, or the indexer throws
	/// KeyNotFoundException. The local count stops at 0, but the server request is sent either way.
	/// </summary>
	public void GiveBattleCoinsReward(string rewardName)
	{
		_battleCoinsRewardResults[rewardName]--;
		if(_battleCoinsRewardResults[rewardName] < 0)
			_battleCoinsRewardResults[rewardName] = 0;

		Singleton<Services>.Instance.GiveBattleCoinsReward(Singleton<Profiles>.Instance.UserProfileData.userToken, rewardName, "code");
	}

	//////// PAYING STUFF /////////

	private void ItemBought(JSONObject BuyUserItemsResult)
	{
		// The balance is set first, so OnBattleCoinsUpdated listeners see the new value before
		// OnItemBought fires.
		SetBattleCoins(BuyUserItemsResult["User"]);
		Debug.Log("ItemBought; battlecoins= " + _battleCoins);

		List<JSONObject> bougthItems = BuyUserItemsResult["UserItemList"].list;

		for (int i=0; i<bougthItems.Count; i++)
		{
			int itemId = (int)bougthItems[i]["UserItemId"].n;

			Item boughtItem = GetItem(itemId) as Item;
			if(boughtItem != null)
			{
				// Board setup slots are left unowned; every other found type is marked owned.
				if(boughtItem.itemType != ItemType.BOARD_SETUP_SLOTS)
				{
					boughtItem.owned = true;
				}
				if(boughtItem.itemType == ItemType.BACKGROUNDS || boughtItem.itemType == ItemType.UNITS || boughtItem.itemType == ItemType.AVATAR)
				{
					boughtItem.cost = 0; // When the itemshave been unlocked free you need to set this to zero so it will always show as a free product
				}
				if(boughtItem.itemType == ItemType.REMOVE_ADS)
				{
					// The amount counts days: an amount of 30 gives an expiry 30 days from now.
					boughtItem.expireDate = DateTime.UtcNow.AddDays(boughtItem.amount);
				}			
			}

			if(boughtItem != null)
			{
				string type = string.Empty;
				switch (boughtItem.itemType)
				{
				case ItemType.AVATAR:
					type = "Avatar";
					ApiManager.AnalyticsAPI.Track("BoughtItem_Avatar", new Dictionary<string, object> {{"itemId_str", "itemId_" + boughtItem.itemId.ToString()}});
					break;

				case ItemType.BOARD_SETUP_SLOTS:
					type = "BoardSetupSlots";
					ApiManager.AnalyticsAPI.Track("BoughtItem_SetupSlots", new Dictionary<string, object> {{"itemId_str", "itemId_" + boughtItem.itemId.ToString()}});
					break;

				case ItemType.REMOVE_ADS:
					type = "RemoveAds";
					ApiManager.AnalyticsAPI.Track("BoughtItem_RemoveAds", new Dictionary<string, object> {{"itemId_str", "itemId_" + boughtItem.itemId.ToString()}});
					break;

				case ItemType.UNITS:
					type = "Unit";
					ApiManager.AnalyticsAPI.Track("BoughtItem_Units", new Dictionary<string, object> {{"itemId_str", "itemId_" + boughtItem.itemId.ToString()}});
					break;

				case ItemType.BACKGROUNDS:
					type = "Background";
					ApiManager.AnalyticsAPI.Track("BoughtItem_Battlegrounds", new Dictionary<string, object> {{"itemId_str", "itemId_" + boughtItem.itemId.ToString()}});
					break;
				case ItemType.BATTLE_COINS:
					break;
				}
				// For battle coin packs, type stays an empty string in this event.
				ApiManager.AnalyticsAPI.Track("BoughtItem", new Dictionary<string, object> {{"Type", type}, {"Cost", boughtItem.cost}, {"Amount", boughtItem.amount}, {"itemId", boughtItem.itemId}});	
			}

			// Re-sorting moves items whose cost just became 0 to the front of their list.
			if(boughtItem != null)
				SortList(boughtItem.itemType);

			if(OnItemBought != null)
			{
				OnItemBought(boughtItem);
			}
		}
	}

	private void PaymentCompleted(JSONObject obj)
	{
		SetBattleCoins(obj["User"]);
	}

	private void RewardCompleted(JSONObject obj)
	{
		// The coroutine waits one second before applying the reward's balance.
		StartCoroutine(UpdateUserInfoDelayed(obj));
	}

	private IEnumerator UpdateUserInfoDelayed(JSONObject obj)
	{
		Debug.Log("ItemHandler; RewardCompleted; obj = " + obj);
		yield return new WaitForSeconds(1);
		Debug.Log("ItemHandler; RewardCompleted; after 1 sec");

		int lastBattleCoinAmount = BattleCoins;

		SetBattleCoins(obj["User"]);

		// The gain is the difference across the update: 120 before and 170 after gives 50.
		int battleCoinsAmountAdded = BattleCoins - lastBattleCoinAmount;
		if(OnShowRewardMenu != null)
		{
			OnShowRewardMenu("MediumBattleCoins", "BATTLECOINS_REWARD_TITLE", "BATTLECOINS_REWARD_TEXT", new LanguageObject(false, "[amount]", battleCoinsAmountAdded.ToString()));
		}
	}

	/// <summary>
	/// Called by the purchase API when a store purchase ends. A success forwards the receipt to the
	/// server for the current platform; a failure is only logged.
	/// </summary>
	private void VerifyPayment(bool succes, string productId, string receipt, string paymentSignature)
	{
		if(succes)
		{
			BattleCoinsItem item = GetBattleCoinsItem(productId);

			switch (GameModel.Instance.PlatformType)
			{
				case PlatformTypes.GOOGLE_PLAY:
					Debug.Log("ItemHandler; CheckPurchaseWithServer GOOGLE_PLAY; checking productId = " + productId);

					// The receipt is parsed as JSON; when it has no orderId field, the literal
					// "orderId" is sent instead.
					JSONObject obj = JSONObject.Create(receipt, -2, false, false, false);
					string orderId = obj.HasField("orderId") ? obj["orderId"].str : "orderId";

					Singleton<Services>.Instance.GooglePlayPaymentRequest(Singleton<Profiles>.Instance.UserProfileData.userToken, productId, orderId, receipt, paymentSignature);
					break;

				case PlatformTypes.IOS:
					// Split with an empty separator array splits on whitespace, so Concat rejoins
					// the pieces with all whitespace removed.
					string base64Receipt = string.Concat(receipt.Split(new char[] {}));
					// The pack's purchaseOptionId is read here, so productId must match a pack
					// loaded from purchase options.
					Singleton<Services>.Instance.ITunesPaymentRequest(Singleton<Profiles>.Instance.UserProfileData.userToken, item.purchaseOptionId, paymentSignature, base64Receipt, "itunes_appstore");
					break;

				default:
					Debug.LogWarning("ItemHandler; CheckPurchaseWithServer; bying an item with something other than Android, your purchase should go through the server");
					break;
			}
		}
		else
		{
			Debug.LogError("Purchase Failed; productId = " + productId);
		}
	}

	public void BuyItem(Item item)
	{
		Debug.Log("BuyItem; battlecoins= " + _battleCoins + " cost= " + item.cost);

		// This check uses the local balance; the server's new balance arrives later through
		// ItemBought.
		if(item.cost > _battleCoins)
		{
			if(OnNotEnoughCoins != null)
				OnNotEnoughCoins(item);
		}
		else
		{
			Singleton<Services>.Instance.BuyUserItems(item.itemType, item.itemId, item.cost, item.isDefault, Singleton<Profiles>.Instance.UserProfileData.userToken);
		}
	}

	/// <summary>
	/// Reads BattleCoins from a user object, then goes through the int overload so the update event
	/// fires.
	/// </summary>
	private void SetBattleCoins(JSONObject userObject)
	{
		if(userObject == null)
			return;

		_battleCoins = (int)userObject["BattleCoins"].n;
		SetBattleCoins(_battleCoins);
	}

	private void SetBattleCoins(int battleCoins)
	{
		_battleCoins = battleCoins;
		if(OnBattleCoinsUpdated != null)
		{
			OnBattleCoinsUpdated(_battleCoins);
		}
	}

	public int BattleCoins
	{
		get {return _battleCoins;}
	}
}
