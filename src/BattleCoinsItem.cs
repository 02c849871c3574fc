/// <summary>
/// A coin pack sold through the platform's store.
/// </summary>
public class BattleCoinsItem : Item
{
	public string productId;
	public int purchaseOptionId;

	public BattleCoinsItem(JSONObject jsonObject) : base(jsonObject)
	{
		productId = jsonObject["ProductId"].str;
		purchaseOptionId = (int)jsonObject["PurchaseOptionId"].n;
	}
}
