// Stand-in for the Unity engine, for running the game here: objects, components and behaviours.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // Only a GameObject can be destroyed in this stub, and a component fails the cast;
            // Unity also destroys a single component.
            PlayerLoop.destroyQueue.Add((GameObject)obj);
        }

        /// <summary>
        /// Takes only a GameObject here; Unity also accepts a component and keeps that component's
        /// object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).keep = true;
        }

        /// <summary>
        /// Clones the original's object with its components; fields that point inside the original
        /// point into the clone.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject clone = new GameObject(source.name + "(Clone)");
            clone.SetActive(source.activeSelf);
            clone.transform.position = position;

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component component in source.components.Skip(1))
            {
                Component copy = (Component)component.MemberwiseClone();
                copy.gameObject = clone;
                clone.Attach(copy);
                map[component] = copy;
            }

            foreach (Component copy in clone.components)
            {
                for (System.Type type = copy.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(copy) is Object value && map.TryGetValue(value, out Object inClone))
                        {
                            field.SetValue(copy, inClone);
                        }
                    }
                }
            }

            return (T)map[original];
        }

        /// <summary>
        /// The components of type T on the scene's active objects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return PlayerLoop.scene.Where(go => go.activeSelf).SelectMany(go => go.components.OfType<T>()).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;
        internal bool destroyed;
        bool isPrefab;

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name) : this(name, false)
        {
        }

        GameObject(string name, bool prefab)
        {
            this.name = name;
            isPrefab = prefab;
            transform = AddComponent<Transform>();
            if (!prefab)
            {
                PlayerLoop.scene.Add(this);
            }
        }

        /// <summary>
        /// An object kept outside the scene, for Instantiate to clone: it gets no messages.
        /// </summary>
        public static GameObject Prefab(string name)
        {
            return new GameObject(name, true);
        }

        public void SetActive(bool value)
        {
            // Only the flag changes here; Unity also sends OnEnable or OnDisable to the object's
            // behaviours.
            activeSelf = value;
        }

        /// <summary>
        /// Awake waits for the next PlayerLoop.Step in this stub; Unity calls Awake inside
        /// AddComponent when the object is active.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            Attach(component);
            return component;
        }

        internal void Attach(Component component)
        {
            components.Add(component);
            if (!isPrefab && component is MonoBehaviour behaviour)
            {
                PlayerLoop.behaviours.Add(behaviour);
            }
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;

        public bool isActiveAndEnabled
        {
            get { return enabled && gameObject.activeSelf && !gameObject.destroyed; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            PlayerLoop.StartCoroutine(this, routine);
        }

        /// <summary>
        /// Calls the named method, private or public, after the delay.
        /// </summary>
        public void Invoke(string methodName, float time)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            StartCoroutine(InvokeLater(method, time));
        }

        IEnumerator InvokeLater(MethodInfo method, float time)
        {
            yield return new WaitForSeconds(time);
            method.Invoke(this, null);
        }
    }
}
