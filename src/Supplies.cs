/*
 * Runs the supplies screen as a two-state machine. Supply is the per-frame entry and forwards to
 * whichever method status holds. SupplySelect waits for a click on one of the three item buttons.
 * That click records the item, fills the confirmation panel with its icon, text and owned count,
 * and switches to SupplyConfirmation. That state handles the same buttons, so another item can be
 * picked, and also handles the yes button, which buys and returns to selection. Both states send
 * the back button to the ShopManager on the main camera.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Shop/Supplies")]
public class Supplies : MonoBehaviour {
	
	public GUITexture magnumBtn,reflexBtn,adrenalineBtn;
	public GUITexture backBtn;
	
	public GameObject confirmation;
	public GUITexture confirmationIcon;
	public GUIText confirmationText;
	public GUITexture yes;
	public GUIText amountText;
	
	public Texture2D magnumIcon,reflexIcon,adrenalineIcon;
	
	/// <summary>
	/// Found on the main camera in Start; used only to start the transition back to the shop menu.
	/// </summary>
	private ShopManager shopManager;
	// Use this for initialization
	public void Start () {
		shopManager = (Camera.main.transform.GetComponent(typeof(ShopManager)) as ShopManager); 
		confirmation.SetActive(false);
		status = SupplySelect;
	
	}
	/// <summary>
	/// Holds SupplySelect or SupplyConfirmation; it is null until Start runs, so Supply must not be
	/// called before that.
	/// </summary>
	private System.Action<float> status;
	/// <summary>
	/// Carries the chosen supply from the item click to the yes click.
	/// </summary>
	private itemSupply item;
	
	
	/// <summary>
	/// Buttons are tested in a fixed nested order: magnum, reflex, adrenaline, yes, back. Each
	/// later test runs only if every earlier button is active and was missed. If the magnum button
	/// is inactive, no click is handled. Unlike selection, Escape is ignored here.
	/// </summary>
	public void SupplyConfirmation (float dT) {
		
		if(Input.GetMouseButtonUp(0) && magnumBtn.gameObject.activeSelf) {
			if (magnumBtn.HitTest(Input.mousePosition)) {
				item = itemSupply.magnum;
				confirmation.SetActive(true);
				confirmationIcon.texture = magnumIcon;
				confirmationText.text = "Double Damage";
				status = SupplyConfirmation;
				amountText.text = PlayerData.magnum.ToString();
			} else if (reflexBtn.gameObject.activeSelf) {
				if (reflexBtn.HitTest(Input.mousePosition)) {
					item = itemSupply.reflex;
					confirmation.SetActive(true);
					confirmationIcon.texture = reflexIcon;
					confirmationText.text = "Soothing your mind\nRemoving the tremors\nout of your hands";
					status = SupplyConfirmation;
					amountText.text = PlayerData.reflex.ToString();
				} else if ( adrenalineBtn.gameObject.activeSelf) {
					if (adrenalineBtn.HitTest(Input.mousePosition)) {
						item = itemSupply.adrenaline;
						confirmation.SetActive(true);
						confirmationIcon.texture = adrenalineIcon;
						confirmationText.text = "Boosts reflex, everything\nseems to move slower";
						status = SupplyConfirmation;
						amountText.text = PlayerData.adrenaline.ToString();
					} else if (yes.gameObject.activeSelf) {
						if (yes.HitTest(Input.mousePosition)) {
							// Cash must be at least 500; the panel closes either way.
							if (PlayerData.cash>=500) {
								PlayerData.cash-=500;
								// Each purchase adds 5 units; for example, cash 1200 and magnum 3
								// become 700 and 8.
								switch (item) {
									case itemSupply.adrenaline: PlayerData.adrenaline+=5; break;
									case itemSupply.reflex: PlayerData.reflex+=5; break;
									case itemSupply.magnum: PlayerData.magnum+=5; break;
								}
							}
							
							status = SupplySelect;
							confirmation.SetActive(false);
						} else if(backBtn.gameObject.activeSelf && backBtn.HitTest(Input.mousePosition)) {
							// Going back from here leaves status and the confirmation panel as
							// they are.
							StartCoroutine(shopManager.ChangeStatus(ShopStatus.shopMenu));
						}
					}
				}
			}
		}
	}
	
	public void SupplySelect (float dT) {
		// Escape also passes this check, but each button still needs a HitTest at the mouse
		// position, so Escape acts only when the pointer is over a button.
		if((Input.GetMouseButtonUp(0))||(Input.GetKeyDown(KeyCode.Escape))) {
            // Same nested order as the confirmation state but without yes, so back is reached only
            // when all three item buttons are active and missed.
            if (magnumBtn.gameObject.activeSelf) {
                    if (magnumBtn.HitTest(Input.mousePosition)) {
                        item = itemSupply.magnum;
                        confirmation.SetActive(true);
                        confirmationIcon.texture = magnumIcon;
                        confirmationText.text = "Double Damage";
                        status = SupplyConfirmation;
                        amountText.text = PlayerData.magnum.ToString();
                    } else if (reflexBtn.gameObject.activeSelf) {
                        if (reflexBtn.HitTest(Input.mousePosition)) {
                            item = itemSupply.reflex;
                            confirmation.SetActive(true);
                            confirmationIcon.texture = reflexIcon;
                            confirmationText.text = "Soothing your mind\nRemoving the tremors\nout of your hands";
                            status = SupplyConfirmation;
                            amountText.text = PlayerData.reflex.ToString();
                        } else if ( adrenalineBtn.gameObject.activeSelf) {
                            if (adrenalineBtn.HitTest(Input.mousePosition)) {
                                item = itemSupply.adrenaline;
                                confirmation.SetActive(true);
                                confirmationIcon.texture = adrenalineIcon;
                                confirmationText.text = "Boosts reflex, everything\nseems to move slower";
                                status = SupplyConfirmation;
                                amountText.text = PlayerData.adrenaline.ToString();
                            } else if(backBtn.gameObject.activeSelf && backBtn.HitTest(Input.mousePosition)) {
                                StartCoroutine(shopManager.ChangeStatus(ShopStatus.shopMenu));
                            }
                        }
                    }
            }
		}
	}
		
	public void Supply (float dT) {
		status(dT);
	}
	
}
