/// <summary>
/// Build targets. GameModel.PublishProfile holds one of them and is DEV when unset.
/// </summary>
public enum PublishProfiles
{
	DEV,
	ACCEPT,
	LIVE
}
