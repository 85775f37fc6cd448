/*
 * Purchases and restores go to Billing and report back through events. A purchase raises
 * TransactionComplete once, as succeeded or failed. A restore raises it as restored for each owned
 * product and then raises PurchasesRestored once.
 */
using System;
using System.Collections.Generic;

public enum IAP_GENERIC_STATE
{
	failed,
	deferred,
	succeeded,
	restored
}

// In-app purchases through the store's billing service. Results arrive later, as events.
public static class MGIAP
{
	public static event Action<IAP_GENERIC_STATE, string> TransactionComplete;
	// The string is an error message when the restore failed.
	public static event Action<IAP_GENERIC_STATE, string> PurchasesRestored;

	public static bool isStoreReady { get { return Billing.isReady; } }

	public static void purchaseItem(string productID) {
		Billing.Purchase(productID, delegate(bool paid) {
			if (TransactionComplete != null) TransactionComplete(paid ? IAP_GENERIC_STATE.succeeded : IAP_GENERIC_STATE.failed, productID);
		});
	}

	public static void RestorePurchases() {
		// An empty owned list reports failed with a message, and otherwise restored with an empty
		// string.
		Billing.Restore(delegate(List<string> owned) {
			foreach (string id in owned) {
				if (TransactionComplete != null) TransactionComplete(IAP_GENERIC_STATE.restored, id);
			}
			if (PurchasesRestored != null) {
				if (owned.Count > 0) PurchasesRestored(IAP_GENERIC_STATE.restored, string.Empty);
				else PurchasesRestored(IAP_GENERIC_STATE.failed, "No purchases to restore.");
			}
		});
	}

	/// <summary>
	/// The title and the unformatted float price come straight from Billing.
	/// </summary>
	public static string getDisplayName(string productID) {
		return Billing.GetTitle(productID);
	}

	public static float getUnformattedPrice(string productID) {
		return Billing.GetPrice(productID);
	}
}
