/*
 * Turns one typed line into simulated input or a text report. The first word picks the command,
 * and rest keeps the remaining text with its inner spaces. Every press, release or move goes
 * through Host and is followed by its own Host.Step. Objects are matched by name, by full path or
 * by path ending, through Path and Named. click and tap aim at the centre of an active GUITexture,
 * and show either lists active texts and stored prefs or describes one object. Commands that print
 * nothing return an empty string, while a missing or malformed argument ends in an indexing or
 * parsing exception.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The typed commands, one a line: wait S, click NAME, tap NAME, key KEYCODE, drag DX DY [right|touch],
    /// mouse X Y, message TEXT, show [NAME]. Each returns what it prints.
    /// </summary>
    public static class Commands
    {
        public static string Run(string line)
        {
            // RemoveEmptyEntries lets any run of spaces separate words, so "drag  5   3" still
            // gives three words.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines whose first word starts with # do nothing and print nothing.
            if (words.Length == 0 || words[0].StartsWith("#")) return "";
            // rest is cut from the trimmed line rather than rebuilt from words, so inner spacing
            // survives: "message  hi  there " gives "hi  there".
            string rest = line.Trim().Substring(words[0].Length).Trim();
            switch (words[0])
            {
                // A missing number throws IndexOutOfRangeException, and text that is not a number
                // throws FormatException.
                case "wait": Host.Run(Number(words[1])); return "";
                case "click":
                    Host.MouseTo(Centre(rest));
                    // The press and the release each get their own Host.Step, so they never happen
                    // in the same step.
                    Host.MouseButton(0, true); Host.Step();
                    Host.MouseButton(0, false); Host.Step();
                    return "";
                case "tap":
                    Vector3 at = Centre(rest);
                    Host.Touch(at, TouchPhase.Began); Host.Step();
                    Host.Touch(at, TouchPhase.Ended); Host.Step();
                    return "";
                case "key":
                    // Matching ignores case, so "key space" and "key Space" are the same; a name
                    // KeyCode lacks throws ArgumentException.
                    var key = Enum.Parse<KeyCode>(words[1], true);
                    Host.Key(key, true); Host.Step();
                    Host.Key(key, false); Host.Step();
                    return "";
                // This guarded case must stay above the plain drag case, which would otherwise
                // take touch drags too.
                case "drag" when words.Length > 3 && words[3] == "touch":
                    // The finger starts at the current mouse position, and move is a tenth of the
                    // offset; "drag 50 -20 touch" moves (5,-2) ten times, ending 50 right and 20
                    // down.
                    Vector3 finger = Input.mousePosition, move = new Vector3(Number(words[1]), Number(words[2]), 0) / 10;
                    Host.Touch(finger, TouchPhase.Began); Host.Step();
                    for (int i = 0; i < 10; i++) { finger += move; Host.Touch(finger, TouchPhase.Moved); Host.Step(); }
                    Host.Touch(finger, TouchPhase.Ended); Host.Step();
                    return "";
                case "drag":
                    // Only "right" picks button 1; a missing or any other fourth word means button
                    // 0.
                    int button = words.Length > 3 && words[3] == "right" ? 1 : 0;
                    var step = new Vector3(Number(words[1]), Number(words[2]), 0) / 10;
                    Host.MouseButton(button, true); Host.Step();
                    // Each step re-reads Input.mousePosition, so the ten moves add up to the full
                    // offset from wherever the pointer started.
                    for (int i = 0; i < 10; i++) { Host.MouseTo(Input.mousePosition + step); Host.Step(); }
                    Host.MouseButton(button, false); Host.Step();
                    return "";
                case "mouse": Host.MouseTo(new Vector3(Number(words[1]), Number(words[2]), 0)); Host.Step(); return "";
                case "message": BBM.Messenger.Deliver(rest); return "";
                case "show": return rest.Length == 0 ? Show() : Show(rest);
                default: return "unknown command: " + words[0];
            }
        }

        /// <summary>
        /// The invariant culture makes "0.5" parse the same whatever the machine's locale.
        /// </summary>
        static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        /// <summary>An object by name or by the end of its path, active ones first.</summary>
        public static GameObject Find(string name) =>
            Host.SceneObjects.Where(g => Named(g, name)).OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault();

        /// <summary>
        /// The slash before the suffix keeps matches to whole names: "quitYes" and
        /// "quitYesNo/quitYes" both match GUI/Pause/quitYesNo/quitYes, but "uitYes" does not.
        /// </summary>
        static bool Named(GameObject g, string name) => g.name == name || Path(g) == name || Path(g).EndsWith("/" + name);

        static Vector3 Centre(string name)
        {
            // Unlike Find, this does not rank candidates: it keeps only active objects with a
            // GUITexture and takes the first one in SceneObjects order.
            GameObject go = Host.SceneObjects.FirstOrDefault(g => g.activeInHierarchy && g.guiTexture && Named(g, name));
            if (go == null) throw new ArgumentException("no active GUITexture named " + name);
            return Host.CentreOf(go.guiTexture);
        }

        /// <summary>
        /// Walks up through parents recursively to build the path from the root, such as
        /// "GUI/Pause/resumeBtn".
        /// </summary>
        static string Path(GameObject go) => go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;

        static string Show()
        {
            var s = new StringBuilder("scene " + Application.loadedLevelName + "\n");
            foreach (GameObject g in Host.SceneObjects.Where(g => g.activeInHierarchy))
            {
                // Newlines become a literal \n so that each entry stays on one printed line.
                if (g.guiText) s.Append("  " + Path(g) + ": " + g.guiText.text.Replace("\n", "\\n") + "\n");
                if (g.GetComponent<TextMesh>()) s.Append("  " + Path(g) + ": " + g.GetComponent<TextMesh>().text.Replace("\n", "\\n") + "\n");
            }
            // The first character of every stored value is dropped before printing.
            foreach (var pref in PlayerPrefs.All) s.Append("  pref " + pref.Key + " = " + pref.Value.Substring(1) + "\n");
            return s.ToString();
        }

        static string Show(string name)
        {
            GameObject g = Find(name);
            if (g == null) return "no object named " + name + "\n";
            // GUIText wins over TextMesh; an object with neither gets null, and the text part is
            // then left out.
            string text = g.guiText ? g.guiText.text : g.GetComponent<TextMesh>() ? g.GetComponent<TextMesh>().text : null;
            // Texture and alpha are shown only for objects with a GUITexture, and a missing
            // texture prints as "none".
            string picture = g.guiTexture ? " texture " + (g.guiTexture.texture ? g.guiTexture.texture.name : "none") + " alpha " + g.guiTexture.color.a : "";
            return Path(g) + (g.activeInHierarchy ? " active" : " inactive") + " position " + g.transform.position + " rotation " + g.transform.eulerAngles
                + (text != null ? " text \"" + text.Replace("\n", "\\n") + "\"" : "") + picture + "\n";
        }
    }
}
