// The start program: loads the game's scene (or, with the argument "examples", the examples scene),
// then turns typed commands, one a line, into the player's actions. See README.md.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    static void Main(string[] args)
    {
        // Setting the invariant culture as the default makes float.Parse and Convert.ChangeType
        // read "0.5" with a dot on any machine.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        if (args.Contains("examples")) Scenes.Examples();
        else Scenes.Game();
        Engine.Frame();
        string line;
        // Reading stops at the end of input or once Application.Quit has set Engine.quit; "quit"
        // returns directly.
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            try
            {
                switch (w[0])
                {
                    case "click": Click(w[1], w[2], w.Length > 3 ? w[3] : null); Engine.Frame(); break;
                    // The key is down in the next frame and up in the one after, so two frames let
                    // scripts see both.
                    case "key": Input.Key(Enum.Parse<KeyCode>(w[1])); Engine.Frame(); Engine.Frame(); break;
                    case "touch": Input.Press(Point(w)); Engine.Frame(); break;
                    case "drag": Input.Move(Point(w)); Engine.Frame(); break;
                    case "release": Input.Release(); Engine.Frame(); break;
                    // Runs 0.02-second frames, so "wait 1" runs 50.
                    case "wait": Engine.Run(float.Parse(w[1])); break;
                    case "screen": PrintScreen(); break;
                    case "quit": return;
                    default: Console.WriteLine("commands: click <object>[#n] <method> [argument], key <KeyCode>, touch <x> <y>, drag <x> <y>, release, wait <seconds>, screen, quit"); break;
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException || e is InvalidCastException)
            {
                // Bad input, such as a missing word, a number that doesn't parse or an unknown
                // KeyCode, is reported and the loop goes on.
                Console.WriteLine("? " + line + ": " + e.Message);
            }
        }
    }

    static Vector2 Point(string[] w) => new Vector2(float.Parse(w[1]), float.Parse(w[2]));

    /// <summary>What a button or event trigger does: calls the method on a script of the named object (the n-th of that name with #n).</summary>
    static void Click(string objectName, string methodName, string argument)
    {
        string[] name = objectName.Split('#');
        // "Wheel#1" picks the second object named Wheel in creation order; an index past the last
        // gives null, so the loop is empty and the not-found message prints.
        GameObject target = Engine.Find(name[0]).ElementAtOrDefault(name.Length > 1 ? int.Parse(name[1]) : 0);
        foreach (MonoBehaviour m in target == null ? new MonoBehaviour[0] : Engine.Scripts(target))
        {
            MethodInfo method = m.GetType().GetMethod(methodName);
            if (method == null) continue;
            // Each parameter gets the same argument text converted to its type; with no argument a
            // value-type parameter throws InvalidCastException, which Main reports.
            object[] args = method.GetParameters().Select(p => Convert.ChangeType(argument, p.ParameterType)).ToArray();
            // Only the first script with a public method of that name is called; an exception
            // inside it is logged.
            try { method.Invoke(m, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return;
        }
        Console.WriteLine("? no object " + objectName + " with a method " + methodName);
    }

    /// <summary>The shown screens and panels, each visible Text, and the main camera's position.</summary>
    static void PrintScreen()
    {
        Transform canvas = Engine.Find("Canvas")[0].transform;
        var shown = Enumerable.Range(0, canvas.childCount).Select(canvas.GetChild).Where(t => t.gameObject.activeSelf).Select(t => t.name);
        Console.WriteLine("Shown: " + string.Join(", ", shown));
        // Texts on inactive screens are skipped, and newlines are escaped to keep each text on one
        // line.
        foreach (Text t in Engine.All<Text>().Where(t => t.text != ""))
            Console.WriteLine("  " + t.name + ": " + t.text.Replace("\n", "\\n"));
        if (Camera.main != null) Console.WriteLine("Camera: " + Camera.main.transform.position);
    }
}
