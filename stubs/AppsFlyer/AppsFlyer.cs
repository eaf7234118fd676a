// Stand-in for the AppsFlyer plugin (legacy static API): it only logs.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AppsFlyer
{
	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		Debug.Log("AppsFlyer event " + eventName + " " + string.Join(",", eventValues.Select(p => p.Key + "=" + p.Value)));
	}

	public static void updateServerUninstallToken(string token) { Debug.Log("AppsFlyer uninstall token " + token); }
}
