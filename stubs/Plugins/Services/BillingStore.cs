// Stand-in for the store's in-app billing: nothing is paid unless a test sets Paid.
using System;
using System.Collections.Generic;

public static class BillingStore
{
	public delegate void OnPaid(string productId, string transactionId, string receipt, string signature);

	public static bool Paid;	// only a test sets this
	public static string[] QueriedProducts = new string[0];
	public static List<string> Purchased = new List<string>();

	public static void QueryProducts(string[] productIds)
	{
		QueriedProducts = productIds;
	}

	public static void Purchase(string productId, OnPaid onPaid, Action<string> onFail)
	{
		if (!Paid)
		{
			onFail("Payment was not completed.");
			return;
		}
		Purchased.Add(productId);
		onPaid(productId, "T" + Purchased.Count, Receipt(productId), string.Empty);
	}

	// onDone gets null when the purchases were given back, else the error
	public static void Restore(OnPaid onPaid, Action<string> onDone)
	{
		if (!Paid)
		{
			onDone("No purchases to restore.");
			return;
		}
		for (int i = 0; i < Purchased.Count; i++)
			onPaid(Purchased[i], "T" + (i + 1), Receipt(Purchased[i]), string.Empty);
		onDone(null);
	}

	static string Receipt(string productId)
	{
		return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(productId));
	}
}
