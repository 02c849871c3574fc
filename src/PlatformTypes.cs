public enum PlatformTypes
{
	/// <summary>
	/// IOS is 0 and GOOGLE_PLAY is 1. LoginHandler sends these numbers.
	/// </summary>
	IOS,
	GOOGLE_PLAY
}
