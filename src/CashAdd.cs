/*
 * Shows a "+amount" text pinned to a world point. Spawn places and activates it, Update
 * re-projects the point into viewport space each frame, and after one second it deactivates
 * itself.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Misc/Cash Adder")]
public class CashAdd : MonoBehaviour
{
	public void Start()
	{
		cam = Camera.main;
	}

	public void Spawn(Vector3 _post, int amount)
	{
		post = _post;
		
		if (Camera.main) transform.position = Camera.main.WorldToViewportPoint (post);
		cashText.text = "+"+amount;
		gameObject.SetActive(true);
		Invoke("Deactivate", 1);
	}

	public void Update () 
	{
		if (Camera.main) transform.position = Camera.main.WorldToViewportPoint (post);
	}

	public void Deactivate()
	{
		gameObject.SetActive(false);
	}

	public GUIText cashText;
	private Camera cam;
	private Vector3 post;
}
