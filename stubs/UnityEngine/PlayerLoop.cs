// Stand-in for the Unity engine, for running the game here: the player loop that the host steps a
// frame at a time, with time, coroutines and keyboard input.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
            public double resumeTime;
        }

        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static int frame;
        static double time;

        /// <summary>
        /// True while a coroutine or Invoke waits, or a scene waits for the next frame.
        /// </summary>
        public static bool busy
        {
            get { return routines.Count > 0 || SceneManager.loading; }
        }

        /// <summary>
        /// One frame: a pending scene load, Awake for all new behaviours, then Start, Update,
        /// coroutines, and the destruction of the objects destroyed during the frame.
        /// </summary>
        public static void Step(float deltaTime)
        {
            frame++;
            time += deltaTime;
            Time.deltaTime = deltaTime;
            Input.NextFrame();
            SceneManager.LoadPending();

            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (!behaviour.awoken && behaviour.gameObject.activeSelf)
                {
                    behaviour.awoken = true;
                    Send(behaviour, "Awake");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.awoken && !behaviour.started && behaviour.isActiveAndEnabled)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.started && behaviour.isActiveAndEnabled)
                {
                    Send(behaviour, "Update");
                }
            }

            foreach (Routine routine in routines.ToArray())
            {
                if (routine.frame < frame && time >= routine.resumeTime && !Advance(routine))
                {
                    routines.Remove(routine);
                }
            }

            foreach (GameObject go in destroyQueue.ToArray())
            {
                Remove(go);
            }
            destroyQueue.Clear();
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine { owner = owner, body = body };
            if (Advance(routine))
            {
                routines.Add(routine);
            }
        }

        static bool Advance(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                return false;
            }
            routine.frame = frame;
            routine.resumeTime = time + (routine.body.Current is WaitForSeconds wait ? wait.seconds : 0);
            return true;
        }

        static void Send(MonoBehaviour behaviour, string message)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, System.Type.EmptyTypes);
            method?.Invoke(behaviour, null);
        }

        /// <summary>
        /// Ends an object: it leaves the scene, and its updates and coroutines stop.
        /// </summary>
        internal static void Remove(GameObject go)
        {
            go.destroyed = true;
            scene.Remove(go);
            behaviours.RemoveAll(behaviour => behaviour.gameObject == go);
            routines.RemoveAll(routine => routine.owner.gameObject == go);
        }

        internal static void Unload()
        {
            foreach (GameObject go in scene.Where(go => !go.keep).ToArray())
            {
                Remove(go);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public enum KeyCode
    {
        A,
        D
    }

    public static class Input
    {
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>();

        /// <summary>
        /// The host presses a key: GetKeyDown is true for it during the next frame.
        /// </summary>
        public static void Press(KeyCode key)
        {
            pressed.Add(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        internal static void NextFrame()
        {
            down = pressed;
            pressed = new HashSet<KeyCode>();
        }
    }
}
