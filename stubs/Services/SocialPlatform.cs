// Stand-ins for the social platform (sign-in, leaderboards and achievements: signs in at once
// locally and logs the reported scores and achievements; no platform UI shows), the native calls
// (NativeInterface) and local notifications (Alarm: logs what is set and removed).
using System;
using UnityEngine;

namespace PriveLio
{
	public class SocialPlatformBase
	{
		public bool Authenticated { get; private set; }

		public void Authenticate(Action<bool> onDone)
		{
			Authenticated = true;
			if (onDone != null) onDone(true);
		}

		public void UnAuthenticate() { Authenticated = false; }

		public void ShowLeaderboardUI() { Debug.Log("Social: leaderboards"); }

		public void ShowAchievementsUI() { Debug.Log("Social: achievements"); }
	}

	public static class SocialInfoReporter
	{
		public static void ReportScore(long score, string leaderboardId, Action<bool> onDone)
		{
			Debug.Log("Social: score " + score + " reported to " + leaderboardId);
			if (onDone != null) onDone(true);
		}

		public static void ReportProgress(string achievementId, double progress, Action<bool> onDone)
		{
			Debug.Log("Social: achievement " + achievementId + " at " + progress + "%");
			if (onDone != null) onDone(true);
		}

		public static void SyncLeaderBoard() { Debug.Log("Social: leaderboards synced"); }

		public static void SyncAchievements() { Debug.Log("Social: achievements synced"); }
	}

	/// <summary>Stand-in for the native calls: the version from Application.version, quit through
	/// Application.Quit.</summary>
	public static class NativeInterface
	{
		public static string GetBundleVersion() { return Application.version; }

		public static void ApplicationQuit() { Application.Quit(); }
	}

	/// <summary>Stand-in for local notifications: logs what is set and removed.</summary>
	public static class Alarm
	{
		public static void Register(string id, string title, string message, DateTime fireAt, bool repeat)
		{
			Debug.Log("Alarm " + id + " set for " + fireAt.ToString("yyyy-MM-dd HH:mm") + (repeat ? ", daily" : "") + ": " + title + " - " + message);
		}

		public static void Unregister(string id) { Debug.Log("Alarm " + id + " removed"); }

		public static void AllUnregister() { Debug.Log("Alarms removed"); }
	}
}
