/*
 * Sets its path's shared cost to 1 when nothing lies between 5 units above it and 1 unit above the
 * Player-tagged object, else to 9999.
 */
using UnityEngine;
using System;
using UnityScript.Lang;

[System.Serializable]
public class Invisibarrier : MonoBehaviour {

public int pathID;

static public UnityScript.Lang.Array layerCost = new UnityScript.Lang.Array(1, 1, 1, 1, 1);

public virtual void Start ()
{
	DelayedStart();
}

public virtual void DelayedStart ()
{
	if (Physics.Linecast(transform.position+Vector3.up*5, GameObject.FindGameObjectWithTag("Player").transform.position+Vector3.up*1)==false)
		layerCost[pathID-1] = 1;
	else
		layerCost[pathID-1] = 9999;

}
}
