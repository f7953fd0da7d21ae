/*
 * Builds the Game scene in code, one object after another, and wires their fields by hand. Fixed
 * position tables place the ground, the roofs under the camera posts, the spawn points with their
 * walls and the path markers. The order of steps matters: a field that points at another object is
 * set only after that object exists. For example, the pause screen comes before settings and
 * result, which reuse it and its loading screen, and each Fill runs before the fields it supplies
 * are read. Prefabs.Load must run before Build, since the sniper and the guns take Prefabs.Bullet.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Example
{
    using static Build;

    /// <summary>
    /// The Game scene: a 130 x 130 ground with rooftop posts at its south edge looking north, a wall
    /// before each survivor spawn point that hides it from every post, the Finish by the tower
    /// that carries the helicopter's pad, the player with the main camera (holder of the day,
    /// zombie and survivor managers) as its child, and the GUI: its root at the screen's centre,
    /// FixedAspect a 0.8 inset (the HUD, shown from the day's start; Anchor pins the cash to the
    /// screen's edge), the zoom slider, pause, settings and result screens. Prefabs: four zombies,
    /// two survivors with their beacon, the cash popup, the support sniper and the explosion.
    /// </summary>
    public static class GameScene
    {
        /// <summary>
        /// The three posts sit in a row 15 apart, 12 up, at the south edge (z = -45); Post1 to
        /// Post3 are created from them.
        /// </summary>
        static readonly Vector3[] Posts = { new Vector3(-15, 12, -45), new Vector3(0, 12, -45), new Vector3(15, 12, -45) };
        static readonly Vector3[] Targets = { new Vector3(-8, 0, 0), Vector3.zero, new Vector3(8, 0, 0) };
        /// <summary>
        /// Each spawn point gets a wall between it and the posts; the first two also serve as Path1
        /// and Path2.
        /// </summary>
        static readonly Vector3[] Spawns = { new Vector3(-45, 0, -10), new Vector3(-30, 0, 5), new Vector3(-48, 0, -38), new Vector3(30, 0, -25) };
        static readonly Vector3[] Paths = { Spawns[0], Spawns[1], new Vector3(-15, 0, -20), Vector3.zero, new Vector3(15, 0, 10) };
        /// <summary>
        /// Pad is the top of the Base block: Base has its centre at Pad.y / 2 = 10 and a height of
        /// 20, so its top is at y = 20.
        /// </summary>
        public static readonly Vector3 Finish = new Vector3(-22, 0, -28), Pad = new Vector3(-30, 20, -38);

        public static void Build()
        {
            NewScene();
            // The ground box is centred at y = -0.5 and is 1 high, so its top surface is y = 0.
            Block("Ground", new Vector3(0, -.5f, 0), new Vector3(130, 1, 130)).tag = "Ground";
            // Each roof is 9 high with its centre at 4.5, so it spans y 0 to 9 and ends 3 below
            // its post. Its centre is 1 behind the post in z: Post1 (-15,12,-45) gets Roof1 at
            // (-15,4.5,-46).
            for (int i = 0; i < Posts.Length; i++) Block("Roof" + (i + 1), new Vector3(Posts[i].x, 4.5f, Posts[i].z - 1), new Vector3(6, 9, 6));
            Block("Base", new Vector3(Pad.x, Pad.y / 2, Pad.z), new Vector3(8, Pad.y, 8));
            Transform[] spawns = Spawns.Select((p, i) => Go("SpawnPoint" + (i + 1), null, p).transform).ToArray();
            foreach (Transform s in spawns)
            {
                // Flat direction from the spawn towards the middle post's row. For SpawnPoint1 at
                // (-45,0,-10), (45,0,-35) normalizes to about (0.79,0,-0.61).
                Vector3 toPosts = new Vector3(-s.position.x, 0, Posts[1].z - s.position.z).normalized;
                // Substring(10) strips "SpawnPoint", so SpawnPoint3 gets Wall3. The wall is 4
                // along toPosts and 4 up, 8 high from the ground, and is centred near
                // (-41.8,4,-12.5) for SpawnPoint1.
                GameObject wall = Block("Wall" + s.name.Substring(10), s.position + toPosts * 4 + Vector3.up * 4, new Vector3(10, 8, 2));
                // LookRotation turns the wall's 2-unit thickness along toPosts, so its 10-unit
                // face stands across the line towards the posts.
                wall.transform.rotation = Quaternion.LookRotation(toPosts);
            }
            // pathIDs count from 1 in the order of Paths.
            for (int i = 0; i < Paths.Length; i++) Go("Path" + (i + 1), null, Paths[i], typeof(Invisibarrier)).GetComponent<Invisibarrier>().pathID = i + 1;
            Go("Finish", null, Finish).tag = "Finish";

            GameObject me = Go("Player", null, typeof(global::Player));
            me.tag = "Player";
            var player = me.GetComponent<global::Player>();
            // The camera is a child of the player and carries the day, zombie and survivor
            // managers created just below.
            Camera cam = MainCamera(me.transform);
            var day = cam.gameObject.AddComponent<DayManager>();
            var zombies = cam.gameObject.AddComponent<ZombieManager>();
            var survivors = cam.gameObject.AddComponent<SurvivorManager>();
            // The gun point is a little right of, below and in front of the player's origin.
            Go("GunPoint", me.transform).transform.localPosition = new Vector3(.12f, -.1f, .3f);
            player.avatar = Go("Avatar", me.transform, typeof(MeshRenderer)).transform;
            // hand is a prefab, not a child of the player.
            player.hand = Prefab(() => Go("Hand", null, typeof(MeshRenderer))).transform;
            player.camPosts = Posts.Select((p, i) => Go("Post" + (i + 1), null, p).transform).ToArray();
            player.camTargets = Targets.Select((p, i) => Go("Target" + (i + 1), null, p).transform).ToArray();
            // The player starts aimed at the first target; the three targets lie 8 apart along x.
            player.camTarget = player.camTargets[0];
            // Six textures, named reticle1 to reticle6.
            player.reticles = Enumerable.Range(1, 6).Select(i => new Texture2D("reticle" + i)).ToArray();
            // sniper is given by name through Set, unlike the fields above, which are assigned
            // directly.
            Set(player, "sniper", SupportSniper());

            // GUI elements are placed by viewport fractions, so the root at (.5,.5) is the
            // screen's centre and its children are placed around it.
            GameObject gui = Go("GUI", null, new Vector3(.5f, .5f, 0));
            var hud = gui.AddComponent<GUIManager>();
            Transform fixedAspect = Go("FixedAspect", gui.transform).transform;
            // Scaling the inset by 0.8 shrinks everything under it to 80% of the size it would
            // have directly under the root.
            fixedAspect.localScale = new Vector3(.8f, .8f, 1);
            GUITexture[] items = Many<GUITexture>("item", fixedAspect, 3);
            // Fullsize gives each Mask the same position and size as its item, so the mask covers
            // the item exactly.
            foreach (GUITexture item in items) Fullsize(Button("Mask", item.transform).transform);
            (hud.item1, hud.item2, hud.item3) = (items[0], items[1], items[2]);
            hud.circBar = Go("circBar", gui.transform, typeof(MeshRenderer));
            hud.circBar.renderer.sharedMaterial = new Material { name = "circBar" };
            player.gui = hud;
            player.slider = Knob(Go("ZoomSlider", gui.transform, new Vector3(.9f, -.2f, 0)).transform);

            var pause = Go("Pause", gui.transform, typeof(Pause)).GetComponent<Pause>();
            (pause.resumeBtn, pause.settingBtn, pause.backShopBtn, pause.quitBtn) =
                (Btn("resumeBtn", pause.transform), Btn("settingBtn", pause.transform), Btn("backShopBtn", pause.transform), Btn("quitBtn", pause.transform));
            pause.quitYesNo = Go("quitYesNo", pause.transform);
            (pause.quitYes, pause.quitNo) = (Button("quitYes", pause.quitYesNo.transform), Button("quitNo", pause.quitYesNo.transform));
            // The quit confirmation is built already hidden; the loading screen below is hidden
            // the same way.
            pause.quitYesNo.SetActive(false);
            pause.loadingScreen = Fullsize(Button("Loading", gui.transform).transform).gameObject;
            pause.loadingScreen.SetActive(false);
            // The HUD and the player share one Pause object.
            hud.pause = player.pause = pause;

            var settings = Go("Settings", gui.transform, typeof(Settings)).GetComponent<Settings>();
            settings.pauseScreen = pause.gameObject;
            settings.sensitivity = Button("sensitivity", settings.transform);
            // These are world values, not local ones: the bar sits at the top centre, 40% of the
            // screen wide and 6% high.
            settings.sensitivity.transform.position = new Vector3(.5f, .92f, 0);
            settings.sensitivity.transform.localScale = new Vector3(.4f, .06f, 1);
            settings.slider = Button("slider", settings.sensitivity.transform);
            // The slider keeps its bar's height but a tenth of its width, which is 4% of the
            // screen.
            Fullsize(settings.slider.transform).localScale = new Vector3(.1f, 1, 1);
            Fill(settings);
            settings.gameObject.SetActive(false);
            // Settings starts hidden, and the pause screen holds it in its settings field.
            pause.settings = settings.gameObject;

            // Result is a child of ResultPanel, so hiding the panel below also hides the result.
            var result = Go("Result", Go("ResultPanel", gui.transform).transform, typeof(Result)).GetComponent<Result>();
            // The result screen reuses the pause screen's loading screen instead of making its
            // own.
            result.loadingScreen = pause.loadingScreen;
            Fill(result);
            result.transform.parent.gameObject.SetActive(false);
            survivors.result = result;

            // Both Fills take fixedAspect, the 0.8 inset that the HUD items were built under.
            Fill(hud, fixedAspect);
            Fill(player, fixedAspect);
            // player.reticle is not assigned anywhere in this method, so this line depends on
            // Fill(player, ...) running first. The same holds for hud.cashText below.
            Fullsize(player.reticle.transform).gameObject.AddComponent<ReticleAdjuster>();
            hud.cashText.transform.localPosition = new Vector3(-.45f, .55f, 0);
            hud.cashText.gameObject.AddComponent<Anchor>();

            day.dayStart = Text("DayStart", gui.transform);
            // The day-start text types itself at 0.05 s per letter.
            day.dayStart.gameObject.AddComponent<TypingText>().letterPause = .05f;
            day.sniperNotif = Button("SniperNotif", gui.transform).gameObject;
            (day.dayLights, day.dawnLights, day.niteLights) = (Go("DayLights"), Go("DawnLights"), Go("NightLights"));
            // The day sign is a world-space TextMesh at (0,3,5), not a GUI element.
            day.dayText = Go("DaySign", null, new Vector3(0, 3, 5), typeof(TextMesh)).GetComponent<TextMesh>();
            Fill(day);
            var banners = Go("DayStartBanners", gui.transform, typeof(DayStartAnimator)).GetComponent<DayStartAnimator>();
            Transform[] b = Many<GUITexture>("banner", banners.transform, 3).Select(t => t.transform).ToArray();
            (banners.banner1, banners.banner2, banners.banner3) = (b[0], b[1], b[2]);

            // One CashAdd prefab is shared by all four zombie kinds and both survivors.
            CashAdd cash = CashPopup();
            // Arguments are health, cash and scale. BigZombie has 200 health, gives 30 cash and is
            // 1.4 times normal size.
            zombies.zombieS = new[] { Zombie("ZombieMale", 100, 10, 1, cash), Zombie("ZombieFemale", 100, 10, 1, cash), Zombie("BigZombie", 200, 30, 1.4f, cash), Zombie("ArmourZombie", 300, 40, 1.1f, cash) };
            Fill(zombies);
            // A single beacon prefab is shared by both survivors.
            GameObject beacon = Prefab(() =>
            {
                GameObject go = Go("SurvivorBeacon");
                Go("Beacon", go.transform, typeof(GUITexture), typeof(Beacon)).transform.localScale = new Vector3(.03f, .05f, 1);
                return go;
            });
            survivors.survivorS = new[] { Survivor("Survivor1", cash, beacon), Survivor("Survivor2", cash, beacon) };
            // Survivors spawn at the same points that the walls shield.
            survivors.spawnPoints = spawns;

            Go("SlowMoCam", null, typeof(Camera), typeof(AudioSource));
            var heli = Go("Heli", null, typeof(Heli)).GetComponent<Heli>();
            heli.heliPad = Go("HeliPad", null, Pad).transform;
            // The rotor child's rotateSpeed is (0,600,0); Heli itself gets only its pad here.
            Go("Rotor", heli.transform, typeof(Rotate)).GetComponent<Rotate>().rotateSpeed = new Vector3(0, 600, 0);
            // The explosion is a prefab with a trigger sphere of radius 6, and all three barrels
            // share it.
            GameObject explosion = Prefab(() => Trigger(Go("Explosion", null, typeof(SphereCollider), typeof(ParticleSystem), typeof(Explotion)), 6));
            for (int i = 1; i <= 3; i++)
            {
                // All three barrels are placed at the origin, each with a 0.8 x 1.2 x 0.8 box.
                GameObject barrel = Block("Explosive" + i, Vector3.zero, new Vector3(.8f, 1.2f, .8f), typeof(Health), typeof(Explosive));
                ((BoxCollider)barrel.collider).center = Vector3.up * .6f;
                barrel.GetComponent<Health>().maxHealth = 10;
                barrel.GetComponent<Explosive>().explotion = explosion;
            }
            Go("Achievement", null, new Vector3(.5f, 1, 0), typeof(GUITexture), typeof(Achievments)).transform.localScale = new Vector3(.3f, .15f, 1);
        }

        /// <summary>
        /// The BoxCollider always comes first, followed by any extra types. centre is the object's
        /// position and size sets the collider's size.
        /// </summary>
        static GameObject Block(string name, Vector3 centre, Vector3 size, params Type[] more)
        {
            GameObject go = Go(name, null, centre, new[] { typeof(BoxCollider) }.Concat(more).ToArray());
            ((BoxCollider)go.collider).size = size;
            return go;
        }

        /// <summary>
        /// Turns the object's SphereCollider into a trigger with the given radius and returns the
        /// same object, so calls can be chained.
        /// </summary>
        static GameObject Trigger(GameObject go, float radius)
        {
            var t = go.GetComponent<SphereCollider>();
            (t.isTrigger, t.radius) = (true, radius);
            return go;
        }

        /// <summary>
        /// With zero offset and unit scale, a child has its parent's position and scale, and so its
        /// parent's screen rectangle.
        /// </summary>
        static Transform Fullsize(Transform t)
        {
            t.localPosition = Vector3.zero;
            t.localScale = Vector3.one;
            return t;
        }

        /// <summary>
        /// Makes a GUI button through Button, then adds a global::Button component to that object.
        /// </summary>
        static global::Button Btn(string name, Transform parent) => Button(name, parent).gameObject.AddComponent<global::Button>();

        /// <summary>The zoom slider's knob: its local y (0.43 to 0.8) follows the pointer's screen y plus 0.2, so the track sits 0.2 below the screen.</summary>
        static global::Button Knob(Transform track)
        {
            // The knob starts at local y 0.8, the top of its 0.43 to 0.8 range.
            global::Button knob = Btn("slider", track);
            knob.transform.localPosition = new Vector3(0, .8f, 0);
            knob.transform.localScale = new Vector3(.05f, .08f, 1);
            return knob;
        }

        /// <summary>
        /// A one-element array holding a blank clip with the given name.
        /// </summary>
        static AudioClip[] Sounds(string name) => new[] { new AudioClip { name = name } };

        static void Clips(GameObject go, params string[] names)
        {
            // Each blank clip is added under its own name, so the names given are the names Play
            // and CrossFade look up.
            foreach (string n in names) go.animation.AddClip(new AnimationClip { name = n }, n);
        }

        /// <summary>A body part at that height with a kinematic Rigidbody (let loose when its owner dies); the caller gives it its collider.</summary>
        static GameObject Part(GameObject root, string name, float y, string tag)
        {
            GameObject part = Go(name, root.transform, typeof(Rigidbody));
            part.transform.localPosition = Vector3.up * y;
            part.tag = tag;
            // A kinematic body is not moved by physics, so the part follows its parent until the
            // body is let loose.
            part.rigidbody.isKinematic = true;
            return part;
        }

        static CashAdd CashPopup() => Prefab(() =>
        {
            GameObject go = Go("CashAdd", null, typeof(GUIText), typeof(CashAdd));
            // The popup writes to its own GUIText.
            go.GetComponent<CashAdd>().cashText = go.guiText;
            return go;
        }).GetComponent<CashAdd>();

        static Zombie Zombie(string name, float health, int cash, float scale, CashAdd cashAdd) => Prefab(() =>
        {
            // A zombie gets a trigger sphere of radius 4 and the "Enemy" tag, as do its parts
            // below.
            GameObject go = Trigger(Go(name, null, typeof(SphereCollider), typeof(Health), typeof(NavMeshAgent), typeof(Animation), typeof(AudioSource)), 4);
            go.tag = "Enemy";
            // The scale also scales the children's local offsets, so BigZombie's head ends up at
            // 1.7 x 1.4 = 2.38.
            go.transform.localScale = Vector3.one * scale;
            Clips(go, "Idle", "Walk", "Attack");
            Part(go, "Legs", .45f, "Enemy").AddComponent<BoxCollider>().size = new Vector3(.5f, .9f, .35f);
            GameObject body = Part(go, "Body", 1.2f, "Enemy");
            body.AddComponent<BoxCollider>().size = new Vector3(.6f, .6f, .35f);
            body.AddComponent<SkinnedMeshRenderer>().sharedMaterial = new Material { name = name };
            Part(go, "Head", 1.7f, "Enemy").AddComponent<SphereCollider>().radius = .22f;
            var z = go.AddComponent<global::Zombie>();
            z.health = go.GetComponent<Health>();
            // Zombies start at full health: health and maxHealth take the same value.
            z.health.maxHealth = z.health.health = health;
            (z.cashGain, z.cashAdd, z.stopFrameStart, z.stopFrameEnd) = (cash, cashAdd, .45f, .5f);
            (z.idleSound, z.attackSound, z.dieSound) = (Sounds("groan"), Sounds("growl"), Sounds("die"));
            return go;
        }).GetComponent<global::Zombie>();

        static Survivor Survivor(string name, CashAdd cashAdd, GameObject beacon) => Prefab(() =>
        {
            GameObject go = Trigger(Go(name, null, typeof(SphereCollider), typeof(Health), typeof(NavMeshAgent), typeof(Animation)), 5);
            Clips(go, "Run", "Stop");
            GameObject body = Part(go, "Body", .9f, "Untagged");
            body.AddComponent<BoxCollider>().size = new Vector3(.5f, 1.4f, .3f);
            body.AddComponent<SkinnedMeshRenderer>().sharedMaterial = new Material { name = name };
            Part(go, "Head", 1.75f, "Untagged").AddComponent<SphereCollider>().radius = .2f;
            // The name tag floats at 2.2, above the 1.75 head.
            Go("Tag", go.transform, typeof(TextMesh)).transform.localPosition = Vector3.up * 2.2f;
            // Survivors get 30 health, both maximum and current.
            go.GetComponent<Health>().maxHealth = go.GetComponent<Health>().health = 30;
            var s = go.AddComponent<global::Survivor>();
            (s.cashAdd, s.beacon, s.runSpeed, s.zLayer) = (cashAdd, beacon, 6, 1);
            return go;
        }).GetComponent<global::Survivor>();

        /// <summary>The support sniper: its Spine takes the pitch, the muzzle sits on the Spine's forward.</summary>
        static Sniper SupportSniper() => Prefab(() =>
        {
            GameObject go = Go("SupportSniper", null, typeof(AudioSource));
            Transform spine = Go("Spine", go.transform).transform;
            spine.localPosition = Vector3.up * .65f;
            Transform muzzle = Go("MuzzlePoint", spine).transform;
            // The muzzle is a child of the Spine, so it tilts along with the Spine's pitch.
            muzzle.localPosition = Vector3.forward * .8f;
            var sniper = go.AddComponent<Sniper>();
            // Prefabs.Bullet is null until Prefabs.Load has run.
            Set(sniper, "bullet", Prefabs.Bullet);
            Set(sniper, "muzzlePoint", muzzle);
            return go;
        }).GetComponent<Sniper>();
    }
}
