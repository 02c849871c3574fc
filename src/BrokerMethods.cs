/// <summary>
/// The stores that sell coin packs, by the server's BrokerMethodId.
/// </summary>
public class BrokerMethods
{
	public const int ITUNES = 1;
	public const int GOOGLE_PLAY = 2;

	public static bool IsBattlecoinPackAllowed(int brokerMethodId)
	{
		return brokerMethodId == (GameModel.Instance.PlatformType == PlatformTypes.IOS ? ITUNES : GOOGLE_PLAY);
	}
}
