// Stand-in for UnityScript.Lang.Array, part of Unity's UnityScript runtime (not served on NuGet):
// a growable list of objects.
using System.Collections.Generic;

namespace UnityScript.Lang
{
    public class Array
    {
        readonly List<object> items;
        public Array(params object[] items) { this.items = new List<object>(items); }
        public int length => items.Count;
        public object this[int index] { get => items[index]; set => items[index] = value; }
    }
}
