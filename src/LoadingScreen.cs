using UnityEngine;

/// <summary>
/// Script of the LoadingScreen scene: loads the scene its caller named in PlayerData.nextScene.
/// </summary>
[System.Serializable]
public class LoadingScreen : MonoBehaviour {
	public virtual void Start () {
		Application.LoadLevel(PlayerData.nextScene);
	}
}
