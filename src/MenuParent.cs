using UnityEngine;

/// <summary>
/// Base of the shop's menus: the shop manager calls MenuUpdate once per frame, and the exit prompt
/// runs through ExitYesNo.
/// </summary>
[System.Serializable]
public abstract class MenuParent : MonoBehaviour {
	public abstract void Start ();
	public abstract void ExitYesNo (float dT);
	public abstract void MenuUpdate (float dT);
}
