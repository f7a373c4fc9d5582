using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty world and a save folder of its own, then loads MainMenu as the
/// example does. The engine's state is static: tests run one at a time.
/// </summary>
public abstract class Play : IDisposable
{
    protected Play()
    {
        PlayerPrefs.folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Launch();
    }

    public void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(PlayerPrefs.folder))
        {
            Directory.Delete(PlayerPrefs.folder, true);
        }
    }

    protected static SaveState Save
    {
        get { return SaveManager.Instance.state; }
    }

    protected static void Launch()
    {
        Engine.Reset();
        Scenes.Register();
        Engine.Load("MainMenu");
        Engine.Frame(0.1f);
    }

    protected static void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / 0.1f); i++)
        {
            Engine.Frame(0.1f);
        }
    }

    protected static GameObject Named(string name)
    {
        return Engine.objects.FindLast(o => o.name == name);
    }

    protected static bool Shown(string name)
    {
        return Named(name).activeSelf;
    }

    protected static void Click(string name)
    {
        Named(name).GetComponent<Button>().onClick.Invoke();
    }

    /// <summary>
    /// Calls a method the way the scene's buttons do, private or not.
    /// </summary>
    protected static object Tap(object target, string method, params object[] args)
    {
        return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.GetTypeArray(args)).Invoke(target, args);
    }

    /// <summary>
    /// What the stand-ins print (ads shown, sounds, addresses opened) while action runs.
    /// </summary>
    protected static string Printed(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return printed.ToString();
    }
}
