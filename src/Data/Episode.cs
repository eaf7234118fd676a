using System.Collections.Generic;

namespace Data
{
	/// <summary>A run of a theme's levels behind one gate: its first level opens with enough stars,
	/// its last carries a chest of rewardCoin.</summary>
	public class Episode
	{
		public class Record
		{
			public bool IsOpened;
			public bool GainedReward;
		}

		public List<Level> levels = new List<Level>();
		public int requireStarCount;
		public int rewardCoin;
		public Record record = new Record();

		internal string key;

		public void SaveContext() { Level.SaveContext(key, record); }
	}
}
