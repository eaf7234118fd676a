using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PriveLio
{
	/// <summary>
	/// The player's items, every id in a fixed order. Gain and Use change the counts and call
	/// itemChangedCallback with the item and its new count; Save keeps them in PlayerPrefs.
	/// </summary>
	public static class Wallet
	{
		const string Key = "PriveLio.Wallet";

		/// <summary>Every item id, in the order the inventory keeps them.</summary>
		public static readonly string[] ItemIds = {
			"coin", "hammer", "honey_brush", "honey_stick", "magic_wand", "change_lollipop",
			"mystic_powder", "rainbow", "extra_move", "bomb_lollipop", "adsfree"
		};

		static List<InventoryItem> items;

		public static Action<InventoryItem, int> itemChangedCallback;

		public static List<InventoryItem> inventory
		{
			get
			{
				if (items == null) Load();
				return items;
			}
		}

		/// <summary>Reads the saved counts; ids never saved start at 0.</summary>
		public static void Load()
		{
			var saved = new Dictionary<string, int>();
			foreach (var pair in PlayerPrefs.GetString(Key, "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				var parts = pair.Split('=');
				int n;
				if (parts.Length == 2 && int.TryParse(parts[1], out n)) saved[parts[0]] = n;
			}
			items = ItemIds.Concat(saved.Keys.Where(k => !ItemIds.Contains(k)))
				.Select(id => new InventoryItem(id, saved.ContainsKey(id) ? saved[id] : 0)).ToList();
		}

		public static void Save()
		{
			PlayerPrefs.SetString(Key, string.Join(";", inventory.Select(i => i.id + "=" + i.count)));
			PlayerPrefs.Save();
		}

		/// <summary>The item, or null for an unknown id.</summary>
		public static InventoryItem Get(string id) { return inventory.FirstOrDefault(i => i.id == id); }

		public static int GetItemCount(string id)
		{
			var item = Get(id);
			return item == null ? 0 : item.count;
		}

		/// <summary>An unknown id joins the inventory; an empty one is ignored.</summary>
		public static void Gain(string id, int count, string source)
		{
			if (string.IsNullOrEmpty(id)) return;
			var item = Get(id);
			if (item == null) inventory.Add(item = new InventoryItem(id, 0));
			item.count += count;
			Debug.Log(string.Format("Wallet: +{0} {1} ({2})", count, id, source));
			if (itemChangedCallback != null) itemChangedCallback(item, item.count);
		}

		/// <summary>Grants every reward of a shop item.</summary>
		public static void Gain(ShopItem shopItem, string source)
		{
			foreach (var p in shopItem.rewards) Gain(p.itemId, p.count, source);
		}

		/// <summary>Spends; false, changing nothing, when fewer are held.</summary>
		public static bool Use(string id, int count)
		{
			var item = Get(id);
			if (item == null || item.count < count) return false;
			item.count -= count;
			if (itemChangedCallback != null) itemChangedCallback(item, item.count);
			return true;
		}
	}
}
