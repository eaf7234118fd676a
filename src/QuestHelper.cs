using System;
using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// The weekend event (Friday 18:00 to the end of Sunday: collect a block for three quests in turn)
/// and the weekday quest (the rest of the week: five levels to clear in a row). The definitions
/// ship in Resources/Quests; the progress is kept in PlayerPrefs and starts over each week.
/// </summary>
public static class QuestHelper
{
	class Definitions
	{
		public Data.WeekendEvent[] weekendEvents;
		public int[] weekdaysRewards;
	}

	public class WeekendState
	{
		public string week = "";
		public int questNumber;
		public int collectCount;
		public int totalCount;
		public int rewardedCount;
		public bool shown;
	}

	public class WeekdaysState
	{
		public string week = "";
		public int[] levels = new int[0];
		public int[] states = new int[0];
		public int fails;
		public bool rewarded;
		public bool shown;
	}

	const string WeekendKey = "QuestHelper.Weekend";
	const string WeekdaysKey = "QuestHelper.Weekdays";
	static readonly DateTime FirstMonday = new DateTime(2000, 1, 3);
	static Definitions definitions;
	static WeekendState weekend;
	static WeekdaysState weekdays;

	static Definitions Defs
	{
		get { return definitions ?? (definitions = JsonReader.Deserialize<Definitions>(Resources.Load<TextAsset>("Quests").text)); }
	}

	/// <summary>Whole weeks since a Monday, counted from Monday 00:00.</summary>
	public static int GetWeeks() { return (int)((DateTime.Now - FirstMonday).TotalDays / 7); }

	static DateTime WeekStart { get { return FirstMonday.AddDays(GetWeeks() * 7); } }

	static bool IsWeekend(DateTime t)
	{
		return (t.DayOfWeek == DayOfWeek.Friday && t.Hour >= 18) || t.DayOfWeek == DayOfWeek.Saturday || t.DayOfWeek == DayOfWeek.Sunday;
	}

	#region Weekend
	/// <summary>Reads the progress; a new week's event starts from nothing.</summary>
	public static void Init()
	{
		weekend = Data.Level.LoadContext<WeekendState>(WeekendKey);
		var week = WeekStart.ToString("yyyyMMdd");
		if (weekend.week != week)
		{
			weekend = new WeekendState { week = week };
			Data.Level.SaveContext(WeekendKey, weekend);
		}
	}

	static WeekendState Weekend { get { if (weekend == null) Init(); return weekend; } }

	/// <summary>The weekend quest opens at 23 cleared levels, as the map's weekend timer does.</summary>
	public static bool IsShowWeekendQuest() { return IsWeekend(DateTime.Now) && DataContainer<Data.Root>.Data.TotalClearedLevelCount >= 23; }

	public static Data.WeekendEvent GetEvent() { return Defs.weekendEvents[GetWeeks() % Defs.weekendEvents.Length]; }

	/// <summary>The number of quests done, so the index of the current one (3 when all are done).</summary>
	public static int GetQuestNumber() { return Weekend.questNumber; }

	/// <summary>Collected toward the current quest.</summary>
	public static int GetCollectCount() { return Weekend.collectCount; }

	/// <summary>Collected in the whole event.</summary>
	public static int GetCount() { return Weekend.totalCount; }

	/// <summary>The game core reports collected blocks; only the event's block counts, and each
	/// quest done carries the rest over to the next.</summary>
	public static void Collect(int blockNumber, int color, int count)
	{
		var block = GetEvent().collectBlocks[0];
		if (block.blockNumber != blockNumber || block.color != color || !IsShowWeekendQuest() || count <= 0) return;
		var state = Weekend;
		var quests = GetEvent().quests;
		state.totalCount += count;
		state.collectCount += count;
		while (state.questNumber < quests.Length && state.collectCount >= quests[state.questNumber].quantity)
		{
			state.collectCount -= quests[state.questNumber].quantity;
			state.questNumber++;
		}
		if (state.questNumber == quests.Length) state.collectCount = 0;
		Data.Level.SaveContext(WeekendKey, state);
	}

	public static string GetSpriteName(int blockNumber, int color)
	{
		return blockNumber == 0 ? "jewel_" + ((COLOR_TYPE)color).ToString().ToLower() : "block_" + blockNumber;
	}

	public static string GetDescription(int blockNumber, int color)
	{
		return blockNumber == 0 ? "Collect " + ((COLOR_TYPE)color).ToString().ToLower() + " candies!" : "Collect the blocks!";
	}

	/// <summary>Monday 00:00 after the weekend.</summary>
	public static DateTime GetWeekendEndDate() { return WeekStart.AddDays(7); }

	public static bool IsNewWeekendQuest() { return !Weekend.shown; }

	public static void ShownNewWeekendQuest()
	{
		Weekend.shown = true;
		Data.Level.SaveContext(WeekendKey, weekend);
	}

	/// <summary>A quest is done whose reward is not claimed.</summary>
	public static bool HasReward() { return Weekend.rewardedCount < Weekend.questNumber; }

	/// <summary>All rewards are taken once the last quest is reached: no quest follows it.</summary>
	public static bool IsGetWeekendQuestAllReward() { return Weekend.questNumber >= GetEvent().quests.Length; }

	/// <summary>Marks the rewards of the quests done as claimed.</summary>
	public static void SetRewardValue()
	{
		Weekend.rewardedCount = weekend.questNumber;
		Data.Level.SaveContext(WeekendKey, weekend);
	}
	#endregion

	#region Weekdays
	/// <summary>Reads the progress; a new week's quest takes five levels among those cleared.</summary>
	public static void WeekdaysInit()
	{
		weekdays = Data.Level.LoadContext<WeekdaysState>(WeekdaysKey);
		var week = WeekStart.ToString("yyyyMMdd");
		if (weekdays.week == week && weekdays.levels.Length == 5) return;
		var rng = new System.Random(GetWeeks());
		int cleared = Math.Max(DataContainer<Data.Root>.Data.TotalClearedLevelCount, 5);
		var picked = new SortedSet<int>();
		while (picked.Count < 5) picked.Add(rng.Next(1, cleared + 1));
		weekdays = new WeekdaysState { week = week, levels = picked.ToArray(), states = new[] { 1, 0, 0, 0, 0 } };
		Data.Level.SaveContext(WeekdaysKey, weekdays);
	}

	/// <summary>The progress, read again once its week is over.</summary>
	static WeekdaysState Weekdays { get { if (weekdays == null || weekdays.week != WeekStart.ToString("yyyyMMdd")) WeekdaysInit(); return weekdays; } }

	/// <summary>The weekday quest opens at 50 cleared levels, as the map's weekday timer does.</summary>
	public static bool IsShowWeekdaysQuest() { return !IsWeekend(DateTime.Now) && DataContainer<Data.Root>.Data.TotalClearedLevelCount >= 50; }

	public static bool GetIsShowWeekdaysQuest() { return IsShowWeekdaysQuest(); }

	public static bool IsNewWeekdaysQuest() { return !Weekdays.shown; }

	public static void ShownNewWeekdaysQuest()
	{
		Weekdays.shown = true;
		Data.Level.SaveContext(WeekdaysKey, weekdays);
	}

	public static bool IsGetWeekdaysQuestReward() { return Weekdays.rewarded; }

	/// <summary>The five levels in order, with their states: 0 locked, 1 current, 2 cleared.</summary>
	public static Dictionary<Data.Level, int> GetWeekdaysLevels()
	{
		var levels = DataContainer<Data.Root>.Data.themes.SelectMany(t => t.levels).ToArray();
		var result = new Dictionary<Data.Level, int>();
		for (int i = 0; i < Weekdays.levels.Length; i++) result[levels[weekdays.levels[i] - 1]] = weekdays.states[i];
		return result;
	}

	public static void SaveWeekdaysQuestLevelInfo(int num, int state)
	{
		Weekdays.states[num] = state;
		Data.Level.SaveContext(WeekdaysKey, weekdays);
	}

	/// <summary>A failed level sends the quest back to its first level.</summary>
	public static void WeekdaysQuestFail()
	{
		Weekdays.fails++;
		weekdays.states = new[] { 1, 0, 0, 0, 0 };
		Data.Level.SaveContext(WeekdaysKey, weekdays);
	}

	public static int GetWeekdaysQuestFailCount() { return Weekdays.fails; }

	/// <summary>Three rewards as pairs: CALENDAR_ITEM_TYPE, count.</summary>
	public static List<int> GetWeekdaysReward() { return new List<int>(Defs.weekdaysRewards); }

	public static void SaveWeekdaysQuestGetReward()
	{
		Weekdays.rewarded = true;
		Data.Level.SaveContext(WeekdaysKey, weekdays);
	}

	/// <summary>Friday 18:00, when the weekend starts.</summary>
	public static DateTime GetWeekdaysEndDate() { return WeekStart.AddDays(4).AddHours(18); }

	/// <summary>0 for a first try, 1 after a fail, 2 after more.</summary>
	public static int GetDifficultyIndex() { return Math.Min(Weekdays.fails, 2); }

	public static string GetLevelIndices() { return string.Join(",", Weekdays.levels); }
	#endregion
}
