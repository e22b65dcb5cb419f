// The start: does Unity's part as the host. It sets the player settings, builds the scenes
// (Scenes.cs) and runs the player loop, one frame after each command read from standard input.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>What only a paid purchase does: the store's reports of it, the ad SDK's hiding, and the prefs they write.</summary>
    static readonly string[] purchaseReports = typeof(IGSSInAppPurchases).GetMethods().Concat(typeof(IStoreListener).GetMethods())
        .Select(m => m.Name).Append("hideAllAds").ToArray();
    static readonly string[] purchasePrefs = { "RemoveAds", "Car0", "Car1", "Car2", "Car3", "Car4" };

    public static void Main(string[] args)
    {
        Start(args);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Run(line)) return;
        }
        Engine.Quit();
    }

    /// <summary>Player settings from the arguments, then scene 0 and the frames up to the menu.</summary>
    public static void Start(params string[] args)
    {
        int id = Array.IndexOf(args, "--id");
        Application.identifier = id >= 0 ? args[id + 1] : "com.pelderix.example";
        Application.productName = "Example Shooter";
        Application.internetReachability = args.Contains("--online") ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
        Engine.buildScene = Scenes.Build;
        SceneManager.LoadScene(0);
        for (int i = 0; i < 3; i++) Engine.Frame();
    }

    /// <summary>Runs one command (a mistyped one prints one line) and one frame after it; false once the app has quit.</summary>
    public static bool Run(string line)
    {
        var words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        try
        {
            switch (words[0])
            {
                case "quit":
                    Engine.Quit();
                    return false;
                case "key":
                    Engine.PressKey(Enum.Parse<KeyCode>(words[1]));
                    break;
                case "wait":
                    for (double t = double.Parse(words[1], CultureInfo.InvariantCulture); t > 0.001; t -= 0.02) Engine.Frame();
                    break;
                case "load":
                    SceneManager.LoadScene(int.Parse(words[1]));
                    break;
                case "pref" when purchasePrefs.Contains(words[1]):
                    Console.WriteLine("refused: only a purchase sets " + words[1]);
                    break;
                case "pref":
                    PlayerPrefs.SetInt(words[1], int.Parse(words[2]));
                    break;
                case "show":
                    foreach (var g in Engine.Loaded().Where(g => g.activeInHierarchy))
                    {
                        var text = g.GetComponent<Text>();
                        Console.WriteLine(Path(g.transform) + (text == null ? "" : " \"" + text.text + "\""));
                    }
                    break;
                default:
                    if (purchaseReports.Contains(words[1])) Console.WriteLine("refused: only the store calls " + words[1] + ", after a purchase");
                    else Call(words);
                    break;
            }
        }
        catch (Exception e)
        {
            Engine.Report(e is TargetInvocationException t ? t.InnerException : e);
        }
        Engine.Frame();
        return true;
    }

    static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

    /// <summary>
    /// Calls a public method, reads a property, or reads or sets a field (the inspector's switches)
    /// on a component (script, UI or audio) of the loaded object of that name, active ones first.
    /// </summary>
    static void Call(string[] words)
    {
        var go = Engine.Loaded().Where(g => g.name == words[0]).OrderBy(g => !g.activeInHierarchy).FirstOrDefault();
        foreach (var c in go == null ? new Component[0] : go.GetComponents<Component>())
        {
            var type = c.GetType();
            var method = type.GetMethods().FirstOrDefault(m => m.Name == words[1] && m.GetParameters().Length == words.Length - 2);
            var property = type.GetProperty(words[1]);
            var field = type.GetField(words[1]);
            if (method != null)
            {
                var ps = method.GetParameters();
                var result = method.Invoke(c, ps.Length == 0 ? null : new[] { Convert(words[2], ps[0].ParameterType) });
                if (method.ReturnType != typeof(void)) Console.WriteLine(words[1] + " = " + result);
            }
            else if (property != null) Console.WriteLine(words[1] + " = " + property.GetValue(c));
            else if (field != null && words.Length > 2) field.SetValue(c, Convert(words[2], field.FieldType));
            else if (field != null) Console.WriteLine(words[1] + " = " + field.GetValue(c));
            else continue;
            return;
        }
        Console.WriteLine("nothing called " + words[1] + " on an object named " + words[0]);
    }

    static object Convert(string value, Type type) =>
        type.IsEnum ? Enum.Parse(type, value) : System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
}
