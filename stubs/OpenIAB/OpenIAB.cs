// Stand-in for the OpenIAB in-app billing plug-in (a billing service, not rebuilt here). It logs
// each call and answers unpaid: a purchase fails. Only a test's own call to AnswerPaid makes it
// answer paid. Its answers arrive after the call returns, as the plug-in's do, through the static
// events of OpenIABEventManager, which hands them on in its Update.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
    public enum OptionsVerifyMode { VERIFY_EVERYTHING, VERIFY_SKIP, VERIFY_ONLY_KNOWN }

    public class Options
    {
        public bool checkInventory = true;
        public string[] prefferedStoreNames = new string[0];
        public OptionsVerifyMode verifyMode;
        public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
    }

    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
    }

    public class Purchase
    {
        public string Sku;
    }

    public class Inventory
    {
        readonly Dictionary<string, Purchase> purchases = new Dictionary<string, Purchase>();
        public List<string> GetAllOwnedSkus() => new List<string>(purchases.Keys);
        public Purchase GetPurchase(string sku) => purchases.TryGetValue(sku, out Purchase p) ? p : null;
    }

    public static class OpenIAB
    {
        static bool paid;

        /// <summary>For tests only: the store answers paid from now on (or unpaid again).</summary>
        public static void AnswerPaid(bool value) => paid = value;

        public static void init(Options options)
        {
            Debug.Log("[store] init " + string.Join(",", options.prefferedStoreNames));
            OpenIABEventManager.Later(() => OpenIABEventManager.billingSupportedEvent?.Invoke());
        }
        public static void queryInventory()
        {
            Debug.Log("[store] query inventory");
            OpenIABEventManager.Later(() => OpenIABEventManager.queryInventorySucceededEvent?.Invoke(new Inventory()));
        }
        public static void purchaseProduct(string sku, string payload)
        {
            Debug.Log("[store] purchase " + sku + (paid ? ": paid" : ": unpaid"));
            if (paid) OpenIABEventManager.Later(() => OpenIABEventManager.purchaseSucceededEvent?.Invoke(new Purchase { Sku = sku }));
            else OpenIABEventManager.Later(() => OpenIABEventManager.purchaseFailedEvent?.Invoke(6, "unpaid"));
        }
        public static void consumeProduct(Purchase purchase)
        {
            Debug.Log("[store] consume " + purchase.Sku);
            OpenIABEventManager.Later(() => OpenIABEventManager.consumePurchaseSucceededEvent?.Invoke(purchase));
        }
    }
}

/// <summary>The plug-in's event object: it hands the store's answers to the events in its Update.</summary>
public class OpenIABEventManager : MonoBehaviour
{
    public static Action billingSupportedEvent;
    public static Action<string> billingNotSupportedEvent;
    public static Action<OnePF.Inventory> queryInventorySucceededEvent;
    public static Action<string> queryInventoryFailedEvent;
    public static Action<OnePF.Purchase> purchaseSucceededEvent;
    public static Action<int, string> purchaseFailedEvent;
    public static Action<OnePF.Purchase> consumePurchaseSucceededEvent;
    public static Action<string> consumePurchaseFailedEvent;

    static List<Action> answers = new List<Action>();
    static OpenIABEventManager instance;

    internal static void Later(Action answer)
    {
        answers.Add(answer);
        if (!instance) instance = new GameObject("OpenIABEventManager").AddComponent<OpenIABEventManager>();
    }

    void Update()
    {
        Action[] due = answers.ToArray();
        answers.Clear();
        foreach (Action answer in due) answer();
    }
}
