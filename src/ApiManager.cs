/// <summary>
/// Holds one PurchaseAPI and one AnalyticsAPI in static fields, so every caller shares the same
/// objects.
/// </summary>
public class ApiManager
{
	public static PurchaseAPI PurchaseAPI = new PurchaseAPI();
	public static AnalyticsAPI AnalyticsAPI = new AnalyticsAPI();
}
