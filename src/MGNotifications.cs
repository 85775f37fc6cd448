using System;

// Native OS dialogs, popups and toasts.
public static class MGNotifications
{
	// The game schedules no notifications, so it never asks for permission.
	public static bool isNotificationsAllowed { get { return false; } }

	public static void ShowOSNativeDialog(string title, string message, string okLabel, string cancelLabel, Action onOk) {
		NativeDialogs.ShowDialog(title, message, okLabel, cancelLabel, delegate(bool ok) {
			if (ok && onOk != null) onOk();
		});
	}

	public static void ShowOSNativePopup(string title, string message) {
		NativeDialogs.ShowDialog(title, message, "OK", null, null);
	}

	public static void ShowToast(string text, int duration) {
		NativeDialogs.ShowToast(text);
	}
}
