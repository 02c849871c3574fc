/*
 * Shows a purchase confirmation with an icon and a localized description of the bought item. Show
 * picks the sprite and the text by item type, then opens the menu. Avatars, units and backgrounds
 * are looked up by item id, with a small_ prefix for units and backgrounds. Setup slots, battle
 * coins and remove-ads items are looked up by their position in the ItemHandler list, found by
 * matching cost. Descriptions fill the [amount] and [itemType] placeholders of a shared template,
 * or [timeAmount] in a separate template for remove-ads.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class PurchaseSuccesMenu : MenuBase {

	public Image 				_icon;
	public MultiLanguageComponent itemDescriptionText;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void Show(Item item)
	{
		ShowImage (item);
		SetText (item);
		
		Open();
	}

	private void ShowImage(Item item)
	{
		// The sprite keyed 1 is kept for any type the switch does not handle, and those types also
		// log an error.
		Sprite icon = Singleton<ItemLibrary>.Instance.GetSprite("1", item.itemType);
		int index = 0;

		switch (item.itemType)
		{
			case ItemType.BOARD_SETUP_SLOTS:
			{
				//we missed an index here so we need to get the correct one
				List<BoardSetupSlotItem> items = Singleton<ItemHandler>.Instance.SlotItems;
				// index counts the entries before the first one whose cost equals the bought
				// item's cost: with costs 100, 250, 500 and a bought cost of 250, index ends at 1.
				// With no match it ends at items.Count, and entries with equal costs always
				// resolve to the first.
				for(int i=0; i<items.Count; i++)
				{
					Debug.Log ("SetupSlotShopMenu " + items[i].itemId + " cost= "+ items[i].cost);
					if(items[i].cost == item.cost)
					{
						//this is the one we will use
						break;
					}
					index ++;
				}
				// The sprite name is the list position as text, for example 1.
				icon = Singleton<ItemLibrary>.Instance.GetSprite(index.ToString(), item.itemType);
				break;
			}
			case ItemType.AVATAR:
				icon = Singleton<ItemLibrary>.Instance.GetSprite(item.itemId.ToString(), item.itemType);
				break;
			case ItemType.UNITS:
				icon = Singleton<ItemLibrary>.Instance.GetSprite("small_" + item.itemId.ToString(), item.itemType);
				break;
			case ItemType.BACKGROUNDS:
				icon = Singleton<ItemLibrary>.Instance.GetSprite("small_" + item.itemId.ToString(), item.itemType);
				break;
			case ItemType.BATTLE_COINS:
			{
				//we missed an index here so we need to get the correct one
				List<BattleCoinsItem> items = Singleton<ItemHandler>.Instance.BattleCoinsItems;
				// Same cost-matching position search as for setup slots, over the battle coin
				// items.
				for(int i=0; i<items.Count; i++)
				{
					Debug.Log ("SetupSlotShopMenu " + items[i].itemId + " cost= "+ items[i].cost);
					if(items[i].cost == item.cost)
					{
						//this is the one we will use
						break;
					}
					index ++;
				}
				icon = Singleton<ItemLibrary>.Instance.GetSprite(index.ToString(), item.itemType);
				break;
			}
			case ItemType.REMOVE_ADS:
			{
				//we missed an index here so we need to get the correct one
				List<RemoveAdsItem> items = Singleton<ItemHandler>.Instance.RemoveAdsItems;
				// Same cost-matching position search, over the remove-ads items.
				for(int i=0; i<items.Count; i++)
				{
					Debug.Log ("SetupSlotShopMenu " + items[i].itemId + " cost= "+ items[i].cost);
					if(items[i].cost == item.cost)
					{
						//this is the one we will use
						break;
					}
					index ++;
				}
				icon = Singleton<ItemLibrary>.Instance.GetSprite(index.ToString(), item.itemType);
				break;
			}
			default:
				Debug.LogError("PurchaseSuccesMenu; no icon found for itemType: " + item.itemType);
				break;
		}
		_icon.sprite = icon;

		// Sizes the image to the sprite's own rect; a null sprite leaves the previous size in
		// place.
		if(icon != null)
		{
			_icon.rectTransform.sizeDelta = new Vector2(icon.rect.width, icon.rect.height);
		}
	}
	
	private void SetText(Item item)
	{
		Debug.Log("PurchaseSuccesMenu; SetText; item.itemType = " + item.itemType + ", item.amount = " + item.amount);

		string itemDescription = string.Empty;

		switch (item.itemType)
		{
			case ItemType.BOARD_SETUP_SLOTS:
				itemDescription = LanguageManager.Instance.GetText("PURCHASE_SUCCESSFULL_TEXT");
				// Stackable items put their numeric amount in [amount]; the single items below put
				// the localized THIS text there instead.
				itemDescription = itemDescription.Replace("[amount]", item.amount.ToString());
				itemDescription = itemDescription.Replace("[itemType]", LanguageManager.Instance.GetText("NEW_SETUP_SLOTS"));
				break;
			case ItemType.AVATAR:
				itemDescription = LanguageManager.Instance.GetText("PURCHASE_SUCCESSFULL_TEXT");
				itemDescription = itemDescription.Replace("[amount]", LanguageManager.Instance.GetText("THIS"));
				itemDescription = itemDescription.Replace("[itemType]", LanguageManager.Instance.GetText("AVATAR"));
				break;
			case ItemType.BATTLE_COINS:
				itemDescription = LanguageManager.Instance.GetText("PURCHASE_SUCCESSFULL_TEXT");
				itemDescription = itemDescription.Replace("[amount]", item.amount.ToString());
				itemDescription = itemDescription.Replace("[itemType]", LanguageManager.Instance.GetText("BATTLECOINS"));
				break;
			case ItemType.REMOVE_ADS:
				// Remove-ads uses its own template, whose only placeholder [timeAmount] is filled
				// with item.amount.
				itemDescription = LanguageManager.Instance.GetText("PURCHASE_SUCCESSFULL_ADDS_TEXT");
				itemDescription = itemDescription.Replace("[timeAmount]", item.amount.ToString());
				break;
			case ItemType.UNITS:
				itemDescription = LanguageManager.Instance.GetText("PURCHASE_SUCCESSFULL_TEXT");
				itemDescription = itemDescription.Replace("[amount]", LanguageManager.Instance.GetText("THIS"));
				itemDescription = itemDescription.Replace("[itemType]", LanguageManager.Instance.GetText("UNIT_STYLE_LC"));
				break;
			case ItemType.BACKGROUNDS:
				itemDescription = LanguageManager.Instance.GetText("PURCHASE_SUCCESSFULL_TEXT");
				itemDescription = itemDescription.Replace("[amount]", LanguageManager.Instance.GetText("THIS"));
				itemDescription = itemDescription.Replace("[itemType]", LanguageManager.Instance.GetText("BATTLEFIELD"));
				break;
			default:
				// An unhandled type leaves the description empty.
				Debug.LogError("PurchaseSuccesMenu; no description found for itemType: " + item.itemType);
			break;
		}
		itemDescriptionText.ShowText(itemDescription);
	}
}
