/*
 * Scatters an explosive prop at a random spot on the ground when it wakes. Once its Health falls
 * to zero or below, it is replaced by its own copy of an explosion effect, with Update polling the
 * Health found in Awake each frame.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Core/Explosive")]
public class Explosive : MonoBehaviour
{
    Health health;
    RaycastHit hitInfo;

    public GameObject explotion;

    public virtual void Awake()
    {
        // Random.Range with ints excludes the upper bound, so x and z are whole numbers from -40
        // to 39; y starts at 50 so the downward ray can find the ground.
        var position = transform.position;
        position.x = Random.Range(-40, 40);
        transform.position = position;
        position = transform.position;
        position.z = Random.Range(-40, 40);
        transform.position = position;
        position = transform.position;
        position.y = 50;
        transform.position = position;

        // If nothing lies below within 9999 units, the object stays at height 50.
        if (Physics.Raycast(transform.position, Vector3.down, out hitInfo, 9999))
            transform.position = hitInfo.point;

        health = (Health)gameObject.GetComponent(typeof(Health));
        // Replaces the prefab reference with a hidden instance owned by this explosive.
        explotion = (GameObject)Instantiate(explotion);
        explotion.SetActive(false);
    }

    public virtual void Update()
    {
        if (health.health <= 0)
        {
            explotion.transform.position = transform.position;
            explotion.SetActive(true);
            if (explotion.particleSystem != null)
                explotion.particleSystem.Play();
            gameObject.SetActive(false);
        }
    }
}
