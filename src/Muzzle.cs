/*
 * Places a flash at a given pose, then fades its material's tint alpha each frame and deactivates
 * the object once it is fully transparent.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Misc/Fade And Disable")]

public class Muzzle : MonoBehaviour
{
	public float 	decaySpeed = 1.0f;
	public bool    randomZ = true;

	private Material mat;
	private Color col = Color.white;

	public void Awake()
	{
		mat = renderer.material;
	}

	public void Spawn(Vector3 where, Quaternion direction)
	{
		transform.position = where; transform.rotation = direction;
		if (randomZ)
		{
			Vector3 rotation = transform.eulerAngles;
			rotation.z = Random.Range(0,360);
			transform.eulerAngles = rotation;
		}
		gameObject.SetActive(true);
		// Resetting alpha to full lets a reused object restart its fade.
		col.a = 1.0f;
		mat.SetColor ("_TintColor", col);
	}

	public void Update ()
	{
		// With decaySpeed 2, alpha falls from 1 to 0 in about half a second.
		col.a -= Time.deltaTime * decaySpeed;
		mat.SetColor ("_TintColor", col);
		if (col.a <= 0)gameObject.SetActive(false);
	}
}
