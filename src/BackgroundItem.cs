/// <summary>
/// A background shop item, built only from the fields shared by all items.
/// </summary>
public class BackgroundItem : Item
{
	public BackgroundItem(JSONObject jsonObject) : base(jsonObject)
	{
	}
}
