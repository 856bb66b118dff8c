// Stand-in for the billing service (IABAndroid and IABAndroidManager). It answers unpaid: init
// reports billing as supported, every purchase fails, and a restore finds nothing. Nothing in the
// program answers a purchase as paid; only a test may raise the manager's events itself.
using System;

public static class IABAndroidManager
{
	public static Action<bool> billingSupportedEvent;
	public static Action<string, string> purchaseSignatureVerifiedEvent;
	public static Action<string> purchaseSucceededEvent;
	public static Action<string> purchaseCancelledEvent;
	public static Action<string> purchaseRefundedEvent;
	public static Action<string> purchaseFailedEvent;
	public static Action transactionsRestoredEvent;
	public static Action<string> transactionRestoreFailedEvent;
}

public static class IABAndroid
{
	public static void init(string publicKey) => IABAndroidManager.billingSupportedEvent?.Invoke(true);
	public static void purchaseProduct(string productId) => IABAndroidManager.purchaseFailedEvent?.Invoke(productId);
	public static void restoreTransactions() => IABAndroidManager.transactionsRestoredEvent?.Invoke();
	public static void stopBillingService() { }
}
