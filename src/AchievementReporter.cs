/// <summary>
/// The achievement twin of LeaderBoardReporter: unlocking a theme completes its achievement.
/// </summary>
public class AchievementReporter
{
	/// <summary>Reports every theme past the first that is open.</summary>
	public static void SyncAchievement()
	{
		Data.Theme[] themes = DataContainer<Data.Root>.Data.themes;
		for (int i = 1; i < themes.Length; i++)
		{
			if (themes[i].record.IsOpened)
				ReportProgressUnlockTheme(true, themes[i].id);
		}
	}

	/// <summary>isForce marks a re-report from a sync rather than a new unlock.</summary>
	public static void ReportProgressUnlockTheme(bool isForce, string themeId)
	{
		PriveLio.SocialInfoReporter.ReportProgress("achievement.unlock." + themeId, 100.0, null);
	}
}
