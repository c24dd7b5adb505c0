// Starts a scene of the example and feeds it the input script read from standard input:
//   frames N | down X Y | move X Y | up | tap NAME | drag NAME DX | type TEXT | key NAME | pause | resume | show
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length != 1 || !Scenes.Names.Contains(args[0]))
        {
            Console.Error.WriteLine($"usage: Example {string.Join("|", Scenes.Names)} < script");
            return 2;
        }
        Start(args[0]);
        string line;
        while ((line = Console.ReadLine()) != null) Run(line);
        return 0;
    }

    public static void Start(string scene)
    {
        Engine.Reset();
        Scenes.Register();
        SceneManager.LoadScene(scene);
    }

    public static void Run(string line)
    {
        var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        var rest = words.Length > 1 ? words[1] : "";
        var numbers = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "frames": for (int i = int.Parse(rest); i > 0; i--) Engine.Step(); break;
            case "down": EventSystem.Down(UnityEngine.Object.FindObjectOfType<FullScreenInputHandler>().gameObject, Point(numbers)); break;
            case "move": EventSystem.Move(Point(numbers)); break;
            case "up": EventSystem.Up(false); break;
            case "tap":
                EventSystem.Down(Find(rest), Input.mousePosition);
                EventSystem.Up(true);
                break;
            case "drag":
                var at = (Vector2)Input.mousePosition;
                EventSystem.Down(Find(numbers[0]), at);
                EventSystem.Move(at + new Vector2(float.Parse(numbers[1]), 0));
                Engine.Step();
                EventSystem.Up(false);
                break;
            case "type":
                foreach (var c in rest)
                {
                    Input.Press(KeyCode.None, c.ToString());
                    Engine.Step();
                    Input.Release();
                    Engine.Step();
                }
                break;
            case "key":
                Input.Press(Enum.Parse<KeyCode>(rest));
                Engine.Step();
                Input.Release();
                break;
            case "pause": Engine.SendToAll("OnApplicationPause", true); break;
            case "resume": Engine.SendToAll("OnApplicationPause", false); break;
            case "show": Show(); break;
            default: Console.WriteLine($"unknown command: {line}"); break;
        }
    }

    static Vector2 Point(string[] numbers) => new Vector2(float.Parse(numbers[0]), float.Parse(numbers[1]));

    static GameObject Find(string name) => GameObject.Find(name) ?? throw new ArgumentException($"no active object named {name}");

    /// <summary>Prints the screen: the active UI objects and their texts, the drawn lines and the swords' trails.</summary>
    public static void Show()
    {
        Console.WriteLine($"--- frame {Time.frameCount}");
        foreach (var t in UnityEngine.Object.FindObjectsOfType<RectTransform>())
        {
            var text = t.GetComponent<Text>();
            var image = t.GetComponent<Image>();
            Console.WriteLine(text != null ? $"{t.name}: {text.text}" : image?.sprite != null ? $"{t.name}: [{image.sprite.name}]" : t.name);
        }
        foreach (var line in UnityEngine.Object.FindObjectsOfType<LineRenderer>())
        {
            Console.WriteLine($"{line.name}: {line.positionCount} points");
        }
        foreach (var trail in UnityEngine.Object.FindObjectsOfType<SwordTrajectory>().Where(t => t.GetComponent<MeshFilter>().mesh != null))
        {
            Console.WriteLine($"{trail.GetComponentInParent<Player>().name} sword trail: {trail.GetComponent<MeshFilter>().mesh.vertices.Count} vertices");
        }
        foreach (var item in UnityEngine.Object.FindObjectsOfType<SwordSelectionItem>())
        {
            Console.WriteLine($"{item.name}: {item.GetComponentInChildren<Renderer>().material.name} blade");
        }
        var camera = Camera.main;
        foreach (var player in UnityEngine.Object.FindObjectsOfType<Player>())
        {
            Console.WriteLine($"{player.name} head at screen {(Vector2)camera.WorldToScreenPoint(player.CenterPosition + Vector3.up * 0.4f)}");
        }
    }
}
