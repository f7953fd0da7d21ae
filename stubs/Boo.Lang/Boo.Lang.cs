// Stand-in for Boo.Lang, part of Unity's UnityScript runtime (not served on NuGet): the callable
// interface and the two runtime operators the game's converted UnityScript calls.
namespace Boo.Lang
{
    public interface ICallable
    {
        object Call(object[] args);
    }
}

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        public static bool op_Equality(object a, object b) => Equals(a, b);
        public static string op_Addition(string a, string b) => a + b;
    }
}
