// Stand-in for the Prime31 plugins (Etcetera, Facebook for Android, Twitter for Android): not the
// plugins. A prompt or an alert prints itself and waits for the player's answer from the start
// command, which raises the event; a sign-in signs in at once; a post or a badge prints what it
// would publish.
using System;
using UnityEngine;

// Three scripts import the namespace; a namespace is only seen from another assembly through a type.
namespace Prime31
{
	public static class Plugins
	{
	}
}

public static class EtceteraManager
{
	public static event Action<string> singleFieldPromptTextEntered;
	public static event Action promptCancelled;
	public static event Action<string> remoteNotificationReceived;
	/// <summary>The button pressed in an alert, by its text.</summary>
	public static event Action<string> alertButtonClickedEvent;

	/// <summary>The open prompt's title and the open alert's text, or null.</summary>
	public static string sPrompt;
	public static string sAlert;
	internal static string[] aButtons;

	/// <summary>The player's answer to the open prompt.</summary>
	public static void AnswerPrompt(string _Text)
	{
		if (sPrompt == null) { Console.WriteLine("etcetera: no prompt is open"); return; }
		sPrompt = null;
		if (singleFieldPromptTextEntered != null) singleFieldPromptTextEntered(_Text);
	}

	public static void CancelPrompt()
	{
		if (sPrompt == null) { Console.WriteLine("etcetera: no prompt is open"); return; }
		sPrompt = null;
		if (promptCancelled != null) promptCancelled();
	}

	public static void PressAlertButton(string _Button)
	{
		if (sAlert == null || Array.IndexOf(aButtons, _Button) < 0) { Console.WriteLine("etcetera: no open alert has the button " + _Button); return; }
		sAlert = null;
		if (alertButtonClickedEvent != null) alertButtonClickedEvent(_Button);
	}

	/// <summary>A push notification arrives.</summary>
	public static void ReceiveNotification(string _Text)
	{
		Console.WriteLine("etcetera: notification " + _Text);
		if (remoteNotificationReceived != null) remoteNotificationReceived(_Text);
	}
}

public static class EtceteraBinding
{
	public static void showPromptWithOneField(string title, string message, string placeHolder, bool autocorrect)
	{
		EtceteraManager.sPrompt = title;
		Console.WriteLine("etcetera: prompt " + title);
	}

	public static string uniqueDeviceIdentifier() { return SystemInfo.deviceUniqueIdentifier; }

	public static void setBadgeCount(int badgeCount) { Console.WriteLine("etcetera: badge " + badgeCount); }

	public static void showAlertWithTitleMessageAndButtons(string title, string message, string buttonOne, string buttonTwo)
	{
		Show(title, message, new string[] { buttonOne, buttonTwo });
	}

	public static void showAlertWithTitleMessageAndButton(string title, string message, string button)
	{
		Show(title, message, new string[] { button });
	}

	static void Show(string title, string message, string[] buttons)
	{
		EtceteraManager.sAlert = title + ": " + message + " [" + string.Join("] [", buttons) + "]";
		EtceteraManager.aButtons = buttons;
		Console.WriteLine("etcetera: alert " + EtceteraManager.sAlert);
	}
}

public static class FacebookAndroidManager
{
	public static event Action authDidSucceedEvent;
	public static event Action<string> authDidFailEvent;
	internal static void SignedIn() { if (authDidSucceedEvent != null) authDidSucceedEvent(); }
}

public static class FacebookAndroid
{
	public static void showLoginDialog()
	{
		Console.WriteLine("facebook: signed in");
		FacebookAndroidManager.SignedIn();
	}

	public static void showPostMessageDialogWithOptions(string link, string linkName, string linkToImage, string caption)
	{
		Console.WriteLine("facebook: post \"" + caption + "\" link " + link);
	}
}

public static class FacebookBinding
{
	public static void postMessage(string message) { Console.WriteLine("facebook: post \"" + message + "\""); }
}

public static class TwitterAndroidManager
{
	public static event Action<string> loginDidSucceedEvent;
	public static event Action<string> loginDidFailEvent;
	internal static void SignedIn(string _User) { if (loginDidSucceedEvent != null) loginDidSucceedEvent(_User); }
}

public static class TwitterAndroid
{
	public static void showLoginDialog()
	{
		Console.WriteLine("twitter: signed in");
		TwitterAndroidManager.SignedIn("player");
	}

	public static void postUpdate(string update) { Console.WriteLine("twitter: post \"" + update + "\""); }
}

public static class TwitterBinding
{
	public static void postStatusUpdate(string status) { Console.WriteLine("twitter: post \"" + status + "\""); }
}
