/*
 * Runs the settings panel, with a sensitivity slider whose horizontal offset maps linearly to
 * SettingData.sensitivity and five on/off button pairs that flip SettingData flags. Update first
 * handles drags and clicks, and only then shows the one button of each pair that matches the
 * current flag. The back button or Escape returns to the pause screen.
 */
using UnityEngine;
[System.Serializable]
public class Settings : MonoBehaviour {
	public GameObject pauseScreen;
	public GUITexture settingsBackBtn;
	public GUITexture invertXON;
	public GUITexture invertYON;
	public GUITexture goreON;
	public GUITexture soundON;
	public GUITexture musicXON;
	public GUITexture invertXOFF;
	public GUITexture invertYOFF;
	public GUITexture goreOFF;
	public GUITexture soundOFF;
	public GUITexture musicXOFF;
	public GUITexture sensitivity;
	public GUITexture slider;
	private Transform cam;
	
	
	public virtual void Start (){
		cam = Camera.main.transform;
		Vector3 localPosition = slider.transform.localPosition;
		// This is the inverse of the mapping in Update: sensitivity 175 gives x = 0.5, 100 gives
		// 0, and 25 gives -0.5.
		localPosition.x = (SettingData.sensitivity - 100)*1f/150;
		slider.transform.localPosition = localPosition;
		// Rebuilds the value from the placed slider, truncating through the int cast.
		SettingData.sensitivity = (int)(100 + slider.transform.localPosition.x * 150);
	}

		
	public virtual void Update (){
		if (Input.GetMouseButton(0)){
			if (sensitivity.gameObject.activeInHierarchy && sensitivity.HitTest(Input.mousePosition)){
				Vector3 position = slider.transform.position;
				// Mouse x becomes a 0–1 screen fraction for the slider's world position, and is
				// then limited in local space.
				position.x = Input.mousePosition.x*1.0f/Screen.width;
				slider.transform.position = position;
				Vector3 localPosition = slider.transform.localPosition;
				localPosition.x = Mathf.Clamp(slider.transform.localPosition.x, -0.5f, 0.5f);
				slider.transform.localPosition = localPosition;
				// Clamping to ±0.5 keeps sensitivity within 25–175; for example, x = 0.2 gives
				// 130.
				SettingData.sensitivity = (int)(100 + slider.transform.localPosition.x * 150);
				print (slider.transform.localPosition.x);
			}
		}
		
		// Escape also enters this block, so it reaches the back button check even without a click.
		if (Input.GetMouseButtonUp(0) || Input.GetKeyDown(KeyCode.Escape)){
			// A visible ON button means the flag is true, so clicking it turns the flag off, and
			// the OFF checks mirror this.
			if (invertXON.gameObject.activeInHierarchy)
				if (invertXON.HitTest(Input.mousePosition)) SettingData.invertX = false;
			
			if (invertYON.gameObject.activeInHierarchy)
				if (invertYON.HitTest(Input.mousePosition)) SettingData.invertY = false;
			
			if (goreON.gameObject.activeInHierarchy)
				if (goreON.HitTest(Input.mousePosition)) SettingData.gore = false;
			
			if (soundON.gameObject.activeInHierarchy)
				if (soundON.HitTest(Input.mousePosition)) SettingData.sound = false;
			
			// Music also stops or starts the main camera's AudioSource at once.
			if (musicXON.gameObject.activeInHierarchy)
				if (musicXON.HitTest(Input.mousePosition)) {SettingData.music = false; (cam.GetComponent(typeof(AudioSource)) as AudioSource).Stop();}
			
			if (invertXOFF.gameObject.activeInHierarchy)
				if (invertXOFF.HitTest(Input.mousePosition)) SettingData.invertX = true;
			
			if (invertYOFF.gameObject.activeInHierarchy)
				if (invertYOFF.HitTest(Input.mousePosition)) SettingData.invertY = true;
			
			if (goreOFF.gameObject.activeInHierarchy)
				if (goreOFF.HitTest(Input.mousePosition)) SettingData.gore = true;
			
			if (soundOFF.gameObject.activeInHierarchy)
				if (soundOFF.HitTest(Input.mousePosition)) SettingData.sound = true;
			
			if (musicXOFF.gameObject.activeInHierarchy)
				if (musicXOFF.HitTest(Input.mousePosition)) {SettingData.music = true; (cam.GetComponent(typeof(AudioSource)) as AudioSource).Play();}
			
			if (settingsBackBtn.gameObject.activeInHierarchy)
				if (settingsBackBtn.HitTest(Input.mousePosition) || Input.GetKeyDown(KeyCode.Escape)){
					pauseScreen.SetActive(true);
					gameObject.SetActive(false);
				}
		}
		
		// Visibility is synced after input, so during a click the pair's other button is still
		// inactive and skipped, and the flag flips only once.
		invertXON.gameObject.SetActive(SettingData.invertX);
		invertYON.gameObject.SetActive(SettingData.invertY);
		goreON.gameObject.SetActive(SettingData.gore);
		soundON.gameObject.SetActive(SettingData.sound);
		musicXON.gameObject.SetActive(SettingData.music);
		
		invertXOFF.gameObject.SetActive(!SettingData.invertX);
		invertYOFF.gameObject.SetActive(!SettingData.invertY);
		goreOFF.gameObject.SetActive(!SettingData.gore);
		soundOFF.gameObject.SetActive(!SettingData.sound);
		musicXOFF.gameObject.SetActive(!SettingData.music);
	}
}
