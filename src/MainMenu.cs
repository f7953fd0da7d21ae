/*
 * Drives the main menu as a small state machine built from GUITexture buttons. The status delegate
 * holds the handler for the screen on show, and MenuUpdate calls it with the frame's delta time.
 * Start shows the main screen, syncs the settings toggles from SettingData and logs whether the
 * player is a guest. Clicks on the main screen start coroutines that wait 0.2 seconds, swap which
 * screen GameObject is active and then point status at that screen's handler; ToMainScreen
 * reverses this. Inbox and settings actions write directly into PlayerData, SettingData and
 * Connection.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Shop/Main Menu")]
[System.Serializable]
public class MainMenu : MenuParent {
	/// <summary>
	/// Analytics tracker: Start opens its session, and menu navigation, login mode and achievement
	/// shares are logged through LogEvent.
	/// </summary>
	public GoogleAnalyticsV3 gav3;
    public GUIText nameTag;
    public GUITexture startBtn, achieveBtn, highScoreBtn, settingsBtn, creditsBtn;

    public GameObject  mainScreen, settingsScreen, highScoreScreen, inboxScreen, creditsScreen, achieveScreen;
    /// <summary>
    /// Each array needs at least ten entries, since OnScoreLoaded writes indices 0 to 9.
    /// </summary>
    public GUIText[] highScoreNames, highScoreScores;
    public GUIText highScoreMyName, highScoreMyRank, highScoreMyScore;
    public GUITexture creditBackBtn;
    public GUITexture achieveBackBtn, achieveNextBtn, achievePrevBtn, highScoreBackBtn, settingsBackBtn;

    /// <summary>
    /// Inbox reads indices 0 to 19, one bar per received point, so at least 20 entries are needed.
    /// </summary>
    public GUITexture[] inboxBars;
    public GUITexture inboxSendBtn, inboxClaimItemBtn, inboxClaimHelpBtn, inboxTray, inboxSniper, inboxBackBtn;
    /// <summary>
    /// Index 0 is shown when nothing can be claimed and index 1 when a claim is possible;
    /// claimHelpImages follows the same rule at the 20-point threshold.
    /// </summary>
    public Texture2D[] claimItemImages;
    public Texture2D[] claimHelpImages;
    /// <summary>
    /// itemIcons and itemNames are indexed 0 to 2 in the order magnum, reflex, adrenaline, matching
    /// the random item roll in Inbox.
    /// </summary>
    public Texture2D[] itemIcons;
    public string[] itemNames;

    public GameObject  exitYesNo;
    public GUITexture exitYes, exitNo;

    /// <summary>
    /// Each setting has an ON and an OFF widget, and exactly one of each pair is active. Which one
    /// is chosen from SettingData in Start and again at the end of every Settings frame. Clicking
    /// the visible ON widget sets the value false, and OFF sets it true.
    /// </summary>
    public GUITexture invertXON, invertYON, goreON, soundON, musicXON, LogOut;
    public GUITexture invertXOFF, invertYOFF, goreOFF, soundOFF, musicXOFF;

    public Material creditMat;
    public GameObject achievePage1, achievePage2;

    /// <summary>
    /// Share message text, indexed the same as shareBtn, so it needs at least as many entries.
    /// </summary>
    public string[] achievements;

    /// <summary>
    /// Share buttons 0 to 9 belong to achievement page 1 and 10 to 18 to page 2. CheckPage1 and
    /// CheckPage2 show a button only when its achievement is unlocked.
    /// </summary>
    public GUITexture[] shareBtn;
    public GameObject loadingScreen;
	
    private GameObject world;
    private ShopManager shopManager;
    /// <summary>
    /// Handler for the current screen, called each frame by MenuUpdate; reassigning it is how the
    /// menu changes state. It stays null until Start runs.
    /// </summary>
    private System.Action<float> status;
    
    /// <summary>
    /// Filled in Start with the locked (_1) achievement textures; achvUnlocked gets the matching _2
    /// textures.
    /// </summary>
    ArrayList achvLocked = new ArrayList();
    ArrayList achvUnlocked = new ArrayList();

    private Component[] cities;
    private Vector3 worldTarget;
    private float worldAngle;
    private float lerper;

	public override void Start () {
	    gav3.StartSession ();

      nameTag.text = Connection.userName;
      // Opening the shop and showing notifications go through this ShopManager, so the main camera
      // must carry one when Start runs.
      shopManager = Camera.main.GetComponent(typeof(ShopManager)) as ShopManager;
      // The menu starts in the main-screen state, and the other screens are hidden below.
      status = MainUpdate;
      mainScreen.SetActive(true);

      settingsScreen.SetActive(false);
      highScoreScreen.SetActive(false);
      inboxScreen.SetActive(false);
      creditsScreen.SetActive(false); 

      // Exactly one widget of each ON/OFF pair is active, matching the stored setting.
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


	  if(!Connection.isGuest)
	  	gav3.LogEvent("MainMenu","BBM CONNECT","Connected via BBM");
	  else
	 	gav3.LogEvent("MainMenu","GUEST MODE","Connected as Guest");

      // i runs 1 to 19, so each list ends with 19 textures and list index 0 holds the achiev1
      // images. A missing resource adds null rather than failing.
      for (int i=1;i<20;i++)
      {
	  achvLocked.Add( Resources.Load("Images/Achievements/achiev" +i+"_1", typeof(Texture2D)) as Texture2D );
	  achvUnlocked.Add( Resources.Load("Images/Achievements/achiev" +i+"_2", typeof(Texture2D)) as Texture2D );
      }
    }

    /// <summary>
    /// The 0.2 second wait keeps status on MainUpdate until it ends; then the main screen is hidden
    /// and control passes to Settings. ShowInbox, ShowCredits, ShowAchievements and ToMainScreen
    /// use the same wait-then-switch pattern.
    /// </summary>
    IEnumerator ShowSetting ()
    {
      yield return new WaitForSeconds(0.2f);

      mainScreen.SetActive(false);
      settingsScreen.SetActive(true);
      status = Settings;
    }

    IEnumerator ShowInbox ()
    {
      yield return new WaitForSeconds(0.2f);

      mainScreen.SetActive(false);
      inboxScreen.SetActive(true);
      // The inbox always opens on the tray panel, since PlayerData.sniperSupport is not read here;
      // Inbox swaps to the sniper panel only at the moment of a claim.
      inboxTray.gameObject.SetActive(true);
      inboxSniper.gameObject.SetActive(false);
      status = Inbox;
    }

    IEnumerator ShowCredits ()
    {
      yield return new WaitForSeconds(0.2f);
      // Resetting the y offset to 1 restarts the Credits scroll from its starting point.
      creditMat.mainTextureOffset = new Vector2(creditMat.mainTextureOffset.x, 1);
      mainScreen.SetActive(false);
      creditsScreen.SetActive(true);
      status = Credits;
    }
    IEnumerator ShowAchievements ()
    {
      yield return new WaitForSeconds(0.2f);
      // Resets the same credits material offset as ShowCredits before showing achievements.
      creditMat.mainTextureOffset = new Vector2(creditMat.mainTextureOffset.x, 1);
      mainScreen.SetActive(false);
      achieveScreen.SetActive(true);

      // initialize to page 1
      achievePage1.SetActive(true);
      achievePage2.SetActive(false);
      // CheckPage1 waits one fixed step before filling in page 1's textures and share buttons, so
      // they update just after the page becomes active.
      StartCoroutine (CheckPage1());
      status = Achievements;

    }

    IEnumerator CheckPage1()
    {
      yield return new WaitForSeconds(Time.fixedDeltaTime);

      // Each slot gets the unlocked texture when its Achievments flag is set, otherwise the locked
      // one; list index n maps to child achiev1_(n+1).
      achievePage1.transform.FindChild("achiev1_1").guiTexture.texture = (Achievments.melonPopper) ? Achievments.achvUnlocked[0] as Texture2D : Achievments.achvLocked[0] as Texture2D;
      achievePage1.transform.FindChild("achiev1_2").guiTexture.texture = (Achievments.skullCracker) ? Achievments.achvUnlocked[1] as Texture2D: Achievments.achvLocked[1] as Texture2D;
      achievePage1.transform.FindChild("achiev1_3").guiTexture.texture = (Achievments.miseryLovesCompany) ? Achievments.achvUnlocked[2] as Texture2D : Achievments.achvLocked[2] as Texture2D;
      achievePage1.transform.FindChild("achiev1_4").guiTexture.texture = (Achievments.flushedDown) ? Achievments.achvUnlocked[3] as Texture2D : Achievments.achvLocked[3] as Texture2D;
      achievePage1.transform.FindChild("achiev1_5").guiTexture.texture = (Achievments.howThe) ? Achievments.achvUnlocked[4] as Texture2D : Achievments.achvLocked[4] as Texture2D ;
      achievePage1.transform.FindChild("achiev1_6").guiTexture.texture = (Achievments.friendOrFoe) ? Achievments.achvUnlocked[5] as Texture2D : Achievments.achvLocked[5] as Texture2D;
      achievePage1.transform.FindChild("achiev1_7").guiTexture.texture = (Achievments.theSurgeon) ? Achievments.achvUnlocked[6] as Texture2D : Achievments.achvLocked[6] as Texture2D;
      achievePage1.transform.FindChild("achiev1_8").guiTexture.texture = (Achievments.thePerfectionist) ? Achievments.achvUnlocked[7] as Texture2D : Achievments.achvLocked[7] as Texture2D;
      achievePage1.transform.FindChild("achiev1_9").guiTexture.texture = (Achievments.chainReaction) ? Achievments.achvUnlocked[8] as Texture2D : Achievments.achvLocked[8] as Texture2D;
      achievePage1.transform.FindChild("achiev1_10").guiTexture.texture = (Achievments.itemUser) ? Achievments.achvUnlocked[9] as Texture2D : Achievments.achvLocked[9] as Texture2D;
      // A share button is shown only when its slot now holds the unlocked texture. The cast to
      // object makes this a reference comparison between the assigned texture and the list entry,
      // so share button i follows achievement flag i.
      for (int i = 0; i < 10; i ++)
        shareBtn[i].gameObject.SetActive((object)achievePage1.transform.FindChild("achiev1_" + (i + 1) ).guiTexture.texture == Achievments.achvUnlocked[i]);
    }

    IEnumerator CheckPage2()
    {
      yield return new WaitForSeconds(Time.fixedDeltaTime);
      // Page 2 covers list indices 10 to 18, children achiev1_11 to achiev1_19.
      achievePage2.transform.FindChild("achiev1_11").guiTexture.texture = (Achievments.magnumFiesta) ? Achievments.achvUnlocked[10] as Texture2D : Achievments.achvLocked[10] as Texture2D;
      achievePage2.transform.FindChild("achiev1_12").guiTexture.texture = (Achievments.feelTheRush)? Achievments.achvUnlocked[11] as Texture2D : Achievments.achvLocked[11] as Texture2D;
      achievePage2.transform.FindChild("achiev1_13").guiTexture.texture = (Achievments.tooMuchCaffeine)? Achievments.achvUnlocked[12] as Texture2D : Achievments.achvLocked[12] as Texture2D;
      achievePage2.transform.FindChild("achiev1_14").guiTexture.texture = (Achievments.bigZeroFGiven)? Achievments.achvUnlocked[13] as Texture2D : Achievments.achvLocked[13] as Texture2D;
      achievePage2.transform.FindChild("achiev1_15").guiTexture.texture = (Achievments.letThemIn)? Achievments.achvUnlocked[14] as Texture2D : Achievments.achvLocked[14] as Texture2D;
      achievePage2.transform.FindChild("achiev1_16").guiTexture.texture = (Achievments.noOneLeftBehind)? Achievments.achvUnlocked[15] as Texture2D : Achievments.achvLocked[15] as Texture2D;
      achievePage2.transform.FindChild("achiev1_17").guiTexture.texture = (Achievments.itsGettingTightHere)? Achievments.achvUnlocked[16] as Texture2D : Achievments.achvLocked[16] as Texture2D;
      achievePage2.transform.FindChild("achiev1_18").guiTexture.texture = (Achievments.massDriver)? Achievments.achvUnlocked[17] as Texture2D : Achievments.achvLocked[17] as Texture2D;
      achievePage2.transform.FindChild("achiev1_19").guiTexture.texture = (Achievments.theMan)? Achievments.achvUnlocked[18] as Texture2D : Achievments.achvLocked[18] as Texture2D;
      // The child name is built by appending i+1 to "achiev1_1": i = 0 gives "achiev1_11" and i =
      // 8 gives "achiev1_19". Share buttons 10 to 18 are set the same way as on page 1, and each
      // child is printed to the log first.
      for (int i=0;i<9;i++)
      {
        print(achievePage2.transform.FindChild("achiev1_1"+(i+1)));
      shareBtn[i+10].gameObject.SetActive((object)achievePage2.transform.FindChild("achiev1_1"+(i+1)).guiTexture.texture==Achievments.achvUnlocked[i+10]);
      }
    }

    /// <summary>
    /// Returns from any sub-screen. After the usual 0.2 second wait it shows the main screen, hides
    /// all five others and hands control back to MainUpdate.
    /// </summary>
    IEnumerator ToMainScreen ()
    {
      yield return new WaitForSeconds(0.2f);

      mainScreen.SetActive(true);
      achieveScreen.SetActive(false);
      creditsScreen.SetActive(false);
      highScoreScreen.SetActive(false);
      inboxScreen.SetActive(false);
      settingsScreen.SetActive(false);
      
      status = MainUpdate;
    }
    void MainUpdate (float dT) 
    {
      // Guests never see the high-score button. It is re-checked every frame, so a change to
      // Connection.isGuest shows up at once.
      highScoreBtn.gameObject.SetActive(!Connection.isGuest);
      // PlayerData.isFromGame lets this branch run with no click at all, sending the player
      // straight to the shop as long as the start button is active.
      if (Input.GetMouseButtonUp(0) 
          || Input.GetKeyDown (KeyCode.Escape) || PlayerData.isFromGame)
      {
				// Escape wins over any click in the same frame and opens the exit confirmation,
				// handing control to ExitYesNo.
				if (Input.GetKeyDown (KeyCode.Escape))
				{
						exitYesNo.SetActive(true);
						status = ExitYesNo;
				}
				else if (startBtn.gameObject.activeInHierarchy)
				{
				if (startBtn.HitTest(Input.mousePosition) || PlayerData.isFromGame)
				{	
					// Clearing isFromGame here makes the shop open once, not on every frame.
					PlayerData.isFromGame = false;
					gav3.LogEvent("MainMenu","Shop","View");
					StartCoroutine(shopManager.ChangeStatus(ShopStatus.shopMenu));
					
				}
				else if (achieveBtn.gameObject.activeInHierarchy && achieveBtn.HitTest(Input.mousePosition))
				{
					gav3.LogEvent("MainMenu","Achievement","View");
					StartCoroutine (ShowAchievements());

					
				}
				else if (highScoreBtn.gameObject.activeInHierarchy && highScoreBtn.HitTest(Input.mousePosition))
				{
					// The high-score button opens the inbox screen and is logged as an Inbox view.
					gav3.LogEvent("MainMenu","Inbox","View");
					
					StartCoroutine (ShowInbox());
				}
				else if (settingsBtn.gameObject.activeInHierarchy && settingsBtn.HitTest(Input.mousePosition))
				{
					gav3.LogEvent("MainMenu","Setting","View");
					
					StartCoroutine (ShowSetting());
				}
				else if (creditsBtn.gameObject.activeInHierarchy && creditsBtn.HitTest(Input.mousePosition))
				{
					gav3.LogEvent("MainMenu","Credits","View");
					
					StartCoroutine (ShowCredits());
				}

}
      }
    }

    /// <summary>
    /// Shows the high-score screen and fills its ten rows from Connection.highScore, whose entries
    /// are dictionaries read by the "username" and "score" keys and cast to string. If only 4
    /// scores came back, rows 4 to 9 get the placeholder name and a score of "0". The player's own
    /// rank and score are always shown as "--".
    /// </summary>
    void OnScoreLoaded ()
    {
      mainScreen.SetActive(false);
      highScoreScreen.SetActive(true);
      status = HighScore;

      for (int i = 0; i < 10; i ++)
      {
        if (i < Connection.highScore.length)
        {
          highScoreNames[i].text = (string)(Connection.highScore[i] as System.Collections.IDictionary)["username"];
          highScoreScores[i].text = (string)(Connection.highScore[i] as System.Collections.IDictionary)["score"];
        }
        else
        {
          highScoreNames[i].text = "John Doe";
          highScoreScores[i].text = "0";
        }
      }

      highScoreMyName.text = Connection.userName;
      highScoreMyRank.text = "--";
      highScoreMyScore.text = "--";
    }

    /// <summary>
    /// Scrolls the credits texture down by 0.05 per second of dT and wraps it from below -0.25 back
    /// to 1. One full pass therefore covers 1.25 units and takes 25 seconds.
    /// </summary>
    void Credits (float dT) 
    {
      Vector2 offset = creditMat.mainTextureOffset;
      offset.y -= dT * 0.05f;
      creditMat.mainTextureOffset = offset;
      if (creditMat.mainTextureOffset.y < -0.25f)
        creditMat.mainTextureOffset = new Vector2(creditMat.mainTextureOffset.x, 1);
      // Going back needs a mouse-up or Escape and an active back button; with the button active,
      // Escape returns even without a hit on it.
      if (Input.GetMouseButtonUp(0) || Input.GetKeyDown(KeyCode.Escape)) 
	  if (creditBackBtn.gameObject.activeInHierarchy)
      if (creditBackBtn.HitTest(Input.mousePosition) || Input.GetKeyDown (KeyCode.Escape))
        {
          StartCoroutine (ToMainScreen());
        }
    }
    void Achievements (float dT) 
    {
      if (Input.GetMouseButtonUp(0) || Input.GetKeyDown(KeyCode.Escape)) 
	  {
		  if (achieveBackBtn.gameObject.activeInHierarchy)
		  if (achieveBackBtn.HitTest(Input.mousePosition)|| Input.GetKeyDown (KeyCode.Escape))
			{
			  StartCoroutine (ToMainScreen());
			  // Returning stops the same click from also being tested against the page and share
			  // buttons.
			  return;
			}
		  if (Input.GetMouseButtonUp(0))
		  {
			// Prev and Next each re-show their page and refresh it through CheckPage1 or
			// CheckPage2.
			if (achievePrevBtn.gameObject.activeInHierarchy && achievePrevBtn.HitTest(Input.mousePosition))
			{
			  achievePage1.SetActive(true);
			  achievePage2.SetActive(false);
			  StartCoroutine (CheckPage1());
			}
			if (achieveNextBtn.gameObject.activeInHierarchy && achieveNextBtn.HitTest(Input.mousePosition))
			{
			  achievePage2.SetActive(true);
			  achievePage1.SetActive(false);
			  StartCoroutine (CheckPage2());
			}
			// For guests every share button is hidden before its hit test, so a guest's click
			// never shares. For others, share button i posts achievements[i] through
			// Connection.ShareViaBBM.
			for (var i = 0; i < shareBtn.Length; i ++)
			{
			  if(Connection.isGuest)
				shareBtn[i].gameObject.SetActive(false);
			  
			  if (shareBtn[i].gameObject.activeInHierarchy && shareBtn[i].HitTest(Input.mousePosition))
			  {
				gav3.LogEvent("MainMenu","Achievement","Share via BBM");
				
				Connection.ShareViaBBM ("I got new Achievment "+ achievements[i]);
			  }
			}
		  }
		}
    }
    void HighScore (float dT) 
    {
      // Only the back button or Escape does anything on the high-score screen, and both need the
      // back button to be active.
      if (Input.GetMouseButtonUp(0) || Input.GetKeyDown(KeyCode.Escape)) 
	  if (highScoreBackBtn.gameObject.activeInHierarchy)
			if (highScoreBackBtn.HitTest(Input.mousePosition) || Input.GetKeyDown (KeyCode.Escape))
			{
			  StartCoroutine (ToMainScreen());
			}
    }

    void Inbox (float dT) 
    {
      // Shows one bar per received point: with receivedPoint 7, bars 0 to 6 are on and 7 to 19
      // off, and 20 or more fills all twenty.
      for (var i = 0; i < 20; i ++)
      {
        inboxBars[i].gameObject.SetActive(i < PlayerData.receivedPoint);
      }

      (inboxClaimItemBtn.GetComponent(typeof(Button)) as Button).enabled = (PlayerData.receivedPoint > 0);
      (inboxClaimHelpBtn.GetComponent(typeof(Button)) as Button).enabled = (PlayerData.receivedPoint >= 20);

      // The images follow the same thresholds as the Button components above: claiming an item
      // needs at least one point, and claiming help needs at least 20.
      if (PlayerData.receivedPoint <= 0)
        inboxClaimItemBtn.texture = claimItemImages[0];
      else
        inboxClaimItemBtn.texture = claimItemImages[1];

      if (PlayerData.receivedPoint < 20)
        inboxClaimHelpBtn.texture = claimHelpImages[0];
      else
        inboxClaimHelpBtn.texture = claimHelpImages[1];
      if (Input.GetMouseButtonUp(0) || Input.GetKeyDown(KeyCode.Escape)) 
      {
        // Escape skips every send and claim action and only reaches the back check below.
        if (!Input.GetKeyDown  (KeyCode.Escape))
      {
        if (inboxSendBtn.gameObject.activeInHierarchy && inboxSendBtn.HitTest(Input.mousePosition))
          Connection.OpenBBMContact();

        // The receivedPoint check repeats the enabled rule, so a click with no points left grants
        // nothing.
        if (inboxClaimItemBtn.gameObject.activeInHierarchy && inboxClaimItemBtn.HitTest(Input.mousePosition) && PlayerData.receivedPoint > 0)
        {
          // Costs one point and grants one of three items at random. item is 0, 1 or 2.
          PlayerData.receivedPoint --;
          int item = Random.Range(0, 3);
          if (item == 0) PlayerData.magnum ++;
          if (item == 1) PlayerData.reflex ++;
          if (item == 2) PlayerData.adrenaline ++;
          // item % 3 equals item here, since item is already 0 to 2; itemNames and itemIcons need
          // those three indices.
          shopManager.ShowNotification("YOU GOT\n" + itemNames[item % 3], string.Empty, itemIcons[item % 3], null);

          // Each claim calls PlayerData.Save right after changing the points and the reward.
          PlayerData.Save(null);
        }

        if (inboxClaimHelpBtn.gameObject.activeInHierarchy && inboxClaimHelpBtn.HitTest(Input.mousePosition) && PlayerData.receivedPoint >= 20)
        {
          // Costs 20 points, grants sniper support and swaps the tray panel for the sniper panel
          // while the inbox stays open.
          PlayerData.receivedPoint -= 20;
          PlayerData.sniperSupport = true;
          inboxTray.gameObject.SetActive(false);
          inboxSniper.gameObject.SetActive(true);

          PlayerData.Save(null);
        }

        
      }
	  // Going back works through a click on the button or Escape, but only while the back button
	  // is active.
	  if (inboxBackBtn.gameObject.activeInHierarchy)
      if (inboxBackBtn.HitTest(Input.mousePosition) || Input.GetKeyDown (KeyCode.Escape))
      {
        StartCoroutine (ToMainScreen());
      }
	 }
    }

    /// <summary>
    /// Clears the remember-me preference, shows the loading screen, deactivates this menu's whole
    /// root hierarchy and hides the shop guns before loading the LogIn scene. The LogOut button in
    /// Settings runs the same teardown after wiping the stored id.
    /// </summary>
    void LoggedOut ()
    {
      PlayerPrefs.SetInt("rememberMe", 0);
      loadingScreen.SetActive(true);
      transform.root.gameObject.SetActive(false);
      shopManager.itemManager.HideGuns();
      Application.LoadLevel("LogIn");
    }

    void Settings (float dT) 
    {
      if (Input.GetMouseButtonUp(0) || Input.GetKeyDown(KeyCode.Escape)) 
      {
        // ON widgets are checked before OFF widgets, and all of them against the same click
        // position.
        if (invertXON.gameObject.activeInHierarchy && invertXON.HitTest(Input.mousePosition))
          SettingData.invertX = false;
        if (invertYON.gameObject.activeInHierarchy && invertYON.HitTest(Input.mousePosition))
          SettingData.invertY = false;
        if (goreON.gameObject.activeInHierarchy && goreON.HitTest(Input.mousePosition))
          SettingData.gore = false;
        if (soundON.gameObject.activeInHierarchy && soundON.HitTest(Input.mousePosition))
          SettingData.sound = false;
        // Music also starts or stops the AudioSource on the main camera right away, while the
        // other settings only change SettingData.
        if (musicXON.gameObject.activeInHierarchy && musicXON.HitTest(Input.mousePosition))
        {
          SettingData.music = false;
          (Camera.main.GetComponent(typeof(AudioSource)) as AudioSource).Stop();
        }
		
        if (invertXOFF.gameObject.activeInHierarchy && invertXOFF.HitTest(Input.mousePosition))
          SettingData.invertX = true;
        if (invertYOFF.gameObject.activeInHierarchy && invertYOFF.HitTest(Input.mousePosition))
          SettingData.invertY = true;
        if (goreOFF.gameObject.activeInHierarchy && goreOFF.HitTest(Input.mousePosition))
          SettingData.gore = true;
        if (soundOFF.gameObject.activeInHierarchy && soundOFF.HitTest(Input.mousePosition))
          SettingData.sound = true;
        if (musicXOFF.gameObject.activeInHierarchy && musicXOFF.HitTest(Input.mousePosition))
        {
          SettingData.music = true;
          (Camera.main.GetComponent(typeof(AudioSource)) as AudioSource).Play();
        }
		
      if (settingsBackBtn.gameObject.activeInHierarchy)
		if (settingsBackBtn.HitTest(Input.mousePosition) || Input.GetKeyDown (KeyCode.Escape))
        {
          StartCoroutine (ToMainScreen());
        }
		if (LogOut.gameObject.activeInHierarchy)
		if (LogOut.HitTest(Input.mousePosition) && !Input.GetKeyDown (KeyCode.Escape))
        {
          PlayerPrefs.DeleteKey("bbmid");
          Connection.bbmID = string.Empty;
          Connection.isGuest = true;
          loadingScreen.SetActive(true);
          transform.root.gameObject.SetActive(false);
          shopManager.itemManager.HideGuns();
          Application.LoadLevel("LogIn");
        }
      }
		
      // Re-syncing every frame makes the widgets show the values just changed above, swapping each
      // clicked ON for its OFF and back.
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

    /// <summary>
    /// Only mouse clicks are handled here, so Escape does nothing while the dialog is open. Yes
    /// quits the application, which has no effect in the editor. No hides the dialog and returns to
    /// MainUpdate.
    /// </summary>
    public override void ExitYesNo (float dT) 
    {
      if (Input.GetMouseButtonUp(0))
      if (exitYes.HitTest(Input.mousePosition))
      {
        Application.Quit();
      }
      else if (exitNo.HitTest(Input.mousePosition))
      {
          exitYesNo.SetActive(false); 
          status = MainUpdate;
      }
    }

    /// <summary>
    /// Forwards the frame's dT to the current screen handler; the null check covers frames before
    /// Start has set status.
    /// </summary>
    public override void MenuUpdate (float dT) {
      if (status != null)
        status(dT); 
    }
}
