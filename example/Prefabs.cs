/*
 * Builds the shared asset prefabs in code and registers each one with Host under a Resources-style
 * path. Load must run before either scene is built: ShopScene reads Guns, Scopes and Bipods, and
 * GameScene's sniper reads Bullet. Every gun's bullet field points at the single Bullet made
 * first.
 */
using System;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The assets both the Shop and the Game load: the guns (M24 owned at the start, two priced,
    /// one with an underscore in its code name), six scopes and six bipods, the bullet with its
    /// effects, and the achievement pictures. Models and pictures are blank placeholders.
    /// </summary>
    public static class Prefabs
    {
        /// <summary>
        /// These arrays stay null until Load fills them.
        /// </summary>
        public static GameObject[] Guns, Scopes, Bipods;
        public static Bullet Bullet;

        /// <summary>Builds the assets and registers them under Resources.</summary>
        public static void Load()
        {
            // Bullet has to be built before the guns, because each gun's factory reads it; with
            // the order swapped every gun would get a null bullet.
            Bullet = MakeBullet();
            // Arguments after the names are price, damage, zoom, stability, magCap, recoil and
            // fireRate. SVD, for example, costs 2000, does 15 damage and zooms 3.
            Guns = new[]
            {
                Gun("M24", "M24", 0, 10, 2, 60, 5, 10, 60),
                Gun("SVD", "SVD_DRAGUNOV", 2000, 15, 3, 50, 10, 15, 120),
                Gun("Barrett", "M82_BARRETT", 5000, 30, 4, 40, 5, 25, 40),
            };
            // Guns are registered under "guns/" plus their name, for example "guns/M24".
            foreach (GameObject gun in Guns) Host.RegisterResource("guns/" + gun.name, gun);
            Scopes = new GameObject[6];
            Bipods = new GameObject[6];
            for (int i = 0; i < 6; i++)
            {
                // Scopes are numbered from 1 (Scope1 to Scope6) but bipods from 0 (Bipod0 to
                // Bipod5).
                Scopes[i] = Build.Prefab(() => Build.Go("Scope" + (i + 1), null, typeof(MeshRenderer)));
                Bipods[i] = Build.Prefab(() => Build.Go("Bipod" + i, null, typeof(MeshRenderer)));
                Host.RegisterResource("Scopes/" + Scopes[i].name, Scopes[i]);
                Host.RegisterResource("Bipods/" + Bipods[i].name, Bipods[i]);
            }
            // Achievements 1 to 19, two states each, give 38 textures from achiev1_1 to
            // achiev19_2.
            for (int i = 1; i < 20; i++)
                for (int state = 1; state <= 2; state++)
                    Host.RegisterResource("Images/Achievements/achiev" + i + "_" + state, new Texture2D("achiev" + i + "_" + state));
        }

        static GameObject Gun(string name, string codeName, int price, int damage, float zoom, int stability, int magCap, int recoil, int fireRate) =>
            Build.Prefab(() =>
            {
                GameObject go = Build.Go(name, null, typeof(MeshRenderer), typeof(AudioSource));
                Gun gun = go.AddComponent<Gun>();
                gun.codeName = codeName;
                gun.price = price;
                gun.damage = damage;
                gun.zoom = zoom;
                gun.stability = stability;
                gun.magCap = magCap;
                gun.recoil = recoil;
                gun.fireRate = fireRate;
                gun.bullet = Bullet;
                gun.shootSound = new AudioClip { name = "shoot" };
                gun.emptySound = new AudioClip { name = "empty" };
                gun.reloadSound = new AudioClip { name = "reload" };
                // Three mount points: ScopePoint 0.1 above the gun's origin, BipodPoint 0.1 below
                // it and MuzzlePoint 0.6 in front.
                Build.Go("ScopePoint", go.transform, Vector3.up * 0.1f);
                Build.Go("BipodPoint", go.transform, Vector3.down * 0.1f);
                Build.Go("MuzzlePoint", go.transform, Vector3.forward * 0.6f);
                return go;
            });

        static Bullet MakeBullet() => Build.Prefab(() =>
        {
            // Each effect is a separate root object holding a ParticleSystem.
            Func<string, Transform> effect = name => Build.Go(name, null, typeof(ParticleSystem)).transform;
            GameObject go = Build.Go("Bullet", null, typeof(MeshRenderer), typeof(TrailRenderer));
            Bullet bullet = go.AddComponent<Bullet>();
            bullet.speed = 400;
            // sparkS holds the ParticleSystem itself, while blood and flower hold only transforms.
            bullet.sparkS = effect("Spark").particleSystem;
            bullet.blood = effect("Blood");
            bullet.flower = effect("Flower");
            bullet.bloodDecal = Build.Go("BloodDecal", null, typeof(MeshRenderer)).transform;
            GameObject muzzle = Build.Go("Muzzle", null, typeof(MeshRenderer));
            muzzle.renderer.sharedMaterial = new Material { name = "MuzzleFlash" };
            bullet.muzzle = muzzle.AddComponent<Muzzle>();
            return go;
        }).GetComponent<Bullet>();
    }
}
