using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Object = UnityEngine.Object;

/// <summary>
/// The player's part: loads a scene (default: the lobby), then reads one command per line from
/// standard input and runs frames on simulated time. "help" lists the commands.
/// </summary>
public static class Program
{
    private const string Help =
        "call TYPE.METHOD [ARGS] | key KEY | mouse X Y | release | button NAME | set NAME VALUE | wait SECONDS | texts | show NAME | prefs | scene NAME | quit";

    public static int Main(string[] args)
    {
        // Parsing and printing use the invariant culture, so "0.5" and printed vectors use a dot
        // whatever the machine's locale. A culture with a decimal comma would misread the
        // arguments of mouse, set and wait.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        SceneBuilder.RegisterAll();
        // The first argument is the scene name. Without one the lobby, "GameMenu", is loaded.
        Engine.Load(args.Length > 0 ? args[0] : "GameMenu", false);
        // One frame runs before the first command is read.
        Engine.Step(SceneBuilder.FrameTime);
        string line;
        // Ends on a quit request, the end of input or the "quit" command.
        while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Blank lines and lines starting with # are skipped and not echoed.
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            try
            {
                if (!Run(line.Trim())) break;
            }
            catch (Exception e) when (!(e is OutOfMemoryException))
            {
                Console.WriteLine("error: " + (e is TargetInvocationException ? e.InnerException : e).Message);
            }
        }
        Engine.Quit();
        return 0;
    }

    /// <summary>Runs one command; false ends the run.</summary>
    public static bool Run(string line)
    {
        // A command missing an argument throws IndexOutOfRangeException, which Main prints as an
        // error.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Everything after the first space, inner spaces kept, so button names and set values may
        // contain spaces.
        string rest = words.Length > 1 ? line.Substring(line.IndexOf(' ') + 1).Trim() : "";
        switch (words[0])
        {
            case "call":
                object result = Call(words[1], words.Skip(2).ToArray());
                if (result != null) Console.WriteLine(result);
                Engine.Step(SceneBuilder.FrameTime);
                break;
            case "key":
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                Engine.Step(SceneBuilder.FrameTime);
                break;
            case "mouse":
                Input.SetMouse(true, new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0f));
                Engine.Step(SceneBuilder.FrameTime);
                break;
            case "release":
                Input.SetMouse(false, Input.mousePosition);
                Engine.Step(SceneBuilder.FrameTime);
                break;
            case "button":
                // Presses the input button of that name and also clicks the first UI Button with
                // exactly that name, if any.
                CrossPlatformInputManager.PressButton(rest);
                Button button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == rest);
                if (button != null) button.onClick.Invoke();
                Engine.Step(SceneBuilder.FrameTime);
                break;
            case "set":
                GameObject field = GameObject.Find(words[1]);
                // The value is what follows the name. A Slider gets it parsed as a float,
                // otherwise an InputField gets the text. If no object has that name, the
                // NullReferenceException is printed as an error.
                string value = rest.Substring(words[1].Length).Trim();
                if (field.GetComponent<Slider>() is Slider slider) slider.value = float.Parse(value);
                else field.GetComponent<InputField>().text = value;
                Engine.Step(SceneBuilder.FrameTime);
                break;
            case "wait":
                // Runs as many frames of FrameTime as fit in the given seconds.
                Engine.Run(float.Parse(words[1]), SceneBuilder.FrameTime);
                break;
            case "texts":
                foreach (GameObject g in Engine.Objects.Where(g => g.activeInHierarchy))
                {
                    // Text wins over InputField. Newlines are escaped so that each object prints
                    // on one line.
                    string text = g.GetComponent<Text>()?.text ?? g.GetComponent<InputField>()?.text;
                    if (text != null) Console.WriteLine(PathOf(g) + " = " + text.Replace("\n", "\\n"));
                }
                break;
            case "show":
                foreach (GameObject g in Engine.Objects.Where(g => g.name == rest)) Show(g);
                break;
            case "prefs":
                foreach (var pair in PlayerPrefs.All) Console.WriteLine(pair.Key + " = " + pair.Value);
                break;
            case "scene":
                SceneManager.LoadScene(rest);
                Engine.Step(SceneBuilder.FrameTime);
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine(Help);
                break;
        }
        return true;
    }

    /// <summary>Invokes a public method of the scene's active TYPE component, as a button bound to it does.</summary>
    public static object Call(string target, string[] args)
    {
        // The type is everything before the last dot, so full names work: "A.B.Manager.Play" calls
        // Play on A.B.Manager. A target with no dot throws.
        int dot = target.LastIndexOf('.');
        string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
        MonoBehaviour component = Object.FindObjectsOfType<MonoBehaviour>()
            .FirstOrDefault(c => c.GetType().Name == typeName || c.GetType().FullName == typeName);
        if (component == null) throw new ArgumentException("no active " + typeName + " in the scene");
        // Overloads are told apart by argument count only, and the first one with that count is
        // taken.
        MethodInfo method = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
            .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
        if (method == null) throw new ArgumentException(typeName + " has no public " + methodName + " taking " + args.Length + " arguments");
        // Enums are parsed ignoring case. A GameObject argument is looked up by name and is null
        // if none matches.
        object[] values = method.GetParameters().Select((p, i) => p.ParameterType.IsEnum
            ? Enum.Parse(p.ParameterType, args[i], true)
            : p.ParameterType == typeof(GameObject) ? GameObject.Find(args[i])
            : Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        return method.Invoke(component, values);
    }

    public static string PathOf(GameObject g)
    {
        return g.transform.parent == null ? g.name : PathOf(g.transform.parent.gameObject) + "/" + g.name;
    }

    /// <summary>Prints an object's active flag, position and the values its components show.</summary>
    private static void Show(GameObject g)
    {
        Console.WriteLine(PathOf(g) + (g.activeInHierarchy ? " (active)" : g.activeSelf ? " (active, under an inactive parent)" : " (inactive)")
            + " position " + g.transform.position + (g.transform.localScale != Vector3.one ? " scale " + g.transform.localScale : ""));
        foreach (Component c in g.GetComponents<Component>())
        {
            // The first matching arm wins, so Text and InputField come before Graphic and
            // Selectable, which they derive from. Transform prints nothing, and an unlisted
            // component prints only its type name.
            string shown = c switch
            {
                Text t => "text \"" + t.text + "\" color " + t.color,
                InputField f => "text \"" + f.text + "\"",
                Slider s => "value " + s.value,
                Selectable s => "interactable " + s.interactable,
                Graphic gr => "color " + gr.color + (gr is Image i && i.sprite != null ? " sprite " + i.sprite.name : ""),
                Animator a => "state " + a.State + " state param " + a.GetInteger("state"),
                CanvasGroup cg => "alpha " + cg.alpha,
                SpriteRenderer sr => "sprite " + sr.sprite?.name + " color " + sr.color,
                AudioSource au => "playing " + au.isPlaying,
                Transform tr => null,
                _ => ""
            };
            if (shown != null) Console.WriteLine("  " + c.GetType().Name + " " + shown);
        }
    }
}
