namespace PriveLio
{
	/// <summary>An entry of the shop table (Resources/ShopTable): its store product and rewards.</summary>
	public class ShopItem
	{
		public class Package
		{
			public string itemId;
			public int count;
		}

		public string id;
		public string priceId;
		public bool consumable;
		public Package[] rewards = new Package[0];

		public string GetPriceID() { return priceId; }
	}
}
