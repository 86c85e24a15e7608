// Stand-in for the Unity engine, which does not run here and is not rebuilt: the scene's objects,
// their components and the frame loop, headless, with only the members that the scripts in src/ call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // Only == and != treat a destroyed object as null; Equals stays reference equality for the lists.
#pragma warning disable CS0660, CS0661
    public class Object
    {
        public string name;

        // The live objects, oldest first, and those that Destroy removes at the end of the frame.
        internal static readonly List<GameObject> scene = new List<GameObject>();
        static readonly List<GameObject> doomed = new List<GameObject>();
        // Set once Destroy has removed the object: as in Unity, it then equals null.
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            return ReferenceEquals(a is null || a.destroyed ? null : a, b is null || b.destroyed ? null : b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static Object Instantiate(Object original)
        {
            return Instantiate(original, null);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            GameObject prefab = (GameObject)original;
            GameObject copy = new GameObject(prefab.name);
            copy.transform.parent = parent;
            parent?.children.Add(copy.transform);
            copy.transform.localPosition = prefab.transform.localPosition;
            // The copy's own Transform stands first; the other components are copied with their fields.
            foreach (Component component in prefab.components.Skip(1))
            {
                Component clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            scene.Add(copy);
            return copy;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = (GameObject)Instantiate(original, null);
            copy.transform.position = position;
            return copy;
        }

        public static void Destroy(Object obj)
        {
            doomed.Add((GameObject)obj);
        }

        public static T FindObjectOfType<T>() where T : Component
        {
            return scene.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            Component[] found = scene.SelectMany(o => o.components).Where(type.IsInstanceOfType).ToArray();
            Array typed = Array.CreateInstance(type, found.Length);
            Array.Copy(found, typed, found.Length);
            return (Object[])typed;
        }

        internal static void Clear()
        {
            scene.Clear();
            doomed.Clear();
            MonoBehaviour.waiting.Clear();
            Input.Clear();
        }

        // One frame: Start, the mouse, Update, the coroutines, then the removal of destroyed objects.
        internal static void Frame()
        {
            Time.frameCount++;
            Time.now += Time.deltaTime;
            GameObject[] live = scene.ToArray();
            foreach (MonoBehaviour behaviour in live.SelectMany(o => o.components).OfType<MonoBehaviour>())
            {
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            Input.SendMouseEvents();
            foreach (GameObject o in live)
            {
                Send(o, "Update");
            }
            MonoBehaviour.Resume();
            foreach (GameObject o in doomed)
            {
                o.transform.parent?.children.Remove(o.transform);
                Remove(o.transform);
            }
            doomed.Clear();
            Input.EndFrame();
        }

        static void Remove(Transform transform)
        {
            scene.Remove(transform.gameObject);
            transform.gameObject.destroyed = true;
            foreach (Transform child in transform.children)
            {
                Remove(child);
            }
        }

        // Start, Update and OnMouse* are private in the scripts, so they are called by name.
        internal static void Send(GameObject target, string message)
        {
            if (!scene.Contains(target))
            {
                return;
            }
            foreach (MonoBehaviour behaviour in target.components.OfType<MonoBehaviour>().ToArray())
            {
                Call(behaviour, message);
            }
        }

        static void Call(MonoBehaviour behaviour, string message)
        {
            behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            if (destroyed)
            {
                throw new InvalidOperationException("The GameObject " + name + " has been destroyed but is still accessed.");
            }
            return components.OfType<T>().FirstOrDefault();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        public Transform parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;

        // A child keeps its place relative to its parent, so it moves with it.
        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        // Each coroutine waits for a later frame than the one it yielded in, and until game time reaches 'at'.
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine, int frame, float at)> waiting = new List<(MonoBehaviour, IEnumerator, int, float)>();

        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                WaitForSeconds wait = routine.Current as WaitForSeconds;
                waiting.Add((this, routine, Time.frameCount, Time.now + (wait == null ? 0f : wait.seconds)));
            }
        }

        internal static void Resume()
        {
            foreach (var entry in waiting.ToArray())
            {
                if (!scene.Contains(entry.owner.gameObject))
                {
                    waiting.Remove(entry);
                }
                else if (entry.frame < Time.frameCount && entry.at <= Time.now)
                {
                    waiting.Remove(entry);
                    entry.owner.StartCoroutine(entry.routine);
                }
            }
        }
    }
}
