/*
 * Plays whole game days under xUnit by starting scenes, running scripted steps through Game.Do
 * (waits, key presses, clicks, drags, taps, messages) and checking the game's static state
 * afterwards. That state lives in PlayerData, PlayerPrefs, SettingData, Achievments and Time. Each
 * test sets the values it needs inside the setup it hands to Play, or just before the step that
 * reads them. The helpers build on each other. Play or PlayFromShop reaches the Game scene, Aim
 * loads and zooms the gun, Pool clears the zombies, and Target puts one zombie's head or body on
 * the centre line that OnAim computes. Nearly every test ends with Game.NoErrors, so any error the
 * game logged along the way also fails it.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class GameTests
    {
        /// <summary>Plays a day as the shop's Play does: saves the progress, then the loading screen loads the Game.</summary>
        static void Play(Action setup = null)
        {
            // The setup runs after the loading screen starts but before the save. Whatever it sets
            // is therefore what gets saved and what the Game scene loads 0.05 s later.
            Game.Start("LoadingScreen");
            setup?.Invoke();
            PlayerData.Save(null, false);
            PlayerData.nextScene = "Game";
            Game.Do("wait 0.05");
            Assert.Equal("Game", Application.loadedLevelName);
        }

        /// <summary>Plays from the shop: main menu Start, then the shop menu's Play.</summary>
        static void PlayFromShop()
        {
            Game.Start("Shop");
            // Cleared before the clicks, so the shop treats the player as signed in.
            // MessagesInGameAreBufferedForPlayersOnly relies on this when it checks message
            // buffering.
            Connection.isGuest = false;
            Game.Do("wait 0.3", "click startBtn", "wait 0.3", "click playBtn", "wait 0.05");
            Assert.Equal("Game", Application.loadedLevelName);
        }

        static Player Me => Game.Get<Player>("Player");
        static Transform View => Game.Find("Main Camera").transform;
        static Gun Gun => Me.GetComponentInChildren<Gun>();
        static string[] Children(Transform t) => Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).name).ToArray();
        /// <summary>
        /// The zombie spawner sits on the Main Camera, so disabling that component stops new
        /// zombies from spawning.
        /// </summary>
        static ZombieManager Zombies => Game.Get<ZombieManager>("Main Camera");

        /// <summary>Ready to shoot: the day has started, the gun is loaded and the view zoomed in.</summary>
        static void Aim() => Game.Do("wait 7.1", "drag 0 0 right", "wait 0.4");

        /// <summary>Where the view's centre line (the zoomed bullet's path) is at that height.</summary>
        static Vector3 OnAim(float height) => View.position + View.forward * ((height - View.position.y) / View.forward.y);

        /// <summary>The pooled zombies, all put away and no more spawned (nor survivors unless kept), so that a test places its own.</summary>
        static Zombie[] Pool(bool survivors = false)
        {
            // Spawning stops before the pool is emptied. Otherwise a deactivated zombie could be
            // spawned again while a test is placing its own.
            Zombies.enabled = false;
            Game.Get<SurvivorManager>("Main Camera").enabled = survivors;
            Zombie[] pool = Zombies.enemyPool.Cast<Zombie>().ToArray();
            foreach (Zombie z in pool) z.gameObject.SetActive(false);
            return pool;
        }

        /// <summary>Stands a zombie still (respawned if it was away) with the given part's height on the aim.</summary>
        static Zombie Target(Zombie z, float height, Vector3 aside = default)
        {
            z.speed = 0;
            // Offsets the root downward by the height, so the point that high on the zombie lands
            // on the aim line. For example, 1.7 puts the head there and 1.2 the body. The aside
            // vector then moves it off the line, for a blast test.
            Vector3 at = OnAim(height) - Vector3.up * height + aside;
            if (z.gameObject.activeSelf) z.transform.position = at;
            else z.ReSpawn(at);
            return z;
        }

        /// <summary>
        /// Reads every scene object, inactive ones too. Survivors[0] therefore exists even before
        /// any survivor has spawned.
        /// </summary>
        static Survivor[] Survivors => Host.SceneObjects.Select(g => g.GetComponent<Survivor>()).Where(v => v).ToArray();

        static GUITexture Lamp(Survivor s) => s.beacon.transform.Find("Beacon").guiTexture;

        /// <summary>
        /// The vertical scale of an item button's Mask child, which the tests read as how much of
        /// that power-up's cooldown is left. Near 1 means just used, and 0 means ready.
        /// </summary>
        static float Mask(int item) => Game.Find("item" + item).transform.Find("Mask").localScale.y;

        /// <summary>
        /// True if any object with that name is active in the hierarchy. Effect tests use it
        /// because bursts like blood or sparks are spawned as clones.
        /// </summary>
        static bool Shown(string name) => Host.SceneObjects.Any(g => g.name == name && g.activeInHierarchy);

        [Fact]
        public void DayStartsWithBannerLightsMusicAndSniperNotice()
        {
            Play(() => { PlayerData.level = 4; PlayerData.sniperSupport = true; });
            Game.Do("wait 0.1");
            var day = Game.Get<DayManager>("Main Camera");
            // The day opens at dawn: only the dawn lights, skybox, lightmap and music are in use.
            Assert.True(day.dawnLights.activeSelf);
            Assert.False(day.dayLights.activeSelf || day.niteLights.activeSelf);
            Assert.Same(day.dawnSkyBox, RenderSettings.skybox);
            Assert.Same(day.dawnLightMap, LightmapSettings.lightmaps[0].lightmapFar);
            Assert.Same(day.dawnMusic, Camera.main.audio.clip);
            Assert.True(Camera.main.audio.isPlaying);
            Assert.Equal("DAY 4", day.dayText.text);
            Assert.True(day.sniperNotif.activeSelf);
            // Sniper support is used up when the day starts, both in memory and in the saved
            // preferences.
            Assert.False(PlayerData.sniperSupport);
            Assert.Equal(0, PlayerPrefs.GetInt("sniperSupport"));
            float x = Game.Find("banner1").transform.position.x;
            GameObject typing = Game.Find("DayStart");
            // Switching DayStart off and on restarts its typed text, so the 2.5 s wait that
            // follows is measured from a known start.
            typing.SetActive(false);
            typing.SetActive(true);
            Game.Do("wait 2.5");
            // The hour line may read 1700 or 1800, so the pattern accepts either.
            Assert.Matches(new Regex("^\nDAY 4\n1[78]00 DAWN\nDOWNTOWN$"), Game.Get<GUIText>("DayStart").text);
            // By now the first banner has slid left by more than half a unit from where it began.
            Assert.True(Game.Find("banner1").transform.position.x < x - .5f);
            Game.Do("wait 2.6");
            Assert.False(Game.Find("DayStart").activeSelf);
            Assert.Null(Game.Find("DayStartBanners"));
            Game.NoErrors();
        }

        [Fact]
        public void GunFromPackedLevelsFiresWithCooldownAndReloads()
        {
            // The packed value in the gun_SVD preference is decoded by the game. The next
            // assertion checks the resulting zoom, capacity, damage and stability, not the
            // encoding.
            Play(() => { PlayerData.primary = "SVD"; PlayerPrefs.SetInt("gun_SVD", 3020105); });
            Game.Do("wait 7.1");
            Assert.Equal("SVD(Clone)", Gun.name);
            Assert.Equal((3, 18, 22.5f, 20f), (Gun.zoomFinal, Gun.capacityFinal, Gun.damageFinal, Gun.stabilityFinal));
            Assert.Equal("Scope3(Clone)", Gun.transform.Find("ScopePoint").GetChild(0).name);
            Assert.Equal(new[] { "Bipod3(Clone)", "Hand(Clone)" }, Children(Gun.transform.Find("BipodPoint")).OrderBy(n => n));
            Assert.Equal("18", Game.Get<GUIText>("ammoText").text);
            Game.Do("key Space");
            // Space before zooming in does not fire, so the magazine stays full at 18.
            Assert.Equal(18, Gun.ammo);
            Game.Do("drag 0 0 right", "wait 0.4");
            // The field of view is 45 divided by the gun's zoom: 45 / 3 = 15 for this SVD. The
            // default gun gives 22.5, a zoom of 2.
            Assert.Equal(15, Camera.main.fieldOfView);
            float pitch = View.eulerAngles.x;
            Game.Do("key Space", "wait 0.1");
            Assert.Equal("17", Game.Get<GUIText>("ammoText").text);
            // Recoil lifts the view: the pitch moves by more than 0.1° in the negative direction.
            Assert.True(Mathf.DeltaAngle(pitch, View.eulerAngles.x) < -.1f);
            Game.Do("key Space");
            // A second Space right after a shot is refused by the fire cooldown, so the ammo stays
            // at 17.
            Assert.Equal(17, Gun.ammo);
            Game.Do("wait 1", "key Space", "key R", "wait 2.5");
            // A manual reload (R) fills the magazine back to 18, and the view stays zoomed in at
            // 15.
            Assert.Equal(("18", 15f), (Game.Get<GUIText>("ammoText").text, Camera.main.fieldOfView));
            Gun.ammo = 1;
            // Firing the last round starts a reload without R: 1 round → 0 → back to 18 within 3
            // s.
            Game.Do("wait 1", "key Space", "wait 3");
            Assert.Equal(18, Gun.ammo);
            Game.NoErrors();
        }

        [Fact]
        public void DragTurnsTheViewWithinLimitsAndTheSliderSetsTheZoom()
        {
            Play();
            Game.Do("wait 7.1");
            float yaw = View.eulerAngles.y;
            Game.Do("drag 50 0");
            // With the default settings a 50-pixel drag turns the view about 15° to one side.
            Assert.InRange(Mathf.DeltaAngle(yaw, View.eulerAngles.y), -15.5f, -14.5f);
            (SettingData.invertY, SettingData.sensitivity) = (false, 50);
            Game.Do("drag 50 0");
            // After the settings change, the same 50-pixel drag turns the view back about 7.5°.
            // The net turn is therefore about −7.5°: half the size, and the other way.
            Assert.InRange(Mathf.DeltaAngle(yaw, View.eulerAngles.y), -8f, -7f);
            Game.Do("drag 3000 0", "drag 0 -3000");
            // Huge drags hit the limits. The yaw stops about 90° from where the day started and
            // the pitch at −30°.
            Assert.InRange(Mathf.DeltaAngle(yaw, View.eulerAngles.y), 89, 91);
            Assert.Equal(-30, Mathf.DeltaAngle(0, View.eulerAngles.x), 1);
            Game.Do("drag 0 0 right", "wait 0.4");
            Assert.Equal(22.5f, Camera.main.fieldOfView);
            Assert.True(Game.Find("reticle").activeInHierarchy && Game.Find("shootBtn").activeSelf);
            Vector3 knob = Host.CentreOf(Game.Get<GUITexture>("slider"));
            Game.Do($"mouse {knob.x} {knob.y}", "drag 0 -60");
            // The expected field of view comes from the knob's height after dragging it 60 pixels
            // down on the 480-pixel screen. If the knob had sat at y 240: (240 − 60) / 480 =
            // 0.375; 0.2 + 0.375 − 0.43 = 0.145; 0.145 / 0.37 ≈ 0.392; 0.5 + 0.196 = 0.696; 45 /
            // (2 × 0.696) ≈ 32.3.
            Assert.Equal(45 / (2 * (.5f + .5f * (.2f + (knob.y - 60) / 480 - .43f) / .37f)), Camera.main.fieldOfView, 2);
            Game.Do("drag 0 0 right", "wait 0.4");
            Assert.Equal(45, Camera.main.fieldOfView);
            // Zooming out restores 45 and hides both the reticle and the zoom slider.
            Assert.False(Game.Find("reticle").activeInHierarchy || Game.Find("ZoomSlider").activeSelf);
            Game.NoErrors();
        }

        [Fact]
        public void OnThePhoneTouchesAimZoomFireReloadAndTapTheMenus()
        {
            // Set as Android before the save, so the Input stub also treats the first touch as the
            // mouse.
            Play(() => Application.platform = RuntimePlatform.Android);
            Game.Do("wait 7.1", "mouse 400 240");
            float yaw = View.eulerAngles.y;
            Game.Do("drag 50 0 touch");
            // A 50-pixel touch drag turns the view about 14–15° the opposite way from the same
            // mouse drag in the previous test.
            Assert.InRange(Mathf.DeltaAngle(yaw, View.eulerAngles.y), 14, 15);
            Game.Do("tap zoomBtn", "wait 0.4");
            Assert.Equal(22.5f, Camera.main.fieldOfView);
            Vector3 knob = Host.CentreOf(Game.Get<GUITexture>("slider"));
            Game.Do($"mouse {knob.x} {knob.y}", "drag 0 -60 touch", "wait 0.1");
            Assert.Equal(45 / (2 * (.5f + .5f * (.2f + (knob.y - 60) / 480 - .43f) / .37f)), Camera.main.fieldOfView, 2);
            Game.Do("tap shootBtn");
            Assert.Equal(Gun.capacityFinal - 1, Gun.ammo);
            Game.Do("tap reloadBtn", "wait 3");
            Assert.Equal(Gun.capacityFinal, Gun.ammo);
            Game.Do("tap zoomOutBtn", "wait 0.4");
            Assert.Equal(45, Camera.main.fieldOfView);
            Game.Do("tap pauseBtn", "wait 0.2", "tap resumeBtn");
            // Resuming after a pause hides the pause menu and sets the time scale back to 1.
            Assert.Equal((false, 1f), (Game.Find("Pause").activeSelf, Time.timeScale));
            Game.NoErrors();
        }

        [Fact]
        public void BulletsHitAndBleedOrBloomOrSpark()
        {
            Play();
            Aim();
            // Pool entry 1 is used, with 1.2 putting its body on the aim.
            Zombie z = Target(Pool()[1], 1.2f);
            Game.Do("key Space", "wait 0.2");
            // A body hit leaves 40 health on the part named Body and counts one hit for the day.
            Assert.Equal((40f, "Body", 1), (z.health.health, z.health.partHit.name, PlayerData.shotsHitToday));
            Assert.True(Shown("Blood(Clone)") && Shown("BloodDecal(Clone)") && !Shown("Spark(Clone)"));
            SettingData.gore = false;
            Game.Do("wait 1", "key Space", "wait 0.2");
            Assert.True(Shown("Flower(Clone)"));
            // The zombie is removed before the third shot, so this shot hits scenery. That makes a
            // spark instead of blood or a flower, resets the head-shot streak from 3 to 0, and
            // leaves the day's hit count at 2.
            z.gameObject.SetActive(false);
            PlayerData.headShotStreak = 3;
            Game.Do("wait 1", "key Space", "wait 0.2");
            Assert.True(Shown("Spark(Clone)"));
            Assert.Equal((0, 2), (PlayerData.headShotStreak, PlayerData.shotsHitToday));
            Game.NoErrors();
        }

        /// <summary>A Barrett, loaded and zoomed, with a standing zombie's head on its aim: a shot there is a fatal head shot.</summary>
        static Zombie HeadInTheBarrettsAim()
        {
            Play(() => PlayerData.primary = "Barrett");
            Aim();
            return Target(Pool()[1], 1.7f);
        }

        /// <summary>Waits up to 10 s for the slow-motion shot to end and give the player back.</summary>
        static bool SlowMotionEnds()
        {
            // Polls in 0.1 s steps at most 100 times, which is the 10 s the summary allows.
            for (int i = 0; i < 100 && !Me.gameObject.activeSelf; i++) Game.Do("wait 0.1");
            return Me.gameObject.activeSelf;
        }

        [Fact]
        public void FatalHeadShotPlaysTheSlowMotionCameraAndKnocksTheBody()
        {
            Zombie z = HeadInTheBarrettsAim();
            Game.Do("key Space", "wait 0.1");
            // During the slow-motion shot the player object is switched off and its place is taken
            // by the SlowMoCam and Avatar.
            Assert.True(Game.Find("SlowMoCam").activeSelf && Game.Find("Avatar").activeSelf);
            Assert.False(Game.Find("Player").activeSelf);
            Assert.True(Time.timeScale < 1);
            Assert.True(SlowMotionEnds());
            Assert.False(Game.Find("SlowMoCam").activeSelf || Game.Find("Avatar").activeSelf);
            Assert.Equal(1, Time.timeScale);
            Assert.Equal(0, z.health.health);
            // After death every rigidbody in the zombie is non-kinematic. The head also moves
            // faster than 1, so the body has been knocked as a ragdoll.
            Assert.All(z.GetComponentsInChildren(typeof(Rigidbody)).Cast<Rigidbody>(), r => Assert.False(r.isKinematic));
            Assert.True(z.transform.Find("Head").rigidbody.velocity.magnitude > 1);
            Game.NoErrors();
        }

        [Fact]
        public void SlowMotionShotThatHitsSomethingElseOrRunsOutStillEnds()
        {
            Zombie z = HeadInTheBarrettsAim();
            Game.Do("key Space");
            Bullet[] bullets = Host.SceneObjects.Select(g => g.GetComponent<Bullet>()).Where(b => b).ToArray();
            // Exactly one bullet is active right after the shot; that is the one in flight.
            Bullet shot = bullets.Single(b => b.gameObject.activeSelf);
            var crate = new GameObject("Crate", typeof(BoxCollider), typeof(Health)).GetComponent<Health>();
            // The crate is placed halfway between the bullet and the head, so the slow-motion
            // bullet strikes it instead of the zombie.
            crate.transform.position = Vector3.Lerp(shot.transform.position, z.transform.Find("Head").position, .5f);
            crate.maxHealth = crate.health = 1000;
            Assert.True(SlowMotionEnds());
            // The crate loses exactly one bullet's damage, and time returns to normal speed.
            Assert.Equal((1000f - shot.damage, 1f), (crate.health, Time.timeScale));
            crate.gameObject.SetActive(false);
            // Bullets are given a very short life before the next shot, so the check that follows
            // is about a shot that runs out.
            foreach (Bullet b in bullets) b.life = .01f;
            Game.Do("wait 3");
            Target(z, 1.7f);
            Game.Do("key Space");
            Assert.False(Me.gameObject.activeSelf);
            Assert.True(SlowMotionEnds());
            Assert.Equal((1f, false), (Time.timeScale, Game.Find("SlowMoCam").activeSelf));
            // The zombie must still be alive. That shows this slow-motion shot never reached it,
            // yet the shot still ended and gave the player back.
            Assert.True(z.health.health > 0);
            Game.NoErrors();
        }

        [Fact]
        public void ZombiesSpawnOutOfViewWanderAndChaseAndAttack()
        {
            Play(() => PlayerData.level = 10);
            Game.Do("wait 0.05");
            Zombie[] pool = Zombies.enemyPool.Cast<Zombie>().ToArray();
            Zombie[] up = pool.Where(z => z.gameObject.activeSelf).ToArray();
            Assert.InRange(up.Length, 7, 10);
            // Every spawned zombie starts on the ground, within 20 units of the rectangle between
            // the player and its camTarget.
            Assert.All(up, z => Assert.Equal(0, z.transform.position.y, 3));
            Vector3 a = Me.transform.position, b = Me.camTarget.position;
            Assert.All(up, z => Assert.InRange(z.transform.position.x, Mathf.Min(a.x, b.x) - 20, Mathf.Max(a.x, b.x) + 20));
            Assert.All(up, z => Assert.InRange(z.transform.position.z, a.z - 20, b.z + 20));
            Vector3[] at = up.Select(z => z.transform.position).ToArray();
            // Wandering means at least one spawned zombie has left its start point and is playing
            // Walk. This is polled for up to 10 s.
            Func<bool> wander = () => up.Any(z => z.transform.position != at[Array.IndexOf(up, z)] && z.animation.IsPlaying("Walk"));
            for (int i = 0; i < 20 && !wander(); i++) Game.Do("wait 0.5");
            Assert.True(wander());
            foreach (Zombie z in pool) z.gameObject.SetActive(false);
            // The whole pool is put away while spawning is still on. The first zombie brought back
            // must be the only one active, and it must appear outside the camera's viewport.
            for (int i = 0; i < 50 && !pool.Any(z => z.gameObject.activeSelf); i++) Game.Do("wait 0.1");
            Zombie back = pool.Single(z => z.gameObject.activeSelf);
            Vector3 seen = Camera.main.WorldToViewportPoint(back.transform.position);
            Assert.True(seen.x < 0 || seen.x > 1 || seen.y < 0 || seen.y > 1);
            back.gameObject.SetActive(false);
            Zombies.enabled = false;
            Zombie z0 = Target(pool[3], 1.7f);
            Survivor prey = Survivors[0];
            // The survivor is placed 1.2 units to the side of a zombie that is standing still,
            // close enough for it to attack.
            prey.ReSpawn(z0.transform.position + View.right * 1.2f);
            Game.Do("wait 0.1");
            Assert.True(z0.animation.IsPlaying("Attack"));
            Game.Do("wait 0.6");
            // About 0.7 s after the attack starts, the survivor is down to 20 health, and its
            // beacon lamp has turned red.
            Assert.Equal(20, prey.GetComponent<Health>().health);
            Assert.Equal(Color.red, Lamp(prey).color);
            Game.NoErrors();
        }

        [Fact]
        public void SurvivorAppearsOutOfSightAndRunsToTheFinish()
        {
            Play(() => PlayerData.totalSurvivorSaved = 4);
            Game.Do("wait 0.05");
            Pool(survivors: true);
            Game.Do("wait 5.1");
            Survivor s = Survivors.Single(v => v.gameObject.activeSelf);
            // Linecast hits something, so the survivor appeared with something between its chest
            // height and the player.
            Assert.True(Physics.Linecast(s.transform.position + Vector3.up, Me.transform.position));
            Game.Do("wait 3.1");
            var agent = s.GetComponent<NavMeshAgent>();
            Assert.Equal(Example.GameScene.Finish, agent.destination);
            // The path cost of areas 0 and 1 is 9999 and of areas 2 to 4 is 1, so the survivor's
            // route avoids the first two.
            Assert.Equal(new[] { 9999f, 9999f, 1, 1, 1 }, Enumerable.Range(0, 5).Select(agent.GetLayerCost));
            for (int i = 0; i < 150 && s.gameObject.activeSelf; i++) Game.Do("wait 0.1");
            // One rescue pays 250 cash and counts as one survivor saved.
            Assert.Equal((250, 1), (PlayerData.cash, PlayerData.survivorSaved));
            Assert.Equal(("250", "01"), (Game.Get<GUIText>("cashText").text, Game.Get<GUIText>("svrText").text));
            Assert.Contains(Host.SceneObjects, g => g.activeInHierarchy && g.guiText && g.guiText.text == "+250");
            Assert.True(Achievments.letThemIn);
            Game.NoErrors();
        }

        [Fact]
        public void SurvivorRunsOnFromZombiesBehindStopsForOneAheadAndDiesOfItsAttacks()
        {
            Play();
            Game.Do("wait 0.05");
            Zombie[] pool = Pool();
            PlayerData.survivorsKilledToday = 4;
            Survivor s = Survivors[0];
            s.ReSpawn(new Vector3(5, 0, 12));
            Game.Do("wait 3.2");
            var agent = s.GetComponent<NavMeshAgent>();
            Zombie behind = pool[0], ahead = pool[1];
            behind.speed = 0;
            behind.ReSpawn(s.transform.position - s.transform.forward * 3);
            Game.Do("wait 0.2");
            // With a zombie 3 units behind, the survivor keeps running at speed 6.
            Assert.Equal((6f, new Color(0, 255, 255)), (agent.speed, Lamp(s).color));
            behind.gameObject.SetActive(false);
            ahead.speed = 0;
            ahead.ReSpawn(s.transform.position + s.transform.forward * 3);
            Game.Do("wait 0.2");
            // With a zombie 3 units ahead, the survivor stops (speed 0), plays Stop and shows a
            // yellow lamp.
            Assert.Equal((0f, Color.yellow), (agent.speed, Lamp(s).color));
            Assert.True(s.animation.IsPlaying("Stop"));
            Game.Do("wait 1");
            ahead.speed = 1;
            Health life = s.GetComponent<Health>();
            // Waits for the first hit, which is when health leaves 30, and then for death, each
            // for up to 4 s.
            for (int i = 0; i < 40 && life.health == 30; i++) Game.Do("wait 0.1");
            Assert.Equal(Color.red, Lamp(s).color);
            for (int i = 0; i < 40 && life.health > 0; i++) Game.Do("wait 0.1");
            Game.Do("wait 0.1");
            // The trigger callbacks are called straight on the dead survivor. They must not start
            // an animation or set it moving again.
            s.OnTriggerStay(ahead.collider);
            s.OnTriggerExit(ahead.collider);
            Assert.Equal((false, 0f), (s.animation.isPlaying, agent.speed));
            // Dying adds one to the day's killed-survivor count, which was set to 4.
            Assert.Equal(5, PlayerData.survivorsKilledToday);
            Assert.True(Achievments.bigZeroFGiven);
            Game.Do("wait 5");
            // Five seconds after death both the survivor and its beacon are gone.
            Assert.False(s.gameObject.activeSelf || s.beacon.activeSelf);
            Game.NoErrors();
        }

        [Fact]
        public void WholeDayEndsWithTheResultAndContinueGoesToTheShop()
        {
            PlayFromShop();
            var manager = Game.Get<SurvivorManager>("Main Camera");
            Game.Do("wait 0.05");
            Pool(survivors: true);
            // A moment after the day starts, none of the survivors for the day have spawned and
            // the day is not yet ending. The loop then waits up to 30 s for EndingDay to be
            // scheduled.
            Game.Do("wait 7.2", "drag 0 0 right", "wait 3");
            Assert.Equal(0, manager.survivorSpawned);
            Assert.False(manager.IsInvoking("EndingDay"));
            Transform heli = Game.Find("Heli").transform;
            for (int i = 0; i < 30 && !manager.IsInvoking("EndingDay"); i++) Game.Do("wait 1");
            Vector3 landed = heli.position;
            Game.Do("wait 3");
            Assert.Equal(45, Camera.main.fieldOfView);
            Assert.False(Game.Find("FixedAspect").activeSelf);
            // The day-end text counts the day's single rescue, and the HUD is back at 45 with
            // FixedAspect hidden.
            Assert.Equal("\nDAY 0\n1 SURVIVORS RESCUED\nRETURNING TO BASE", Game.Get<GUIText>("DayStart").text);
            // Three seconds after the end begins, the helicopter has climbed more than 3 units and
            // moved more than 10 from where it landed.
            Assert.True(heli.position.y > landed.y + 3 && Vector3.Distance(heli.position, landed) > 10);
            Game.Do("wait 7.5");
            Assert.True(Game.Find("ResultPanel").activeSelf);
            // The result panel stops time, and its Result part is at full height.
            Assert.Equal((0f, 1f), (Time.timeScale, Game.Find("Result").transform.localScale.y));
            Assert.Equal(1, PlayerPrefs.GetInt("level"));
            // The result labels show no shots and no kills, 250 cash, one survivor saved today and
            // one in total. The cash and total are also in the saved preferences.
            Assert.Equal(new[] { "0\n0", "0\n0", "250", "1", "1" }, new[] { "accuracy", "kills", "cash", "survivorSaved", "totalSurvivorSaved" }.Select(n => Game.Get<GUIText>(n).text));
            Assert.Equal((250, 1), (PlayerPrefs.GetInt("cash"), PlayerPrefs.GetInt("totalSurvivorSaved")));
            Assert.False(Game.Find("DayStart").activeSelf);
            Game.Do("click shareBBM");
            Assert.True(Game.Logged("[messenger] share: I've saved  1 survivors today. That's make a total of 1 survivors saved"));
            Game.Do("click continueBtn");
            // Continue goes through the loading screen, with Shop as the next scene.
            Assert.Equal(("LoadingScreen", "Shop"), (Application.loadedLevelName, PlayerData.nextScene));
            Game.Do("wait 0.1");
            Assert.Equal(("Shop", 1f), (Application.loadedLevelName, Time.timeScale));
            Game.Do("wait 0.6");
            // Back in the shop, the cash label reads 250 and the shop opens on its main menu.
            Assert.Equal(("250", ShopStatus.shopMenu), (Game.Get<GUIText>("Cash").text, Camera.main.GetComponent<ShopManager>().currentMenu));
            Game.NoErrors();
        }

        [Fact]
        public void PowerUpsFromTheirButtonsWhileAnyAreLeft()
        {
            Play(() => (PlayerData.magnum, PlayerData.reflex, PlayerData.adrenaline) = (5, 5, 0));
            Game.Do("wait 7.1", "tap item1", "tap item2", "tap item3");
            // Magnum doubles bullet damage. Reflex sets the time scale to 0.2 and the fixed step
            // to 0.05 × 0.2 = 0.01. Adrenaline was at 0, so the steady hand stays at 0.
            Assert.Equal((2, .2f, .05f * .2f), (Bullet.damageMultiplier, Time.timeScale, Time.fixedDeltaTime));
            Assert.Equal((4, 4, 0f), (PlayerData.magnum, PlayerData.reflex, Me.steadyHand));
            Assert.Equal(new[] { "X4", "X4", "X0" }, new[] { 1, 2, 3 }.Select(i => Game.Get<GUIText>("item" + i + "Count").text));
            Assert.Equal(1001000u, PlayerData.itemsUsedToday);
            // The two power-ups just used show full cooldown masks, and the unused third stays at
            // 0.
            Assert.True(Mask(1) > .99f && Mask(2) > .98f && Mask(3) == 0);
            Assert.False(Achievments.itemUser);
            PlayerData.adrenaline = 1;
            Game.Do("tap item3");
            Assert.Equal(0, PlayerData.adrenaline);
            Assert.InRange(Me.steadyHand, 19.9f, 20);
            Assert.True(Achievments.itemUser);
            // The third use adds to the total as well as to the day's count, and it unlocks
            // itemUser.
            Assert.Equal(1001001u, PlayerData.itemsUsedTotal);
            Game.NoErrors();
        }

        [Fact]
        public void PowerUpCooldowns()
        {
            Play(() => (PlayerData.level, PlayerData.magnum, PlayerData.reflex, PlayerData.adrenaline) = (15, 3, 3, 3));
            // Key A uses magnum and key D uses adrenaline. Each is used once, 10 s apart, and the
            // second press is refused while its cooldown runs.
            Game.Do("wait 7.1", "key A", "key D", "wait 10", "key A", "key D");
            Assert.Equal((2, 2), (PlayerData.magnum, PlayerData.adrenaline));
            // Ten seconds into a cooldown the masks are at half. At 20.1 s they are empty, so each
            // cooldown lasts about 20 s.
            Assert.InRange(Mask(1), .49f, .51f);
            Assert.InRange(Mask(3), .49f, .51f);
            Game.Do("wait 10.1");
            Assert.Equal(1, Bullet.damageMultiplier);
            Assert.True(Me.steadyHand <= 0 && Mathf.Abs(Mask(1)) < .01f && Mathf.Abs(Mask(3)) < .01f);
            // Key S uses reflex. The second S, 1 s later, is refused, so reflex drops only from 3
            // to 2.
            Game.Do("key A", "key D", "key S", "wait 1", "key S");
            Assert.Equal((1, 1, 2), (PlayerData.magnum, PlayerData.adrenaline, PlayerData.reflex));
            Assert.Equal(2, Bullet.damageMultiplier);
            Assert.InRange(Me.steadyHand, 19.5f, 20);
            Game.Do("wait 24.2");
            // After another 24.2 s the slow motion from reflex has ended. The steady hand has
            // fallen from about 20 to about 15.
            Assert.Equal(1, Time.timeScale);
            Assert.Equal(15, Me.steadyHand, .5f);
            Game.NoErrors();
        }

        [Fact]
        public void PauseStopsTimeSettingsToggleAndYesSavesAndReturnsToTheShop()
        {
            Play();
            Game.Do("wait 7.1", "key Escape", "wait 0.2");
            // Escape opens the pause menu and stops time completely.
            Assert.Equal((true, 0f), (Game.Find("Pause").activeSelf, Time.timeScale));
            Game.Do("click resumeBtn");
            Assert.Equal((false, 1f), (Game.Find("Pause").activeSelf, Time.timeScale));
            Game.Do("tap pauseBtn", "wait 0.2", "click settingBtn");
            Assert.True(Game.Find("Settings").activeSelf && !Game.Find("Pause").activeSelf);
            Game.Do("click invertXON", "click goreON", "click musicXON");
            // Each ON button clears its setting. Turning music off also stops the camera's music.
            Assert.False(SettingData.invertX || SettingData.gore || SettingData.music || Camera.main.audio.isPlaying);
            Assert.True(Game.Find("invertXOFF").activeSelf && !Game.Find("invertXON").activeSelf);
            Vector3 track = Host.CentreOf(Game.Get<GUITexture>("sensitivity"));
            Game.Do($"mouse {track.x} {track.y}", "drag 80 0");
            // The slider maps the thumb's screen x to sensitivity, using the 800-pixel screen
            // width. For a track centred at x 400, dragged 80 to the right: 480 / 800 − 0.5 = 0.1;
            // 0.1 / 0.4 = 0.25; 0.25 × 150 = 37.5; 100 + 37.5 = 137.5, truncated to 137.
            Assert.Equal((int)(100 + ((track.x + 80) / 800 - .5f) / .4f * 150), SettingData.sensitivity);
            Game.Do("click settingsBackBtn", "click backShopBtn");
            Assert.True(Game.Find("Pause").activeSelf && Game.Find("quitYesNo").activeSelf);
            Game.Do("click quitNo", "key Escape");
            Assert.Equal((false, 1f), (Game.Find("Pause").activeSelf, Time.timeScale));
            PlayerData.cash = 123;
            Game.Do("tap pauseBtn", "wait 0.2", "click quitBtn", "click quitYes");
            // Confirming the quit saves the cash set above and goes to the shop through the
            // loading screen.
            Assert.Equal(("LoadingScreen", "Shop", 123), (Application.loadedLevelName, PlayerData.nextScene, PlayerPrefs.GetInt("cash")));
            Game.Do("wait 0.1");
            Assert.Equal(("Shop", 1f), (Application.loadedLevelName, Time.timeScale));
            Game.NoErrors();
        }

        [Fact]
        public void HelicopterFliesInToItsPad()
        {
            Play();
            Transform heli = Game.Find("Heli").transform, pad = Game.Find("HeliPad").transform;
            Game.Do("wait 0.05");
            Pool();
            // The helicopter starts 50 units up and more than 30 units from its pad across the
            // ground.
            Assert.Equal(50, heli.position.y, 3);
            Func<float> away = () => Vector2.Distance(new Vector2(heli.position.x, heli.position.z), new Vector2(pad.position.x, pad.position.z));
            Assert.True(away() > 30);
            float turned = Game.Find("Rotor").transform.localEulerAngles.y;
            Game.Do("wait 0.1");
            // The rotor turns about 60° in 0.1 s, or about 600° per second.
            Assert.Equal(60, Mathf.DeltaAngle(turned, Game.Find("Rotor").transform.localEulerAngles.y), 1);
            int s;
            // The landing is polled in 0.5 s steps, up to 30 s. It counts as landed once the
            // helicopter is within 0.5 of the pad horizontally and no higher than the pad.
            for (s = 0; s < 60 && (away() > .5f || heli.position.y > pad.position.y); s++) Game.Do("wait 0.5");
            Assert.True(s < 60);
            Game.NoErrors();
        }

        [Fact]
        public void SupportSniperStandsOnAnotherPostAndShootsZombies()
        {
            Play(() => PlayerData.sniperSupport = true);
            Transform sniper = Game.Find("SupportSniper(Clone)").transform;
            Vector3[] posts = Enumerable.Range(1, 3).Select(i => Game.Find("Post" + i).transform.position).ToArray();
            // The support sniper stands on one of the three posts, at a fixed offset below the
            // post's position, and more than 5 units from the player.
            Assert.Contains(sniper.position + Vector3.up * .6519763f, posts);
            Assert.True(Vector3.Distance(sniper.position, Me.transform.position) > 5);
            Game.Do("wait 0.05");
            Zombie[] pool = Pool();
            // The 1.1 s of game time must finish within 10 s of real time, so a step that hangs
            // fails the test instead of stalling the run.
            Assert.True(System.Threading.Tasks.Task.Run(() => Game.Do("wait 1.1")).Wait(10000));
            Zombie z = Target(pool[1], 0);
            int s;
            for (s = 0; s < 40 && z.health.health > 0; s++) Game.Do("wait 0.25");
            // The sniper's kill counts as a kill for the day and pays 10 cash.
            Assert.Equal((0f, 1, 10), (z.health.health, PlayerData.zombieKilledToday, PlayerData.cash));
            Vector3 to = z.transform.position - sniper.position;
            // The sniper has turned to within 15° of the zombie and tilted its spine more than 5°
            // down.
            Assert.InRange(Mathf.DeltaAngle(sniper.eulerAngles.y, Quaternion.LookRotation(to).eulerAngles.y), -15, 15);
            Assert.True(Mathf.DeltaAngle(0, sniper.Find("Spine").eulerAngles.x) > 5);
            Game.NoErrors();
        }

        [Fact]
        public void ShotExplosiveExplodesOnceAndKillsWhatIsInTheBlast()
        {
            Play();
            foreach (Transform barrel in Enumerable.Range(1, 3).Select(i => Game.Find("Explosive" + i).transform))
            {
                // Each barrel rests on the ground: a ray cast down from 1 cm above it hits
                // something within 10 cm.
                Assert.True(Physics.Raycast(barrel.position + Vector3.up * .01f, Vector3.down, .1f));
                // Barrels stand on whole-number x positions, with z from −40 up to but not
                // including 40.
                Assert.True(barrel.position.x == (int)barrel.position.x && barrel.position.z >= -40 && barrel.position.z < 40);
            }
            Aim();
            Zombie[] pool = Pool();
            GameObject explosive = Game.Find("Explosive1");
            // The barrel is placed so the point 0.6 up from it is on the aim, and the zombies
            // stand 2 and 2.5 units to either side.
            explosive.transform.position = OnAim(.6f) - Vector3.up * .6f;
            Zombie[] near = { Target(pool[1], 0, View.right * 2), Target(pool[2], 0, View.right * -2.5f) };
            Game.Do("key Space", "wait 0.2");
            GameObject blast = explosive.GetComponent<Explosive>().explotion;
            Assert.True(blast.activeSelf && !explosive.activeSelf);
            Assert.Equal(explosive.transform.position, blast.transform.position);
            Assert.True(blast.particleSystem.isPlaying);
            // One shot sets off the blast at the barrel's position. The barrel disappears, and
            // both nearby zombies die.
            Assert.All(near, z => Assert.Equal(0, z.health.health));
            Assert.True(Achievments.miseryLovesCompany && !Achievments.flushedDown);
            Game.Do("wait 1.5");
            // After 1.5 s the blast is gone and the barrel does not come back, so it explodes only
            // once.
            Assert.False(blast.activeSelf || explosive.activeSelf);
            Assert.Equal(2, PlayerData.zombieKilledToday);
            Game.NoErrors();
        }

        [Fact]
        public void ExplosionCountsTheLiveZombiesItKills()
        {
            Play(() => PlayerData.level = 6);
            Game.Do("wait 1.3");
            Zombie[] pool = Pool();
            Assert.Contains("Big", pool[0].name);
            GameObject explosive = Game.Find("Explosive2");
            Vector3 at = explosive.transform.position;
            // Four live zombies stand still 2.5 units from the barrel, one every 90° around it.
            // One more zombie stands 3.5 to the right and another 9 to the left.
            Zombie[] live = pool.Take(4).Select((z, i) => { z.speed = 0; z.ReSpawn(at + Quaternion.Euler(0, 90 * i, 0) * Vector3.forward * 2.5f); return z; }).ToArray();
            Zombie dead = pool[4], far = pool[5];
            dead.ReSpawn(at + Vector3.right * 3.5f);
            far.ReSpawn(at + Vector3.left * 9);
            Game.Do("wait 0.05");
            // The zombie to the right is killed before the explosion, so it is dead rather than
            // live when the blast reaches it.
            dead.health.Hurt(999, dead.transform.Find("Legs"), Vector3.zero);
            Game.Do("wait 0.05");
            explosive.GetComponent<Health>().Hurt(10, null, Vector3.zero);
            Game.Do("wait 0.2");
            Assert.All(live, z => Assert.Equal(0, z.health.health));
            // The zombie 9 units away survives, which puts it outside the blast.
            Assert.True(far.health.health > 0);
            Assert.True(Achievments.miseryLovesCompany && Achievments.flushedDown && Achievments.chainReaction);
            Assert.False(Achievments.howThe);
            Game.NoErrors();
        }

        [Fact]
        public void UnlockedAchievementsSaveAndPopInOneAtATime()
        {
            Play(() => PlayerData.adrenaline = 1);
            Game.Do("wait 0.1");
            // Setting the day's count before the adrenaline use makes that single use unlock two
            // achievements at once.
            PlayerData.itemsUsedToday = 1001004;
            Game.Do("key D");
            Assert.True(Achievments.itemUser && Achievments.tooMuchCaffeine);
            Assert.Equal((1, 1), (PlayerPrefs.GetInt("achievement_itemUser"), PlayerPrefs.GetInt("achievement_tooMuchCaffeine")));
            Transform banner = Game.Find("Achievement").transform;
            Game.Do("wait 0.2");
            // Only the first unlocked achievement shows at first. Its banner slides down to about
            // 0.4–0.43 and stays for a few seconds.
            Assert.Equal("achiev10_2", banner.guiTexture.texture.name);
            Assert.InRange(banner.position.y, .45f, .95f);
            Game.Do("wait 0.5");
            Assert.InRange(banner.position.y, .4f, .43f);
            Game.Do("wait 3");
            Assert.InRange(banner.position.y, .45f, .95f);
            Game.Do("wait 0.5");
            // Once the first banner has gone back up, the second one takes its place.
            Assert.Equal("achiev13_2", banner.guiTexture.texture.name);
            Game.Do("wait 4.1");
            Assert.InRange(banner.position.y, .95f, 1);
            Game.NoErrors();
        }

        [Fact]
        public void HudShowsCountsAnchorsAndTheReloadCircle()
        {
            Play(() => (PlayerData.cash, PlayerData.magnum, PlayerData.reflex, PlayerData.adrenaline) = (40, 2, 3, 4));
            Game.Do("wait 0.6");
            Assert.Equal(new[] { "40", "00", "X2", "X3", "X4" }, new[] { "cashText", "svrText", "item1Count", "item2Count", "item3Count" }.Select(n => Game.Get<GUIText>(n).text));
            Transform cash = Game.Find("cashText").transform;
            float x = cash.localPosition.x;
            // Before zooming, the cash label's screen x is 0.5 + 0.8 × its local x. After zooming
            // it is local x + 0.5. For a local x of 0.3 that is 0.74, then 0.8.
            Assert.Equal(.5f + .8f * x, cash.position.x, 4);
            Aim();
            Assert.Equal(x + .5f, cash.position.x, 4);
            // The default gun's magazine reads 05 when zoomed, and the reticle is at full scale.
            Assert.Equal((1f, "05"), (Game.Find("reticle").transform.lossyScale.y, Game.Get<GUIText>("ammoText").text));
            Game.Do("key Space", "wait 0.5");
            GameObject circle = Game.Find("circBar");
            Assert.True(circle.activeSelf);
            // The reload circle shows the cooldown's progress as the texture offset r2f / rof, and
            // it is hidden again after the cooldown.
            Assert.Equal(Gun.r2f / Gun.rof, circle.renderer.material.mainTextureOffset.x, 2);
            Game.Do("wait 0.6");
            Assert.False(circle.activeSelf);
            Game.NoErrors();
        }

        [Fact]
        public void WorldSpaceHudTakesTouchesThroughItsCamera()
        {
            Play(() => (PlayerData.magnum, PlayerData.reflex) = (2, 2));
            Game.Do("wait 0.1");
            // Builds a HoloHUD in the running scene with its alternate camera 200 units up. Under
            // the centre of each item button, at depth 5 from that camera, it puts a collider, so
            // taps on the button are raycast through that camera.
            var holo = Example.Build.Script<HoloGUIManager>("HoloHUD");
            Camera altCam = holo.altCam.gameObject.AddComponent<Camera>();
            altCam.transform.position = Vector3.up * 200;
            holo.circBar.AddComponent<MeshRenderer>().sharedMaterial = new Material();
            foreach (string name in new[] { "Item1", "Item2" })
            {
                GUITexture mark = Example.Build.Button(name);
                Vector3 at = Host.CentreOf(mark);
                Example.Build.Go(name, mark.transform, typeof(BoxCollider)).transform.position = altCam.ScreenToWorldPoint(new Vector3(at.x, at.y, 5));
            }
            Game.Do("wait 0.6");
            // The holographic labels read the same counts as the flat HUD, as X2 and a
            // saved-survivors line.
            Assert.Equal(("X2", "X2", "SURVIVORS SAVED : 0"), (holo.item1Count.text, holo.item2Count.text, holo.svrText.text));
            Game.Do("tap Item1", "tap Item2");
            Assert.Equal((2, .2f, 1, 1), (Bullet.damageMultiplier, Time.timeScale, PlayerData.magnum, PlayerData.reflex));
            Assert.Equal(("X1", "X1"), (holo.item1Count.text, holo.item2Count.text));
            // Using magnum and reflex here schedules the resets that later end both effects.
            Assert.True(holo.IsInvoking("ResetBulletDamage") && holo.IsInvoking("ResetBulletTime"));
            // A value of 1 out of 2 shows the circle, and 0 hides it again.
            holo.CircBarUpdate(1, 2);
            Game.Do("wait 0.1");
            Assert.True(holo.circBar.activeSelf);
            holo.CircBarUpdate(0, 2);
            Game.Do("wait 0.1");
            Assert.False(holo.circBar.activeSelf);
            Game.NoErrors();
        }

        [Fact]
        public void MessagesInGameAreBufferedForPlayersOnly()
        {
            PlayFromShop();
            Game.Do("message deviceMessage?context=help", "message contactPickerResponse?x");
            Connection.isGuest = true;
            Game.Do("message deviceMessage?context=more");
            // Only the first message is buffered. The contactPickerResponse message is not, and
            // nothing is buffered once the player is a guest.
            Assert.Equal(new[] { "deviceMessage?context=help" }, Connection.bbmMessageBuffer);
            Game.NoErrors();
        }

        [Fact]
        public void DamageIsDoubledOnTheHeadAndHeadKillsPayThreeTimes()
        {
            Play(() => (PlayerData.headShotTotal, PlayerData.magnum) = (49, 1));
            Aim();
            Zombie[] pool = Pool();
            PlayerData.headShotStreak = 4;
            Zombie body = Target(pool[1], 1.2f);
            Game.Do("key Space", "wait 0.2");
            // A body shot leaves 40 health and breaks the head-shot streak of 4.
            Assert.Equal((40f, 0), (body.health.health, PlayerData.headShotStreak));
            body.gameObject.SetActive(false);
            PlayerData.headShotStreak = 4;
            Zombie head = Target(pool[2], 1.7f);
            Game.Do("wait 1", "key Space", "wait 0.2");
            // A head shot that does not kill leaves 30 and keeps the streak at 4.
            Assert.Equal((30f, 4), (head.health.health, PlayerData.headShotStreak));
            int cash = PlayerData.cash;
            Game.Do("wait 1");
            Target(head, 1.7f);
            // Key A spends the single magnum, which doubles damage as
            // PowerUpsFromTheirButtonsWhileAnyAreLeft shows. The next head shot is therefore fatal
            // and starts the slow-motion shot, which the loop waits out.
            Game.Do("key A", "key Space");
            for (int i = 0; i < 50 && !Game.Find("Player").activeSelf; i++) Game.Do("wait 0.1");
            // A fatal head shot pays 30 cash, three times the 10 a body kill pays. It also brings
            // the total to 50 and the streak to 5.
            Assert.Equal((0f, cash + 30, 1, 50u, 5), (head.health.health, PlayerData.cash, PlayerData.headShotToday, PlayerData.headShotTotal, PlayerData.headShotStreak));
            Assert.True(Achievments.melonPopper && Achievments.theSurgeon && !Achievments.skullCracker && !Achievments.thePerfectionist);
            head.gameObject.SetActive(false);
            Game.Do("wait 1");
            Target(body, 1.2f).health.health = 15;
            Game.Do("key Space", "wait 0.2");
            // The later body kill adds 10 more (cash + 40), and a +10 popup appears.
            Assert.Equal((0f, cash + 40, 2, 1), (body.health.health, PlayerData.cash, PlayerData.zombieKilledToday, PlayerData.headShotToday));
            Assert.Contains(Host.SceneObjects, g => g.activeInHierarchy && g.guiText && g.guiText.text == "+10");
            Game.NoErrors();
        }

        [Fact]
        public void SpawnCountsGrowWithTheLevel()
        {
            // Each row gives a level and the pool's expected values. These are the zombie limit,
            // the first letters of the leading pool entries not named ZombieM or ZombieF, the
            // survivor count, and how many survivors may be out at once.
            foreach (var (level, most, heavy, npc, together) in new[] { (0, 8, "", 1, 1), (12, 12, "BB", 5, 2), (46, 16, "BBABABABA", 6, 2) })
            {
                Play(() => PlayerData.level = level);
                Game.Do("wait 0.05");
                Zombie[] pool = Zombies.enemyPool.Cast<Zombie>().ToArray();
                Assert.Equal((16, most), (pool.Length, Zombies.maxZombie));
                Assert.Equal(heavy, string.Concat(pool.TakeWhile(z => !z.name.StartsWith("ZombieM") && !z.name.StartsWith("ZombieF")).Select(z => z.name[0])));
                Assert.InRange(pool.Count(z => z.gameObject.activeSelf), most - 3, most);
                // Zombie health grows by 5 per level: 50 at level 0, 110 at 12 and 280 at 46.
                Assert.Equal(50 + level * 5, pool.First(z => z.gameObject.activeSelf && z.name.StartsWith("Zombie")).health.maxHealth);
                var survivors = Game.Get<SurvivorManager>("Main Camera");
                Assert.Equal((npc, together, npc), (survivors.numbOfnpc, survivors.maxsurvivor, survivors.survivorSpawned));
            }
        }

        [Fact]
        public void ShotSurvivorCountsAndADayWithNoneSavedStillEnds()
        {
            Play(() => (PlayerData.primary, PlayerData.survivorsShot, PlayerData.totalSurvivorSaved, Connection.isGuest) = ("Barrett", 19, 7, false));
            Aim();
            Pool(survivors: true);
            // Waits up to 15 s for some survivor to have a path. That survivor is then placed and
            // stopped so that its point 0.9 up is on the aim.
            for (int i = 0; i < 30 && !Survivors.Any(v => v.GetComponent<NavMeshAgent>().hasPath); i++) Game.Do("wait 0.5");
            Survivor s = Survivors.Single(v => v.gameObject.activeSelf);
            s.ReSpawn(OnAim(.9f) - Vector3.up * .9f);
            s.GetComponent<NavMeshAgent>().Stop();
            Game.Do("key Space", "wait 0.2");
            // The shot kills the survivor and adds 1 to the survivors shot, from 19 to 20, and to
            // today's killed survivors.
            Assert.Equal((0f, 20, 1), (s.GetComponent<Health>().health, PlayerData.survivorsShot, PlayerData.survivorsKilledToday));
            Assert.True(Achievments.friendOrFoe);
            for (int i = 0; i < 40 && !Game.Find("ResultPanel").activeSelf; i++) Game.Do("wait 1");
            // The day still reaches the result panel with none saved. The total stays at 7, and
            // the saved level is 1.
            Assert.Equal(("0", "7", 1), (Game.Get<GUIText>("survivorSaved").text, Game.Get<GUIText>("totalSurvivorSaved").text, PlayerPrefs.GetInt("level")));
            Game.Do("click shareBBM");
            Assert.True(Game.Logged("[messenger] share: I'm out of luck"));
            Game.NoErrors();
        }
    }
}
