/*
 * Runs the pause menu. ShowPause turns the menu on, and Update then freezes time after a few
 * frames and reads mouse clicks on the buttons. Resume and Escape restore time and hide the menu.
 * Settings opens its own panel, and both back-to-shop and quit open a yes/no dialog that takes all
 * input while it is shown. Answering yes restores time, shows the loading screen and saves, and
 * the shop is loaded from the save callback.
 */
using System;

using UnityEngine;

[System.Serializable]
public class Pause : MonoBehaviour
{
    [System.NonSerialized]
    public static bool isPaused;
    
    public GameObject loadingScreen;

    public Button resumeBtn;
	public Button settingBtn;
	public Button backShopBtn;
	public Button quitBtn;
	
	public GameObject settings;
	public GameObject quitYesNo;
	
	public GUITexture quitYes;
	public GUITexture quitNo;
	
	private GameObject go;
    private Camera cam;
    private Player player;

    private RaycastHit rayHit;
    private float timer;

    public virtual void Start()
    {	
   
    	player = (Player) GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(Player));
        // Uses the camera on the root of this object's hierarchy.
        cam = transform.root.camera;
    }

    public virtual void ShowPause() {
    
		this.gameObject.SetActive(true);
		
		// Restarting the frame count delays the freeze each time the menu opens.
		timer = 0;
		
	
	}

    public virtual void Update()
    {
    	// timer counts Update calls, not seconds, so time freezes on the seventh frame after
    	// ShowPause.
    	timer += 1;
    
    	if(timer > 6)
        Time.timeScale = 0; 
        
        // While the confirmation dialog is shown, the menu's other buttons and Escape are ignored.
        if(quitYesNo.activeSelf){
        	
        	if(Input.GetMouseButtonUp (0)){
	            if (quitYes.HitTest(Input.mousePosition)){
	            	
	            	
	            	
	            	// Time is restored before saving so that the next scene does not start frozen.
	            	Time.timeScale = 1;
	            	
	            	loadingScreen.SetActive(true);
		            
		            // The scene changes only inside the save callback: nextScene is set to "Shop",
		            // then the "LoadingScreen" level is loaded.
		            PlayerData.Save(new ActionCallable(() =>
	                {
		        		PlayerData.nextScene = "Shop";
	                    Application.LoadLevel("LoadingScreen");
	                }), false);
	            	
	            	
	            	
	            	}
	            
	            else if(quitNo.HitTest(Input.mousePosition)){
	            	quitYesNo.SetActive(false);
	            	}
	            }
        	}
        else{
        	
	        if (Input.GetKeyDown(KeyCode.Escape))
	        {
	            Time.timeScale = 1;
	            this.gameObject.SetActive(false);
	        }
	        
	       	if(Input.GetMouseButtonUp (0)){
	            if (resumeBtn.guiTexture.HitTest(Input.mousePosition))
	            {
	                Time.timeScale = 1;
	                this.gameObject.SetActive(false);
	            }
	            else if(backShopBtn.guiTexture.HitTest(Input.mousePosition)){
	            	quitYesNo.SetActive(true);
	            }
	            else if(quitBtn.guiTexture.HitTest(Input.mousePosition)){
	            	quitYesNo.SetActive(true);
	            	}
	            else if(settingBtn.guiTexture.HitTest(Input.mousePosition)){
	            	// Opening settings hides the pause menu but leaves timeScale at its current
	            	// value.
	            	settings.SetActive(true);
	            	this.gameObject.SetActive(false);
	            }
	            
	            	
	             
	        	}
        	}
    }
}
