// Stand-in for the ad service: no ad is shown. A rewarded video counts as watched to its end, so
// the reward paths run. Run, Stop and SkipInterstitial keep their state; the banner is 0 pixels
// high while it is off.
using System;
using UnityEngine;

public class AdManager
{
	public bool IsRunning { get; private set; }
	public float SkipInterstitialUntil { get; private set; }

	public void Run(int appKey) { IsRunning = true; }

	public void Stop() { IsRunning = false; }

	public void SkipInterstitial(int seconds) { SkipInterstitialUntil = Time.realtimeSinceStartup + seconds; }

	public bool IsPossibleToShowVideo() { return true; }

	public void ShowVideo(string zone, Action<bool> onDone, int x = 0)
	{
		Debug.Log("Ads: rewarded video " + zone + " watched");
		if (onDone != null) onDone(true);
	}

	public static float GetBannerHeightInPixel() { return BannerAnchor.BannerActive ? 100f : 0f; }
}
