/*
 * Runs a sniper's first-person view. Awake puts the player at a random camera post. Start requests
 * player data, and its LoadDone callback builds the gun and hand. Each frame, Update calls
 * whichever state method is held in action (Ready, Reloading, ZoomIn, ZoomOut or SlidingZoom),
 * then applies aim input, pitch and yaw limits, and texture scrolling. States pass control by
 * reassigning action; timed states count lerpCtr up from 0, so it is reset before each switch.
 * Update relies on LoadDone having assigned action.
 */
using UnityEngine;

[AddComponentMenu ("Core/Player")]
[System.Serializable]
public class Player : MonoBehaviour {
	public Transform[] camPosts;
	public Transform[] camTargets;
	public int currCamPost;
	public GUITexture reticle;
	public GUITexture shootBtn;
	public GUITexture reloadBtn;
	public GUITexture zoomBtn;
	public GUITexture zoomOutBtn;
	public Texture2D[] reticles;
	public GUIManager gui;
	public Transform camTarget;
	public Material verMat;
	public Material horMat;
	public Pause pause;
	[SerializeField]
	Sniper sniper;
	public Transform hand;
	public Button slider;
	Transform fixedGUI;
	/// <summary>
	/// Set from the zoom slider, from 0.5 (slider at bottom) to 1.0 (slider at top); it divides the
	/// zoomed field of view.
	/// </summary>
	float zoomFactor=1;
	public float steadyHand;
	// Use this for initialization
	public virtual void  Awake (){
		// The int overload of Random.Range excludes the maximum, so the index is always a valid
		// post.
		currCamPost=Random.Range(0,camPosts.Length);
		transform.position=camPosts[currCamPost].position;
		camTarget=camTargets[currCamPost];
		if(PlayerData.sniperSupport){
			// On a collision the sniper moves to the next post and wraps around: with 3 posts and
			// both on 2, it becomes (2+1)%3 = 0. With a single post it lands back on the same one.
			int sniperPost=Random.Range(0,camPosts.Length);
			if(sniperPost==currCamPost){
				sniperPost++;
				sniperPost%=camPosts.Length;
			}
			Sniper supportSniper = (Sniper)Instantiate(sniper);
			supportSniper.transform.position=camPosts[sniperPost].position;
			supportSniper.transform.LookAt(camTargets[sniperPost]);
		}
	}

	/// <summary>
	/// On mobile this holds the smoothed touch delta; on desktop it holds last frame's mouse
	/// position, written in LateUpdate.
	/// </summary>
	Vector2 lastPost;
	Vector3 lastAngle;
	Transform cam;
	bool isMobile;
	public virtual void  Start (){
		// Gun and hand setup waits for LoadDone, which runs once the data has loaded.
		PlayerData.Load(new ActionCallable(LoadDone));
		cam=Camera.main.transform;
		me=transform;
		PlayerData.isFromGame=true;
		fixedGUI=gui.transform.FindChild("FixedAspect");
		fixedGUI.gameObject.SetActive(false);
		pause.gameObject.SetActive(false);
		avatar.gameObject.SetActive(false);
		Time.timeScale=1;
		// Resets the per-day counters that are incremented during play.
		PlayerData.headShotStreak=0;
		PlayerData.shotsFiredToday=0;
		PlayerData.shotsHitToday=0;
		PlayerData.zombieKilledToday=0;
		PlayerData.headShotToday=0;
		PlayerData.survivorSaved=0;
		PlayerData.survivorsKilledToday=0;
		PlayerData.itemsUsedToday=0;


	}

	/// <summary>
	/// If zoomed (field of view not 45), starts the animated zoom out and hides the zoomed-only
	/// controls before handing off to the DayManager on the main camera.
	/// </summary>
	public virtual void  EndDay (){

		if(cam.camera.fieldOfView!=45){
			lerpCtr=0;
			action=ZoomOut;
			slider.transform.parent.gameObject.SetActive(false);
			zoomOutBtn.gameObject.SetActive(false);
			shootBtn.gameObject.SetActive(false);
		}
		fixedGUI.gameObject.SetActive(false);
		cam.GetComponent<DayManager>().EndDay();
	}

	float sensitivity;
	float angleX;
	Gun gun;
	/// <summary>
	/// Progress counter shared by Reloading (0 to 2), ZoomIn and ZoomOut (0 to 1).
	/// </summary>
	float lerpCtr;
	/// <summary>
	/// Current per-frame state method, called from Update with Time.deltaTime.
	/// </summary>
	System.Action<float> action;
	Vector3 gunPost;
	Transform me;
	float recoilEffect;
	float recoilCtr;
	float tgtAngle;
	bool isReady;

	void  LoadDone (){
		transform.LookAt(camTarget);
		// Yaw facing the camera target; Update keeps the view within 90 degrees of it.
		tgtAngle=transform.eulerAngles.y;

		isMobile=Application.platform==RuntimePlatform.Android||Application.platform==RuntimePlatform.IPhonePlayer;
		// Degrees per pixel before the settings multiplier: at 1200 px wide, 2.4/1200 = 0.002.
		baseSensitivity=2.4f/Screen.width;
		GameObject gunPrefab =  Resources.Load("guns/"+PlayerData.primary) as GameObject;
		gun=(Instantiate(gunPrefab) as GameObject).GetComponent(typeof(Gun)) as Gun;
		gunPost=transform.FindChild("GunPoint").localPosition;
		gun.transform.parent=transform;
		gun.transform.localPosition=gunPost;
		gun.transform.localEulerAngles=Vector3.zero;
		gun.gameObject.SetActive(true);
		
		hand=Instantiate(hand) as Transform;
		hand.parent=gun.transform.FindChild("BipodPoint");
		hand.localScale=Vector3.one*5;
		hand.localPosition=Vector3.zero;
		hand.localEulerAngles=Vector3.zero;
		
		reticle.gameObject.SetActive(false);
		// Ready runs during the 5-second wait; StartGame then switches to Reloading, so play opens
		// with a reload animation, and sets isReady, which gates the pause key.
		action=Ready;
		gui.UpdateAmmo(gun.ammo,gun.capacityFinal);
		gui.UpdateCash(PlayerData.cash);
		
		lerpCtr=0;
		zoomBtn.gameObject.SetActive(true);
		zoomOutBtn.gameObject.SetActive(false);
		shootBtn.gameObject.SetActive(false);
		slider.transform.parent.gameObject.SetActive(false);
		avatar.parent=null;
		Invoke("StartGame",5);
	}

	public virtual void  StartGame (){
		action=Reloading;
		isReady=true;
		fixedGUI.gameObject.SetActive(true);
	}

	public Transform avatar;
	/// <summary>
	/// Aligns the avatar's yaw with the player's and shows it while this component is disabled;
	/// OnEnable hides it again.
	/// </summary>
	public virtual void OnDisable (){
		if(avatar){
	        Vector3 angles = avatar.eulerAngles;
	        angles.y = me.eulerAngles.y;
			avatar.eulerAngles = angles;
			avatar.gameObject.SetActive(true);
		}
		
	}

	public virtual void OnEnable (){
		if(avatar) avatar.gameObject.SetActive(false);
	}
	float baseSensitivity;
	public virtual void  Update (){
		// A paused game skips every state, which also keeps the states' divisions by
		// Time.timeScale from running at zero.
		if(Time.timeScale==0)return;
		action(Time.deltaTime);
		// Delegates compare by target and method, so a new delegate matches when SlidingZoom is
		// active; aiming is skipped while the slider is dragged.
		if(action==new System.Action<float>(SlidingZoom))return;
		sensitivity=baseSensitivity*SettingData.sensitivity;
		if(isMobile){
			for(int i=0;i<Input.touchCount;i++)
				if(Input.GetTouch(i).phase==TouchPhase.Began&&i==0)lastPost=Input.GetTouch(0).deltaPosition;
			if(Input.touchCount==1&&recoilCtr<=0){
				// Averages this frame's delta with the previous value to smooth the drag. Rotation
				// scales by fieldOfView/45, so at a field of view of 9 the view turns one fifth as
				// far.
				lastPost=(Input.GetTouch(0).deltaPosition+lastPost)*0.5f;
				if(SettingData.invertX)me.eulerAngles=new Vector3(me.eulerAngles.x-lastPost.y*sensitivity*cam.camera.fieldOfView/45,me.eulerAngles.y,me.eulerAngles.z);
				else me.eulerAngles=new Vector3(me.eulerAngles.x+lastPost.y*sensitivity*cam.camera.fieldOfView/45,me.eulerAngles.y,me.eulerAngles.z);
				if(SettingData.invertY)me.eulerAngles=new Vector3(me.eulerAngles.x,me.eulerAngles.y+lastPost.x*sensitivity*cam.camera.fieldOfView/45,me.eulerAngles.z);
				else me.eulerAngles=new Vector3(me.eulerAngles.x,me.eulerAngles.y-lastPost.x*sensitivity*cam.camera.fieldOfView/45,me.eulerAngles.z);
			}
		}
		else if(Input.GetMouseButton(0)){
			// The mouse delta is last frame's position minus the current one. As the code stands,
			// invertX flips the pitch term and invertY flips the yaw term.
			if(SettingData.invertX)me.eulerAngles=new Vector3(me.eulerAngles.x-(lastPost.y-Input.mousePosition.y)*sensitivity*cam.camera.fieldOfView/45,me.eulerAngles.y,me.eulerAngles.z);
			else me.eulerAngles=new Vector3(me.eulerAngles.x+(lastPost.y-Input.mousePosition.y)*sensitivity*cam.camera.fieldOfView/45,me.eulerAngles.y,me.eulerAngles.z);
			if(SettingData.invertY)me.eulerAngles=new Vector3(me.eulerAngles.x,me.eulerAngles.y+(lastPost.x-Input.mousePosition.x)*sensitivity*cam.camera.fieldOfView/45,me.eulerAngles.z);
			else me.eulerAngles=new Vector3(me.eulerAngles.x,me.eulerAngles.y-(lastPost.x-Input.mousePosition.x)*sensitivity*cam.camera.fieldOfView/45,me.eulerAngles.z);
		}
		// DeltaAngle maps Euler angles 0..360 to -180..180, so a pitch of 320 reads as -40 and is
		// set to -30; pitch stays within -30..60.
		if (Mathf.DeltaAngle(0, me.eulerAngles.x) < -30)
			me.eulerAngles = new Vector3(-30, me.eulerAngles.y, me.eulerAngles.z);
		if (Mathf.DeltaAngle(0, me.eulerAngles.x) > 60)
			me.eulerAngles = new Vector3(60, me.eulerAngles.y, me.eulerAngles.z);
		if (Mathf.DeltaAngle(me.eulerAngles.y, tgtAngle) < -90)
			me.eulerAngles = new Vector3(me.eulerAngles.x, tgtAngle + 90, me.eulerAngles.z);
		if (Mathf.DeltaAngle(me.eulerAngles.y, tgtAngle) > 90)
			me.eulerAngles = new Vector3(me.eulerAngles.x, tgtAngle - 90, me.eulerAngles.z);

		// Keeps the view one unit behind its post along the current facing, so it pivots around
		// the post.
		me.position = camPosts[currCamPost].position - me.forward;
		horMat.mainTextureOffset = new Vector2(me.eulerAngles.x * -0.15f, horMat.mainTextureOffset.y);
		verMat.mainTextureOffset = new Vector2(me.eulerAngles.y * -0.15f, verMat.mainTextureOffset.y);
	}

	/// <summary>
	/// Returns to Ready once the touch or mouse is released. Slider height is 0.2 +
	/// y/Screen.height, clamped to 0.43..0.8.
	/// </summary>
	void  SlidingZoom ( float dT  ){
		if(isMobile&&Input.touchCount==0||!Input.GetMouseButton(0)&&!isMobile)	action=Ready;
		else{
			if(Input.touchCount>0){
				for(int i=0;i<Input.touchCount;i++)
					if(slider.gameObject.activeSelf)if(slider.guiTexture.HitTest(Input.GetTouch(i).position)){
						float sliderY=Mathf.Clamp(0.2f+Input.GetTouch(i).position.y/Screen.height,.43f,.8f);
						Vector3 sliderPosition=slider.transform.localPosition;
						sliderPosition.y=sliderY;
						slider.transform.localPosition = sliderPosition;
					}
			}else if(slider.gameObject.activeSelf && slider.guiTexture.HitTest(Input.mousePosition)){
				float sliderY=Mathf.Clamp(0.2f+Input.mousePosition.y/Screen.height,.43f,.8f);
				Vector3 sliderPosition=slider.transform.localPosition;
				sliderPosition.y=sliderY;
				slider.transform.localPosition = sliderPosition;
			}
		}
		// Slider 0.43 gives 0.5 and 0.8 gives 1.0; with zoomFinal 4 and factor 0.5, fieldOfView =
		// 45/2 = 22.5.
		zoomFactor=0.5f+0.5f*(slider.transform.localPosition.y-0.43f)/0.37f;
		cam.camera.fieldOfView=45/(gun.zoomFinal*zoomFactor);
	}

	void  Ready ( float dT  ){
		reloadBtn.gameObject.SetActive(gun.ammo<gun.capacityFinal);
		if(isMobile){
			for(int i=0;i<Input.touchCount;i++){
				if(Input.GetTouch(i).phase==TouchPhase.Began){
					if(slider.gameObject.activeSelf)if(slider.guiTexture.HitTest(Input.GetTouch(i).position)) action=SlidingZoom;
					if(shootBtn.gameObject.activeSelf)if(shootBtn.HitTest(Input.GetTouch(i).position)){
						recoilEffect=gun.Shoot()*0.1f;
						// A negative result from Shoot means no shot; returning skips the rest of
						// this frame, including sway and the pause key.
						if(recoilEffect<0)return;
						recoilCtr=1;
						PlayerData.shotsFiredToday++;
						gui.UpdateAmmo(gun.ammo,gun.capacityFinal);
					}
					if(reloadBtn.gameObject.activeSelf && reloadBtn.gameObject.activeInHierarchy)if(reloadBtn.HitTest(Input.GetTouch(i).position)){
						lerpCtr=0;
						gun.PlayReload();
						action=Reloading;
					}
					// A field of view of exactly 45 marks the unzoomed state, set by Reloading and
					// ZoomOut.
					if(zoomBtn.gameObject.activeSelf && zoomBtn.gameObject.activeInHierarchy)if(zoomBtn.HitTest(Input.GetTouch(i).position)&&cam.camera.fieldOfView==45){
				
						lerpCtr=0;
						action=ZoomIn;
						zoomBtn.gameObject.SetActive(false);
					}
					if(zoomOutBtn.gameObject.activeSelf)if(zoomOutBtn.HitTest(Input.GetTouch(i).position)&&cam.camera.fieldOfView!=45){
				
						lerpCtr=0;
						action=ZoomOut;
						slider.transform.parent.gameObject.SetActive(false);
						zoomOutBtn.gameObject.SetActive(false);
						shootBtn.gameObject.SetActive(false);
					}
				}
			}
		}else{
			if(Input.GetMouseButtonDown(0)&&slider.gameObject.activeSelf && slider.guiTexture.HitTest(Input.mousePosition)) action=SlidingZoom;
			// Space fires only while shootBtn is active, which happens only while zoomed.
			if(shootBtn.gameObject.activeSelf)if(Input.GetKeyUp(KeyCode.Space)){
				recoilEffect=gun.Shoot()*0.1f;
				if(recoilEffect<0)return;
				recoilCtr=1;
				gui.UpdateAmmo(gun.ammo,gun.capacityFinal);
				PlayerData.shotsFiredToday++;
			}
			if(Input.GetKeyDown(KeyCode.R)){
				lerpCtr=0;
				gun.PlayReload();
				action=Reloading;
			}
			// The right mouse button toggles between zooming in and zooming out.
			if(Input.GetMouseButtonDown(1)){
				if(cam.camera.fieldOfView==45){
					lerpCtr=0;
					action=ZoomIn;
					zoomBtn.gameObject.SetActive(false);
				}else{
					lerpCtr=0;
					action=ZoomOut;
					zoomOutBtn.gameObject.SetActive(false);
					shootBtn.gameObject.SetActive(false);
					slider.transform.parent.gameObject.SetActive(false);
				}
			}
		}
	
		if(Input.GetKeyDown(KeyCode.Escape)&&isReady)pause.ShowPause();
		// While the steadyHand timer counts down, gun.sway is scaled by 0.25 each frame.
		if (steadyHand>0) {
			steadyHand-=Time.deltaTime;
			gun.sway=gun.sway*0.25f;
		}
		me.eulerAngles+=new Vector3(0,gun.sway.y*3*Time.deltaTime,0);
		// Recoil runs recoilCtr from 1 down to 0.5 at triple rate with triple strength, then down
		// to 0 at normal rate. Cos(recoilCtr·180°) goes from -1 through 0 to 1, so pitch is pushed
		// one way and then back. Dividing by timeScale keeps the timing independent of slow
		// motion.
		if(recoilCtr>0)if(recoilCtr>0.5f){
			recoilCtr-=Time.deltaTime*3/Time.timeScale;
			me.eulerAngles+=new Vector3((gun.sway.x*3+Mathf.Cos(recoilCtr*180*Mathf.Deg2Rad)*recoilEffect*3)*Time.deltaTime,0,0);
		}
		
		else{
			recoilCtr-=Time.deltaTime/Time.timeScale;
			me.eulerAngles+=new Vector3((gun.sway.x*3+Mathf.Cos(recoilCtr*180*Mathf.Deg2Rad)*recoilEffect)*Time.deltaTime,0,0);
		}
		else {
			me.eulerAngles+=new Vector3(gun.sway.x*3*Time.deltaTime,0,0);
			// Once recoil has settled, an empty magazine starts a reload automatically.
			if(gun.ammo<=0)
			{
				lerpCtr=0;
				gun.PlayReload();
				action=Reloading;
			}
		}
	}

	public virtual void  LateUpdate (){

		// Stored after Update so the next frame's mouse delta measures a single frame of movement.
		if(!isMobile)lastPost=Input.mousePosition;
		gui.CircBarUpdate(gun.r2f,gun.rof);
	}

	/// <summary>
	/// Reloading always unzooms. From 0 to 1 the gun lowers and tilts to 45 degrees, from 1 to 2 it
	/// returns, and at 2 it reloads. The sine term drops the gun by up to 0.5·sin45 ≈ 0.35 at full
	/// tilt.
	/// </summary>
	void  Reloading ( float dT  ){
		reticle.gameObject.SetActive(false);
		gun.SetVisible(true);
		cam.camera.fieldOfView=45;

		lerpCtr+=dT/Time.timeScale;
		if(lerpCtr<1)
		{
			gun.transform.localPosition=Vector3.Lerp(gunPost,Vector3.forward*0.2f+Vector3.down*0.1f,lerpCtr);
			gun.transform.localEulerAngles=Vector3.Lerp(Vector3.zero,Vector3.right*45,lerpCtr);
			float y=gun.transform.localPosition.y+Mathf.Sin(gun.transform.localEulerAngles.x*Mathf.Deg2Rad)*-0.5f;
			gun.transform.localPosition=new Vector3(gun.transform.localPosition.x,y,gun.transform.localPosition.z);
		}
		else if(lerpCtr<2)
		{
			gun.transform.localPosition=Vector3.Lerp(Vector3.forward*0.2f+Vector3.down*0.1f,gunPost,lerpCtr-1);
			gun.transform.localEulerAngles=Vector3.Lerp(Vector3.right*45,Vector3.zero,lerpCtr-1);
			float y=gun.transform.localPosition.y+Mathf.Sin(gun.transform.localEulerAngles.x*Mathf.Deg2Rad)*-0.5f;
			gun.transform.localPosition=new Vector3(gun.transform.localPosition.x,y,gun.transform.localPosition.z);
		}
		else if(lerpCtr>=2)
		{
			gun.Reload();
			gun.transform.localEulerAngles=Vector3.zero;
			gun.transform.localPosition=gunPost;
			gui.UpdateAmmo(gun.ammo,gun.capacityFinal);
			// shootBtn is still active only if the reload began while zoomed, so zoom is restored
			// afterwards; otherwise control returns to Ready.
			if(shootBtn.gameObject.activeInHierarchy){
				lerpCtr=0;
				action=ZoomIn;
			}
			else action=Ready;
		}
	}

	/// <summary>
	/// The triple rate finishes in about a third of a second. Then the reticle for gun.zoomLevel
	/// replaces the visible gun and the zoomed controls appear.
	/// </summary>
	void  ZoomIn ( float dT  ){
		lerpCtr+=dT*3 / Time.timeScale;
		gun.transform.localPosition=Vector3.Lerp(gunPost,Vector3.forward*0.2f+Vector3.down*0.1f,lerpCtr);
		if(lerpCtr>1){
			reticle.texture=reticles[gun.zoomLevel];
			reticle.gameObject.SetActive(true);
			gun.SetVisible(false);
			cam.camera.fieldOfView=45/(gun.zoomFinal*zoomFactor);
			action=Ready;
			zoomOutBtn.gameObject.SetActive(true);
			shootBtn.gameObject.SetActive(true);
			slider.transform.parent.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// The field of view resets at once while the gun slides back into place over about a third of
	/// a second.
	/// </summary>
	void  ZoomOut ( float dT  ){
		reticle.gameObject.SetActive(false);
		gun.SetVisible(true);
		cam.camera.fieldOfView=45;
		lerpCtr+=dT*3/ Time.timeScale;
		gun.transform.localPosition=Vector3.Lerp(Vector3.forward*0.2f+Vector3.down*0.1f,gunPost,lerpCtr);
		if(lerpCtr>1){
			action=Ready;
			zoomBtn.gameObject.SetActive(true);
		}
	}
}
