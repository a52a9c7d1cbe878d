// Plain stand-in of the game's backend: the game status that /status/get answers, and the promo
// that /user/view answers. A test sets these to reach each branch of the game's start.
namespace GameServer
{
	public class GameStatusSettings
	{
		public bool Enabled = true;
		public bool Banned = false;
		// Compared part by part with Application.version; "999.999.999" asks for the migration
		public string MinimumVersion = "1.0";
		public string IosMinimumVersion = "1.0";
		public string IosUrl = "https://store.example/ios";
		public string AndroidUrl = "https://store.example/android";

		public string EnabledTitle = "Maintenance";
		public string EnabledMessage = "The game is closed for a while. Try again later.";
		public string EnabledButton = "Retry";
		public string BannedTitle = "Banned";
		public string BannedMessage = "This account has been banned.";
		public string BannedButton = "OK";
		public string VersionTitle = "New version";
		public string VersionMessage = "Update the game to keep playing.";
		public string VersionButton = "Update";

		// The promo page (empty: none) and the campaign that doubles the shields bought
		public string PromoUrl = string.Empty;
		public bool DoubleShieldsPromo = false;
	}
}
