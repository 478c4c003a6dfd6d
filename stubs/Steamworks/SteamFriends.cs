// Stands in for Steamworks.NET's SteamFriends overlay calls: there is no overlay here, so they do
// nothing.
namespace Steamworks
{
	public static class SteamFriends
	{
		public static void ActivateGameOverlay(string pchDialog)
		{
		}

		public static void ActivateGameOverlayToWebPage(string pchURL)
		{
		}
	}
}
