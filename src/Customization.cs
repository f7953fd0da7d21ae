/*
 * Drives the gun upgrade screen as a two-state machine held in the status delegate. List shows one
 * button per upgrade whose level is below its cap and, on a click, fills a confirmation panel with
 * the current value, next value and price. Confirmation then either buys the upgrade or goes back
 * to List. Customize runs whichever state is current with the frame's delta time. Values and
 * prices are computed from fields of shopManager.currentGun, and a purchase lowers
 * PlayerData.cash, raises one level on that gun and saves.
 */
using System;

using UnityEngine;

[Serializable]
[AddComponentMenu("Shop/Costumization")]
public class Customization : MonoBehaviour
{
	public GUITexture damageBtn;
	public GUITexture accuracyBtn;
	public GUITexture stabilityBtn;
	public GUITexture magCapBtn;
	public GUITexture backBtn;
	public GameObject confirmation;
	public GUIText confirmationText;
	public GUIText from, to, cost;
	public GUITexture upgrade;
	public GUITexture back2Btn;
	
	/// <summary>
	/// Taken from the main camera in Start; it supplies currentGun, notifications and menu changes.
	/// </summary>
	private ShopManager shopManager;
	/// <summary>
	/// Current state handler. Start sets it to List, and afterwards only List and Confirmation swap
	/// it between themselves.
	/// </summary>
	private Action<float> status;
	/// <summary>
	/// Key written by List and matched by the switch in Confirmation, so the four strings must stay
	/// identical in both places.
	/// </summary>
	private string selectedUpgrade;

	public virtual void Start ()
	{
		shopManager = (ShopManager)(Camera.main.transform).GetComponent(typeof(ShopManager));
		// The panel starts hidden so that the first state the player sees is the button list.
		confirmation.SetActive(false);
		status = List;
	}

	public virtual void Confirmation ( float dT  ){
		// A click on the upgrade button buys only when Escape is not also pressed that frame. The
		// else below belongs to that hit test, so the cancel check runs only while the upgrade
		// button is active.
		if(Input.GetMouseButtonUp(0) || Input.GetKeyDown (KeyCode.Escape) )
			if(upgrade.gameObject.activeSelf)
				if(upgrade.HitTest(Input.mousePosition) && !Input.GetKeyDown (KeyCode.Escape)){
			switch(selectedUpgrade){
				case "damage":
					// Price is (level + 1) × base damage × 2.5, so level 2 with damage 20 costs 3
					// × 20 × 2.5 = 150. The same expression is repeated in the message and in the
					// deduction, so any change must be made in all three places.
					if(PlayerData.cash < (shopManager.currentGun.damageLevel+1) * shopManager.currentGun.damage * 2.5f)
						shopManager.ShowNotification("NOT ENOUGH CASH","YOU NEED ATLEAST "+((shopManager.currentGun.damageLevel+1) * shopManager.currentGun.damage * 2.5f)+"\nTO BUY THIS UPGRADE",null);
					else{
						// The subtraction is done in float and cast back to int, which truncates
						// toward zero: 100 − 37.5 becomes 62.
						PlayerData.cash = (int)(PlayerData.cash - (shopManager.currentGun.damageLevel+1) * shopManager.currentGun.damage * 2.5f);
						shopManager.currentGun.damageLevel +=1;
						PlayerData.Save(null);
					}
				break;
				case "zoom":
					if(PlayerData.cash < (shopManager.currentGun.zoomLevel+1) * shopManager.currentGun.damage * 5f)
						shopManager.ShowNotification("NOT ENOUGH CASH","YOU NEED ATLEAST "+((shopManager.currentGun.zoomLevel+1) * shopManager.currentGun.damage * 5f)+"\nTO BUY THIS UPGRADE",null);
					else{
						PlayerData.cash = (int)(PlayerData.cash - (shopManager.currentGun.zoomLevel+1) * shopManager.currentGun.damage * 5f);
						shopManager.currentGun.zoomLevel +=1;
						// Zoom and stability also pass the new level on to the gun right away;
						// damage and capacity only change the stored level.
						shopManager.currentGun.SetScope(shopManager.currentGun.zoomLevel);
						PlayerData.Save(null);
					}
				break;
				case "stability":
					if(PlayerData.cash < (shopManager.currentGun.stabilityLevel+1) * shopManager.currentGun.damage * 4f)
						shopManager.ShowNotification("NOT ENOUGH CASH","YOU NEED ATLEAST "+((shopManager.currentGun.stabilityLevel+1) * shopManager.currentGun.damage * 4f)+"\nTO BUY THIS UPGRADE",null);
					else{
						PlayerData.cash = (int)(PlayerData.cash - (shopManager.currentGun.stabilityLevel+1) * shopManager.currentGun.damage * 4f);
						shopManager.currentGun.stabilityLevel +=1;
						shopManager.currentGun.SetBipod(shopManager.currentGun.stabilityLevel);
						PlayerData.Save(null);
					}
				break;
				case "capacity":
					if(PlayerData.cash < (shopManager.currentGun.magLevel+1) * shopManager.currentGun.damage * 3f)
						shopManager.ShowNotification("NOT ENOUGH CASH","YOU NEED ATLEAST "+((shopManager.currentGun.magLevel+1) * shopManager.currentGun.damage * 3f)+"\nTO BUY THIS UPGRADE",null);
					else{
						PlayerData.cash = (int)(PlayerData.cash - (shopManager.currentGun.magLevel+1) * shopManager.currentGun.damage * 3f);
						shopManager.currentGun.magLevel +=1;
						PlayerData.Save(null);
					}
				break;
			}
			// Reached after every purchase attempt, paid or refused, so the panel closes and List
			// resumes even when cash was short.
			shopManager.weaponSelect.UpdateStatus();
			confirmation.SetActive(false);
			status = List;
		}else if(back2Btn.gameObject.activeSelf)
			if(back2Btn.HitTest(Input.mousePosition) || Input.GetKeyDown (KeyCode.Escape)){
			confirmation.SetActive(false);
			status = List;
		}
	}

	public virtual void List ( float dT  ){
		// Buttons hide once a level reaches its cap. Damage can be bought up to level 10; the
		// other three stop at 5.
		damageBtn.gameObject.SetActive(shopManager.currentGun.damageLevel < 10);
		accuracyBtn.gameObject.SetActive(shopManager.currentGun.zoomLevel < 5);
		stabilityBtn.gameObject.SetActive(shopManager.currentGun.stabilityLevel < 5);
		magCapBtn.gameObject.SetActive(shopManager.currentGun.magLevel < 5);
		
		// Escape alone hits no upgrade button, but it does trigger the back button below.
		if(Input.GetMouseButtonUp(0) || Input.GetKeyDown (KeyCode.Escape) ){
			if(damageBtn.gameObject.activeSelf)
				if(damageBtn.HitTest(Input.mousePosition)){
					selectedUpgrade = "damage";
					confirmationText.text = "UPGRADE DAMAGE";
					
					// Damage grows by 10% of base per level: base 20 at level 2 shows 24 → 26.
					from.text = (shopManager.currentGun.damage * (1+(shopManager.currentGun.damageLevel+0)*0.1f)).ToString();
					to.text = (shopManager.currentGun.damage * (1+(shopManager.currentGun.damageLevel+1)*0.1f)).ToString();
					cost.text = "COST "+((shopManager.currentGun.damageLevel+1) * shopManager.currentGun.damage * 2.5f);
					confirmation.SetActive(true);
					status = Confirmation;
				}
			if(accuracyBtn.gameObject.activeSelf)
				if(accuracyBtn.HitTest(Input.mousePosition)){
					selectedUpgrade = "zoom";
					confirmationText.text = "UPGRADE ACCURACY";
					
					// Zoom adds 0.5 per level below level 2 and 1 per level from level 2 on,
					// applied to the whole level count. For example, base 4 at level 1 shows 4.5 →
					// 6.
					from.text = (shopManager.currentGun.zoom + shopManager.currentGun.zoomLevel * ((shopManager.currentGun.zoomLevel >= 2)?(1):(0.5f))).ToString();
					to.text = (shopManager.currentGun.zoom + (shopManager.currentGun.zoomLevel+1) * ((shopManager.currentGun.zoomLevel+1 >= 2)?(1):(0.5f))).ToString();
					cost.text = "COST "+((shopManager.currentGun.zoomLevel+1) * shopManager.currentGun.damage * 5f);
					
					confirmation.SetActive(true);
					status = Confirmation;
				}
			if(stabilityBtn.gameObject.activeSelf)
				if(stabilityBtn.HitTest(Input.mousePosition)){
					selectedUpgrade = "stability";
					confirmationText.text = "UPGRADE STABILITY";
					
					// Stability grows by 20% of base per level.
					from.text = (shopManager.currentGun.stability *  (1+shopManager.currentGun.stabilityLevel * 0.2f)).ToString();
					to.text = (shopManager.currentGun.stability *  (1+(shopManager.currentGun.stabilityLevel+1) * 0.2f)).ToString();
					cost.text = "COST "+((shopManager.currentGun.stabilityLevel+1) * shopManager.currentGun.damage * 4f);
					
					
					confirmation.SetActive(true);
					status = Confirmation;
				}
			if(magCapBtn.gameObject.activeSelf)
				if(magCapBtn.HitTest(Input.mousePosition)){
					selectedUpgrade = "capacity";
					confirmationText.text = "UPGRADE CAPACITY";
					
					// Capacity grows by 40% per level, rounded up. For example, magCap 7 at level
					// 1 shows ceil(9.8) = 10 → ceil(12.6) = 13.
					from.text = Mathf.CeilToInt(shopManager.currentGun.magCap * (1+shopManager.currentGun.magLevel * 0.4f)).ToString();
					to.text = Mathf.CeilToInt(shopManager.currentGun.magCap * (1+(shopManager.currentGun.magLevel+1) * 0.4f)).ToString();
					// All four prices scale with the gun's base damage, not with the stat being
					// upgraded.
					cost.text = "COST "+((shopManager.currentGun.magLevel+1) * shopManager.currentGun.damage * 3f);
					
					confirmation.SetActive(true);
					status = Confirmation;
				}
			if(backBtn.gameObject.activeSelf)
				if(backBtn.HitTest(Input.mousePosition)  || Input.GetKeyDown (KeyCode.Escape))
					StartCoroutine(shopManager.ChangeStatus(ShopStatus.weaponSelect));
		}
	}

	public virtual void Customize ( float dT  ){
		// Start must have run first so that status holds a handler.
		status(dT);
	}
}
