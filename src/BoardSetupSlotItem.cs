/// <summary>
/// A board setup slot sold in the shop, adding nothing to the fields of Item.
/// </summary>
public class BoardSetupSlotItem : Item
{
	public BoardSetupSlotItem(JSONObject jsonObject) : base(jsonObject)
	{
	}
}
