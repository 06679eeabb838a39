// Stand-in for the AppC item store SDK (billing). Nothing can be bought here: every item answers 0
// (unpaid) unless a test's own call sets its count; opening the store only logs it.
using System.Collections.Generic;
using UnityEngine;

namespace AppC
{
	public static class ItemStore
	{
		static readonly Dictionary<string, int> counts = new Dictionary<string, int>();

		public static int GetItemCount(string itemId)
		{
			int count;
			return counts.TryGetValue(itemId, out count) ? count : 0;
		}

		public static void OpenItemStoreView() { Debug.Log("AppC.ItemStore: item store opened"); }

		/// For tests only: the count the store answers for an item, as after a payment.
		public static void SetItemCount(string itemId, int count) { counts[itemId] = count; }
	}
}
