/*
 * Shows the end-of-day summary. ShowResult copies the day's PlayerData counters into the labels,
 * saves, collapses the panel and notifies DayManager. Update then grows the panel back to full
 * height, freezes the game and handles the continue and share buttons.
 */
using UnityEngine;
[System.Serializable]
public class Result : MonoBehaviour {
	public GUIText accuracy;
	public GUIText kills;
	public GUIText cash;
	public GUIText survivorSaved;
	public GUIText totalSurvivorSaved;
	public GUITexture continueBtn;
	public GUITexture shareBBM;
	public GameObject loadingScreen;//for real device loading support
	
	public virtual void ShowResult (){
		// Each call adds the day's survivors to the running total again, before the total is
		// displayed and saved.
		PlayerData.totalSurvivorSaved += PlayerData.survivorSaved;
		cash.text = PlayerData.cash.ToString();
		accuracy.text = PlayerData.shotsFiredToday.ToString() + "\n" + PlayerData.shotsHitToday.ToString();
		kills.text = PlayerData.zombieKilledToday.ToString() + "\n" + PlayerData.headShotToday.ToString();
		survivorSaved.text = PlayerData.survivorSaved.ToString();
		totalSurvivorSaved.text = PlayerData.totalSurvivorSaved.ToString();
		transform.parent.gameObject.SetActive(true);
		gameObject.SetActive(true);
		PlayerData.Save (null, false);
		// Starting at zero height lets Update animate the panel open.
		Vector3 scale = transform.localScale;
		scale.y = 0;
		transform.localScale = scale;
		shareBBM.gameObject.SetActive(!Connection.isGuest);
		(Camera.main.GetComponent(typeof(DayManager)) as DayManager).DayEnd();
	}
	
	public virtual void Update (){
		Vector3 scale = transform.localScale;
		// Closes 10×deltaTime of the remaining gap each frame, which is about a sixth at 60 fps.
		scale.y = Mathf.Lerp(transform.localScale.y, 1, Time.deltaTime * 10);
		transform.localScale = scale;
		if (transform.localScale.y > 0.95f){
			scale = transform.localScale;
			scale.y = 1;
			transform.localScale = scale;
			// Game time stops only once the panel is fully open, because the lerp needs a nonzero
			// deltaTime until then.
			Time.timeScale = 0;
		}
		if (Input.GetMouseButtonUp(0)){
			if (continueBtn.HitTest(Input.mousePosition)){//continue return to shop
				// Time scale persists across scene loads, so it is restored before the loading
				// scene is loaded with Shop recorded as the next scene.
				Time.timeScale = 1;
				loadingScreen.SetActive(true);
				PlayerData.nextScene = "Shop";
				Application.LoadLevel ("LoadingScreen");
			}else if (shareBBM.HitTest(Input.mousePosition)){ //share to BBM
				if (PlayerData.survivorSaved > 0)
					Connection.ShareViaBBM("I've saved  " + PlayerData.survivorSaved.ToString() + " survivors today. That's make a total of " + PlayerData.totalSurvivorSaved.ToString() + " survivors saved");
				else
					Connection.ShareViaBBM("I'm out of luck and save no one today, maybe you can send me some help");
			}
		}
	}
}
