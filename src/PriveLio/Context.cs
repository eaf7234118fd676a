/*
 * Each service is built lazily on the first read of its property and kept in a static field, so
 * later reads return that same instance.
 */
namespace PriveLio
{
	/// <summary>Where the services are reached.</summary>
	public static class Context
	{
		static AdManager adManager;
		static BMPlatform platform;
		static SocialPlatformBase social;
		static Store.UncleBill uncleBill;

		public static AdManager AdManager { get { return adManager ?? (adManager = new AdManager()); } }
		/// <summary>
		/// Building BMPlatform records the run in PlayerPrefs, so isFirstRun is settled by
		/// whichever read comes first.
		/// </summary>
		public static BMPlatform BMPlatform { get { return platform ?? (platform = new BMPlatform()); } }
		public static SocialPlatformBase SocialPlatformBase { get { return social ?? (social = new SocialPlatformBase()); } }
		public static Store.UncleBill UncleBill { get { return uncleBill ?? (uncleBill = new Store.UncleBill()); } }
	}
}
