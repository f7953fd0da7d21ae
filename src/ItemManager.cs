/*
 * Builds and animates a 3D wheel of guns. StartGame clones every gun prefab, spaces the copies
 * evenly on a circle of radius 10, and gives each copy its own clones of every scope and bipod
 * prefab. It then registers the guns with PlayerData, loads saved data, applies each gun's levels
 * and hides the group. ShowGuns resets the wheel to the equipped gun. WeaponSelection spins the
 * wheel with horizontal mouse drags and reports the gun at the front, while Idle shrinks the wheel
 * around the equipped gun. EquipWeapon commits the front gun from the latest WeaponSelection
 * frame.
 */
using System;
using System.Collections;

using UnityEngine;

[Serializable]
[AddComponentMenu("Shop/Item Manager")]
public class ItemManager : MonoBehaviour
{
	public Gun[] guns;
	public GameObject[] scope;
	public GameObject[] bipod;

	private Transform cam;
	private int i;
	private ShopManager shopManager;
	private GameObject gunGroup;
	/// <summary>
	/// Gun at the front of the wheel. WeaponSelection resets it to −1 each frame and sets it only
	/// if some gun reaches the front.
	/// </summary>
	private int selectedGun;
	private int equippedGun;
	private float equippedAngle;
	
	private float weaponWheel;
	/// <summary>
	/// Degrees between neighbouring guns, 360 / count; with 6 guns this is 60.
	/// </summary>
	private float clickSize;
	private float dragStart;
	/// <summary>
	/// Current drag in degrees: a drag across the full screen width equals 240°.
	/// </summary>
	private float dragSize;
	private int indexStart;
	/// <summary>
	/// Wheel offset in gun slots. ShowGuns sets it to −equippedGun so the equipped gun sits at
	/// angle 0, the front.
	/// </summary>
	private int index;
	private bool selectWeaponRequest;
	/// <summary>
	/// Set on every Idle frame, so the first WeaponSelection frame after Idle skips both input and
	/// animation.
	/// </summary>
	private bool buttonDelayer;
	/// <summary>
	/// Wheel radius. WeaponSelection grows it toward 15 and Idle shrinks it toward 0, each at 50
	/// units per second.
	/// </summary>
	private float wheelSize;

	public virtual void StartGame ()
	{
		cam = (Camera.main.transform);
		gunGroup = new GameObject();
		shopManager = (ShopManager)(this.GetComponent(typeof(ShopManager)));
		gunGroup.transform.position = Vector3.zero;
		for(i=0;i<guns.Length;i++){
			guns[i] = (Gun)(Instantiate(guns[i]));
			
			Vector3 position = guns[i].transform.position;
			// i*360/guns.Length is integer division done before the degree conversion, so with 7
			// guns each step is 51° rather than 51.43°.
			position.x = Mathf.Sin(Mathf.Deg2Rad*(i*360/guns.Length))*10;
			guns[i].transform.position = position;
			position = guns[i].transform.position;
			position.z = -Mathf.Cos(Mathf.Deg2Rad*(i*360/guns.Length))*10;
			guns[i].transform.position = position;
			Vector3 angles = guns[i].transform.eulerAngles;
			angles.y = 45;
			guns[i].transform.eulerAngles = angles;
			
			guns[i].transform.parent = gunGroup.transform;
			int j;
			// Each pass replaces scope[j] with its new clone, so the next gun receives a copy of
			// that clone; every gun still ends up with one object per entry.
			for(j=0;j<scope.Length;j++){
				scope[j] = (GameObject)(Instantiate(scope[j]));
				scope[j].transform.parent = guns[i].transform.FindChild("ScopePoint").transform;
				scope[j].transform.localPosition = Vector3.zero;
				scope[j].transform.localEulerAngles = Vector3.zero;
				scope[j].gameObject.SetActive(false);
				if(guns[i].scope == null)
					guns[i].scope = new ArrayList();
				guns[i].scope.Add(scope[j]);
			}
			// zoomLevel is used as an index into the scope array, so it must stay below
			// scope.Length. The bipod array below follows the same rule with stabilityLevel.
			scope[guns[i].zoomLevel].gameObject.SetActive(true);
			
			for(j=0;j<bipod.Length;j++){
				bipod[j] = (GameObject)(Instantiate(bipod[j]));
				bipod[j].transform.parent = guns[i].transform.FindChild("BipodPoint").transform;
				bipod[j].transform.localPosition = Vector3.zero;
				bipod[j].transform.localEulerAngles = Vector3.zero;
				bipod[j].gameObject.SetActive(false);
				if(guns[i].bipod == null)
					guns[i].bipod = new ArrayList();
				guns[i].bipod.Add(bipod[j]);
			}
			bipod[guns[i].stabilityLevel].gameObject.SetActive(true);
			
			
			PlayerData.guns.Add(guns[i]);
			// Names are compared with Unity's "(Clone)" suffix removed, and an owned gun gets a
			// price of 0.
			if(PlayerData.ownedPrimary.Contains(guns[i].gameObject.name.Replace("(Clone)",string.Empty)))
				guns[i].price = 0;
			// If no gun matches PlayerData.primary, equippedGun keeps its previous value, which
			// starts at 0.
			if(PlayerData.primary == guns[i].gameObject.name.Replace("(Clone)",string.Empty))
				equippedGun = i;
		}
		// Load runs only after all guns are in PlayerData.guns, and the loop below applies the
		// levels as they stand after loading.
		PlayerData.Load(null);
		for(i=0;i<guns.Length;i++){
			guns[i].SetScope(guns[i].zoomLevel);
			guns[i].SetBipod(guns[i].stabilityLevel);
		}
		shopManager.ShowWeaponStats(guns[0]);

		HideGuns();
		// clickSize is set here, so WeaponSelection and Idle need StartGame to have run first.
		clickSize = 360f/guns.Length;
	}

	public virtual void HideGuns (){
		if(gunGroup)
			gunGroup.SetActive(false);
	}

	public virtual void ShowGuns (){
		if(gunGroup)
			gunGroup.SetActive(true);
		dragSize = 0;
		index=-equippedGun;
		selectedGun = equippedGun;
	}

	public virtual Gun GetSelectedGun (){
		return guns[equippedGun];
	}
	
	public virtual void WeaponSelection (float dT ){
		selectedGun = -1;

		if(buttonDelayer)
			buttonDelayer = false;
		else{
			if(Input.GetMouseButtonDown(0)){
				dragStart = Input.mousePosition.x;
				indexStart = index;
			}
			
			if(Input.GetMouseButton(0))
				dragSize = -(Input.mousePosition.x - dragStart)*240/Screen.width;
			if(Input.GetMouseButtonUp(0)){
				// On release the drag snaps to whole slots. With clickSize 60, a 100° drag rounds
				// to 2, so index drops by 2 and is then wrapped into 0..count−1.
				index -= Mathf.RoundToInt(dragSize/clickSize);
				while(index < 0)
					index += guns.Length;
				index %=  guns.Length;
				dragSize = 0;
				selectWeaponRequest = true;
			}else
				selectWeaponRequest = false;
			
			wheelSize+= dT*50;
			wheelSize = Mathf.Clamp(wheelSize, 0, 15);
			for(i=0;i<guns.Length;i++){
				guns[i].gameObject.SetActive(true);
				
				// Each gun sits at angle (i + index) × clickSize − dragSize on a circle of radius
				// wheelSize, pushed back by 15 − wheelSize. Angle 0 gives z = −15, the nearest
				// point.
				float zValue = -(15-wheelSize) - Mathf.Cos(Mathf.Deg2Rad*(-dragSize + (i+index)*clickSize))*wheelSize;
				Vector3 position = guns[i].transform.position;
				position.z = zValue;
				guns[i].transform.position = position;
				
				// z ≤ −wheelSize means wheelSize × (2 − cos angle) ≤ 15. At radius 7.5 this admits
				// guns up to 90° off; at radius 15 it needs cos = 1. When several guns pass, the
				// highest index wins.
				if(guns[i].transform.position.z <= -wheelSize){
					selectedGun = i;
					Vector3 angles = guns[i].transform.eulerAngles;
					angles.y = guns[i].transform.eulerAngles.y + dT * 30;
					guns[i].transform.eulerAngles = angles;
					position = guns[i].transform.position;
					// The front gun slides toward x = 0 and turns 30° per second instead of taking
					// its place on the circle.
					position.x = Mathf.Lerp(guns[i].transform.position.x, 0, dT*10);
					guns[i].transform.position = position;
				}else{
					Vector3 angles = guns[i].transform.eulerAngles;
					angles.y = 45;
					guns[i].transform.eulerAngles = angles;
					float xValue = Mathf.Sin(Mathf.Deg2Rad*(-dragSize + (i+index)*clickSize))*wheelSize;
					position = guns[i].transform.position;
					position.x = xValue;
					guns[i].transform.position = position;
				}
			}
		
			// Stats are shown only on the release frame, and only if some gun is at the front.
			if(selectWeaponRequest)
				if(selectedGun >= 0)
					shopManager.ShowWeaponStats(guns[selectedGun]);
		}
	}

	public virtual Gun EquipWeapon (){
		// Needs a preceding WeaponSelection frame with a gun at the front; otherwise selectedGun
		// is −1.
		equippedGun = selectedGun;
		return guns[equippedGun];
	}

	public virtual void Idle ( float dT  ){
		buttonDelayer = true;
		wheelSize-= dT*50;
		wheelSize = Mathf.Clamp(wheelSize, 0, 15);
		for(i=0;i<guns.Length;i++){
			// Angles here are measured from the equipped gun, which sits at angle 0 whatever index
			// holds.
			float zValue = -(15-wheelSize) - Mathf.Cos(Mathf.Deg2Rad*((i-equippedGun)*clickSize))*wheelSize;
			Vector3 position = guns[i].transform.position;
			position.z = zValue;
			guns[i].transform.position = position;
			
			if(i==equippedGun){
				// In the customize menu the equipped gun moves left to x = −2 and turns toward
				// 140°. Otherwise it returns to x = 0 and keeps spinning.
				if(shopManager.currentMenu == ShopStatus.customize){
					position = guns[i].transform.position;
					position.x = Mathf.Lerp(guns[i].transform.position.x, -2, dT*10);
					guns[i].transform.position = position;
					Vector3 angles = guns[i].transform.eulerAngles;
					angles.y = Mathf.LerpAngle(guns[i].transform.eulerAngles.y, 140, dT*10);
					guns[i].transform.eulerAngles = angles;
				}else{
				position = guns[i].transform.position;
				position.x = Mathf.Lerp(guns[i].transform.position.x, 0, dT*10);
				guns[i].transform.position = position;
				Vector3 angles = guns[i].transform.eulerAngles;
				angles.y = guns[i].transform.eulerAngles.y + dT * 30;
				guns[i].transform.eulerAngles = angles;}
				guns[i].gameObject.SetActive(true);
			}else{
				float xValue = Mathf.Sin(Mathf.Deg2Rad*((i-equippedGun)*clickSize))*wheelSize;
				position = guns[i].transform.position;
				position.x = xValue;
				guns[i].transform.position = position;
				// Guns other than the equipped one hide once the radius drops below 1.
				if(wheelSize < 1)
					guns[i].gameObject.SetActive(false);
			}
		}
	}
}
