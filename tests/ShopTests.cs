/*
 * Exercises the Shop scene end to end: the main menu, achievements, inbox and reinforcement
 * messages, settings, credits, the weapon wheel, gun customisation, supplies, in-app cash and
 * notifications, and the saving and reloading of player progress. The tests drive screens through
 * Game.Do steps and read state from ShopManager on the main camera, PlayerData, Connection,
 * SettingData, Achievments and PlayerPrefs. Open starts the scene and seeds membership and prefs
 * before the first frame, so the values it sets are what the scene loads. Where several objects
 * share a name, a parent path such as "Supplies/confirmation" picks the right one.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ShopTests
    {
        static ShopManager Shop => Camera.main.GetComponent<ShopManager>();
        static string Text(string name) => Game.Get<GUIText>(name).text;
        /// <summary>
        /// Uses activeInHierarchy, so an object counts as hidden when any of its parents is
        /// inactive; checks that use activeSelf look only at the object's own flag.
        /// </summary>
        static bool Shown(string name) => Game.Find(name).activeInHierarchy;
        /// <summary>
        /// Guns are matched by their instantiated "(Clone)" name, and Last picks the final match in
        /// PlayerData.guns; Last throws when nothing matches.
        /// </summary>
        static Gun GunNamed(string name) => PlayerData.guns.Last(g => g.name == name + "(Clone)");

        /// <summary>Starts in the Shop; what is set here is there before its first frame.</summary>
        static void Open(bool member = false, params (string key, int value)[] prefs)
        {
            Game.Start("Shop");
            // A member gets the id "ME", which the theory below relies on to refuse a
            // reinforcement whose id starts with that id.
            if (member) { Connection.isGuest = false; Connection.bbmID = "ME"; }
            foreach (var (key, value) in prefs) PlayerPrefs.SetInt(key, value);
            Game.Do("wait 0.3");
        }

        /// <summary>
        /// The timestamp is formatted with the invariant culture, so the message text does not
        /// depend on the machine's locale. A message 23.9 hours old is accepted, while one 24.01
        /// hours old is refused as expired.
        /// </summary>
        static string Reinforcement(string id, double hoursAgo) =>
            "message deviceMessage?context=reinforcement," + id + "," + DateTime.Now.AddHours(-hoursAgo).ToString("yyyy-MM-dd'Space'HH:mm:ss", CultureInfo.InvariantCulture);

        /// <summary>
        /// Counts how many times the notification callback fires; each Call returns the new count.
        /// </summary>
        class Callback : Boo.Lang.ICallable
        {
            public int calls;
            public object Call(object[] args) => ++calls;
        }

        [Fact]
        public void MainMenuShowsTheNameOpensTheShopAndAsksBeforeQuitting()
        {
            Game.Start("Shop");
            Connection.userName = "Sam";
            Game.Do("wait 0.3");
            Assert.Equal("Sam", Text("nameTag"));
            Assert.False(Game.Find("highScoreBtn").activeSelf);
            // Escape on the main screen asks before quitting; exitNo closes the prompt and stays,
            // and exitYes later requests the quit.
            Game.Do("key Escape", "click exitNo");
            Assert.False(Game.Find("exitYesNo").activeSelf);
            Game.Do("click startBtn", "wait 0.3");
            Assert.Equal(ShopStatus.shopMenu, Shop.currentMenu);
            Assert.True(Shown("ShopMenu"));
            Assert.False(Shown("mainScreen"));
            Game.Do("click ShopMenu/backBtn", "wait 0.3", "key Escape", "click exitYes");
            Assert.True(Host.QuitRequested);
            Game.NoErrors();
        }

        [Fact]
        public void ComingBackFromAGameOpensTheShopMenuAndMembersSeeTheInbox()
        {
            Game.Start("Shop");
            Connection.isGuest = false;
            // isFromGame is read once and cleared, and it opens the shop menu directly. A
            // non-guest also gets highScoreBtn, which opens the inbox.
            PlayerData.isFromGame = true;
            Game.Do("wait 0.6");
            Assert.Equal(ShopStatus.shopMenu, Shop.currentMenu);
            Assert.False(PlayerData.isFromGame);
            Assert.True(Game.Find("highScoreBtn").activeSelf);
        }

        [Fact]
        public void AchievementPagesShowEachSlotAndMembersShareUnlockedOnes()
        {
            Open(true, ("achievement_melonPopper", 1), ("achievement_theMan", 1));
            Game.Do("click achieveBtn", "wait 0.3");
            Assert.True(Shown("achievePage1"));
            // Slot textures end in _2 when unlocked and _1 when locked: melonPopper fills slot 1,
            // slot 2 stays locked, and theMan fills slot 19 on the second page.
            Assert.Equal("achiev1_2", Game.Get<GUITexture>("achiev1_1").texture.name);
            Assert.Equal("achiev2_1", Game.Get<GUITexture>("achiev1_2").texture.name);
            // Share buttons appear only on unlocked slots, and sharing logs the achievement
            // through the messenger.
            Assert.False(Shown("shareBtn2"));
            Game.Do("click shareBtn1");
            Assert.True(Game.Logged("[messenger] share: I got new Achievment melonPopper"));
            Game.Do("click achieveNextBtn", "wait 0.1");
            Assert.False(Shown("achievePage1"));
            Assert.Equal("achiev19_2", Game.Get<GUITexture>("achiev1_19").texture.name);
            Assert.Equal("achiev11_1", Game.Get<GUITexture>("achiev1_11").texture.name);
            Game.Do("click achievePrevBtn", "wait 0.1");
            Assert.True(Shown("achievePage1"));
            Game.Do("key Escape", "wait 0.3");
            Assert.True(Shown("mainScreen"));
            Assert.False(Game.Find("achieveScreen").activeSelf);
            Game.NoErrors();
        }

        [Fact]
        public void GuestsNeverShare()
        {
            Open(false, ("achievement_theMan", 1));
            Game.Do("click achieveBtn", "wait 0.3", "click achieveNextBtn", "wait 0.1", "click shareBtn19");
            Assert.False(Game.Logged("[messenger] share"));
            // Even with theMan unlocked, a guest gets no share button, and clicking it logs
            // nothing.
            Assert.False(Game.Find("shareBtn19").activeSelf);
            Game.Do("click achieveBackBtn", "wait 0.3");
            Assert.True(Shown("mainScreen"));
        }

        [Fact]
        public void InboxClaimsAnItemThenHelpAndSendsHelp()
        {
            Open(true, ("receivedPoint", 21));
            Game.Do("click highScoreBtn", "wait 0.3");
            // With 21 points the inbox still shows 20 bars.
            Assert.Equal(20, Enumerable.Range(1, 20).Count(i => Shown("inboxBars" + i)));
            Game.Do("click inboxClaimItemBtn", "wait 0.3");
            // Claiming an item costs one point and gives exactly one of the three supplies; the
            // test does not fix which one.
            Assert.Equal(20, PlayerData.receivedPoint);
            Assert.Equal(1, PlayerData.magnum + PlayerData.reflex + PlayerData.adrenaline);
            Assert.StartsWith("YOU GOT\n", Text("Side Text"));
            Assert.True(Game.Get<GUITexture>("Pic").enabled);
            Game.Do("click BackBtn", "wait 0.3");
            Assert.True(Shown("inboxScreen"));
            Assert.True(Game.Get<Button>("inboxClaimHelpBtn").enabled);
            Game.Do("click inboxClaimHelpBtn", "wait 0.1");
            // Claiming help spends all 20 points, turns on sniper support and saves it. With no
            // points left, the bars are hidden and the item claim button is disabled.
            Assert.Equal(0, PlayerData.receivedPoint);
            Assert.True(PlayerData.sniperSupport);
            Assert.Equal(1, PlayerPrefs.GetInt("sniperSupport"));
            Assert.True(Shown("inboxSniper"));
            Assert.False(Shown("inboxTray"));
            Assert.False(Shown("inboxBars1"));
            Assert.False(Game.Get<Button>("inboxClaimItemBtn").enabled);
            Game.Do("click inboxSendBtn");
            Assert.True(Game.Logged("[messenger] open contact picker"));
            Game.Do("key Escape", "wait 0.3");
            Assert.True(Shown("mainScreen"));
            Game.NoErrors();
        }

        [Fact]
        public void MessagesSendHelpAddPointsAndWaitWhileANotificationIsOpen()
        {
            Open(true, ("receivedPoint", 18));
            Game.Do("message contactPickerResponse?token=T1&bbmId=FRIEND");
            // A contact picker response sends help to the picked id with its token.
            Assert.True(Game.Logged("[messenger] send help to FRIEND with T1"));
            Game.Do(Reinforcement("A-1", 23.9), "wait 0.3");
            // A reinforcement less than a day old adds one point, saves it and shows a notice.
            Assert.Equal(19, PlayerData.receivedPoint);
            Assert.Equal(19, PlayerPrefs.GetInt("receivedPoint"));
            Assert.Equal("You got a reinforcement.", Text("Bottom Text"));
            Game.Do(Reinforcement("B-1", 1));
            // While that notice is open, a second reinforcement waits in the buffer without being
            // applied.
            Assert.Single(Connection.bbmMessageBuffer);
            Assert.Equal(19, PlayerData.receivedPoint);
            Game.Do("click BackBtn", "wait 0.3");
            // Closing the notice drains the buffer. B-1 is then applied (19 to 20), both ids are
            // recorded in arrival order, and a new notification is shown for it.
            Assert.Empty(Connection.bbmMessageBuffer);
            Assert.Equal(20, PlayerData.receivedPoint);
            Assert.Equal(new[] { "A-1", "B-1" }, PlayerData.bbmReceivedList);
            Assert.True(Game.Find("notification").activeSelf);
            Game.NoErrors();
        }

        [Fact]
        public void SettingsToggleAndMusicStopsAndPlays()
        {
            Open();
            Game.Do("click settingsBtn", "wait 0.3", "click invertXON", "click invertYON", "click goreON", "click soundON", "click musicXON");
            // Each ON button turns its setting off; turning music off also stops the main camera's
            // audio.
            Assert.False(SettingData.invertX || SettingData.invertY || SettingData.gore || SettingData.sound || SettingData.music);
            Assert.False(Camera.main.audio.isPlaying);
            Assert.True(Shown("invertXOFF") && !Shown("invertXON"));
            Game.Do("click musicXOFF", "click goreOFF");
            // The OFF buttons turn their settings back on, and music starts playing again.
            Assert.True(SettingData.music && SettingData.gore);
            Assert.True(Camera.main.audio.isPlaying);
            Game.Do("click settingsBackBtn", "wait 0.3");
            Assert.True(Shown("mainScreen"));
            Game.NoErrors();
        }

        [Fact]
        public void LogOutClearsTheIdAndLoadsLogIn()
        {
            Open(true);
            PlayerPrefs.SetString("bbmid", "ME");
            Game.Do("click settingsBtn", "wait 0.3", "click LogOut");
            // Logging out deletes the saved id, makes the player a guest with an empty id and
            // returns to LogIn.
            Assert.False(PlayerPrefs.HasKey("bbmid"));
            Assert.True(Connection.isGuest);
            Assert.Equal("", Connection.bbmID);
            Assert.Equal("LogIn", Application.loadedLevelName);
        }

        [Fact]
        public void CreditsScrollWrapAndGoBack()
        {
            Open();
            Material credits = Game.Get<MainMenu>("MainMenu").creditMat;
            Game.Do("click creditsBtn", "wait 0.3", "wait 10");
            // The credits texture offset is sampled at two points on its scroll; the second range
            // is expected after the offset has passed the first one.
            Assert.InRange(credits.mainTextureOffset.y, 0.45f, 0.55f);
            Game.Do("wait 16");
            Assert.InRange(credits.mainTextureOffset.y, 0.9f, 1f);
            Game.Do("key Escape", "wait 0.3");
            Assert.True(Shown("mainScreen"));
            Assert.False(Game.Find("creditsScreen").activeSelf);
        }

        [Fact]
        public void ShopMenuCountsItemsGoesToWeaponsAndPlaySavesAndLoads()
        {
            Open(false, ("magnum", 3), ("reflex", 4), ("adrenaline", 5), ("cash", 70));
            Game.Do("click startBtn", "wait 0.3");
            // Each item slot shows "X" followed by the count loaded from prefs.
            Assert.Equal(new[] { "X3", "X4", "X5" }, new[] { "itemSlot1", "itemSlot2", "itemSlot3" }.Select(Text));
            Game.Do("click weaponBtn", "wait 0.6");
            Assert.Equal(ShopStatus.weaponSelect, Shop.currentMenu);
            // Leaving the weapon wheel takes two Escapes: first back to the shop menu, then to the
            // main menu.
            Game.Do("key Escape", "wait 0.3", "key Escape", "wait 0.3");
            Assert.Equal(ShopStatus.mainMenu, Shop.currentMenu);
            PlayerData.cash = 90;
            Game.Do("click startBtn", "wait 0.3", "click playBtn");
            // Play saves the cash set in memory (90, not the 70 loaded), sets Game as the next
            // scene and goes through LoadingScreen.
            Assert.Equal(90, PlayerPrefs.GetInt("cash"));
            Assert.Equal("Game", PlayerData.nextScene);
            Assert.Equal("LoadingScreen", Application.loadedLevelName);
            Game.NoErrors();
        }

        [Fact]
        public void WheelTurnsBuysEquipsAndCustomises()
        {
            Open(false, ("cash", 2000));
            Game.Do("click startBtn", "wait 0.3", "click weaponBtn", "wait 0.6");
            // The wheel opens on the owned M24, so it shows customise rather than purchase.
            Assert.Equal("M24", Text("gunName2"));
            Assert.True(Shown("customizeBtn"));
            // A 400-pixel drag to the left from the screen point (400, 240) turns the wheel one
            // gun, to the SVD priced 2000.
            Game.Do("mouse 400 240", "drag -400 0");
            Assert.Equal(new[] { "SVD", "DRAGUNOV", "2000" }, new[] { "gunName", "gunName2", "priceLabel" }.Select(Text));
            Assert.StartsWith("15\n10\n50\n3X", Text("stats"));
            Host.MouseTo(Host.CentreOf(Game.Get<GUITexture>("purchaseBtn")));
            // Escape while hovering the purchase button leaves without buying, so cash stays at
            // 2000.
            Game.Do("key Escape", "wait 0.3");
            Assert.Equal((2000, ShopStatus.shopMenu), (PlayerData.cash, Shop.currentMenu));
            Game.Do("click weaponBtn", "wait 0.6", "mouse 400 240", "drag -400 0", "click purchaseBtn");
            // Buying with exactly the price leaves 0 cash, adds the gun to ownedPrimary and equips
            // it as the saved primary.
            Assert.Equal(0, PlayerData.cash);
            Assert.Equal("SVD", PlayerPrefs.GetString("primary"));
            Assert.Contains("SVD", PlayerData.ownedPrimary);
            Assert.True(Shown("customizeBtn") && !Shown("purchaseBtn"));
            Game.Do("mouse 400 240", "drag 400 0");
            Assert.Equal("M24", Text("gunName2"));
            // Dragging back shows the M24 again; it is owned but no longer equipped, so it offers
            // equip.
            Assert.True(Shown("equipBtn"));
            Game.Do("click equipBtn");
            Assert.Equal("M24", PlayerData.primary);
            Game.Do("click customizeBtn", "wait 0.3");
            Assert.Equal(ShopStatus.customize, Shop.currentMenu);
            Assert.Equal("M24(Clone)", Shop.currentGun.name);
            Assert.True(Shown("Customization") && !Shown("mainButtons"));
            Game.NoErrors();
        }

        [Fact]
        public void CustomiseUpgradesEachStatForItsCostAndSwapsModels()
        {
            // The starting cash is the sum of four first-level upgrade costs. Only the damage cost
            // of 25 is read from the screen, and cash must reach exactly 0 after one upgrade of
            // each stat.
            Open(false, ("cash", 25 + 50 + 40 + 30));
            Game.Do("click startBtn", "wait 0.3", "click weaponBtn", "wait 0.6", "click customizeBtn", "wait 0.3", "click damageBtn");
            Assert.True(Shown("Customization/confirmation"));
            Assert.Equal(new[] { "UPGRADE DAMAGE", "10", "11", "COST 25" }, new[] { "confirmationText", "from", "to", "cost" }.Select(Text));
            Host.MouseTo(Host.CentreOf(Game.Get<GUITexture>("upgrade")));
            // Escape while hovering upgrade closes the confirmation without charging.
            Game.Do("key Escape");
            Assert.False(Shown("Customization/confirmation"));
            Assert.Equal(145, PlayerData.cash);
            Game.Do("click damageBtn", "click upgrade", "click accuracyBtn", "click upgrade", "click stabilityBtn", "click upgrade", "click magCapBtn", "click upgrade");
            Gun m24 = Shop.currentGun;
            Assert.Equal(0, PlayerData.cash);
            Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { m24.damageLevel, m24.zoomLevel, m24.stabilityLevel, m24.magLevel });
            // The stat levels are saved as one packed integer. Later in this file, 1020304 matches
            // damage 4, zoom 3, magazine 2 and stability 1, so each level takes two decimal
            // digits: damage in the ones, zoom in the hundreds, magazine in the ten-thousands and
            // stability in the millions. All four at level 1 therefore give 1010101.
            Assert.Equal(1010101, PlayerPrefs.GetInt("gun_M24"));
            // Upgrading zoom or magazine swaps the active scope or bipod model to the new level's
            // index.
            Assert.True(((GameObject)m24.scope[1]).activeSelf && !((GameObject)m24.scope[0]).activeSelf);
            Assert.True(((GameObject)m24.bipod[1]).activeSelf && !((GameObject)m24.bipod[0]).activeSelf);
            Assert.True(Game.Find("dmgBar1").activeSelf && !Game.Find("dmgBar2").activeSelf);
            Game.Do("click Customization/backBtn", "wait 0.3");
            Assert.Equal(ShopStatus.weaponSelect, Shop.currentMenu);
            Assert.True(Shown("mainButtons"));
            Game.NoErrors();
        }

        [Fact]
        public void SuppliesSellFiveOfThePickedItemFor500()
        {
            Open(false, ("cash", 500), ("magnum", 2));
            // The confirmation follows the last item picked (magnum), and the amount shows the
            // count currently held.
            Game.Do("click startBtn", "wait 0.3", "click suppliesBtn", "wait 0.3", "click reflexBtn", "click magnumBtn");
            Assert.True(Shown("Supplies/confirmation"));
            Assert.Equal("Double Damage", Text("Supplies/confirmation/confirmationText"));
            Assert.Equal("2", Text("amountText"));
            Game.Do("click yes");
            // One purchase costs 500 and adds 5, so 2 magnums become 7 and cash falls from 500 to
            // 0.
            Assert.Equal(new[] { 0, 7, 0 }, new[] { PlayerData.cash, PlayerData.magnum, PlayerData.reflex });
            Assert.False(Shown("Supplies/confirmation"));
            Game.Do("click Supplies/backBtn", "wait 0.3");
            Assert.Equal("X7", Text("itemSlot1"));
            Game.NoErrors();
        }

        [Fact]
        public void MoreCashOpensTheStoreOnceAndOnlyAPaidAnswerAddsCash()
        {
            Open();
            Game.Do("click moreCash", "wait 0.3", "click cash500");
            Assert.True(Shown("moreCashPage"));
            // Before any paid answer, the store reports the purchase as unpaid. No cash is added,
            // and that button drops to half alpha.
            Assert.True(Game.Logged("[store] purchase g500: unpaid"));
            Assert.Equal(0.5f, Game.Get<GUITexture>("cash500").color.a);
            Assert.Equal(0, PlayerData.cash);
            Game.Do("click moreCashBack", "wait 0.3");
            Assert.Equal(ShopStatus.mainMenu, Shop.currentMenu);
            OnePF.OpenIAB.AnswerPaid(true);
            Game.Do("click moreCash", "wait 0.3", "click cash5000", "wait 0.1");
            // The store is initialised only once across both visits to the page, and only the paid
            // answer consumes the purchase and credits 5000.
            Assert.Single(Game.Log, l => l.Contains("[store] init"));
            Assert.True(Game.Logged("[store] consume g5000"));
            Assert.Equal(5000, PlayerData.cash);
            Assert.Equal("5000", Text("Cash"));
            // Reaching 5000 cash unlocks theMan, which is saved and shown with its unlocked icon.
            Assert.True(Achievments.theMan);
            Assert.Equal(1, PlayerPrefs.GetInt("achievement_theMan"));
            Assert.Equal("achiev19_2", Game.Get<GUITexture>("Achievments").texture.name);
            Game.NoErrors();
        }

        [Fact]
        public void NotificationBackClosesItReturnsAndRunsItsCallback()
        {
            Open();
            Game.Do("click startBtn", "wait 0.3");
            var ok = new Callback();
            Shop.ShowNotification("SIDE", "", new Texture2D("pic"), ok);
            Game.Do("wait 0.3");
            Assert.True(Game.Get<GUITexture>("Pic").enabled);
            // With a picture, the side text is used and the top and bottom texts are cleared; the
            // notification hides the shop menu while open.
            Assert.Equal(new[] { "SIDE", "", "" }, new[] { "Side Text", "Top Text", "Bottom Text" }.Select(Text));
            Assert.False(Shown("ShopMenu"));
            Game.Do("click BackBtn", "wait 0.3");
            // BackBtn runs the callback exactly once, closes the notification and returns to the
            // menu it was opened from.
            Assert.Equal(1, ok.calls);
            Assert.False(Game.Find("notification").activeSelf);
            Assert.Equal(ShopStatus.shopMenu, Shop.currentMenu);
            // Without a picture or callback, Pic is disabled and the top and bottom texts are
            // used.
            Shop.ShowNotification("TOP", "BOTTOM", null);
            Game.Do("wait 0.3");
            Assert.False(Game.Get<GUITexture>("Pic").enabled);
            Assert.Equal(new[] { "", "TOP", "BOTTOM" }, new[] { "Side Text", "Top Text", "Bottom Text" }.Select(Text));
            Game.Do("click BackBtn", "wait 0.3");
            Assert.Equal(ShopStatus.shopMenu, Shop.currentMenu);
            Game.NoErrors();
        }

        [Fact]
        public void ProgressSurvivesASceneChangeAndANewStart()
        {
            Game.Start("LogIn");
            Game.Do("wait 0.1", "click btn_guest", "wait 0.3");
            PlayerData.cash = 2038;
            PlayerData.level = 4;
            PlayerData.reflex = 6;
            PlayerData.totalSurvivorSaved = 9;
            Achievments.theSurgeon = true;
            // Buying the SVD costs 2000 of the 2038, and its first damage upgrade takes the
            // remaining 38, so the check expects 0 cash.
            Game.Do("click startBtn", "wait 0.3", "click weaponBtn", "wait 0.6", "mouse 400 240", "drag -400 0", "click purchaseBtn",
                "click customizeBtn", "wait 0.3", "click damageBtn", "click upgrade");
            Action check = () =>
            {
                Assert.Equal(new[] { 0, 4, 6, 9 }, new[] { PlayerData.cash, PlayerData.level, PlayerData.reflex, PlayerData.totalSurvivorSaved });
                Assert.Equal("SVD", PlayerData.primary);
                Assert.Equal(new[] { "M24", "SVD" }, PlayerData.ownedPrimary);
                Assert.Equal(1, GunNamed("SVD").damageLevel);
                // currentGunStats holds the equipped gun's packed levels; the SVD at damage level
                // 1 packs to 1.
                Assert.Equal(1, PlayerData.currentGunStats);
                Assert.True(Achievments.theSurgeon);
            };
            // Three Escapes return to the main menu, then a log-out and a guest log-in reload the
            // Shop scene; memory must survive that path and, after it, a fresh start from prefs.
            Game.Do("key Escape", "wait 0.3", "key Escape", "wait 0.3", "key Escape", "wait 0.3", "click settingsBtn", "wait 0.3", "click LogOut", "wait 0.1", "click btn_guest", "wait 0.3");
            Assert.Equal("Shop", Application.loadedLevelName);
            check();
            Game.Start("Shop", keepPrefs: true);
            Game.Do("wait 0.3");
            check();
            Game.NoErrors();
        }

        [Theory]
        [InlineData("E-1", 24.01, 3, false, "Reinforcement Expired")]
        [InlineData("USED", 1, 3, false, "Reinforcement is already used")]
        [InlineData("F-1", 1, 20, false, "Reinforcement is at max\ncapacity(20).")]
        [InlineData("ME-1", 1, 3, false, null)]
        [InlineData("G-1", 1, 3, true, null)]
        public void ReinforcementIsRefusedWhenExpiredUsedAtTwentyOwnOrForAGuest(string id, double hoursAgo, int points, bool guest, string notice)
        {
            Open(!guest, ("receivedPoint", points));
            PlayerData.bbmReceivedList.Add("USED");
            Game.Do(Reinforcement(id, hoursAgo), "wait 0.3");
            Assert.Equal(points, PlayerData.receivedPoint);
            Assert.Equal(new[] { "USED" }, PlayerData.bbmReceivedList);
            Assert.Equal(notice != null, Game.Find("notification").activeSelf);
            if (notice != null) Assert.Equal(notice, Text("Bottom Text"));
            Game.NoErrors();
        }

        [Fact]
        public void OneShortOfAGunOrUpgradePriceShowsNotEnoughCash()
        {
            Open(false, ("cash", 1999));
            Game.Do("click startBtn", "wait 0.3", "click weaponBtn", "wait 0.6", "mouse 400 240", "drag -400 0", "click purchaseBtn", "wait 0.3");
            // With 1999, one short of the 2000 price, a notice shows and the gun is not bought.
            Assert.Equal(new[] { "NOT ENOUGH CASH", "YOU NEED ATLEAST 2000\nTO BUY THIS GUN" }, new[] { "Top Text", "Bottom Text" }.Select(Text));
            Assert.DoesNotContain("SVD", PlayerData.ownedPrimary);
            PlayerData.cash = 24;
            // With 24, one short of the 25 damage cost, the upgrade is refused and neither cash
            // nor level changes; closing the notice returns to customise.
            Game.Do("click BackBtn", "wait 0.3", "click customizeBtn", "wait 0.3", "click damageBtn", "click upgrade", "wait 0.3");
            Assert.Equal("NOT ENOUGH CASH", Text("Top Text"));
            Assert.Equal(24, PlayerData.cash);
            Assert.Equal(0, Shop.currentGun.damageLevel);
            Game.Do("click BackBtn", "wait 0.3");
            Assert.Equal(ShopStatus.customize, Shop.currentMenu);
            Game.NoErrors();
        }

        [Fact]
        public void OneShortOfASupplyBuysNothing()
        {
            Open(false, ("cash", 499));
            Game.Do("click startBtn", "wait 0.3", "click suppliesBtn", "wait 0.3", "click adrenalineBtn", "click yes");
            // One short of 500 buys nothing, closes the confirmation and shows no notice.
            Assert.Equal(new[] { 499, 0 }, new[] { PlayerData.cash, PlayerData.adrenaline });
            Assert.False(Shown("Supplies/confirmation"));
            Assert.False(Game.Find("notification").activeSelf);
        }

        [Fact]
        public void UpgradeButtonsHideAtTheirCaps()
        {
            // Using the packing above, this gives damage 10, zoom 4, magazine 5 and stability 4.
            // The test expects the damage and magazine buttons to be hidden at those levels, while
            // zoom and stability can still be raised and the fifth scope model is active.
            Open(false, ("gun_M24", 10 + 4 * 100 + 5 * 10000 + 4 * 1000000));
            Game.Do("click startBtn", "wait 0.3", "click weaponBtn", "wait 0.6", "click customizeBtn", "wait 0.3");
            Assert.False(Shown("damageBtn"));
            Assert.True(Shown("accuracyBtn"));
            Assert.False(Shown("magCapBtn"));
            Assert.True(Shown("stabilityBtn"));
            Assert.True(((GameObject)Shop.currentGun.scope[4]).activeSelf);
        }

        [Fact]
        public void EveryKeptFieldIsSavedAndLoaded()
        {
            Open();
            // The first 19 achievement ids are matched by name to Achievments static fields.
            // Alternating true and false makes a dropped or swapped flag show up after the reload.
            var flags = Enum.GetNames(typeof(AchievementIDs)).Take(19).Select(n => typeof(Achievments).GetField(n)).ToArray();
            for (int i = 0; i < flags.Length; i++) flags[i].SetValue(null, i % 2 == 0);
            PlayerData.cash = 1; PlayerData.level = 2; PlayerData.magnum = 3; PlayerData.reflex = 4; PlayerData.adrenaline = 5;
            PlayerData.receivedPoint = 6; PlayerData.totalSurvivorSaved = 7; PlayerData.headShotTotal = 8; PlayerData.survivorsShot = 9;
            PlayerData.itemsUsedTotal = 10; PlayerData.sniperSupport = true; PlayerData.primary = "Barrett";
            PlayerData.ownedPrimary.Add("Barrett");
            PlayerData.bbmReceivedList.AddRange(new[] { "A-1", "B-2" });
            Gun barrett = GunNamed("Barrett");
            barrett.damageLevel = 4; barrett.zoomLevel = 3; barrett.magLevel = 2; barrett.stabilityLevel = 1;
            GunNamed("SVD").magLevel = 5;
            // The save is called directly here; the fresh start with keepPrefs then has to rebuild
            // every value from PlayerPrefs alone.
            PlayerData.Save(null);

            Game.Start("Shop", keepPrefs: true);
            Game.Do("wait 0.3");
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 }, new[] { PlayerData.cash, PlayerData.level, PlayerData.magnum, PlayerData.reflex,
                PlayerData.adrenaline, PlayerData.receivedPoint, PlayerData.totalSurvivorSaved, (int)PlayerData.headShotTotal, PlayerData.survivorsShot, (int)PlayerData.itemsUsedTotal });
            Assert.True(PlayerData.sniperSupport);
            Assert.Equal("Barrett", PlayerData.primary);
            Assert.Equal(new[] { "M24", "Barrett" }, PlayerData.ownedPrimary);
            Assert.Equal(new[] { "A-1", "B-2" }, PlayerData.bbmReceivedList);
            Assert.Equal(Enumerable.Range(0, 19).Select(i => i % 2 == 0), flags.Select(f => (bool)f.GetValue(null)));
            barrett = GunNamed("Barrett");
            Assert.Equal(new[] { 4, 3, 2, 1 }, new[] { barrett.damageLevel, barrett.zoomLevel, barrett.magLevel, barrett.stabilityLevel });
            Assert.Equal(5, GunNamed("SVD").magLevel);
            // Barrett is the primary, so its levels pack to 1020304, and its price is expected to
            // read 0 once it is owned.
            Assert.Equal(1020304, PlayerData.currentGunStats);
            Assert.Equal(0, barrett.price);
            Game.NoErrors();
        }
    }
}
