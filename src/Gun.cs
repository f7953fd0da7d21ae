/*
 * Models a scoped gun. Outside the Shop scene, Start unpacks upgrade levels from
 * PlayerData.currentGunStats, spawns the matching scope and bipod, derives final zoom, sway,
 * damage and magazine size, and pools five bullets for Shoot. Update counts down the fire cooldown
 * and drives aim sway. In the Shop only the scope and bipod lists are prepared for SetScope and
 * SetBipod.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable] [HideInInspector][AddComponentMenu("Core/Gun")]
		
public class Gun : MonoBehaviour
{

public string codeName;
public int price;

public int damage;
public float zoom;
public int stability; //0-100
public int magCap;
public int recoil;
public int fireRate; // /minute

public Bullet bullet;

//weapon customization
public int damageLevel, zoomLevel, stabilityLevel, magLevel;
public Vector2 sway;
public ArrayList scope;
public ArrayList bipod;

//WEAPON STATS
public int ammo;
public int zoomFinal;
public float stabilityFinal;
public float damageFinal;
public int capacityFinal;

public AudioClip shootSound;		// sound played when fired
public AudioClip emptySound;		// sound played when out of ammo
public AudioClip reloadSound;		// sound played when reloading

public float r2f;
public float rof;

private AudioSource audioSource;
private int i;

private float swayCtr;
private Renderer rend;
private GameObject bipodG;
private GameObject scopeG;
private ArrayList bulletPool;
private Transform muzzlePoint;
private int bulletCtr;
private RaycastHit hitInfo;

/// <summary>
/// Indexed by upgrade level, so each level must lie between 0 and 5.
/// </summary>
static private string[] scopeName = new string[] {"Scope1", "Scope3", "Scope2", "Scope4", "Scope5", "Scope6"};
static private string[] bipodName = new string[] {"Bipod0", "Bipod1", "Bipod2", "Bipod3", "Bipod4", "Bipod5"};

public virtual void Start ()
{
	rend = GetComponentInChildren(typeof(Renderer)) as Renderer;
	
	if (Application.loadedLevelName == "Shop")
	{
		if (scope == null) scope = new ArrayList();
		if (bipod == null) bipod = new ArrayList();
	}
	else
	{
		transform.localScale = Vector3.one * 0.2f;
		
		// currentGunStats packs four two-digit levels; for example 2030104 gives damage 4, zoom 1,
		// magazine 3 and stability 2.
		damageLevel = PlayerData.currentGunStats % 100;
		zoomLevel = Mathf.FloorToInt(PlayerData.currentGunStats % 10000 / 100);
		magLevel = Mathf.FloorToInt(PlayerData.currentGunStats % 1000000 / 10000);
		stabilityLevel = Mathf.FloorToInt(PlayerData.currentGunStats / 1000000);

		bipodG = Resources.Load("Bipods/"+bipodName[stabilityLevel]) as GameObject;
		bipodG = Instantiate(bipodG) as GameObject;
		bipodG.transform.parent = transform.FindChild("BipodPoint").transform;
		bipodG.transform.localPosition = Vector3.zero;
		bipodG.transform.localEulerAngles = Vector3.zero;
		bipodG.transform.localScale = Vector3.one;
		bipodG.gameObject.SetActive(true);
		
		scopeG = Resources.Load("Scopes/"+scopeName[zoomLevel]) as GameObject;
		
		scopeG = Instantiate(scopeG) as GameObject;
		
		scopeG.transform.parent = transform.FindChild("ScopePoint").transform;
		scopeG.transform.localPosition = Vector3.zero;
		scopeG.transform.localEulerAngles = Vector3.zero;
		scopeG.gameObject.SetActive(true);
		scopeG.transform.localScale = Vector3.one;
		
		muzzlePoint = transform.FindChild("MuzzlePoint");

		// Below zoom level 2 each level adds half a step, from 2 a full step; zoom 4 at level 1
		// gives 4.5, truncated to 4.
		zoomFinal = (int)(zoom + zoomLevel * (((zoomLevel>=2) ? 1 : 0.5f)));
		stabilityFinal = stability * (1+(stabilityLevel*0.2f));
		if (stabilityFinal > 100) stabilityFinal = 100;

		// Capped at 100, then inverted into sway: stability 60 at level 2 gives 84, leaving 16.
		stabilityFinal = 100 - stabilityFinal;

		damageFinal = damage * (1 + (damageLevel*0.1f));
		// For example magCap 5 at magLevel 3 gives 5 * 2.2 = 11 rounds.
		capacityFinal = (int)(magCap * (1 + (magLevel*0.4f)));

		audioSource = GetComponent(typeof(AudioSource)) as AudioSource;

		bulletPool = new ArrayList();
		Bullet bullet;
		for (i=0; i<5; i++){
			bullet = Instantiate(this.bullet) as Bullet;
			bullet.gameObject.SetActive(false);
			bullet.damage = (int)damageFinal;
			bulletPool.Add(bullet);
		}
	}
	// In the Shop branch capacityFinal is not computed here, so ammo takes whatever the field
	// already holds.
	ammo = capacityFinal;
}

public virtual void PlayReload()
{
	if (audioSource == null) return;
	if (reloadSound) audioSource.clip = reloadSound;
	audioSource.Play ();
}

public virtual void Reload()
{
	ammo = capacityFinal;
}

public virtual void SetScope (int scopeNo)
{
	for (i=0; i<scope.Count; i++){
		(scope[i] as GameObject).gameObject.SetActive(false);
	}
	(scope[scopeNo] as GameObject).gameObject.SetActive(true);
}

public virtual void SetBipod (int bipodNo)
{
	for (i=0; i<bipod.Count; i++){
		(bipod[i] as GameObject).gameObject.SetActive(false);
	}
	(bipod[bipodNo] as GameObject).gameObject.SetActive(true);
}

public virtual void SetVisible (bool val)
{
	if (scopeG != null) scopeG.SetActive(val);
	if (bipodG != null) bipodG.SetActive(val);
}

/// <summary>
/// Returns the recoil when a bullet fires, -1 when the cooldown had expired but nothing fired
/// (empty magazine or every pooled bullet active), and 0 while cooling down.
/// </summary>
public virtual float Shoot ()
{
	float recoil;
	
	if (r2f <= 0)
	{
		// The cooldown restarts even on an empty click; fireRate 120 gives 0.5 seconds.
		rof = r2f = 60f/fireRate;
	
		if (ammo > 0)
		{
			for (i=0; i<bulletPool.Count; i++)
			{
				// Advancing before checking makes the search round-robin from the last bullet
				// used, over one pass of the pool.
				bulletCtr++;
				if(bulletCtr >= bulletPool.Count) bulletCtr = 0;
				if((bulletPool[bulletCtr] as Bullet).gameObject.activeSelf==false){
					ammo--;
					(bulletPool[bulletCtr] as Bullet).Spawn(muzzlePoint.position, transform.eulerAngles, damageFinal, 999);

					if (SettingData.sound)
					{
						audioSource.clip = shootSound;
						audioSource.Play ();
					}
					recoil = this.recoil;
					
					return recoil;
				}
			}
		}
		else //OUT OF AMMO
		{
			if (emptySound&&SettingData.sound){
				audioSource.clip = emptySound;
				audioSource.Play ();
			}
			
		}
		
		return -1;
	}
	return 0;
}

public virtual void Update ()
{
	swayCtr += Time.deltaTime;
	
	//sway
	sway.x = stabilityFinal * Mathf.Sin(swayCtr*2) * 0.002f;
	// Sway amplitude scales with stabilityFinal: 16 gives 0.032.
	sway.y = stabilityFinal * Mathf.Cos(swayCtr) * 0.002f;

	// Dividing by timeScale counts real time under slow motion; the check skips the countdown
	// while paused.
	if (r2f > 0 && Time.timeScale > 0)
	r2f -= Time.deltaTime/Time.timeScale;
}
}
