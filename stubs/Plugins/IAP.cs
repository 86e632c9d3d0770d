// Stand-in for the in-app billing plug-in: no store here, so purchases stay unpaid; only a test's CompletePurchaseForTest completes one.
using System;
using System.Collections.Generic;

public class IAP
{
	public static IAP instance = new IAP();

	public bool unlocked;
	public string starterPackProduct = "com.example.game.starterpack";
	public event Action<string> onPurchased;

	public List<string> purchaseRequests = new List<string>();

	/// <summary>Asks the store to buy a product; no store answers, so nothing is paid and onPurchased is not raised.</summary>
	public void Purchase(string productId)
	{
		purchaseRequests.Add(productId);
	}

	/// <summary>Tests only: the store reports the product as bought.</summary>
	public void CompletePurchaseForTest(string productId)
	{
		if (onPurchased != null) onPurchased(productId);
	}

	/// <summary>Tests: a fresh billing object with no handlers.</summary>
	public static void ResetForTest()
	{
		instance = new IAP();
	}
}
