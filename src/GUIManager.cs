/*
 * Drives the touch and keyboard HUD: it shows cash, ammo and survivor counts and a circular
 * progress bar, and it lets the player use three stocked items kept in PlayerData. Each use takes
 * one from stock, adds a fixed amount to both usage counters, checks achievements and starts a
 * cooldown. Update counts the cooldowns down, shows each one as the height of that item's "Mask"
 * child, and undoes the item's effect when it ends. The first item doubles Bullet damage and the
 * second slows global time. The third hands its timer to player.steadyHand, which this class only
 * reads back.
 */
using System;

using UnityEngine;

[System.Serializable]
[AddComponentMenu("GUI/GUI Manager")]
public class GUIManager : MonoBehaviour
{
    public GUIText cashText;
    public GUIText ammoText;

    public Transform altCam;
    public GUITexture item1;
    public GUITexture item2;
    public GUITexture item3;
    public GUIText item1Count;
    public GUIText item2Count;
    public GUIText item3Count;

    public GUITexture pauseBtn;
	public Pause pause;
	
	public GameObject circBar; 

	public GUIText dayText;
	public GUIText svrText;

	/// <summary>
	/// Each mask's y scale is the fraction of cooldown left, so 0 means the item is ready.
	/// </summary>
	private Transform itemMask1;
	private Transform itemMask2;
	private Transform itemMask3;

	private Player player;
	
	private Material circBarMat;
	
	/// <summary>
	/// Seconds left on each cooldown. Using an item sets them to 20 and 5, and item3CoolDown is
	/// overwritten every frame from player.steadyHand.
	/// </summary>
	private float item1CoolDown;
	private float item2CoolDown;
	private float item3CoolDown;

    private RaycastHit rayHit;

    public virtual void Start()
    {
    	// The bar's material is fetched once so CircBarUpdate can slide its texture offset, and
    	// the bar stays hidden until a positive value arrives.
    	circBarMat = circBar.renderer.material;
    	circBar.SetActive(false);

		player = (Player) GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(Player));
		// Item counts and the survivor text are written half a second after Start rather than in
		// Start itself.
		Invoke("DelayedStart",0.5f);
		
		itemMask1 = item1.transform.FindChild("Mask");
		
		itemMask2 = item2.transform.FindChild("Mask");
		
		itemMask3 = item3.transform.FindChild("Mask");
		
		Vector3 tmpSc;
		
		// Masks start at zero height so no item shows as cooling down.
		tmpSc = itemMask1.localScale;
		tmpSc.y = 0;
		itemMask1.localScale = tmpSc;
		
		tmpSc = itemMask2.localScale;
		tmpSc.y = 0;
		itemMask2.localScale = tmpSc;
		
		tmpSc = itemMask3.localScale;
		tmpSc.y = 0;
		itemMask3.localScale = tmpSc;
    	
    }
    
	private void DelayedStart (){
		
		UpdateSurvivor(0);

		item1Count.text = "X" + PlayerData.magnum;
		item2Count.text = "X" + PlayerData.reflex;
		item3Count.text = "X" + PlayerData.adrenaline;	
	
	}
    
    /// <summary>
    /// Stores the ratio val/maxVal as the horizontal texture offset, so 3 of 4 gives 0.75. The bar
    /// is hidden when val is 0 or the game is paused with timeScale 0.
    /// </summary>
    public virtual void CircBarUpdate(float val,float maxVal)
	{
		float newVal = val/maxVal;
		
				
		Vector2 tempPos = circBarMat.mainTextureOffset;
		tempPos.x = newVal;
		circBarMat.mainTextureOffset = tempPos;
		
		circBar.SetActive(val > 0 && Time.timeScale > 0);

	}

    public virtual void UpdateCash(int val) { cashText.text = val.ToString(); }

    public virtual void Update()
    {
    
    	Vector3 tmpSc;
    	
    	// The damage cooldown stops counting while Bullet.bulletCinematic is true.
    	if(item1CoolDown > 0){
    		
    		if(!Bullet.bulletCinematic){
    			item1CoolDown -= Time.deltaTime;
    			}
    		
    		if(item1CoolDown <= 0){
    			ResetBulletDamage();
    			}
    		
    		// Remaining time over the 20-second length, so 10 seconds left draws the mask at half
    		// height.
    		float newVal = (item1CoolDown)/20f;
    		
    		tmpSc = itemMask1.localScale;
    		tmpSc.y = newVal;
    		itemMask1.localScale = tmpSc;
    		
    		}
    	
    	if(item2CoolDown > 0){
    	
    		// Time.deltaTime is scaled, so while this item holds timeScale at 0.2 the 5-unit
    		// cooldown lasts about 25 real seconds.
    		item2CoolDown -= Time.deltaTime;
    		
    		 
    		
    		if(item2CoolDown <= 0){
    			ResetBulletTime();
    			}
    		
    		// Mask height is the fraction of the 5-unit slow-motion period that is left.
    		float newVal = (item2CoolDown)/5;
    		
    		tmpSc = itemMask2.localScale;
    		tmpSc.y = newVal;
    		itemMask2.localScale = tmpSc;
    		
    		}
    		
    	// The steady-aim cooldown mirrors player.steadyHand, which Player counts down.
    	item3CoolDown = player.steadyHand;
    	// The third mask follows steadyHand over its 20-second length.
    	if(player.steadyHand > 0){
    		
    		
    		if(item3CoolDown <= 0){
    			ResetBulletDamage();
    			}
    		
    		float newVal = (item3CoolDown)/20;
    		
    		tmpSc = itemMask3.localScale;
    		tmpSc.y = newVal;
    		itemMask3.localScale = tmpSc;
    		}
    
        // Only the first touch is read.
        if (Input.touchCount > 0)
        {
        
        	// The pause button reacts when a touch is lifted or cancelled, and only while the
        	// button is active.
        	if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled) {
        		
        		if (pauseBtn.gameObject.activeInHierarchy){
        		
	        		if (pauseBtn.HitTest(Input.GetTouch(0).position)) {
			    		pause.ShowPause();
			           }
        			}
        			
        		}
        
            // Items trigger when a touch begins, and only if the button is active, stock is above
            // 0 and its cooldown has ended.
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
            	if(item1.gameObject.activeInHierarchy){
            		
            		
	                if (item1.HitTest(Input.GetTouch(0).position) && PlayerData.magnum>0 && item1CoolDown <= 0)
	                {
	                    // Damage stays doubled until the 20-second cooldown runs out and
	                    // ResetBulletDamage sets it back to 1.
	                    Bullet.damageMultiplier = 2;
	                    
	                    item1CoolDown = 20;
	                    
	                    // Each item adds its own fixed amount to both counters: 1000000 for this
	                    // item, 1000 for the second and 1 for the third.
	                    uint countPickItm = 1000000;
	                    PlayerData.itemsUsedToday += countPickItm;
	           			PlayerData.itemsUsedTotal += countPickItm;
	           			
	                    PlayerData.magnum--;
	           			
	           			// Achievements are checked after the counters have been raised.
	           			Achievments.CheckAchievement(AchievementIDs.itemUser);
	           			
	                    Achievments.CheckAchievement(AchievementIDs.magnumFiesta);
	                   
	                  
	                    item1Count.text = "X" + PlayerData.magnum;
	                }
           		}
                if (item2.gameObject.activeInHierarchy)
                {
                
                	if(item2.HitTest(Input.GetTouch(0).position) && PlayerData.reflex>0 && item2CoolDown <= 0)
                	{
		                    // fixedDeltaTime follows the time scale, 0.05 × 0.2 = 0.01, so physics
		                    // keeps the same number of steps per scaled second.
		                    Time.timeScale = 0.2f;
		                    Time.fixedDeltaTime = 0.05f * Time.timeScale;
		                    
		                    uint countPickItm = 1000;
		                    PlayerData.itemsUsedToday += countPickItm;
           					PlayerData.itemsUsedTotal += countPickItm;
           					PlayerData.reflex--;
           					
           					Achievments.CheckAchievement(AchievementIDs.itemUser);
					        Achievments.CheckAchievement(AchievementIDs.feelTheRush);
		                    
		                    item2Count.text = "X" + PlayerData.reflex;
		                    item2CoolDown = 5;
                    }
                }
                
                if (item3.gameObject.activeInHierarchy)
                {
                    // item3CoolDown was copied from steadyHand earlier this frame, so the gate
                    // tests the player's live value.
                    if (item3.HitTest(Input.GetTouch(0).position) && PlayerData.adrenaline>0 && item3CoolDown <= 0)
                    {
                        PlayerData.adrenaline--;

                        uint countPickItm = 1;
	                    PlayerData.itemsUsedToday += countPickItm;
           				PlayerData.itemsUsedTotal += countPickItm;

                        Achievments.CheckAchievement(AchievementIDs.itemUser);
                        Achievments.CheckAchievement(AchievementIDs.tooMuchCaffeine);


                        item3Count.text = "X" + PlayerData.adrenaline;
                        
                        // Setting steadyHand starts the third cooldown, which Player counts down.
                        player.steadyHand = 20;
                       
                    }
                }

            }
        }

        // The A, S and D keys repeat the item actions for the first, second and third items
        // without checking whether their buttons are active.
        if (Input.GetKeyDown(KeyCode.A) && item1CoolDown <= 0 && PlayerData.magnum > 0)
        {
            Bullet.damageMultiplier = 2;
            item1CoolDown = 20;
             
            uint countPickItm = 1000000;
	        PlayerData.itemsUsedToday += countPickItm;
           	PlayerData.itemsUsedTotal += countPickItm;
            
            Achievments.CheckAchievement(AchievementIDs.itemUser);
            Achievments.CheckAchievement(AchievementIDs.magnumFiesta);
            PlayerData.magnum--;
            item1Count.text = "X" + PlayerData.magnum;
        }

        if (Input.GetKeyDown(KeyCode.D) && item3CoolDown <= 0 && PlayerData.adrenaline>0)
        {
             
            uint countPickItm = 1;
	        PlayerData.itemsUsedToday += countPickItm;
           	PlayerData.itemsUsedTotal += countPickItm;
            
            PlayerData.adrenaline--;
            Achievments.CheckAchievement(AchievementIDs.itemUser);
            Achievments.CheckAchievement(AchievementIDs.tooMuchCaffeine);
           

            item3Count.text = "X" + PlayerData.adrenaline;
           
        	player.steadyHand = 20;
           
        }

        if (Input.GetKeyDown(KeyCode.S) && item2CoolDown <= 0 && PlayerData.reflex > 0)
        {
           
            uint countPickItm = 1000;
	        PlayerData.itemsUsedTotal += countPickItm;
	        PlayerData.itemsUsedToday += countPickItm;
            
            Achievments.CheckAchievement(AchievementIDs.itemUser);
            Achievments.CheckAchievement(AchievementIDs.feelTheRush);
            
            Time.timeScale = 0.2f;
            Time.fixedDeltaTime = 0.05f * Time.timeScale;

			PlayerData.reflex--;
            item2Count.text = "X" + PlayerData.reflex;
            item2CoolDown = 5;
        }
    }

    private void ResetBulletDamage() { Bullet.damageMultiplier = 1; }

    /// <summary>
    /// Restores normal speed and the matching 0.05 physics step.
    /// </summary>
    private void ResetBulletTime() { Time.timeScale = 1; Time.fixedDeltaTime = 0.05f * Time.timeScale; }
    
  	public virtual void UpdateSurvivor(int saved) 
	{
		// Pads to two digits, so 7 becomes "07" and 12 stays "12".
		svrText.text = saved <= 9 ? "0" + saved.ToString() : saved.ToString();	
	}

    /// <summary>
    /// Uses the same two-digit padding as UpdateSurvivor.
    /// </summary>
    public virtual void UpdateAmmo(int val, int MaxValue) { ammoText.text = val <= 9 ? "0" + val.ToString() : val.ToString(); }
}
