using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the game as a new run of the host would (every static back to its first value), with
    /// its own PlayerPrefs file, and drives it with the host's typed commands. A start in a later
    /// scene first starts the messenger, as the Splash scene would have.
    /// </summary>
    static class Game
    {
        public static List<string> Log = new List<string>();
        public static string Prefs;

        public static void Start(string scene = "Splash", bool keepPrefs = false)
        {
            foreach (Assembly a in new[] { typeof(PlayerData).Assembly, typeof(Host).Assembly })
                foreach (Type t in a.GetTypes().Where(t => !t.Name.Contains('<') && !t.IsGenericTypeDefinition))
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                    if (t.TypeInitializer != null) Rerun(t.TypeInitializer);
                }
            if (!keepPrefs || Prefs == null) Prefs = Path.GetTempFileName() + ".json";
            Log = new List<string>();
            Program.Setup(Prefs);
            Host.Log = Log.Add;
            if (scene != "Splash") Connection.InitBBM();
            Host.LoadScene(scene);
        }

        /// <summary>Runs a static constructor again (reflection's own Invoke will not).</summary>
        static void Rerun(ConstructorInfo typeInitializer)
        {
            var method = new DynamicMethod("rerun", null, Type.EmptyTypes, typeInitializer.Module, true);
            ILGenerator il = method.GetILGenerator();
            il.Emit(OpCodes.Call, typeInitializer);
            il.Emit(OpCodes.Ret);
            method.Invoke(null, null);
        }

        public static string Do(params string[] lines) => string.Concat(lines.Select(Commands.Run));

        public static GameObject Find(string name) => Commands.Find(name);
        public static T Get<T>(string name) where T : Component => Find(name).GetComponent<T>();
        public static bool Logged(string text) => Log.Any(l => l.Contains(text));
        public static void NoErrors() => Assert.Empty(Host.Errors.Select(e => e.ToString()));
    }
}
