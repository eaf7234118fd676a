/*
 * Snapshot of the player's saved state, built from the loaded game data, the wallet inventory and
 * the daily reward values in PlayerPrefs. Each Theme and Level copies its own record from the same
 * data, indexed by theme and level.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserData {
	
	public string 					updatedTime;
	public Data.GameData.Record		gameData;
	public Theme[]					themes;
	public List<PriveLio.InventoryItem>	items;
	public string					dailyRewardDate;
	public int						dailyRewardIndex;
	
	public UserData() {
		// The timestamp has a line break between the date and the time.
		updatedTime = System.DateTime.Now.ToString("yyyy-MM-dd\nHH:mm:ss");
		
		gameData = DataContainer<Data.Root>.Data.gameData.record;
		
		themes = new Theme[DataContainer<Data.Root>.Data.themes.Length];
		int idx = 0;
		for(int i=0; i<DataContainer<Data.Root>.Data.themes.Length; i++) {
			themes[i] = new Theme(i);
			// baseIndex counts the levels in all earlier themes: themes with 3 and 5 levels get
			// baseIndex 0 and 3, and the theme after them gets 8.
			themes[i].baseIndex = idx;
			idx += themes[i].levels.Length;
		}
		
		items = PriveLio.Wallet.inventory;
		
		// When nothing is saved, these read an empty string and 0.
		dailyRewardDate = PlayerPrefs.GetString("dailyRewardDate");
		dailyRewardIndex= PlayerPrefs.GetInt("dailyRewardIndex");
	}
	
	public class Theme {
		public bool GainedReward;
		public bool	IsOpened;
		public int	baseIndex;
		public Level[] levels;

		/// <summary>
		/// Empty constructors leave every field at its default.
		/// </summary>
		public Theme() {
		}
		
		public Theme(int themeIdx) {
			GainedReward	= DataContainer<Data.Root>.Data.themes[themeIdx].record.GainedReward;
			IsOpened		= DataContainer<Data.Root>.Data.themes[themeIdx].record.IsOpened;
			levels			= new Level[DataContainer<Data.Root>.Data.themes[themeIdx].levels.Length];
			for(int levelIdx=0; levelIdx<DataContainer<Data.Root>.Data.themes[themeIdx].levels.Length; levelIdx++) {
				levels[levelIdx] = new Level(themeIdx, levelIdx);
			}
		}
		
		public class Level {
			public int Grade;
			public int Score;
			public bool Cleared;
			public int StraightFailCount;
			public Level() {
			}
			public Level(int themeIdx, int levelIdx) {
				Grade = DataContainer<Data.Root>.Data.themes[themeIdx].levels[levelIdx].record.Grade;
				Score = DataContainer<Data.Root>.Data.themes[themeIdx].levels[levelIdx].record.Score;
				Cleared = DataContainer<Data.Root>.Data.themes[themeIdx].levels[levelIdx].record.Cleared;
				StraightFailCount = DataContainer<Data.Root>.Data.themes[themeIdx].levels[levelIdx].record.StraightFailCount;
			}
		}
	}
}
