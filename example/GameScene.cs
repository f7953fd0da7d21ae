using UnityEngine;

namespace Example
{
    public static class GameScene
    {
        public static void Build()
        {
            Example.Build.NewScene();
            Example.Build.MainCamera();
        }
    }
}
