/// <summary>
/// A message to the player: type is "friendRequest" or "friendOnline".
/// </summary>
public class MessageObj
{
	public int messageId;
	public string type;
	public ProfileData sender;
}
