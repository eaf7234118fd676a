/*
 * Walks the theme table in order, giving each theme its Index and baseIndex, linking it to the
 * theme before it, and loading each episode's levels in turn. A running counter numbers the levels
 * from 1 across the whole game and picks each level's file. Each level is chained to the one
 * loaded before it, across theme borders, so Level.Opened follows the whole game order.
 */
using System.Collections.Generic;
using Data;
using JsonFx.Json;
using UnityEngine;

namespace DataBuilder
{
	/// <summary>
	/// Builds the theme tree from Resources: the theme table (Themes: each theme's id and its
	/// episodes' level count, requireStarCount and rewardCoin) and the level definitions
	/// (Levels/N for level N, else Levels/default).
	/// </summary>
	public static class TreeBuilder
	{
		public class ThemeEntry
		{
			public string id;
			public EpisodeEntry[] episodes;
		}

		public class EpisodeEntry
		{
			public int levels;
			public int requireStarCount;
			public int rewardCoin;
		}

		public static Theme[] Build()
		{
			var table = JsonReader.Deserialize<ThemeEntry[]>(Resources.Load<TextAsset>("Themes").text);
			var defaultLevel = Resources.Load<TextAsset>("Levels/default").text;
			var themes = new Theme[table.Length];
			Level previous = null;
			// Levels loaded so far: a theme's baseIndex, and after the increment the level's
			// number; first-theme episodes of 10 and 15 levels give the second theme baseIndex 25,
			// and its first level loads Levels/26.
			int global = 0;
			for (int t = 0; t < table.Length; t++)
			{
				var theme = themes[t] = new Theme { id = table[t].id, Index = t, baseIndex = global };
				if (t > 0) themes[t - 1].Next = theme;
				var levels = new List<Level>();
				theme.episodes = new Episode[table[t].episodes.Length];
				for (int e = 0; e < theme.episodes.Length; e++)
				{
					var entry = table[t].episodes[e];
					var episode = theme.episodes[e] = new Episode { requireStarCount = entry.requireStarCount, rewardCoin = entry.rewardCoin, key = "Data.Episode." + t + "." + e };
					for (int i = 0; i < entry.levels; i++)
					{
						global++;
						var file = Resources.Load<TextAsset>("Levels/" + global);
						// A level with no file of its own plays the default definition.
						var level = JsonReader.Deserialize<Level>(file != null ? file.text : defaultLevel);
						level.Index = levels.Count;
						level.GlobalIndex = global;
						level.Previous = previous;
						level.CountGoals();
						previous = level;
						levels.Add(level);
						episode.levels.Add(level);
					}
				}
				theme.levels = levels.ToArray();
			}
			return themes;
		}
	}
}
