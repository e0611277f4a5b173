// Stand-in for the Unity engine, for running the game here: scenes are built in code by the
// builders that the host registers under their names.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string pending;
        static Scene active;

        internal static bool loading
        {
            get { return pending != null; }
        }

        /// <summary>
        /// The host registers the code that builds a scene, as its scene file would hold it.
        /// </summary>
        public static void AddScene(string sceneName, Action build)
        {
            builders[sceneName] = build;
        }

        /// <summary>
        /// Takes effect at the next frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            pending = sceneName;
        }

        public static Scene GetActiveScene()
        {
            return active;
        }

        internal static void LoadPending()
        {
            if (pending == null)
            {
                return;
            }
            PlayerLoop.Unload();
            active = new Scene { name = pending };
            pending = null;
            builders[active.name]();
        }
    }
}
