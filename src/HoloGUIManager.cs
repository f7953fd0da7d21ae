/*
 * Provides a world-space HUD built from TextMesh labels, with the same public update methods as
 * the flat GUI manager. A tap is traced by a linecast from altCam to a point at depth 99, and the
 * hit object's name, "Item1" or "Item2", picks the item to use. There are no cooldown timers; each
 * use schedules its own reset with Invoke. Update also shows or hides the progress bar from the
 * stored texture offset and the current frame time.
 */
using System;

using UnityEngine;

[System.Serializable]
[AddComponentMenu("GUI/HoloGUI")]
public class HoloGUIManager : MonoBehaviour
{
    public TextMesh cashText;
    public TextMesh ammoText;

    public Transform altCam;
    
    public TextMesh item1Count;
    public TextMesh item2Count;
    public TextMesh item3Count;
    
    public GameObject circBar;

	public TextMesh dayText;
	
	public TextMesh svrText;
	
	private Material circBarMat;

    private RaycastHit rayHit;

    public virtual void Start()
    {
    
    	// Writes the counts half a second after Start.
    	Invoke("DelayedStart",0.5f);
    	
    	circBarMat = circBar.renderer.material;
    
    	circBar.SetActive(false);

    }
    
	private void DelayedStart (){
		
		UpdateSurvivor(0);

		item1Count.text = "X" + PlayerData.magnum;
		item2Count.text = "X" + PlayerData.reflex;
		item3Count.text = "X" + PlayerData.adrenaline;

	
	}
    
    public virtual void CircBarUpdate(float val,float maxVal)
	{
		float newVal = val/maxVal;
		
				
		Vector2 tempPos = circBarMat.mainTextureOffset;
		tempPos.x = newVal;
		circBarMat.mainTextureOffset = tempPos;
		
		// Update recomputes this visibility every frame from the stored offset.
		circBar.SetActive(val > 0);

	}
	
	

    public virtual void UpdateCash(int val)
    {
        cashText.text = val.ToString();
    }

    public virtual void Update()
    {
       
       // Shown while the last CircBarUpdate value is above zero, and hidden whenever the frame's
       // deltaTime is zero, which is the case while timeScale is 0.
       circBar.gameObject.SetActive(Time.deltaTime > 0 && circBarMat.mainTextureOffset.x > 0);
       
       

        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                // The touch point is turned into a world point 99 units in front of altCam, and
                // the first collider on the segment is the one used.
                if (Physics.Linecast(altCam.position, altCam.camera.ScreenToWorldPoint(new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 99)), out rayHit))
                {
                    if (rayHit.transform.name == "Item1" && PlayerData.magnum>0)
                    {
                        Bullet.damageMultiplier = 2;
                        // Each tap schedules its own reset, and none is cancelled, so repeated
                        // taps lead to several resets.
                        Invoke("ResetBulletDamage", 20);
                        PlayerData.magnum--;
                        
                        item1Count.text = "X" + PlayerData.magnum;
                    }

                    
                    
                    if (rayHit.transform.name == "Item2" && PlayerData.reflex>0)
                    {
                        Time.timeScale = 0.2f;
                        Time.fixedDeltaTime = 0.05f * Time.timeScale;
           				
                        PlayerData.reflex--;
                        item2Count.text = "X" + PlayerData.reflex;
                        // Invoke runs on scaled time, so at a time scale of 0.2 this 5-second
                        // reset arrives after about 25 real seconds.
                        Invoke("ResetBulletTime", 5);
                    }
                }
            }
        }

        // Only the slow-motion item has a keyboard shortcut here.
        if (Input.GetKeyDown(KeyCode.S) && PlayerData.reflex > 0)
        {
            Time.timeScale = 0.2f;
            Time.fixedDeltaTime = 0.05f * Time.timeScale;
            
			PlayerData.reflex--;
            item2Count.text = "X" + PlayerData.reflex;
            Invoke("ResetBulletTime", 5);
        }
    }

    private void ResetBulletDamage() { Bullet.damageMultiplier = 1; }

    private void ResetBulletTime() { Time.timeScale = 1; Time.fixedDeltaTime = 0.05f * Time.timeScale; }

    public virtual void UpdateSurvivor(int saved) 
	{ 
		// Survivors are shown as a labelled count, not padded.
		svrText.text = "SURVIVORS SAVED : " + saved;	
	}

    /// <summary>
    /// Ammo is shown as current over maximum, for example "12/30".
    /// </summary>
    public virtual void UpdateAmmo(int val, int MaxValue) { ammoText.text = val + "/" + MaxValue; }
}
