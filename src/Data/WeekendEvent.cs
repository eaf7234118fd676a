namespace Data
{
	/// <summary>A weekend event: a block to collect and three quests, each a quantity of it.</summary>
	public class WeekendEvent
	{
		public class CollectBlock
		{
			public int blockNumber;
			public int color;
		}

		public string name;
		public CollectBlock[] collectBlocks;
		public WeekendQuest[] quests;
	}

	/// <summary>One quest of a weekend event and its two rewards (CALENDAR_ITEM_TYPE numbers).</summary>
	public class WeekendQuest
	{
		public class RewardItem
		{
			public int typeNumber;
			public int rewardCount;
		}

		public int index;
		public int quantity;
		public RewardItem[] rewardItems;
	}
}
