// Stand-in for the billing service (in-app purchases and the store page). A purchase answers
// unpaid: only a test's own call makes it answer paid (AnswerPaidForTests: internal, so seen by
// the game's assembly, where no script sets it, and by the tests). Restore restores nothing; IsRich is false. The catalogue look-ups read the shop
// table shipped in src/Resources (ShopTable.json).
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using JsonFx.Json;
using UnityEngine;

[assembly: InternalsVisibleTo("Tests")]

namespace PriveLio.Store
{
	public class UncleBill
	{
		internal static bool AnswerPaidForTests;
		ShopItem[] table;

		/// <summary>An ad-free owner. The stand-in's store knows no purchases.</summary>
		public static bool IsRich { get { return false; } }

		public static void AskForBuy(string priceId, bool consumable, Action<bool> onDone)
		{
			Debug.Log("Billing: purchase of " + priceId + (AnswerPaidForTests ? " paid" : " not paid"));
			if (onDone != null) onDone(AnswerPaidForTests);
		}

		public static void RestoreAllPurchases(Action<string[]> onDone)
		{
			if (onDone != null) onDone(new string[0]);
		}

		public static void OpenStore(string appId = null, bool review = false) { Debug.Log("Billing: open the store page"); }

		ShopItem[] Table
		{
			get
			{
				if (table == null)
				{
					var text = Resources.Load<TextAsset>("ShopTable");
					table = text == null ? new ShopItem[0] : JsonReader.Deserialize<ShopItem[]>(text.text);
				}
				return table;
			}
		}

		public ShopItem GetShopItemByID(string id) { return Table.FirstOrDefault(i => i.id == id); }

		/// <summary>Null for an unknown price id.</summary>
		public ShopItem GetShopItemByPriceID(string priceId) { return Table.FirstOrDefault(i => i.priceId == priceId); }
	}
}
