// The console host: does Unity's part for one scene. It builds the scene, then reads commands
// (one a line) that run frames, feed input, press the scene's buttons and show its texts.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Object = UnityEngine.Object;

/// <summary>
/// Takes the scene name as its one argument, then answers each line of standard input. It returns 2
/// for a bad argument and 0 when input ends.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // Number formatting such as speed.ToString("F2") then uses a dot on any machine, while
        // Number passes the invariant culture itself.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        string scene = args.Length > 0 ? args[0] : string.Empty;
        if (scene != "game" && scene != "old")
        {
            Console.Error.WriteLine("usage: Example game|old   (commands on standard input)");
            return 2;
        }
        Engine.Clear();
        if (scene == "game") Scenes.Game();
        else Scenes.Old();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                Run(line.Trim());
            }
            catch (Exception e)
            {
                // A failing command, such as one missing a word, prints one error line and reading
                // goes on. Reflection's Invoke wraps a called method's own exception, so the inner
                // message is shown instead.
                Console.WriteLine("error: " + (e is TargetInvocationException ? e.InnerException : e).Message);
            }
        }
        return 0;
    }

    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    public static void Run(string command)
    {
        // A null separator array splits on any white space and empty entries are dropped, so
        // "frames   10" gives two words. Blank lines and lines starting with # do nothing.
        string[] words = command.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        switch (words[0])
        {
            case "frames": Engine.Step(int.Parse(words[1])); break;
            case "click": Click(words[1], words.Skip(2).ToArray()); break;
            // Without an index, the first button found on that path is pressed.
            case "press": Press(words[1], words.Length > 2 ? int.Parse(words[2]) : 0); break;
            case "axis": CrossPlatformInputManager.SetAxis(words[1], Number(words[2])); break;
            case "down": CrossPlatformInputManager.SetButtonDown(words[1]); break;
            case "up": CrossPlatformInputManager.SetButtonUp(words[1]); break;
            case "touch": Input.Press(new Vector2(Number(words[1]), Number(words[2]))); break;
            case "drag": Input.Drag(new Vector2(Number(words[1]), Number(words[2]))); break;
            case "release": Input.Release(); break;
            case "show": Show(); break;
            default: Console.WriteLine("unknown command: " + words[0]); break;
        }
    }

    // Calls a public method of a component in the scene, as a UI button wired to it does.
    static void Click(string target, string[] args)
    {
        // For "click T.M 3", the first scene MonoBehaviour whose type name is T is chosen, then
        // its first public M taking one parameter. The word "3" is converted to that parameter's
        // type. First throws when nothing matches.
        string[] parts = target.Split('.');
        MonoBehaviour component = Object.FindObjectsOfType<MonoBehaviour>().First(c => c.GetType().Name == parts[0]);
        MethodInfo method = component.GetType().GetMethods().First(m => m.Name == parts[1] && m.GetParameters().Length == args.Length);
        object[] values = method.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        method.Invoke(component, values);
    }

    // Invokes the onClick of the Button at that path; n picks among buttons of the same path.
    static void Press(string path, int n)
    {
        // ElementAt throws when fewer than n + 1 buttons have that path.
        Button button = Object.FindObjectsOfType<Button>().Where(b => Path(b.transform) == path).ElementAt(n);
        button.onClick.Invoke();
    }

    public static string Path(Transform t)
    {
        // Names run from the root down, e.g. "Canvas/ModeGUI/MapText".
        return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    }

    static void Show()
    {
        foreach (Text text in Object.FindObjectsOfType<Text>())
        {
            Console.WriteLine(Path(text.transform) + ": " + text.text.Replace("\n", "\\n"));
        }
        Rigidbody rider = Scenes.Rider.GetComponent<Rigidbody>();
        PlayerControl pc = rider.GetComponent<PlayerControl>();
        // Only the game rider has a PlayerControl, so the old rider shows its Rigidbody's velocity
        // magnitude instead.
        float speed = pc != null ? pc.speed : rider.velocity.magnitude;
        Console.WriteLine("rider: position " + rider.transform.position + ", speed " + speed.ToString("F2"));
    }
}
