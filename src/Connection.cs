using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's messenger (BBM) session. Calls go to the messenger platform, and each message it
/// sends back reaches the current receiver's receive(string).
/// </summary>
public static class Connection {
	public static bool isGuest = true;
	public static string bbmID = string.Empty;
	public static string userName = string.Empty;
	public static List<string> bbmMessageBuffer = new List<string>();
	public static UnityScript.Lang.Array highScore = new UnityScript.Lang.Array();

	// The platform addresses its receiver by object name, so an object of that name in a later
	// scene receives too (the Shop's and the Game's main cameras).
	private static string receiver;

	public static void InitBBM () {
		BBM.Messenger.Init(Receive);
	}

	public static void SetBBMReceiver (GameObject go) {
		receiver = go.name;
	}

	public static void RegisterBBM () {
		BBM.Messenger.Register();
	}

	public static void ShareViaBBM (string text) {
		BBM.Messenger.Share(text);
	}

	public static void SendViaBBM (string bbmId, string token) {
		BBM.Messenger.Send(bbmId, token);
	}

	public static void OpenBBMContact () {
		BBM.Messenger.OpenContactPicker();
	}

	private static void Receive (string message) {
		GameObject go = receiver == null ? null : GameObject.Find(receiver);
		if (go) go.SendMessage("receive", message);
	}
}
