using System.Linq;

namespace Data
{
	/// <summary>One area of the world map and its levels, split into episodes.</summary>
	public class Theme
	{
		public class Record
		{
			public bool IsOpened;
			public bool GainedReward;
		}

		public string id;
		public int Index;
		/// <summary>The number of levels in all earlier themes.</summary>
		public int baseIndex;
		public Level[] levels;
		public Episode[] episodes;
		public Theme Next;
		public Record record = new Record();

		public int LevelCount { get { return levels.Length; } }
		public int StarCount { get { return levels.Sum(l => l.record.Grade); } }
		public int ClearedLevelCount { get { return levels.Count(l => l.record.Cleared); } }

		public void SaveContext() { Level.SaveContext("Data.Theme." + Index, record); }
	}
}
