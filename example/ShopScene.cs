/*
 * Builds the Shop scene: the main camera holds the ItemManager, fed from Prefabs, and the
 * ShopManager, whose fields are set one by one. GUI parts are made with Script, Button, Text and
 * Many. Into then moves the ones a script already holds under its screen objects. Menu and Weapons
 * build the larger panels, and Fill(shop) runs last, after every hand-set field. Prefabs.Load must
 * already have run, because the item lists are read from it.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Example
{
    using static Example.Build;

    /// <summary>
    /// The Shop scene: the main camera with the shop manager, the gun wheel and the music; under
    /// FixedAspectRatio (the GUI root) the cash tag, the main menu and its screens, the shop menu,
    /// weapon select with customisation, supplies, the more-cash page and the notification; beside
    /// them the analytics object, the achievement banner, the loading screen, a turning globe and
    /// the background.
    /// </summary>
    public static class ShopScene
    {
        public static void Build()
        {
            NewScene();
            GameObject cam = MainCamera().gameObject;
            ItemManager items = cam.AddComponent<ItemManager>();
            // Takes the Gun component of each prefab, in the same order as Prefabs.Guns.
            items.guns = Prefabs.Guns.Select(g => g.GetComponent<Gun>()).ToArray();
            // Clone gives ItemManager arrays of its own, so replacing an entry does not change
            // Prefabs; the prefabs inside are still shared.
            items.scope = (GameObject[])Prefabs.Scopes.Clone();
            items.bipod = (GameObject[])Prefabs.Bipods.Clone();

            Transform gui = Go("FixedAspectRatio").transform;
            Transform cashTag = Go("CashTag", gui).transform;
            // The cash label starts at "0".
            Text("Cash", cashTag, "0");
            var gav3 = Go("gav3", null, typeof(GoogleAnalyticsV3)).GetComponent<GoogleAnalyticsV3>();
            GameObject loading = Go("loadingScreen", null, typeof(GUITexture));
            loading.SetActive(false);
            Button("Achievments").gameObject.AddComponent<Achievments>();

            ShopManager shop = cam.AddComponent<ShopManager>();
            shop.itemManager = items;
            shop.moreCash = Button("moreCash", cashTag);
            shop.mainMenu = Menu(gui, gav3, loading);
            // The lambda sets the panel's loadingScreen to the same hidden loading object the main
            // menu gets.
            shop.shopMenu = Script<ShopMenuPanel>("ShopMenu", gui, p => p.loadingScreen = loading);
            shop.shopMenu.itemSlot = Many<GUIText>("itemSlot", shop.shopMenu.transform, 3);
            shop.weaponSelect = Weapons(gui);
            // Must come after Weapons, which creates the customization that this line reads.
            shop.customization = shop.weaponSelect.customization;
            shop.supplies = Script<Supplies>("Supplies", gui);
            Supplies s = shop.supplies;
            // Into only moves parts the Supplies script already holds under its confirmation
            // object; a null part would throw.
            Into(s.confirmation, s.confirmationIcon, s.confirmationText, s.yes, s.amountText);

            shop.moreCashPage = Go("moreCashPage", gui);
            Transform page = shop.moreCashPage.transform;
            shop.cash500 = Button("cash500", page);
            shop.cash2500 = Button("cash2500", page);
            shop.cash5000 = Button("cash5000", page);
            shop.moreCashBack = Button("moreCashBack", page);

            shop.notification = Go("notification", gui);
            Transform note = shop.notification.transform;
            Text("Side Text", Button("Pic", note).transform);
            Text("Top Text", note);
            Text("Bottom Text", note);
            Button("BackBtn", note);

            shop.worldMap = Go("worldMap", null, typeof(MeshRenderer));
            // The globe turns with a rotateSpeed of (0,10,0).
            shop.worldMap.AddComponent<Rotate>().rotateSpeed = new Vector3(0, 10, 0);
            shop.bg = Go("bg", null, typeof(MeshRenderer));
            // bg and bgMat refer to one and the same Material.
            shop.bgMat = shop.bg.renderer.sharedMaterial = new Material { name = "bgMat" };
            Fill(shop);
        }

        static MainMenu Menu(Transform gui, GoogleAnalyticsV3 gav3, GameObject loading)
        {
            MainMenu m = Script<MainMenu>("MainMenu", gui, s => { s.gav3 = gav3; s.loadingScreen = loading; });
            // Each Into call moves the named parts under their screen, so showing or hiding a
            // screen takes its parts along.
            Into(m.mainScreen, m.nameTag, m.startBtn, m.achieveBtn, m.highScoreBtn, m.settingsBtn, m.creditsBtn);
            Into(m.settingsScreen, m.invertXON, m.invertYON, m.goreON, m.soundON, m.musicXON, m.LogOut,
                m.invertXOFF, m.invertYOFF, m.goreOFF, m.soundOFF, m.musicXOFF, m.settingsBackBtn);
            Into(m.highScoreScreen, m.highScoreMyName, m.highScoreMyRank, m.highScoreMyScore, m.highScoreBackBtn);
            // Ten name slots and ten score slots for the high-score table.
            m.highScoreNames = Many<GUIText>("highScoreNames", m.highScoreScreen.transform, 10);
            m.highScoreScores = Many<GUIText>("highScoreScores", m.highScoreScreen.transform, 10);
            Into(m.inboxScreen, m.inboxTray, m.inboxSniper, m.inboxSendBtn, m.inboxClaimItemBtn, m.inboxClaimHelpBtn, m.inboxBackBtn);
            // Twenty inbox bars.
            m.inboxBars = Many<GUITexture>("inboxBars", m.inboxScreen.transform, 20);
            m.inboxClaimItemBtn.gameObject.AddComponent<Button>();
            m.inboxClaimHelpBtn.gameObject.AddComponent<Button>();
            m.claimItemImages = Many<Texture2D>("claimItemImages", null, 2);
            m.claimHelpImages = Many<Texture2D>("claimHelpImages", null, 2);
            m.itemIcons = Many<Texture2D>("itemIcons", null, 3);
            m.itemNames = new[] { "MAGNUM", "REFLEX", "ADRENALINE" };
            Into(m.creditsScreen, m.creditBackBtn);
            // The two achievement pages themselves go under the achievement screen; their entries
            // are added below.
            Into(m.achieveScreen, m.achievePage1.transform, m.achievePage2.transform, m.achievePrevBtn, m.achieveNextBtn, m.achieveBackBtn);
            m.shareBtn = new GUITexture[19];
            // Entries 1 to 10 go on page 1 and 11 to 19 on page 2, with shareBtn[i - 1] for entry
            // i; entry 11, for example, lands on page 2 as shareBtn[10].
            for (int i = 1; i <= 19; i++)
            {
                Transform page = (i <= 10 ? m.achievePage1 : m.achievePage2).transform;
                Button("achiev1_" + i, page);
                m.shareBtn[i - 1] = Button("shareBtn" + i, page);
            }
            // The first 19 names of AchievementIDs, in declaration order; an enum with fewer names
            // gives a shorter array.
            m.achievements = Enum.GetNames(typeof(AchievementIDs)).Take(19).ToArray();
            // The achievement screen and the exit prompt start hidden.
            m.achieveScreen.SetActive(false);
            Into(m.exitYesNo, m.exitYes, m.exitNo);
            m.exitYesNo.SetActive(false);
            return m;
        }

        static WeaponSelect Weapons(Transform gui)
        {
            WeaponSelect w = Script<WeaponSelect>("WeaponSelect", gui);
            // The price tag goes under the main buttons, then the price label under the price tag.
            Into(w.mainButtons, w.purchaseBtn, w.equipBtn, w.customizeBtn, w.backBtn, w.priceTag.transform);
            Into(w.priceTag, w.priceLabel);
            w.dmgBar = Many<GameObject>("dmgBar", w.transform, 10);
            w.accBar = Many<GameObject>("accBar", w.transform, 5);
            w.magBar = Many<GameObject>("magBar", w.transform, 5);
            w.staBar = Many<GameObject>("staBar", w.transform, 5);
            // Customization is created as a child of WeaponSelect and kept both in w.customization
            // and in c.
            Customization c = w.customization = Script<Customization>("Customization", w.transform);
            Into(c.confirmation, c.confirmationText, c.from, c.to, c.cost, c.upgrade, c.back2Btn);
            return w;
        }

        static void Into(GameObject parent, params Component[] parts)
        {
            // Only the parent changes; each part keeps whatever other settings it had.
            foreach (Component part in parts) part.transform.parent = parent.transform;
        }
    }
}
