/*
 * Keeps the game-wide record, which SaveContext writes as JSON to PlayerPrefs under the key
 * Data.GameData, the key Root.Initialize reads back.
 */
namespace Data
{
	/// <summary>The player's record across the whole game.</summary>
	public class GameData
	{
		public class Record
		{
			public bool Rated;
			public int BestScore;
			public int TotalClearedLevelCount;
			public int BombLollipopCount, RainbowLollipopCount;
			public bool BombLollipopUnlocked, RainbowUnlocked, ExtraMoveUnlocked;
			public int RecentPlayedLevel;
		}

		public Record record = new Record();

		public void SaveContext() { Level.SaveContext("Data.GameData", record); }
	}
}
