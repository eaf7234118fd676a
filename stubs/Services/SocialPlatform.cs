// Stand-in for the social platform (sign-in, leaderboards and achievements): signs in at once
// locally and keeps the reported scores and achievements; no platform UI shows.
using System;
using System.Collections.Generic;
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
		public static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
		public static readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();

		public static void ReportScore(long score, string leaderboardId, Action<bool> onDone)
		{
			Scores[leaderboardId] = score;
			if (onDone != null) onDone(true);
		}

		public static void ReportProgress(string achievementId, double progress, Action<bool> onDone)
		{
			Achievements[achievementId] = progress;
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

	/// <summary>Stand-in for local notifications: keeps the list of scheduled ones.</summary>
	public static class Alarm
	{
		public class Entry
		{
			public string id, title, message;
			public DateTime fireAt;
			public bool repeat;
		}

		public static readonly Dictionary<string, Entry> Scheduled = new Dictionary<string, Entry>();

		public static void Register(string id, string title, string message, DateTime fireAt, bool repeat)
		{
			Scheduled[id] = new Entry { id = id, title = title, message = message, fireAt = fireAt, repeat = repeat };
		}

		public static void Unregister(string id) { Scheduled.Remove(id); }

		public static void AllUnregister() { Scheduled.Clear(); }
	}
}
