/// <summary>What the reward popup shows and grants; From is the wallet's source tag.</summary>
public class RewardItem
{
	public int Count;
	public string Title;
	public string Description;
	public REWARD_ITEM_TYPE Type;
	public string From;
}
