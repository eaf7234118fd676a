namespace PriveLio
{
	/// <summary>One kind of item the player holds, and how many.</summary>
	public class InventoryItem
	{
		public string id;
		public int count;

		public InventoryItem() { }

		public InventoryItem(string id, int count)
		{
			this.id = id;
			this.count = count;
		}
	}
}
