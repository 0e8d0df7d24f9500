// Stand-in for Prime31's Google in-app billing plug-in (GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo):
// plain and unpaid; billing is supported, a query finds only purchases a test recorded, every purchase attempt fails;
// answers come on a later frame via Engine.Later.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
	public enum GooglePurchaseState
	{
		Purchased,
		Canceled,
		Refunded
	}

	public string productId;
	public GooglePurchaseState purchaseState;
}

public class GoogleSkuInfo
{
	public string productId;
}

public static class GoogleIABManager
{
	public static Action billingSupportedEvent;
	public static Action<string> billingNotSupportedEvent;
	public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static Action<string> queryInventoryFailedEvent;
	public static Action<GooglePurchase> purchaseSucceededEvent;
	public static Action<string> purchaseFailedEvent;
}

public static class GoogleIAB
{
	static List<string> m_Purchased = new List<string>();

	// billingSupportedEvent on a later frame.
	public static void init(string publicKey)
	{
		Debug.Log("[Billing stand-in] init");
		Engine.Later(() =>
		{
			if (GoogleIABManager.billingSupportedEvent != null) GoogleIABManager.billingSupportedEvent();
		});
	}

	// queryInventorySucceededEvent on a later frame: the asked skus' infos, and a Purchased record for each asked sku a
	// test recorded (none otherwise).
	public static void queryInventory(string[] skus)
	{
		Debug.Log("[Billing stand-in] query inventory: " + string.Join(", ", skus));
		List<GooglePurchase> purchases = new List<GooglePurchase>();
		List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
		foreach (string sku in skus)
		{
			infos.Add(new GoogleSkuInfo() { productId = sku });
			if (m_Purchased.Contains(sku))
				purchases.Add(new GooglePurchase() { productId = sku, purchaseState = GooglePurchase.GooglePurchaseState.Purchased });
		}
		Engine.Later(() =>
		{
			if (GoogleIABManager.queryInventorySucceededEvent != null) GoogleIABManager.queryInventorySucceededEvent(purchases, infos);
		});
	}

	// Unpaid: purchaseFailedEvent on a later frame, always.
	public static void purchaseProduct(string sku)
	{
		Debug.Log("[Billing stand-in] purchase attempt: " + sku + " (no payment can be made here)");
		Engine.Later(() =>
		{
			if (GoogleIABManager.purchaseFailedEvent != null) GoogleIABManager.purchaseFailedEvent("Payment not made: billing is not available here (" + sku + ")");
		});
	}

	// Stand-in only: the one way a purchase is recorded; a test calls it itself. Later queries find it.
	public static void RecordPurchaseForTest(string sku)
	{
		if (!m_Purchased.Contains(sku))
			m_Purchased.Add(sku);
	}

	// Stand-in only (tests): no purchases, no event handlers.
	public static void ResetForTest()
	{
		m_Purchased.Clear();
		GoogleIABManager.billingSupportedEvent = null;
		GoogleIABManager.billingNotSupportedEvent = null;
		GoogleIABManager.queryInventorySucceededEvent = null;
		GoogleIABManager.queryInventoryFailedEvent = null;
		GoogleIABManager.purchaseSucceededEvent = null;
		GoogleIABManager.purchaseFailedEvent = null;
	}
}
