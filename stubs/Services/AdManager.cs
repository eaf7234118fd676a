// Stand-in for the ad service: no ad is shown. A rewarded video counts as watched to its end, so
// the reward paths run. Run, Stop and SkipInterstitial log; the banner is 0 pixels high while it
// is off.
using System;
using UnityEngine;

public class AdManager
{
	public void Run(int appKey) { Debug.Log("Ads: running"); }

	public void Stop() { Debug.Log("Ads: stopped"); }

	public void SkipInterstitial(int seconds) { Debug.Log("Ads: no interstitial for " + seconds + " s"); }

	public bool IsPossibleToShowVideo() { return true; }

	public void ShowVideo(string zone, Action<bool> onDone, int x = 0)
	{
		Debug.Log("Ads: rewarded video " + zone + " watched");
		if (onDone != null) onDone(true);
	}

	public static float GetBannerHeightInPixel() { return BannerAnchor.BannerActive ? 100f : 0f; }
}
