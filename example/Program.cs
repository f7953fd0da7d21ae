using System;
using System.Linq;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Plays Unity's part: registers the scenes, loads the first one (Splash) and runs the typed
    /// commands from standard input. Options: --prefs FILE (where PlayerPrefs are kept; default
    /// playerprefs.json in the working folder), --android (runs as the phone: Application.platform
    /// is Android).
    /// </summary>
    public static class Program
    {
        public static void Setup(string prefsPath)
        {
            PlayerPrefs.path = prefsPath;
            Prefabs.Load();
            Scenes.Register();
        }

        public static void Main(string[] args)
        {
            int prefs = Array.IndexOf(args, "--prefs");
            Setup(prefs >= 0 ? args[prefs + 1] : "playerprefs.json");
            if (args.Contains("--android")) Application.platform = RuntimePlatform.Android;
            Host.LoadScene("Splash");
            string line;
            while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
            {
                try { Console.Write(Commands.Run(line)); }
                catch (Exception e) { Console.WriteLine("error: " + e.Message); }
            }
        }
    }
}
