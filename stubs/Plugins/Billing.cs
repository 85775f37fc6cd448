// Stands in for the store's billing service (Google Play Billing / App Store): the game's products and the
// player's purchases. Nothing is paid: every purchase and restore answers unpaid, unless a test's own call
// to SetPaidForTest marks a product as paid. Answers arrive on the next frame.
using System;
using System.Collections.Generic;

public static class Billing
{
	private static Dictionary<string, string> _titles = new Dictionary<string, string> { { "gopremium", "Remove Ads" }, { "piggybank", "Piggy Bank" } };
	private static Dictionary<string, float> _prices = new Dictionary<string, float> { { "gopremium", 1.99f }, { "piggybank", 2.99f } };
	private static HashSet<string> _paid = new HashSet<string>();

	public static bool isReady { get { return true; } }

	// Tests only.
	public static void SetPaidForTest(string productId, bool paid = true) {
		if (paid) _paid.Add(productId);
		else _paid.Remove(productId);
	}

	public static string GetTitle(string productId) {
		string t;
		return _titles.TryGetValue(productId, out t) ? t : productId;
	}

	public static float GetPrice(string productId) {
		float p;
		return _prices.TryGetValue(productId, out p) ? p : 0f;
	}

	public static void Purchase(string productId, Action<bool> onResult) {
		bool paid = _titles.ContainsKey(productId) && _paid.Contains(productId);
		PluginPump.NextFrame(delegate {
			UnityEngine.Application.HostPrint("billing: " + GetTitle(productId) + " " + (paid ? "paid" : "unpaid"));
			onResult(paid);
		});
	}

	// Answers with the products the player owns.
	public static void Restore(Action<List<string>> onResult) {
		List<string> owned = new List<string>();
		foreach (string id in _titles.Keys) {
			if (_paid.Contains(id)) owned.Add(id);
		}
		PluginPump.NextFrame(delegate { onResult(owned); });
	}
}
