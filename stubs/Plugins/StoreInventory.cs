// Stand-in for the Soomla store (billing) inventory: every balance is 0 unless a test sets it.
using System.Collections.Generic;

namespace Soomla.Store
{
	public static class StoreInventory
	{
		static readonly Dictionary<string, int> balances = new Dictionary<string, int>();

		public static int GetItemBalance(string itemId)
		{
			int balance;
			return balances.TryGetValue(itemId, out balance) ? balance : 0;
		}

		// For tests only.
		public static void SetItemBalanceForTests(string itemId, int balance)
		{
			balances[itemId] = balance;
		}
	}
}
