using System.Linq;

namespace Data
{
	/// <summary>The game's data: the themes with their episodes and levels, and the player's records.</summary>
	public class Root
	{
		public Theme[] themes;
		public Theme currentTheme { get; set; }
		public GameData gameData = new GameData();

		public int TotalStarCount { get { return themes.Sum(t => t.StarCount); } }
		public int TotalClearedLevelCount { get { return themes.Sum(t => t.ClearedLevelCount); } }

		/// <summary>Builds the tree from Resources once, then (again on each call) reads the saved
		/// records. The first theme and the first episode are open from the start.</summary>
		public void Initialize()
		{
			if (themes == null) themes = DataBuilder.TreeBuilder.Build();
			gameData.record = Level.LoadContext<GameData.Record>("Data.GameData");
			foreach (var theme in themes)
			{
				theme.record = Level.LoadContext<Theme.Record>("Data.Theme." + theme.Index);
				foreach (var episode in theme.episodes) episode.record = Level.LoadContext<Episode.Record>(episode.key);
				foreach (var level in theme.levels) level.record = Level.LoadContext<Level.Record>("Data.Level." + level.GlobalIndex);
			}
			themes[0].record.IsOpened = true;
			themes[0].episodes[0].record.IsOpened = true;
		}

		/// <summary>The episode of the theme that holds the level.</summary>
		public Episode GetEpisode(Theme theme, Level level)
		{
			return theme.episodes.FirstOrDefault(e => e.levels.Contains(level));
		}
	}
}
