// Stand-in for Boo.Lang, part of Unity's UnityScript runtime (not served on NuGet): the callable
// interface the game's converted UnityScript calls.
namespace Boo.Lang
{
    public interface ICallable
    {
        object Call(object[] args);
    }
}
