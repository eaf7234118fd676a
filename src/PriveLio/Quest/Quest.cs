namespace PriveLio.Quest
{
	public enum STATE
	{
		TRACKING,
		ACHIEVED,
		REWARDED
	}

	/// <summary>A local quest: tracked until achieved, then rewarded with RewardCount coins.</summary>
	public class Quest
	{
		public string Title;
		public string Description;
		public STATE State { get; set; }
		public int RewardCount;
	}
}
