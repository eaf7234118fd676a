global using Level = Data.Level;
using JsonFx.Json;
using UnityEngine;

namespace Data
{
	/// <summary>The look of a level's button on the map.</summary>
	public enum LEVEL_TYPE
	{
		RED, YELLOW, GREEN, BLUE, MAGENTA, ORANGE, PENGUIN, PURPLE, YETI
	}

	/// <summary>
	/// A level: its definition (the lower-case fields, the JSON of the level files) and, marked
	/// JsonIgnore, where it stands in the game and the player's record of it.
	/// </summary>
	public class Level
	{
		public class Record
		{
			public int Grade;
			public int Score;
			public bool Cleared;
			public int StraightFailCount;
		}

		#region Definition
		public int[] panels = new int[0];
		public int[] pieces = new int[0];
		public string[] panelInfos = new string[0];
		public int[] specificBlockGenerate = new int[0];
		public int blockSpreaderGeneratePiece;
		public int blockSpreaderGenerateColor;
		public int[] bossAttackProbability = new int[0];
		public int[] bossAngryAttackProbability = new int[0];

		public bool doubleLifeEnable;
		public int doubleLifeGenerateInterval, doubleLifeMinNumber, doubleLifeMaxNumber, doubleLifeGenerateCount;
		public int[] doubleLifeSpawnColumn = new int[0];
		public bool effectAbsorberEnable;
		public int effectAbsorberGenerateInterval, effectAbsorberMinNumber, effectAbsorberMaxNumber, effectAbsorberGenerateCount;

		public int[] specialPieces = new int[0];
		public int[] sinkers = new int[0];
		public int sinker1, sinker2;
		public int[] blockers = new int[0];
		public ImpressionInfo[] blockerInfos = new ImpressionInfo[0];
		public int[] numToGet = new int[0];
		public int[] scoreToReach = new int[0];
		public int[] easyProbability;
		public int[] normalProbability;

		public bool isClearUnderLayerGame, isClearIncreaserGame, isClearBlockerGame, isClearCageGame;
		public bool isClearFixedMultiBlocker, isClearColorMatchBlocker, isClearMoveBombGame, isClearRandomChangerGame;
		public bool isClearNormalBlockGame, isCollectSinkerGame, isCollectBoosterGame, isClearClimberGame;
		public bool iscaveBossGame, isClearBigBlokcerGame, isClearChameleonGame, isClearMultiColorBlocker;

		public bool isTimerGame;
		public int givenTime;
		public int allowedMoves;
		public int fixedMultiBlockerTargetCount, climberTargetCount, cavebossHealth, chameleonTargetCount, multiColorBlockerTargetCount;
		#endregion

		#region In the game
		/// <summary>Position in its theme, from 0.</summary>
		[JsonIgnore] public int Index { get; set; }
		/// <summary>The level's number in the whole game, from 1.</summary>
		[JsonIgnore] public int GlobalIndex { get; set; }
		[JsonIgnore] public Level Previous { get; set; }
		Record m_record = new Record();
		[JsonIgnore] public Record record { get { return m_record; } set { m_record = value; } }

		/// <summary>The first level is open; every other opens when the one before it is cleared.</summary>
		[JsonIgnore] public bool Opened { get { return Previous == null || Previous.record.Cleared; } }

		[JsonIgnore] public int StraightFailCount { get { return record.StraightFailCount; } set { record.StraightFailCount = value; } }

		/// <summary>A boss level shows the yeti, a treasure level the penguin, a timed one purple;
		/// the others take the colours in turn.</summary>
		[JsonIgnore] public LEVEL_TYPE Type
		{
			get
			{
				if (iscaveBossGame) return LEVEL_TYPE.YETI;
				if (isCollectSinkerGame) return LEVEL_TYPE.PENGUIN;
				if (isTimerGame) return LEVEL_TYPE.PURPLE;
				return (LEVEL_TYPE)(Index % 6);
			}
		}

		// Goal totals, counted from the panels and pieces as the level is loaded (CountGoals).
		[JsonIgnore] public int backlayersCount { get; set; }
		[JsonIgnore] public int SnowmanCount { get; set; }
		[JsonIgnore] public int CageCount { get; set; }
		[JsonIgnore] public int ColorMatchblockerCount { get; set; }
		[JsonIgnore] public int MoveBombCount { get; set; }
		[JsonIgnore] public int RandomChangerCount { get; set; }
		[JsonIgnore] public int CakeCount { get; set; }
		#endregion

		/// <summary>Counts the goals the level's cells hold: snowmen, cages and colour icings (panels
		/// 5, 6, 7), lava cakes (panel 3 whose info is 0, the cell that holds the cake), time bombs and
		/// mystery hats (pieces 8, 9). No kind makes an under-layer.</summary>
		public void CountGoals()
		{
			int index;
			for (int i = 0; i < panels.Length; i++)
			{
				if (panels[i] == 5) SnowmanCount++;
				else if (panels[i] == 6) CageCount++;
				else if (panels[i] == 7) ColorMatchblockerCount++;
				else if (panels[i] == 3 && !(i < panelInfos.Length && int.TryParse(panelInfos[i], out index) && index != 0)) CakeCount++;
			}
			foreach (int piece in pieces)
			{
				if (piece == 8) MoveBombCount++;
				else if (piece == 9) RandomChangerCount++;
			}
		}

		/// <summary>Keeps the record in PlayerPrefs.</summary>
		public void SaveContext() { SaveContext("Data.Level." + GlobalIndex, record); }

		internal static void SaveContext(string key, object record)
		{
			PlayerPrefs.SetString(key, JsonWriter.Serialize(record));
			PlayerPrefs.Save();
		}

		internal static T LoadContext<T>(string key) where T : new()
		{
			var text = PlayerPrefs.GetString(key, "");
			return text == "" ? new T() : JsonReader.Deserialize<T>(text);
		}
	}

	/// <summary>How one kind of blocker spawns: every interval moves, spawnCount at a time, keeping
	/// between minCount and maxCount on the board.</summary>
	public class ImpressionInfo
	{
		public bool enable;
		public int interval, minCount, maxCount, spawnCount;
	}
}
