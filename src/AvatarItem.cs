/// <summary>
/// An avatar shop item that reads only the fields every Item reads.
/// </summary>
public class AvatarItem : Item
{
	public AvatarItem(JSONObject jsonObject) : base(jsonObject)
	{
	}
}
