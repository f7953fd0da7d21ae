using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The player's progress, shared by every scene and kept in PlayerPrefs by Save and Load.
/// </summary>
public static class PlayerData {
	public static int cash;
	public static int level;
	// The primary gun's levels packed as damage + zoom*100 + mag*10000 + stability*1000000.
	public static int currentGunStats;
	public static int magnum, reflex, adrenaline;
	public static int receivedPoint;
	public static int headShotToday, headShotStreak, shotsFiredToday, shotsHitToday;
	public static int zombieKilledToday, survivorsKilledToday, survivorsShot;
	public static int survivorSaved, totalSurvivorSaved;
	public static uint itemsUsedToday, itemsUsedTotal, headShotTotal;

	public static string primary = "M24";
	public static string nextScene;
	public static bool isFromGame, sniperSupport;

	public static List<Gun> guns = new List<Gun>();
	public static List<string> ownedPrimary = new List<string>{"M24"};
	public static List<string> bbmReceivedList = new List<string>();

	/// <summary>
	/// Writes the progress to PlayerPrefs, then calls the callback. The guns' levels are written
	/// only with saveGuns, since only the shop holds the live guns; in the game the list holds the
	/// shop's destroyed ones.
	/// </summary>
	public static void Save (Boo.Lang.ICallable callback, bool saveGuns = true) {
		PlayerPrefs.SetInt("cash", cash);
		PlayerPrefs.SetInt("level", level);
		PlayerPrefs.SetInt("magnum", magnum);
		PlayerPrefs.SetInt("reflex", reflex);
		PlayerPrefs.SetInt("adrenaline", adrenaline);
		PlayerPrefs.SetInt("receivedPoint", receivedPoint);
		PlayerPrefs.SetString("bbmReceivedList", string.Join(",", bbmReceivedList));
		PlayerPrefs.SetString("ownedPrimary", string.Join(",", ownedPrimary));
		PlayerPrefs.SetString("primary", primary);
		PlayerPrefs.SetInt("sniperSupport", sniperSupport ? 1 : 0);
		PlayerPrefs.SetInt("totalSurvivorSaved", totalSurvivorSaved);
		PlayerPrefs.SetInt("headShotTotal", (int)headShotTotal);
		PlayerPrefs.SetInt("survivorsShot", survivorsShot);
		PlayerPrefs.SetInt("itemsUsedTotal", (int)itemsUsedTotal);
		foreach (AchievementIDs id in Enum.GetValues(typeof(AchievementIDs)))
			if (id != AchievementIDs.maxValue)
				PlayerPrefs.SetInt("achievement_" + id, (bool)typeof(Achievments).GetField(id.ToString()).GetValue(null) ? 1 : 0);
		if (saveGuns) {
			foreach (Gun gun in guns) {
				if (gun == null) continue;
				PlayerPrefs.SetInt(GunKey(gun.gameObject.name),
					gun.damageLevel + gun.zoomLevel * 100 + gun.magLevel * 10000 + gun.stabilityLevel * 1000000);
			}
		}
		if (callback != null) callback.Call(new object[0]);
	}

	/// <summary>
	/// Reads the progress back from PlayerPrefs, the levels into the guns in guns, then calls the
	/// callback at once. A new player starts at level 0 owning the M24.
	/// </summary>
	public static void Load (Boo.Lang.ICallable callback) {
		cash = PlayerPrefs.GetInt("cash", 0);
		level = PlayerPrefs.GetInt("level", 0);
		magnum = PlayerPrefs.GetInt("magnum", 0);
		reflex = PlayerPrefs.GetInt("reflex", 0);
		adrenaline = PlayerPrefs.GetInt("adrenaline", 0);
		receivedPoint = PlayerPrefs.GetInt("receivedPoint", 0);
		bbmReceivedList = Split(PlayerPrefs.GetString("bbmReceivedList", string.Empty));
		ownedPrimary = Split(PlayerPrefs.GetString("ownedPrimary", "M24"));
		primary = PlayerPrefs.GetString("primary", "M24");
		sniperSupport = PlayerPrefs.GetInt("sniperSupport", 0) == 1;
		totalSurvivorSaved = PlayerPrefs.GetInt("totalSurvivorSaved", 0);
		headShotTotal = (uint)PlayerPrefs.GetInt("headShotTotal", 0);
		survivorsShot = PlayerPrefs.GetInt("survivorsShot", 0);
		itemsUsedTotal = (uint)PlayerPrefs.GetInt("itemsUsedTotal", 0);
		foreach (AchievementIDs id in Enum.GetValues(typeof(AchievementIDs)))
			if (id != AchievementIDs.maxValue)
				typeof(Achievments).GetField(id.ToString()).SetValue(null, PlayerPrefs.GetInt("achievement_" + id, 0) == 1);
		foreach (Gun gun in guns) {
			int levels = PlayerPrefs.GetInt(GunKey(gun.gameObject.name), 0);
			gun.damageLevel = levels % 100;
			gun.zoomLevel = levels % 10000 / 100;
			gun.magLevel = levels % 1000000 / 10000;
			gun.stabilityLevel = levels / 1000000;
		}
		currentGunStats = PlayerPrefs.GetInt(GunKey(primary), 0);
		if (callback != null) callback.Call(new object[0]);
	}

	// A gun's levels are kept under its prefab's name; instances carry "(Clone)".
	private static string GunKey (string gunName) {
		return "gun_" + gunName.Replace("(Clone)", string.Empty);
	}

	private static List<string> Split (string list) {
		return new List<string>(list.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries));
	}
}
