using UnityEngine;

/// <summary>
/// Marks a GUITexture as a button; the scripts that own it read its guiTexture and switch it with
/// enabled.
/// </summary>
[System.Serializable]
[AddComponentMenu("GUI/Button")]
public class Button : MonoBehaviour {
}
