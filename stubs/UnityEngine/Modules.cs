// Stand-in for the Unity engine, which does not run here and is not rebuilt: physics, rendering, assets,
// input, camera, log, time, random numbers and UI text, headless, with only the members that the scripts
// in src/ call. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class BoxCollider2D : Component
    {
        public Vector2 size;

        // The box is centred on its object.
        public bool OverlapPoint(Vector2 point)
        {
            Vector3 centre = transform.position;
            return Math.Abs(point.x - centre.x) <= size.x / 2 && Math.Abs(point.y - centre.y) <= size.y / 2;
        }
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new Color(1f, 1f, 1f);
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return prefabs.GetValueOrDefault(path);
        }

        // The art is missing: a sprite loads as a blank placeholder named by its path.
        public static T Load<T>(string path) where T : Object
        {
            return typeof(T) == typeof(Sprite) ? (T)(Object)new Sprite { name = path } : (T)Load(path);
        }
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        static readonly bool[] held = new bool[3];
        // The buttons that went down in this frame.
        static readonly bool[] pressed = new bool[3];
        static GameObject dragged;

        public static bool GetMouseButtonDown(int button)
        {
            return pressed[button];
        }

        internal static void SetButton(int button, bool down)
        {
            pressed[button] = down && !held[button];
            held[button] = down;
        }

        // The newest object under the mouse gets it, as it is drawn on top; the one that the left button
        // went down on gets the drag and the release.
        internal static void SendMouseEvents()
        {
            Vector2 point = Camera.main.ScreenToWorldPoint(mousePosition);
            GameObject over = Object.scene.LastOrDefault(o => o.GetComponent<BoxCollider2D>()?.OverlapPoint(point) == true);
            if (over != null)
            {
                Object.Send(over, "OnMouseOver");
            }
            if (pressed[0] && over != null)
            {
                dragged = over;
                Object.Send(over, "OnMouseDown");
            }
            else if (dragged != null)
            {
                Object.Send(dragged, held[0] ? "OnMouseDrag" : "OnMouseUp");
                dragged = held[0] ? dragged : null;
            }
        }

        internal static void EndFrame()
        {
            Array.Clear(pressed);
        }

        internal static void Clear()
        {
            Array.Clear(held);
            Array.Clear(pressed);
            dragged = null;
        }
    }

    // Orthographic, looking along +z from its object.
    public class Camera : Component
    {
        const float pixelsPerUnit = 60f, width = 800f, height = 600f;

        public static Camera main
        {
            get { return Object.FindObjectOfType<Camera>(); }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + new Vector3((position.x - width / 2) / pixelsPerUnit, (position.y - height / 2) / pixelsPerUnit, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            return new Vector3(d.x * pixelsPerUnit + width / 2, d.y * pixelsPerUnit + height / 2, d.z);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Time
    {
        // A fixed step, exact in binary, so that waits end on whole frames.
        public const float deltaTime = 1f / 64;
        internal static float now;
        internal static int frameCount;
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        // max is excluded; min when both are equal.
        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = 2 * Math.PI * generator.NextDouble(), radius = Math.Sqrt(generator.NextDouble());
                return new Vector2((float)(radius * Math.Cos(angle)), (float)(radius * Math.Sin(angle)));
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
        public Color color;
    }
}
