/*
 * Runs the login scene. Start scales the login panel and the connecting box to the screen's aspect
 * ratio and looks up their buttons and texts. If an id is already stored in PlayerPrefs, it goes
 * straight to the Shop level. Update quits on Escape and otherwise calls the current state,
 * ShowingLogIn, which starts registration through Connection or enters as a guest. receive handles
 * strings sent to this object: it stores a returned id and loads the Shop, shows a failure box, or
 * queues the message.
 */
using System;

using UnityEngine;

[Serializable]
public class LoginData
{
	public string id;
	public string username;
}

[Serializable]
public class Login : MonoBehaviour
{
	public Transform login;
	public Font[] fnts;
	public GameObject loadingScreen;
	public Font fnt;
	private GUIStyle guiStyle;
	
	private GUITexture logInBtn;
	private GUITexture guestBtn;
	private GameObject connecting;
	private Transform connectingBox;
	private GUITexture backBtn;
	private GUIText topText;
	private GUIText btmText;
	private Action status;
	public WWW www;

	public virtual void Start (){
		Connection.SetBBMReceiver(gameObject);
	
		// Width is scaled by (h/480)/(w/800), comparing an 800×480 layout to the screen. On
		// 1280×800 this gives 1.667 / 1.6 ≈ 1.042.
		float scaleValue = Screen.height/480.0f/(Screen.width/800.0f);
		
		Vector3 loginScale = login.localScale;
		loginScale.x = scaleValue;
		login.localScale = loginScale;
		
		logInBtn = (login.transform.FindChild("btn_login").guiTexture);
		guestBtn = (login.transform.FindChild("btn_guest").guiTexture);
		
		connecting = GameObject.Find("Connecting");
		connectingBox = connecting.transform.FindChild("Notification").transform;
		backBtn = connectingBox.FindChild("BackBtn").guiTexture;
		topText = connectingBox.FindChild("Top Text").guiText;
		btmText = connectingBox.FindChild("Bottom Text").guiText;
		status = ShowingLogIn;
		
		connecting.SetActive(false);
		Vector3 boxScale = connectingBox.localScale;
		boxScale.x = login.localScale.x;
		connectingBox.localScale = boxScale;
	
		Connection.bbmID = PlayerPrefs.GetString("bbmid",string.Empty);
		// A stored id skips the login UI entirely: guest mode is cleared and the Shop level loads.
		if(Connection.bbmID.Length > 0){
			Connection.isGuest = false;
			PlayerPrefs.SetString("bbmid",Connection.bbmID);
			loadingScreen.SetActive(true);
			login.transform.root.gameObject.SetActive(false);
			Application.LoadLevel("Shop");
		}
	}

	public virtual void receive ( string str  ){
		// Any exception while parsing, such as a response without '?' or '=', is caught below and
		// shown as a login failure.
		try{
		connecting.SetActive(false);
		backBtn.gameObject.SetActive(false);
		if(str.IndexOf("YOU NEED BLACKBERRY") >= 0){
			topText.text = "Login Failed";
			btmText.text = str;
			connecting.SetActive(true);
			backBtn.gameObject.SetActive(true);
			login.gameObject.SetActive(false);
			return;
		}else if(str.IndexOf("registerResponse")>=0){
			// The string is expected to have the form name?key=value&…. The first parameter
			// containing bbmId supplies the text after its first '='. If no parameter contains it,
			// nothing changes.
			string[] query = str.Split('?');
			string[] param = query[1].Split('&');
			int i;
			for(i=0;i<param.Length;i++){
				if(param[i].IndexOf("bbmId")>=0){
					Connection.bbmID = param[i].Split('=')[1];
					Connection.isGuest = false;
					PlayerPrefs.SetString("bbmid",Connection.bbmID);
					loadingScreen.SetActive(true);
					login.transform.root.gameObject.SetActive(false);
					Application.LoadLevel("Shop");
					return;
				}
			}
		}else
			Connection.bbmMessageBuffer.Add(str);
		}catch(Exception e){
			topText.text = "Login Failed";
			btmText.text = e.Message;
			connecting.SetActive(true);
			backBtn.gameObject.SetActive(true);
			login.gameObject.SetActive(false);
		}
	}

	private void  ShowingLogIn (){
		if(Input.GetMouseButtonUp(0))
			if(!connecting.activeSelf){
				if(logInBtn.gameObject.activeInHierarchy)
					if(logInBtn.HitTest(Input.mousePosition)){
					topText.text = "Connecting To Server";
					btmText.text = "Please wait";
					connecting.SetActive(false);
					backBtn.gameObject.SetActive(false);
					// Registration is started only on Android; on other platforms the press only
					// sets the texts.
					if(Application.platform == RuntimePlatform.Android)
						Connection.RegisterBBM();
				}
				// Guest entry sets isGuest and loads the Shop level directly.
				if(guestBtn.HitTest(Input.mousePosition)){
					Connection.isGuest = true;
					loadingScreen.SetActive(true);
					login.transform.root.gameObject.SetActive(false);
					Application.LoadLevel("Shop");
				}
			}else{
				// While the connecting box is up, only its back button responds, and it restores
				// the login panel.
				if(backBtn.gameObject.activeInHierarchy)
					if(backBtn.HitTest(Input.mousePosition)){
					connecting.gameObject.SetActive(false);
					login.gameObject.SetActive(true);
				}
			}
	}

	public virtual void Update (){
		if(Input.GetKeyDown(KeyCode.Escape))
			Application.Quit();
		status();
	}
}
