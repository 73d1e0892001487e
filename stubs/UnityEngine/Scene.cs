// Stand-in for Unity's scene loading and the few engine helpers around it: loading scene 0
// again is left to the host, which is told through SceneLoadRequested.
using System;

namespace UnityEngine
{
    public class MissingComponentException : Exception { public MissingComponentException(string message) : base(message) { } }

    public static class LayerMask
    {
        public static int NameToLayer(string layerName) { return layerName == "MenuUI" ? 5 : 0; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static event Action<int> SceneLoadRequested;
        public static void LoadScene(int sceneBuildIndex) { if (SceneLoadRequested != null) SceneLoadRequested(sceneBuildIndex); }
    }
}
