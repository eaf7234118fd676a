/// <summary>Whether the ad banner shows; layouts move up while it does.</summary>
public static class BannerAnchor
{
	public static bool BannerActive = true;
}
