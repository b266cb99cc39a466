// Stand-in for Prime31's Android in-app billing plugin (IABAndroid, IABAndroidManager): a store where nothing was bought.
// init reports billing supported, restoreTransactions restores nothing, purchaseProduct is answered as cancelled.
// The callback methods of IABAndroidManager are what the plugin's native side calls to raise the events:
// nothing in the game calls them, so only a test's own call can report a purchase.
using System;

public class IABAndroid
{
	public static void init(string publicKey)
	{
		IABAndroidManager.billingSupported("true");
	}

	public static void restoreTransactions()
	{
	}

	public static void purchaseProduct(string productId)
	{
		IABAndroidManager.purchaseCancelled(productId);
	}
}

public class IABAndroidManager
{
	public static event Action<bool> billingSupportedEvent;
	public static event Action<string> purchaseSucceededEvent;
	public static event Action<string> purchaseCancelledEvent;
	public static event Action<string> purchaseRefundedEvent;

	public static void billingSupported(string supported)
	{
		if(billingSupportedEvent != null)
			billingSupportedEvent(supported == "true");
	}

	public static void purchaseSucceeded(string productId)
	{
		if(purchaseSucceededEvent != null)
			purchaseSucceededEvent(productId);
	}

	public static void purchaseCancelled(string productId)
	{
		if(purchaseCancelledEvent != null)
			purchaseCancelledEvent(productId);
	}

	public static void purchaseRefunded(string productId)
	{
		if(purchaseRefundedEvent != null)
			purchaseRefundedEvent(productId);
	}
}
