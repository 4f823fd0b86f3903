namespace Quarerio
{
	/// <summary>
	/// Static settings that the whole app shares.
	/// </summary>
	public static class Constants
	{
		public static string idphone;
		public static int nbMaxCode = 2;
		public static string particuleMessageImg = "####$$$$$%%%%%====";
		public static bool shouldShowTitleSharedCode = true;
		/// <summary>
		/// Address of the backend's mobile service.
		/// </summary>
		public static string mobileServiceUrl = "http://localhost/";
	}
}
