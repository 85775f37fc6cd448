// Stands in for the native UI plugin: OS dialogs, toasts and the share sheet. The host prints them and
// answers the open dialog with its "dialog ok|cancel" command (Answer).
using System;
using UnityEngine;

public static class NativeDialogs
{
	private static Action<bool> _open;

	// cancel null: a one-button popup. onAnswer gets true for ok.
	public static void ShowDialog(string title, string message, string ok, string cancel, Action<bool> onAnswer) {
		Application.HostPrint("dialog: " + title + " - " + message + " [" + ok + (cancel != null ? "/" + cancel : "") + "]");
		_open = onAnswer ?? delegate(bool b) {};
	}

	// Answers the open dialog; false if none is open.
	public static bool Answer(bool ok) {
		Action<bool> answer = _open;
		if (answer == null) return false;
		_open = null;
		answer(ok);
		return true;
	}

	public static void ShowToast(string text) {
		Application.HostPrint("toast: " + text);
	}

	public static void Share(string text) {
		Application.HostPrint("share: " + text);
	}
}
