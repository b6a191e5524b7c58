/*
 * Groups a game id with its store, image and icon URLs.
 */
namespace Percent {
	public struct MarketData
	{
		internal int gameId;
		internal string storeUrl;
		internal string imageUrl;
		internal string iconUrl;
	}
}
