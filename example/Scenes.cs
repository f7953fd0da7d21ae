/*
 * Registers a builder for each scene name with Host and holds the three small builders; Shop and
 * Game use their own classes. Each builder starts with NewScene and a main camera, then adds that
 * scene's scripts and GUI.
 */
using UnityEngine;

namespace Example
{
    /// <summary>The five scenes, built as Unity would load them: Splash, LogIn, LoadingScreen, Shop, Game.</summary>
    public static class Scenes
    {
        public static void Register()
        {
            Host.RegisterScene("Splash", Splash);
            Host.RegisterScene("LogIn", LogIn);
            Host.RegisterScene("LoadingScreen", LoadingScreen);
            Host.RegisterScene("Shop", ShopScene.Build);
            Host.RegisterScene("Game", GameScene.Build);
        }

        static void Splash()
        {
            Build.NewScene();
            Build.MainCamera();
            SplashScreen splash = Build.Script<SplashScreen>("SplashScreen");
            splash.gameObject.AddComponent<AudioSource>();
        }

        static void LogIn()
        {
            Build.NewScene();
            Build.MainCamera();
            Login login = Build.Script<Login>("Login");
            // Both buttons go under login.login.
            Build.Button("btn_login", login.login);
            Build.Button("btn_guest", login.login);
            // The login script gets an empty font array.
            login.fnts = new Font[0];
            // The loading screen is moved to the scene root, given a GUITexture and hidden until
            // needed.
            login.loadingScreen.transform.parent = null;
            login.loadingScreen.AddComponent<GUITexture>();
            login.loadingScreen.SetActive(false);
            // The Notification box sits under a Connecting object, with its back button and two
            // texts inside.
            Transform box = Build.Go("Notification", Build.Go("Connecting").transform).transform;
            Build.Button("BackBtn", box);
            Build.Text("Top Text", box);
            Build.Text("Bottom Text", box);
        }

        static void LoadingScreen()
        {
            Build.NewScene();
            Build.MainCamera();
            Build.Go("LoadingScreen", null, typeof(GUITexture), typeof(LoadingScreen));
        }
    }
}
