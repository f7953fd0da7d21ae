/*
 * Runs a shop screen as a state machine. ShopManager keeps the current ShopStatus and a per-state
 * callable, and Update calls that callable every frame with the frame's delta time. ChangeStatus
 * is a coroutine that waits 0.2 s, hides every panel, shows the one for the new state, swaps the
 * callable and remembers earlier menus so the notification popup and the more-cash page can return
 * to them. ActionCallable and FloatCallable wrap delegates as Boo callables so PlayerData and the
 * notification popup can call back into this code. A successful in-app purchase is first consumed
 * through OpenIAB, and cash is credited only when the consume succeeds. Strings passed to receive
 * are parsed as query strings, held in a buffer while a notification is showing and replayed one
 * per frame afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Adapts a parameterless Action to Boo.Lang.ICallable; Call ignores its arguments and always
/// returns null.
/// </summary>
internal sealed class ActionCallable : Boo.Lang.ICallable
{
    private readonly Action action;
    public ActionCallable(Action action)
    {
        this.action = action;
    }
    public object Call(object[] args)
    {
        action();
        return null;
    }
}
/// <summary>
/// Adapts an Action&lt;float&gt; to Boo.Lang.ICallable; Call unboxes args[0] as a float, so callers
/// must pass a boxed float as the first element (Update passes Time.deltaTime) or the cast throws.
/// </summary>
internal sealed class FloatCallable : Boo.Lang.ICallable
{
    private readonly Action<float> action;
    public FloatCallable(Action<float> action)
    {
        this.action = action;
    }
    public object Call(object[] args)
    {
        action((float)args[0]);
        return null;
    }
    /// <summary>
    /// Equal when both wrap equal delegates, which under C# delegate equality means the same method
    /// on the same target; this lets Update build a fresh FloatCallable(Notif) and compare it with
    /// the stored status.
    /// </summary>
    public override bool Equals(object obj)
    {
        FloatCallable other = obj as FloatCallable;
        return other != null && Equals(action, other.action);
    }
    /// <summary>
    /// Hashes the delegate so that equal wrappers hash alike, matching Equals.
    /// </summary>
    public override int GetHashCode()
    {
        return action.GetHashCode();
    }
}
[System.Serializable]
[AddComponentMenu("Shop/Shop Menu")]
public class ShopMenuPanel : MonoBehaviour
{
    public GameObject loadingScreen;
    public GUITexture weaponBtn;
    public GUITexture suppliesBtn;
    public GUITexture playBtn;
    public GUITexture backBtn;
    public GUIText[] itemSlot;
    /// <summary>
    /// Found on the main camera in Start; MainShop needs it before it can change state.
    /// </summary>
    private ShopManager shopManager;
    public virtual void  Start()
    {
        shopManager = Camera.main.transform.GetComponent<ShopManager>();
    }
    /// <summary>
    /// Handed to PlayerData.Save as its callback when Play is hit; it shows the loading screen,
    /// deactivates this panel's whole root hierarchy, hides the guns and records "Game" as the next
    /// scene before loading the loading-screen scene.
    /// </summary>
    public virtual void  GoToGame()
    {
        loadingScreen.SetActive(true);
        transform.root.gameObject.SetActive(false);
        Camera.main.GetComponent<ShopManager>().itemManager.HideGuns();
        PlayerData.nextScene = "Game";
        Application.LoadLevel("LoadingScreen");
    }
    /// <summary>
    /// dT is not used. Runs every frame, so the three counters always show the current PlayerData
    /// values.
    /// </summary>
    public virtual void  MainShop(object dT)
    {
        itemSlot[0].text = "X" + PlayerData.magnum;
        itemSlot[1].text = "X" + PlayerData.reflex;
        itemSlot[2].text = "X" + PlayerData.adrenaline;
        // Input is handled only on the frame the left button is released or Escape is pressed.
        if (Input.GetMouseButtonUp(0) || Input.GetKeyDown(KeyCode.Escape))
        {
            if (backBtn.gameObject.activeSelf)
            {
                // Escape goes back to the main menu whatever the pointer is over.
                if (backBtn.HitTest(Input.mousePosition) || Input.GetKeyDown(KeyCode.Escape))
                {
                    StartCoroutine(shopManager.ChangeStatus(ShopStatus.mainMenu));
                } else
            {
                // The Play, weapon and supplies buttons are tested only when the back button is
                // active and was not hit. They are checked in that order, and only the first hit
                // acts.
                if (playBtn.gameObject.activeSelf)
                {
                    if (playBtn.HitTest(Input.mousePosition))
                    {
                        PlayerData.Save(new ActionCallable(GoToGame));
                    } else
                {
                    if (weaponBtn.gameObject.activeSelf)
                    {
                        if (weaponBtn.HitTest(Input.mousePosition))
                        {
                            StartCoroutine(shopManager.ChangeStatus(ShopStatus.weaponSelect));
                        } else
                        {
                            if (suppliesBtn.gameObject.activeSelf)
                            {
                                if (suppliesBtn.HitTest(Input.mousePosition))
                                {
                                    StartCoroutine(shopManager.ChangeStatus(ShopStatus.supplies));
                                }
                            }
                        }
                    }
                }
                }
            }
            }
        }
    }
}
[System.Serializable]
public class Rotate : MonoBehaviour
{
    /// <summary>
    /// Degrees per second on each axis; for example (0, 90, 0) at 60 fps adds 1.5 degrees of Y
    /// rotation per frame.
    /// </summary>
    public Vector3 rotateSpeed;
    public bool isLocal;
    private Transform me;
    /// <summary>
    /// Local rotation is the default unless the Inspector overrides it.
    /// </summary>
    public Rotate()
    {
        isLocal = true;
    }
    public virtual void  Start()
    {
        // Caches the Transform so Update does not fetch it every frame.
        me = transform;
    }
    public virtual void  Update()
    {
        // Local mode rotates relative to the parent; world mode writes world-space Euler angles
        // instead.
        if (isLocal)
        {
            me.localEulerAngles = me.localEulerAngles + rotateSpeed * Time.deltaTime;
        } else
        {
            me.eulerAngles = me.eulerAngles + rotateSpeed * Time.deltaTime;
        }
    }
}
[System.Serializable]
public class SettingData : MonoBehaviour
{
    /// <summary>
    /// Static settings shared by every script in the process; they keep these defaults until some
    /// code assigns them and are not stored per instance.
    /// </summary>
    [System.NonSerialized]
    public static bool invertX = true;
    [System.NonSerialized]
    public static bool invertY = true;
    [System.NonSerialized]
    public static bool sound = true;
    [System.NonSerialized]
    public static bool music = true;
    [System.NonSerialized]
    public static bool gore = true;
    [System.NonSerialized]
    public static int sensitivity = 100;
}
[System.Serializable]
[HideInInspector()]
[AddComponentMenu("Shop/Shop Manager")]
public class ShopManager : MonoBehaviour
{
    public MainMenu mainMenu;
    public ShopMenuPanel shopMenu;
    public WeaponSelect weaponSelect;
    public Customization customization;
    public Supplies supplies;
    public GUITexture moreCash;
    public GUITexture moreCashBack;
    public GameObject moreCashPage;
    public GUITexture cash500;
    public GUITexture cash2500;
    public GUITexture cash5000;
    public GameObject notification;
    public GameObject worldMap;
    public GameObject bg;
    public Material bgMat;
    public Texture bg1;
    public Texture bg2;
    public Gun currentGun;
    public ItemManager itemManager;
    public ShopStatus currentMenu;
    /// <summary>
    /// Handler for the current state; Update calls it every frame with a boxed delta time, and it
    /// stays null until the first ChangeStatus finishes its delay.
    /// </summary>
    private Boo.Lang.ICallable status;
    /// <summary>
    /// Last menu that was not the notification; the more-cash back button returns here.
    /// </summary>
    private ShopStatus prevMenu;
    /// <summary>
    /// Menu that was current when the notification opened; Notif returns here.
    /// </summary>
    private ShopStatus prevMenu2;
    /// <summary>
    /// Last cash value written to the label, so the label is rewritten only when PlayerData.cash
    /// changes.
    /// </summary>
    private int prevCash;
    private GUIText cashText;
    private OnePF.Options options;
    private string SKU_G500;
    private string SKU_G2500;
    private string SKU_G5000;
    /// <summary>
    /// Makes OpenIAB.init run only once, on the first visit to the more-cash page.
    /// </summary>
    private bool OIABInit;
    /// <summary>
    /// Callback for the notification's back button. Each ShowNotification replaces it, including
    /// with null.
    /// </summary>
    private Boo.Lang.ICallable notifOK;
    private bool changing;
    public virtual void  Start()
    {
        // Registers this object first so that incoming messages reach receive on this GameObject.
        Connection.SetBBMReceiver(this.gameObject);
        itemManager = GetComponent<ItemManager>();
        // The switch to the main menu happens 0.2 s later inside the coroutine, so status stays
        // null until then.
        StartCoroutine(ChangeStatus(ShopStatus.mainMenu));
        cashText = GameObject.Find("FixedAspectRatio/CashTag/Cash").GetComponent<GUIText>();
        // PlayerData.Load is given StartGame as its callback, which fills the cash label and
        // starts music and guns.
        PlayerData.Load(new ActionCallable(StartGame));
        Time.timeScale = 1;
        // Fixed step is 0.05 s at time scale 1.
        Time.fixedDeltaTime = 0.05f * Time.timeScale;
        notification.SetActive(false);
        // The billing options are only built here; they are passed to OpenIAB.init on the first
        // visit to moreCash.
        options = new OnePF.Options();
        options.checkInventory = false;
        options.prefferedStoreNames = new string[]{OnePF.OpenIAB_Android.STORE_GOOGLE};
        options.verifyMode = OnePF.OptionsVerifyMode.VERIFY_ONLY_KNOWN;
        options.storeKeys.Add(OnePF.OpenIAB_Android.STORE_GOOGLE, "YOUR_GOOGLE_PLAY_PUBLIC_KEY");
    }
    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps the static OpenIAB events from calling
    /// this component while it is disabled.
    /// </summary>
    public virtual void  OnEnable()
    {
        OpenIABEventManager.billingSupportedEvent += OnBillingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent += OnBillingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent += OnQueryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent += OnQueryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent += OnPurchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent += OnConsumeSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent += OnConsumeFailedEvent;
    }
    public virtual void  OnDisable()
    {
        OpenIABEventManager.billingSupportedEvent -= OnBillingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent -= OnBillingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent -= OnQueryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent -= OnQueryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent -= OnPurchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent -= OnPurchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent -= OnConsumeSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent -= OnConsumeFailedEvent;
    }
    /// <summary>
    /// Asks for the inventory as soon as billing is available; the result arrives in
    /// OnQueryInventorySucceededEvent.
    /// </summary>
    private void  OnBillingSupportedEvent()
    {
        OnePF.OpenIAB.queryInventory();
    }
    private void  OnBillingNotSupportedEvent(string str)
    {
        ShowNotification("OpenIAB Not Supported", str, null);
    }
    /// <summary>
    /// Consumes every owned purchase so that each one is credited through OnConsumeSucceededEvent.
    /// Any exception prints "error" and stops the loop, leaving the remaining SKUs unconsumed.
    /// </summary>
    private void  OnQueryInventorySucceededEvent(OnePF.Inventory _inventory)
    {
        List<string> skuList = _inventory.GetAllOwnedSkus();
        try
        {
            foreach (string sku in skuList)
            {
                OnePF.Purchase purchase = _inventory.GetPurchase(sku);
                if (purchase != null)
                {
                    OnePF.OpenIAB.consumeProduct(purchase);
                }
            }
        }
        catch (Exception)
        {
            print("error");
        }
    }
    private void  OnQueryInventoryFailedEvent(string str)
    {
        ShowNotification("OpenIAB Query Failed", str, null);
    }
    /// <summary>
    /// Success alone credits nothing; the cash is added only after the consume succeeds.
    /// </summary>
    private void  OnPurchaseSucceededEvent(OnePF.Purchase purc)
    {
        OnePF.OpenIAB.consumeProduct(purc);
    }
    /// <summary>
    /// Setting alpha back to 0.5 on all three packs lets MoreCash accept clicks again after a
    /// failure.
    /// </summary>
    private void  OnPurchaseFailedEvent(int code, string msg)
    {
        Color color500 = cash500.color;
        color500.a = 0.5f;
        cash500.color = color500;
        Color color2500 = cash2500.color;
        color2500.a = 0.5f;
        cash2500.color = color2500;
        Color color5000 = cash5000.color;
        color5000.a = 0.5f;
        cash5000.color = color5000;
    }
    /// <summary>
    /// Maps the consumed SKU to its pack and passes 1 as the success code; an unknown SKU is
    /// ignored.
    /// </summary>
    private void  OnConsumeSucceededEvent(OnePF.Purchase purc)
    {
        if (purc.Sku == "g500")
        {
            BuyCash500(1);
        } else
        {
            if (purc.Sku == "g2500")
            {
                BuyCash2500(1);
            } else
            {
                if (purc.Sku == "g5000")
                {
                    BuyCash5000(1);
                }
            }
        }
    }
    /// <summary>
    /// Shows the error and sets all three pack alphas back to 0.5 so input is accepted again.
    /// </summary>
    private void  OnConsumeFailedEvent(string str)
    {
        ShowNotification("Transaction Failed", str, null);
        Color color500 = cash500.color;
        color500.a = 0.5f;
        cash500.color = color500;
        Color color2500 = cash2500.color;
        color2500.a = 0.5f;
        cash2500.color = color2500;
        Color color5000 = cash5000.color;
        color5000.a = 0.5f;
        cash5000.color = color5000;
    }
    /// <summary>
    /// Returns the text after the first '=' of the first element that contains key anywhere, or
    /// null if none does. For example, ["token=t", "bbmId=b"] with key "bbmId" gives "b". An
    /// element with no '=' makes the [1] index throw.
    /// </summary>
    private string GetValueFromString(UnityScript.Lang.Array str, string key)
    {
        for (int i = 0; i < str.length; i ++)
        {
            if ((str[i] as string).IndexOf(key) >= 0)
            {
                return (str[i] as string).Split('=')[1];
            }
        }
        return null;
    }
    /// <summary>
    /// Guests are ignored. The text after the first '?' is split on '&amp;' into key=value pairs;
    /// for example, "contactPickerResponse?token=t&amp;bbmId=b" yields token t and bbmId b. Strings
    /// with no '?' throw on query[1] and are only printed by the catch.
    /// </summary>
    public virtual void receive(string str)
    {
        if (Connection.isGuest)
        {
            return ;
        }
        try
        {
            UnityScript.Lang.Array query = new UnityScript.Lang.Array(str.Split('?'));
            UnityScript.Lang.Array msg = new UnityScript.Lang.Array((query[1] as string).Split('&'));
            string token = null;
            string bbmId = null;
            // A contact-picker response sends help to the chosen contact, but only when both token
            // and bbmId were found.
            if (str.IndexOf("contactPickerResponse") >= 0)
            {
                token = GetValueFromString(msg, "token");
                bbmId = GetValueFromString(msg, "bbmId");
                if (token != null && bbmId != null)
                {
                    mainMenu.gav3.LogEvent("Shop", "Inbox", "Send Help Via BBM");
                    Connection.SendViaBBM(bbmId, token);
                }
            } else
            {
                if (str.IndexOf("deviceMessage") >= 0 && !Connection.isGuest)
                {
                    // While a notification is showing, the message is buffered and Update replays
                    // it once the notification state has ended.
                    if (notification.activeSelf)
                    {
                        Connection.bbmMessageBuffer.Add(str);
                        return ;
                    }
                    // Context is URL-unescaped and then split on commas: field 1 is the sender's
                    // id and field 2 is a timestamp with "Space" standing for spaces. The message
                    // is accepted only if it does not contain this player's own bbmID and does
                    // contain "reinforcement".
                    string context = WWW.UnEscapeURL(GetValueFromString(msg, "context"));
                    if (context.IndexOf(Connection.bbmID) < 0 && context.IndexOf("reinforcement") >= 0)
                    {
                        // The message is accepted only if its timestamp is less than 24 hours old.
                        if (!((DateTime.Now - DateTime.Parse(context.Split(',')[2].Replace("Space", " "))).TotalHours >= 24))
                        {
                            // Each id is accepted at most once, which blocks duplicates.
                            if (!PlayerData.bbmReceivedList.Contains(context.Split(',')[1]))
                            {
                                // Received points are capped at 20; a message at the cap is
                                // reported and dropped.
                                if (PlayerData.receivedPoint < 20)
                                {
                                    PlayerData.bbmReceivedList.Add(context.Split(',')[1]);
                                    PlayerData.receivedPoint ++;
                                    mainMenu.gav3.LogEvent("Shop", "Inbox", "Received Help via BBM");
                                    ShowNotification("MESSAGE", "You got a reinforcement.", null);
                                    // Saves at once so the id list and the point count survive a
                                    // restart.
                                    PlayerData.Save(null);
                                } else
                                {
                                    mainMenu.gav3.LogEvent("Shop", "Inbox", "BBM Help At Max(20)");
                                    ShowNotification("MESSAGE", "Reinforcement is at max\ncapacity(20).", null);
                                }
                            } else
                            {
                                mainMenu.gav3.LogEvent("Shop", "Inbox", "BBM Help Already Used");
                                ShowNotification("MESSAGE", "Reinforcement is already used", null);
                            }
                        } else
                        {
                            mainMenu.gav3.LogEvent("Shop", "Inbox", "BBM Help Expired");
                            ShowNotification("MESSAGE", "Reinforcement Expired", null);
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Any parse failure is printed and the message is dropped without being buffered.
            print(ex.Message);
        }
    }
    /// <summary>
    /// Shows a text-only popup.
    /// </summary>
    public virtual void ShowNotification(string text1, string text2, Boo.Lang.ICallable OnOK)
    {
        ShowNotification(text1, text2, null, OnOK);
    }
    public virtual void ShowNotification(string text1, string text2, Texture2D pic, Boo.Lang.ICallable OnOK)
    {
        notifOK = OnOK;
        // With a picture, text1 goes beside the picture and text2 is not shown. Without one, text1
        // and text2 fill the top and bottom lines.
        if (pic == null)
        {
            ((notification.transform.FindChild("Pic")).guiTexture).enabled = false;
            ((notification.transform.FindChild("Pic/Side Text")).guiText).text = string.Empty;
            ((notification.transform.FindChild("Top Text")).guiText).text = text1;
            ((notification.transform.FindChild("Bottom Text")).guiText).text = text2;
        } else
        {
            ((notification.transform.FindChild("Pic")).guiTexture).enabled = true;
            (notification.transform.FindChild("Pic")).guiTexture.texture = pic;
            ((notification.transform.FindChild("Pic/Side Text")).guiText).text = text1;
            ((notification.transform.FindChild("Top Text")).guiText).text = string.Empty;
            ((notification.transform.FindChild("Bottom Text")).guiText).text = string.Empty;
        }
        notification.SetActive(true);
        // The popup shows at once, but the state switches to notification 0.2 s later.
        StartCoroutine(ChangeStatus(ShopStatus.notification));
    }
    /// <summary>
    /// A request for the current state ends at once with no delay. Otherwise the coroutine waits
    /// 0.2 s before switching, so the check happens before the wait, and two calls started within
    /// that window both go ahead.
    /// </summary>
    public virtual IEnumerator ChangeStatus(ShopStatus newStatus)
    {
        if (currentMenu == newStatus)
        {
            yield break;
        }
        yield return new WaitForSeconds(0.2f);
        // Example: going from mainMenu to moreCash sets prevMenu to mainMenu; a notification then
        // sets prevMenu2 to moreCash; returning from the notification leaves prevMenu as mainMenu,
        // so back on the more-cash page still goes to the main menu.
        if (newStatus == ShopStatus.notification)
        {
            prevMenu2 = currentMenu;
        } else
        {
            if (currentMenu != ShopStatus.notification)
            {
                prevMenu = currentMenu;
            }
        }
        currentMenu = newStatus;
        // Every panel is hidden, including for the notification state, so the panel beneath a
        // popup reappears only when Notif switches back to prevMenu2.
        mainMenu.gameObject.SetActive(false);
        shopMenu.gameObject.SetActive(false);
        supplies.gameObject.SetActive(false);
        weaponSelect.gameObject.SetActive(false);
        moreCashPage.SetActive(false);
        if (newStatus == ShopStatus.mainMenu)
        {
            bgMat.mainTexture = bg1;
            itemManager.HideGuns();
            mainMenu.gameObject.SetActive(true);
            mainMenu.gav3.LogEvent("Shop", "MainMenu", "View");
            status = new FloatCallable(MainMenuUpdate);
        } else if (newStatus == ShopStatus.shopMenu)
        {
            bgMat.mainTexture = bg2;
            itemManager.ShowGuns();
            shopMenu.gameObject.SetActive(true);
            status = new FloatCallable(this.ShopMenu);
        } else if (newStatus == ShopStatus.weaponSelect)
        {
            bgMat.mainTexture = bg2;
            itemManager.ShowGuns();
            weaponSelect.SetGun(itemManager.GetSelectedGun());
            weaponSelect.mainButtons.SetActive(true);
            weaponSelect.customization.gameObject.SetActive(false);
            weaponSelect.gameObject.SetActive(true);
            status = new FloatCallable(WeaponSelection);
            mainMenu.gav3.LogEvent("Shop", "Weapon", "View");
        } else if (newStatus == ShopStatus.customize)
        {
            bgMat.mainTexture = bg2;
            itemManager.ShowGuns();
            weaponSelect.mainButtons.SetActive(false);
            weaponSelect.customization.gameObject.SetActive(true);
            weaponSelect.gameObject.SetActive(true);
            status = new FloatCallable(this.Customization);
            mainMenu.gav3.LogEvent("Shop", "Weapon", "Costumize");
        } else if (newStatus == ShopStatus.supplies)
        {
            bgMat.mainTexture = bg1;
            itemManager.HideGuns();
            supplies.gameObject.SetActive(true);
            status = new FloatCallable(this.Supplies);
            mainMenu.gav3.LogEvent("Shop", "Supplies", "View");
        } else if (newStatus == ShopStatus.notification)
        {
            // Only the handler changes; the background and guns stay as the previous state left
            // them.
            status = new FloatCallable(Notif);
        } else if (newStatus == ShopStatus.moreCash)
        {
            // Billing is started on the first visit; a later OnBillingSupportedEvent then queries
            // and consumes any owned purchases.
            if (!OIABInit)
            {
                OnePF.OpenIAB.init(options);
                OIABInit = true;
            }
            itemManager.HideGuns();
            moreCashPage.SetActive(true);
            status = new FloatCallable(MoreCash);
            mainMenu.gav3.LogEvent("Shop", "MoreCash", "View");
        }
    }
    /// <summary>
    /// Only a left-button release over BackBtn closes the popup. The return to prevMenu2 completes
    /// 0.2 s later, after notifOK has already run.
    /// </summary>
    private void  Notif(float dT)
    {
        if (Input.GetMouseButtonUp(0) && (((notification.transform.FindChild("BackBtn")).guiTexture).HitTest(Input.mousePosition)))
        {
            if (notifOK != null)
            {
                notification.SetActive(false);
                StartCoroutine(ChangeStatus(prevMenu2));
                notifOK.Call(new object[0]);
            } else
            {
                notification.SetActive(false);
                StartCoroutine(ChangeStatus(prevMenu2));
            }
        }
    }
    /// <summary>
    /// Runs as the PlayerData.Load callback, so the cash and guns reflect the loaded data.
    /// </summary>
    private void  StartGame()
    {
        cashText.text = "" + PlayerData.cash;
        if (SettingData.music)
        {
            Camera.main.GetComponent<AudioSource>().Play();
        }
        itemManager.StartGame();
        itemManager.ShowGuns();
        mainMenu.gav3.LogEvent("Shop", "Start Game", "View");
    }
    private void  MainMenuUpdate(float dT)
    {
        mainMenu.MenuUpdate(dT);
    }
    private void  ShopMenu(float dT)
    {
        itemManager.Idle(dT);
        shopMenu.MainShop(dT);
    }
    /// <summary>
    /// Only OnConsumeSucceededEvent calls this, always with 1. Whatever the code, the alpha goes
    /// back to 0.5 so the pack can be clicked again.
    /// </summary>
    private void  BuyCash500(int res)
    {
        if (res == 1)
        {
            PlayerData.cash += 500;
            Achievments.CheckAchievement(AchievementIDs.theMan);
            PlayerData.Save(null);
            mainMenu.gav3.LogEvent("Shop", "MoreCash", "Buy500");
        } else
        {
            ShowNotification("NO INTERNET CONNECTION", "PLEASE CHECK YOUR INTERNET CONNECTION", null);
        }
        Color color500 = cash500.color;
        color500.a = 0.5f;
        cash500.color = color500;
    }
    private void  BuyCash2500(int res)
    {
        if (res == 1)
        {
            mainMenu.gav3.LogEvent("Shop", "MoreCash", "Buy2500");
            PlayerData.cash += 2500;
            Achievments.CheckAchievement(AchievementIDs.theMan);
            PlayerData.Save(null);
        } else
        {
            ShowNotification("NO INTERNET CONNECTION", "PLEASE CHECK YOUR INTERNET CONNECTION", null);
        }
        Color color2500 = cash2500.color;
        color2500.a = 0.5f;
        cash2500.color = color2500;
    }
    private void  BuyCash5000(int res)
    {
        if (res == 1)
        {
            mainMenu.gav3.LogEvent("Shop", "MoreCash", "Buy5000");
            PlayerData.cash += 5000;
            Achievments.CheckAchievement(AchievementIDs.theMan);
            PlayerData.Save(null);
        } else
        {
            ShowNotification("NO INTERNET CONNECTION", "PLEASE CHECK YOUR INTERNET CONNECTION", null);
        }
        Color color5000 = cash5000.color;
        color5000.a = 0.5f;
        cash5000.color = color5000;
    }
    /// <summary>
    /// Alpha 0.5 means idle and 0.25 means a purchase is pending. Clicks are handled only when all
    /// three packs are at exactly 0.5, a value always assigned directly, so while any purchase is
    /// pending even the back button and Escape are ignored.
    /// </summary>
    private void  MoreCash(float dT)
    {
        if (Input.GetMouseButtonUp(0) || Input.GetKeyDown(KeyCode.Escape))
        {
            if (cash500.color.a == 0.5f)
            {
                if (cash2500.color.a == 0.5f)
                {
                    if (cash5000.color.a == 0.5f)
                    {
                        // Each hit starts a purchase for that SKU and dims the pack to 0.25 until
                        // a consume or purchase-failure event restores it.
                        if (cash500.HitTest(Input.mousePosition))
                        {
                            OnePF.OpenIAB.purchaseProduct("g500", string.Empty);
                            Color color500 = cash500.color;
                            color500.a = 0.25f;
                            cash500.color = color500;
                        }
                        if (cash2500.HitTest(Input.mousePosition))
                        {
                            OnePF.OpenIAB.purchaseProduct("g2500", string.Empty);
                            Color color2500 = cash2500.color;
                            color2500.a = 0.25f;
                            cash2500.color = color2500;
                        }
                        if (cash5000.HitTest(Input.mousePosition))
                        {
                            OnePF.OpenIAB.purchaseProduct("g5000", string.Empty);
                            Color color5000 = cash5000.color;
                            color5000.a = 0.25f;
                            cash5000.color = color5000;
                        }
                        // Returns to prevMenu, the last non-notification menu before this page.
                        if (moreCashBack.HitTest(Input.mousePosition) || Input.GetKeyDown(KeyCode.Escape))
                        {
                            StartCoroutine(ChangeStatus(prevMenu));
                        }
                    }
                }
            }
        }
    }
    private void  WeaponSelection(float dT)
    {
        itemManager.WeaponSelection(dT);
        weaponSelect.WeaponSelection(dT);
    }
    private void  Supplies(float dT)
    {
        supplies.Supply(dT);
    }
    private void  Customization(float dT)
    {
        itemManager.Idle(dT);
        customization.Customize(dT);
    }
    /// <summary>
    /// Shows the given gun's stats on the weapon-select panel.
    /// </summary>
    public virtual void ShowWeaponStats(Gun gun)
    {
        weaponSelect.SetGun(gun);
    }
    public virtual void Update()
    {
        // The more-cash button works from any state except the notification.
        if (Input.GetMouseButtonUp(0) && moreCash.gameObject.activeInHierarchy && moreCash.HitTest(Input.mousePosition) && currentMenu != ShopStatus.notification)
        {
            StartCoroutine(ChangeStatus(ShopStatus.moreCash));
        }
        if (prevCash != PlayerData.cash)
        {
            cashText.text = "" + PlayerData.cash;
            prevCash = PlayerData.cash;
        }
        if (status != null)
        {
            // The handler gets a boxed float, which FloatCallable.Call requires.
            status.Call(new object[]{Time.deltaTime});
        }
        // One buffered message is replayed per frame, but only while the notification handler is
        // not active. receive runs through SendMessage on this GameObject. If a notification is
        // showing again, receive re-adds the message to the end of the buffer, and Remove then
        // drops the copy at index 0, which moves the message to the back.
        if (!new FloatCallable(Notif).Equals(status) && Connection.bbmMessageBuffer.Count > 0)
        {
            SendMessage("receive", Connection.bbmMessageBuffer[0]);
            Connection.bbmMessageBuffer.Remove(Connection.bbmMessageBuffer[0]);
        }
    }
}
