// The host, in place of the Unity player that loads this game: it builds in code the scene and prefabs
// that Unity would load from the project's assets (no engine scene or prefab files exist), then runs
// frames and the mouse from commands typed on standard input, one a line:
// move X Y (the mouse to world point X, Y), down B and up B (0 left, 1 right), wait S (S seconds), show.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public static class Player
{
    public static void Main()
    {
        Load();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Command(line);
        }
    }

    public static void Load()
    {
        UnityEngine.Object.Clear();
        Prefab("Prefabs/Glyph").AddComponent<Draggable>();
        Prefab("Prefabs/Explosion").AddComponent<Expire>();
        Prefab("Prefabs/SmallExplosion").AddComponent<Expire>();
        foreach (string message in new[] { "Drag", "Onto", "Rightclick", "GoodLuck", "Target", "Youwin" })
        {
            Prefab("Prefabs/Messages/" + message);
        }

        GameObject camera = new GameObject("Camera");
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0f, 0f, -10f);
        GameObject overseer = new GameObject("Overseer");
        overseer.AddComponent<Overseer>();
        GameObject counter = new GameObject("Counter");
        counter.AddComponent<Text>();
        counter.AddComponent<Score>();
        foreach (GameObject o in new[] { camera, overseer, counter })
        {
            UnityEngine.Object.Instantiate(o);
        }
    }

    static GameObject Prefab(string path)
    {
        GameObject prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
        Resources.prefabs[path] = prefab;
        return prefab;
    }

    // Runs one command: at least one frame, and as many as 'wait' asks for.
    public static void Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float[] numbers = Array.ConvertAll(words, w => float.TryParse(w, CultureInfo.InvariantCulture, out float n) ? n : 0f);
        int frames = 1;
        switch (words.Length == 0 ? "" : words[0])
        {
            case "move":
                Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(numbers[1], numbers[2], 0f));
                break;
            case "down":
            case "up":
                Input.SetButton((int)numbers[1], words[0] == "down");
                break;
            case "wait":
                frames = Math.Max(1, (int)Math.Round(numbers[1] / Time.deltaTime));
                break;
            case "show":
                break;
            default:
                Console.WriteLine("commands: move X Y, down B, up B, wait S, show");
                return;
        }
        for (int i = 0; i < frames; i++)
        {
            UnityEngine.Object.Frame();
        }
        if (words[0] == "show")
        {
            foreach (GameObject o in UnityEngine.Object.scene)
            {
                if (o.transform.parent == null)
                {
                    Show(o.transform, "");
                }
            }
        }
    }

    // A line an object: name, world position, then its sprite and alpha, or the counter's text (a line of
    // it a '/') and alpha; children below their parent, indented.
    static void Show(Transform transform, string indent)
    {
        GameObject o = transform.gameObject;
        string line = string.Format("{0}{1} ({2:0.00}, {3:0.00})", indent, o.name, transform.position.x, transform.position.y);
        SpriteRenderer renderer = o.GetComponent<SpriteRenderer>();
        if (renderer != null)
        {
            line += string.Format(" {0} a={1:0.00}", renderer.sprite.name, renderer.color.a);
        }
        Text text = o.GetComponent<Text>();
        if (text != null)
        {
            line += string.Format(" \"{0}\" a={1:0.00}", (text.text ?? "").Replace('\n', '/'), text.color.a);
        }
        Console.WriteLine(line);
        foreach (Transform child in transform.children)
        {
            Show(child, indent + "  ");
        }
    }
}
