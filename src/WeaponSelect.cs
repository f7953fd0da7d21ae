/*
 * Drives the weapon selection panel for one gun at a time. SetGun stores the gun in currentGun and
 * shows its name. It then shows exactly one action button: purchase while the price is above zero,
 * customize if it is the saved primary, else equip. It then calls UpdateStatus to fill the stat
 * text and level bars. WeaponSelection handles clicks and Escape against those buttons, changes
 * PlayerData, and calls SetGun again so the buttons reflect the new state. SetGun must run before
 * the other two methods, because they read currentGun.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Shop/Weapon Select")]
public class WeaponSelect : MonoBehaviour {
	
	public GUITexture customizeBtn,equipBtn,purchaseBtn;
	public GUITexture backBtn;
	
	public GameObject priceTag;
	public GUIText priceLabel;
	public GUIText gunName,gunName2;
	public GUIText stats;
	
	
	public Customization customization;
	public GameObject mainButtons;
	public GameObject[] dmgBar,accBar,magBar,staBar;
	
	private Gun currentGun;
	
	private ShopManager shopManager;
	// Use this for initialization
	public void Start () {
		shopManager = (Camera.main.transform.GetComponent(typeof(ShopManager)) as ShopManager); 
	}
	
	public void SetGun (Gun gun) {
		// Fetched again so the reference exists even if SetGun runs before this component's Start.
		shopManager = (Camera.main.transform.GetComponent(typeof(ShopManager)) as ShopManager); 
		currentGun = gun;
		
		// For a name such as "AB_CD", "AB" goes to the first line and "CD" to the second; any text
		// after a second underscore is dropped.
		if (gun.codeName.IndexOf('_')<0) {
					gunName.text =" ";
					gunName2.text = gun.codeName;
				} else {
					string[] parts = gun.codeName.Split('_');
					gunName.text = parts[0];
					gunName2.text = parts[1];
				}
		
		purchaseBtn.gameObject.SetActive(false);
		equipBtn.gameObject.SetActive(false);
		customizeBtn.gameObject.SetActive(false);
		
		// A price of zero marks the gun as owned, since purchase sets it to zero.
		if (gun.price>0) {
            purchaseBtn.gameObject.SetActive(true);
            priceTag.SetActive(true);
            priceLabel.text = gun.price.ToString();
		} else {
            priceTag.SetActive(false);
            // Instantiated objects carry a "(Clone)" suffix, which is stripped so the name matches
            // the one saved in PlayerData.
            if (PlayerData.primary == gun.gameObject.name.Replace("(Clone)",string.Empty)) {
                customizeBtn.gameObject.SetActive(true);
            } else {
                equipBtn.gameObject.SetActive(true);
            }
		}
		
		UpdateStatus();
	}
	
	public void UpdateStatus() {
		// Each level scales the base value, rounded up. Damage gains 10% per level (7 at level 3
		// gives 9.1, shown as 10), magazine 40% and stability 20%.
		stats.text = Mathf.CeilToInt(currentGun.damage*(1+(currentGun.damageLevel*0.1f))).ToString();
		stats.text+= "\n"+Mathf.CeilToInt(currentGun.magCap*(1+(currentGun.magLevel*0.4f))).ToString();
		stats.text+= "\n"+Mathf.CeilToInt(currentGun.stability*(1+(currentGun.stabilityLevel*0.2f))).ToString();
		// Zoom adds 0.5 at level 1 but the full level from 2 on, so base 4 shows 4.5X at level 1
		// and 6X at level 2.
		stats.text+= "\n"+(currentGun.zoom+(currentGun.zoomLevel*(currentGun.zoomLevel>=2? 1 : 0.5f))).ToString()+"X";
		stats.text+= "\n"+(currentGun.fireRate).ToString()+" RPS";
		// dmgBar needs ten entries and the other bars five. Bar i lights when i is below the
		// level, so level 3 lights bars 0 to 2.
		for (int i=0; i<10;i++) {
			dmgBar[i].SetActive(i<currentGun.damageLevel);
			if (i<5)magBar[i].SetActive(i<currentGun.magLevel);
			if (i<5)accBar[i].SetActive(i<currentGun.zoomLevel);
			if (i<5)staBar[i].SetActive(i<currentGun.stabilityLevel);
			
		}
	}
	
	public void WeaponSelection (object dT) {
		if(Input.GetMouseButtonUp(0)||(Input.GetKeyDown(KeyCode.Escape))) {
			
			if (purchaseBtn.gameObject.activeSelf) {
                    // Escape is excluded so a key press with the pointer over the button cannot
                    // buy.
                    if (purchaseBtn.HitTest(Input.mousePosition) && !Input.GetKeyDown(KeyCode.Escape)) {
                        // Requires at least the price in cash.
                        if (PlayerData.cash>=currentGun.price) {
                            // buy the gun
                            PlayerData.cash-=currentGun.price;
                            currentGun.price = 0;
                            PlayerData.primary = currentGun.gameObject.name.Replace("(Clone)",string.Empty);
                            PlayerData.ownedPrimary.Add(currentGun.gameObject.name.Replace("(Clone)",string.Empty));
                            // Runs after PlayerData.primary is set to the new gun; the result is
                            // kept as the shop's current gun.
                            shopManager.currentGun = shopManager.itemManager.EquipWeapon();
                            // Price is now zero and the gun is primary, so the panel switches to
                            // the customize button.
                            SetGun(currentGun);
                            currentGun.audio.clip = currentGun.reloadSound;
                            // Starts the reload clip one second in.
                            currentGun.audio.time = 1f;
                            currentGun.audio.Play();
                            PlayerData.Save(null);
                            shopManager.mainMenu.gav3.LogEvent("Shop","Weapon","Bought "+PlayerData.primary);
                        } else
                            shopManager.ShowNotification("NOT ENOUGH CASH","YOU NEED ATLEAST "+ currentGun.price.ToString() +"\nTO BUY THIS GUN", null);
                    }
			}
			
			// These are separate ifs, not else-if, so they see the button states that a purchase
			// above just left through SetGun in the same frame.
			if (customizeBtn.gameObject.activeSelf) {
			        if (customizeBtn.HitTest(Input.mousePosition)) {
                        shopManager.currentGun = shopManager.itemManager.EquipWeapon();
                        currentGun.audio.clip = currentGun.reloadSound;
                        currentGun.audio.time = 1f;
                        currentGun.audio.Play();           
                        StartCoroutine(shopManager.ChangeStatus(ShopStatus.customize));
			            shopManager.mainMenu.gav3.LogEvent("Shop","Weapon","Customize "+PlayerData.primary);
			        }
			}
			
			if (equipBtn.gameObject.activeSelf) {
                    if (equipBtn.HitTest(Input.mousePosition)) {
                        // Here EquipWeapon runs before PlayerData.primary changes, the opposite
                        // order to a purchase.
                        shopManager.currentGun = shopManager.itemManager.EquipWeapon();
                        PlayerData.primary = currentGun.gameObject.name.Replace("(Clone)",string.Empty);
                        currentGun.audio.clip = currentGun.reloadSound;
                        currentGun.audio.time = 1f;
                        currentGun.audio.Play();
                        // The gun is now primary, so the panel swaps equip for customize.
                        SetGun(currentGun);
                        shopManager.mainMenu.gav3.LogEvent("Shop","Weapon","Equip "+PlayerData.primary);
                    }
			}
			
			if (backBtn.gameObject.activeSelf) {
					// Escape triggers back without a hit test.
					if (backBtn.HitTest(Input.mousePosition) || Input.GetKeyDown(KeyCode.Escape)) {
						StartCoroutine(shopManager.ChangeStatus(ShopStatus.shopMenu));
					}
			}
		}
	}
}
