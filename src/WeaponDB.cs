/*
 * Holds a static table of five damage values, indexed from zero.
 */
using UnityEngine;

[System.Serializable]
public class WeaponDB : MonoBehaviour {
	
	public static int[] M24_damage = {1,2,3,4,5};
	
}
