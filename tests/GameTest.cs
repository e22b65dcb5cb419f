using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test is a new run of the app: every static of the game and the stand-ins back to its first
/// value (so PlayerPrefs are empty), then the start as the user runs it, with its output captured.
/// </summary>
public abstract class GameTest : IDisposable
{
    static readonly Dictionary<FieldInfo, object> firstValues = new[] { typeof(Consent), typeof(Engine) }
        .SelectMany(t => t.Assembly.GetTypes()).Where(t => !t.ContainsGenericParameters && !t.Name.StartsWith("<"))
        .SelectMany(t =>
        {
            RuntimeHelpers.RunClassConstructor(t.TypeHandle);
            return t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly);
        })
        .ToDictionary(f => f, f => f.GetValue(null));

    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    /// <summary>Statics back to their first values; a collection comes back new and empty.</summary>
    protected GameTest()
    {
        foreach (var (field, value) in firstValues)
            field.SetValue(null, value is IEnumerable && !(value is string) ? Activator.CreateInstance(value.GetType()) : value);
        Console.SetOut(output);
    }

    public void Dispose() => Console.SetOut(console);

    protected string Out => output.ToString();

    protected static void Start(params string[] args) => Program.Start(args);

    protected static void Do(params string[] lines)
    {
        foreach (var line in lines) Program.Run(line);
    }

    protected static GameObject Obj(string name) => Engine.Loaded().First(g => g.name == name);

    protected static T Find<T>(string name) => Obj(name).GetComponent<T>();

    protected static Menus_Script_Handler Menus => Find<Menus_Script_Handler>("Menus");

    protected static Gameplay_Script_Handler Play => Find<Gameplay_Script_Handler>("Gameplay");

    protected static int Pref(string key) => PlayerPrefs.GetInt(key);

    /// <summary>The store answers unpaid; this is the test's own call that makes the last purchase pay.</summary>
    protected static void Pay(int sku) => PELDERIXInAppPurchases.instance.ProcessPurchase(
        new PurchaseEventArgs(new Product(PELDERIXInAppPurchases.instance.SKUS[sku].ID)));

    /// <summary>From the start straight to a level's objective, confirmed.</summary>
    protected static void Mission(int level, int unlocked)
    {
        Start();
        Do("pref " + MyGameConstants.unlockedLevelPref + " " + unlocked, "pref " + MyGameConstants.currentLevelPref + " " + level,
            "load 2", "wait 2.1", "Gameplay Ok_dailoug_pressed", "wait 0.6");
    }
}
