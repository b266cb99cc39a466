// Stand-in for the AdMob plugin's Unity proxy: no ads are fetched, it records whether a banner is shown.
public class AdMobUnityProxy
{
	public static bool bannerShown;

	public static void ShowBanner(string unitId)
	{
		bannerShown = true;
	}

	public static void HideBanner()
	{
		bannerShown = false;
	}
}
