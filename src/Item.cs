using System;

/// <summary>
/// A shop item as the server's item objects describe it.
/// </summary>
public class Item
{
	public int itemId;
	public int itemType;
	public int cost;
	public int amount;
	public bool owned;
	public bool isDefault;
	public bool invisible;
	public DateTime expireDate;

	public Item()
	{
	}

	public Item(JSONObject jsonObject)
	{
		itemId = (int)jsonObject["UserItemId"].n;
		itemType = (int)jsonObject["ItemTypeId"].n;
		cost = (int)jsonObject["Cost"].n;
		amount = (int)jsonObject["Amount"].n;
		isDefault = jsonObject["IsDefault"].b;
		invisible = jsonObject["Invisible"].b;
	}
}
