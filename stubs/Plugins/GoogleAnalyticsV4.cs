// Stands in for the Google Analytics V4 plugin: keeps every hit it is given (readable by tests) and logs it.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Records each hit as one text line in a single static list shared by all instances and writes it
/// to the log, sending nothing, unlike the real plugin, which sends hits to Google Analytics.
/// </summary>
public class GoogleAnalyticsV4 : MonoBehaviour
{
	public static List<string> events = new List<string>();

	private void hit(string line) {
		events.Add(line);
		Debug.Log("analytics: " + line);
	}

	public void LogEvent(string category, string action, string label) {
		hit("event " + category + " / " + action + " / " + label);
	}

	public void LogEvent(string category, string action, string label, long value) {
		hit("event " + category + " / " + action + " / " + label + " / " + value);
	}

	public void LogException(string desc, bool isFatal) {
		hit("exception " + desc + " / " + isFatal);
	}

	public void LogItem(string transID, string name, string sku, string category, double price, long quantity) {
		hit("item " + transID + " / " + name + " / " + sku + " / " + category + " / " + price + " / " + quantity);
	}

	public void LogScreen(string title) {
		hit("screen " + title);
	}

	public void LogSocial(string network, string action, string target) {
		hit("social " + network + " / " + action + " / " + target);
	}

	public void LogTiming(string category, long interval, string name, string label) {
		hit("timing " + category + " / " + interval + " / " + name + " / " + label);
	}

	public void LogTransaction(string transID, string affiliation, double revenue, double tax, double shipping) {
		hit("transaction " + transID + " / " + affiliation + " / " + revenue + " / " + tax + " / " + shipping);
	}
}
