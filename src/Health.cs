using UnityEngine;
using System;

[System.Serializable] [AddComponentMenu("Core/Health")]
public class Health : MonoBehaviour
{
public float health;
public float maxHealth;
public Transform partHit;
public Vector3 bulletDir;

public virtual void Start ()
{
	health = maxHealth;
}

public virtual void ResetHealth()
{
	health = maxHealth;
}

//Use this function from other scripts so that you can fully control
//how much damage is done and what happens when you die
public virtual bool Hurt (float damage, Transform _partHit, Vector3 _bulletDir)
{
	// Hit part and direction are kept for scripts that react to the hit.
	bulletDir = _bulletDir;
	health -= damage;
	partHit = _partHit;

	if(health<0)
		health = 0;
	
	if (health == 0) return true;

	return false;

    }
}
