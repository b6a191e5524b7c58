// The module's badge keys (missing from the sources): where MarketingDataLoader saves one game for offline use.
namespace Percent
{
	/// <summary>
	/// PlayerPrefs keys of the game saved for the badge when there is no connection.
	/// </summary>
	public static class Badge
	{
		internal const string PREF_SAVED_GAME_ID_FOR_NO_INTERNET_CONN = "percentBadgeGameId";
		internal const string PREF_SAVED_STORE_URL_FOR_NO_INTERNET_CONN = "percentBadgeStoreUrl";
	}
}
