// The start: plays the game's scenes as Unity would. It registers the scenes built in Scenes.cs,
// loads the first one (Splash unless one is named), and reads one command a line from standard
// input: load SCENE, call OBJECT METHOD [VALUE], key KEY, axis NAME VALUE, wait SECONDS,
// show [OBJECT], quit.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Seconds passed to Host.Step for each simulated frame; wait also sleeps this long, 20
    /// milliseconds, between steps.
    /// </summary>
    const float FrameTime = 0.02f;

    public static void Main(string[] args)
    {
        // Scenes must be registered before any LoadScene call, since the scene named on the
        // command line is looked up among them.
        Scenes.Register();
        Host.LoadScene(args.Length > 0 ? args[0] : "Splash");
        // One step right after the first load, before any input is read, as the load command does
        // for later scene changes.
        Host.Step(FrameTime);
        string line;
        // The loop ends when Host.quitRequested is set or standard input runs out; either way the
        // prefs save below still runs.
        while (!Host.quitRequested && (line = Console.ReadLine()) != null)
        {
            // Removing empty entries lets words be separated by any number of spaces; tabs stay
            // inside a word.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines are skipped without being echoed.
            if (words.Length == 0)
            {
                continue;
            }
            Console.WriteLine("> " + line.Trim());
            // Any exception from a command, such as a missing word or a number that fails to
            // parse, is printed and the loop reads the next line.
            try
            {
                Run(words);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.GetType().Name + ": " + e.Message);
            }
        }
        // Prefs changed during the session are written once, after the loop ends.
        PlayerPrefs.Save();
    }

    static void Run(string[] words)
    {
        // Each command reads its words by position, so "load" alone throws
        // IndexOutOfRangeException, which Main prints.
        switch (words[0])
        {
            case "load":
                Host.LoadScene(words[1]);
                Host.Step(FrameTime);
                break;
            case "call":
                GameObject target = Find(words[1]);
                if (target == null)
                {
                    Console.WriteLine("No object " + words[1]);
                    return;
                }
                // METHOD is sent with no argument when VALUE is absent; otherwise Value picks the
                // argument's type from the target's components.
                target.SendMessage(words[2], words.Length > 3 ? Value(target, words[2], words[3]) : null);
                Host.Step(FrameTime);
                break;
            case "key":
                // Key names match KeyCode members ignoring case, so "key escape" and "key Escape"
                // both give KeyCode.Escape.
                Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                Host.Step(FrameTime);
                break;
            case "axis":
                // Unlike load, call and key, axis does not step, so the new value is first seen by
                // the next command that calls Host.Step.
                Host.SetAxis(words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
                break;
            case "wait":
                float seconds = float.Parse(words[1], CultureInfo.InvariantCulture);
                // Steps roughly seconds / FrameTime times, so "wait 1" gives about 50 steps; float
                // accumulation can add one more. The loop stops early once quit is requested.
                for (float t = 0; t < seconds && !Host.quitRequested; t += FrameTime)
                {
                    Thread.Sleep((int)(FrameTime * 1000));
                    Host.Step(FrameTime);
                }
                break;
            case "show":
                // Only roots are walked here; their children come through Show's recursion.
                foreach (GameObject root in Host.SceneObjects().Where(g => g.transform.parent == null))
                {
                    // Without a name every root prints. With a name, a root of that name prints
                    // whole; otherwise the object Find returns prints only under the root that
                    // contains it, so it appears once.
                    if (words.Length == 1 || root.name == words[1])
                    {
                        Show(root, 0);
                    }
                    else if (Find(words[1]) is GameObject shown && shown.transform.root == root.transform)
                    {
                        Show(shown, 0);
                    }
                }
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                Console.WriteLine("Commands: load SCENE, call OBJECT METHOD [VALUE], key KEY, axis NAME VALUE, wait SECONDS, show [OBJECT], quit");
                break;
        }
    }

    /// <summary>
    /// An object by its name (NAME#2 for the second of that name), active ones first, or by the
    /// type of one of its components.
    /// </summary>
    static GameObject Find(string name)
    {
        // "Tank#2" gives parts {"Tank", "2"} and index 1, the second match; a name without '#'
        // gives index 0.
        string[] parts = name.Split('#');
        int index = parts.Length > 1 ? int.Parse(parts[1]) - 1 : 0;
        // OrderBy is stable, so scene order is kept within the active group and within the
        // inactive group.
        GameObject[] named = Host.SceneObjects().Where(g => g.name == parts[0]).OrderBy(g => g.activeInHierarchy ? 0 : 1).ToArray();
        // A name with too few matches falls through to the type lookup below, which ignores the
        // index.
        if (index < named.Length)
        {
            return named[index];
        }
        // Only Component types in the assembly holding SplashScript qualify; the first scene
        // object carrying such a component is returned, or null if none does.
        Type type = typeof(SplashScript).Assembly.GetTypes().FirstOrDefault(t => t.Name == parts[0] && typeof(Component).IsAssignableFrom(t));
        return type == null ? null : Host.SceneObjects().FirstOrDefault(g => g.GetComponent(type) != null);
    }

    /// <summary>
    /// A typed value: "x,y" is a Vector2; a number for a record with one public field (as the
    /// weapons' damage) fills that field; anything else is converted by SendMessage.
    /// </summary>
    static object Value(GameObject target, string method, string text)
    {
        // Exactly one comma makes a Vector2: "3,4" gives (3, 4), while "1,2,3" splits into three
        // and goes on to the field check.
        string[] xy = text.Split(',');
        if (xy.Length == 2)
        {
            return new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
        }
        foreach (MonoBehaviour b in target.GetComponents<MonoBehaviour>())
        {
            // On each component, takes the first method of that name with one parameter;
            // components without one are passed over.
            MethodInfo m = b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == 1);
            Type parameter = m?.GetParameters()[0].ParameterType;
            // Only a class other than string with exactly one public field gets filled; a struct,
            // a primitive or a class with several fields leaves the array empty and the loop moves
            // on.
            FieldInfo[] fields = parameter == null || !parameter.IsClass || parameter == typeof(string) ? new FieldInfo[0] : parameter.GetFields();
            if (fields.Length == 1)
            {
                // The parameter class needs a public parameterless constructor here. For a class
                // whose only field is an int, "25" gives an instance with that field set to 25.
                object record = Activator.CreateInstance(parameter);
                fields[0].SetValue(record, Convert.ChangeType(text, fields[0].FieldType, CultureInfo.InvariantCulture));
                return record;
            }
        }
        // The raw string is returned when no component method fits.
        return text;
    }

    static void Show(GameObject go, int depth)
    {
        // activeSelf rather than activeInHierarchy: an inactive object and its whole subtree are
        // left out, while active children of a printed object are printed.
        if (!go.activeSelf)
        {
            return;
        }
        // Two spaces of indent per depth level.
        string line = new string(' ', depth * 2) + go.name;
        if (go.GetComponent<Text>() is Text text)
        {
            line += " \"" + text.text + "\"";
        }
        // A Text label prints whether or not it is enabled, but a TextMeshPro label prints only
        // while enabled.
        if (go.GetComponent<TMPro.TextMeshProUGUI>() is TMPro.TextMeshProUGUI tmp && tmp.enabled)
        {
            line += " \"" + tmp.text + "\"";
        }
        if (go.GetComponent<Slider>() is Slider slider)
        {
            // "0.##" drops trailing zeros: 0.5 prints "0.5", 1 prints "1", 0.333 prints "0.33".
            line += " [slider " + slider.value.ToString("0.##", CultureInfo.InvariantCulture) + " of " + slider.maxValue.ToString("0.##", CultureInfo.InvariantCulture) + "]";
        }
        if (go.GetComponent<Image>() is Image image)
        {
            // A null sprite leaves only the fill amount in the bracket.
            line += " [image " + (image.sprite == null ? "" : image.sprite.name + " ") + "fill " + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture) + "]";
        }
        if (go.GetComponent<Button>() is Button button)
        {
            line += button.interactable ? " [button]" : " [button off]";
        }
        Console.WriteLine(line);
        // Children are visited in transform order.
        for (int i = 0; i < go.transform.childCount; i++)
        {
            Show(go.transform.GetChild(i).gameObject, depth + 1);
        }
    }
}
