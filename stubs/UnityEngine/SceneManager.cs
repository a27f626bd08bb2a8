// Stand-in for the Unity engine, which can't run here: only the names of the loaded scenes.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly List<string> loaded = new List<string>();

        /// <summary>
        /// Replaces the loaded scenes with this one.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            loaded.Clear();
            loaded.Add(sceneName);
        }

        public static bool UnloadScene(string sceneName)
        {
            return loaded.Remove(sceneName);
        }

        /// <summary>
        /// The first loaded scene, or a scene with an empty name when none is loaded.
        /// </summary>
        public static Scene GetActiveScene()
        {
            return new Scene { name = loaded.Count > 0 ? loaded[0] : string.Empty };
        }
    }
}
