// The host's part: starts the engine stand-in on the first scene and turns typed lines into the player's input.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Engine.Start();
        string line;
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
        {
            string[] w = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            try { Run(w); }
            catch (Exception e) { Console.WriteLine("! " + (e.InnerException ?? e).Message); }
        }
        PlayerPrefs.Save();
    }

    static void Run(string[] w)
    {
        switch (w[0])
        {
            case "wait": Engine.RunSeconds(float.Parse(w[1], CultureInfo.InvariantCulture)); break;
            case "tap": Tap(w[1], w.Length > 2 ? w[2] : null); Engine.Frame(); break;
            case "key": Input.Press(Key(w[1])); Engine.Frame(); Input.Release(Key(w[1])); Engine.Frame(); break;
            case "hold": Input.Press(Key(w[1])); break;
            case "release": Input.Release(Key(w[1])); break;
            case "show": Show(); break;
            case "prefs": Prefs(); break;
            case "quit": Engine.quitRequested = true; break;
            default: Console.WriteLine("! commands: wait S, tap Type.Method [arg], key K, hold K, release K, show, prefs, quit"); break;
        }
    }

    static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }

    static void Tap(string target, string arg)
    {
        int dot = target.LastIndexOf('.');
        Type type = typeof(StateMachine).Assembly.GetType(target.Substring(0, dot));
        Component c = type == null ? null : UnityEngine.Object.FindObjectsOfType(type).Cast<Component>().FirstOrDefault();
        if (c == null) { Console.WriteLine("! no active " + target.Substring(0, dot)); return; }
        MethodInfo m = type.GetMethods().First(x => x.Name == target.Substring(dot + 1) && x.GetParameters().Length == (arg == null ? 0 : 1));
        object[] args = arg == null ? new object[0] : new[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
        if (m.Invoke(c, args) is IEnumerator e) ((MonoBehaviour)c).StartCoroutine(e);
    }

    static string PathOf(Transform t) { return t.parent == null ? "/" + t.name : PathOf(t.parent) + "/" + t.name; }

    static void Show()
    {
        Console.WriteLine("scene: " + Application.loadedLevelName);
        Console.WriteLine("state: " + (StateMachine.currentState == null ? "none" : StateMachine.currentState.GetType().Name));
        foreach (GameObject go in Engine.Live().Where(g => g.activeInHierarchy))
            foreach (Component c in go.GetComponents<Behaviour>().Where(b => b.enabled))
            {
                PropertyInfo p = c.GetType().GetProperty("text", typeof(string));
                string text = p?.GetValue(c) as string;
                if (!string.IsNullOrEmpty(text)) Console.WriteLine("  " + PathOf(go.transform) + ": " + text.Replace("\n", " | "));
            }
    }

    static void Prefs()
    {
        foreach (var p in PlayerPrefs.All().OrderBy(p => p.Key)) Console.WriteLine("  " + p.Key + " = " + p.Value);
        Console.WriteLine("user: " + System.Text.Json.JsonSerializer.Serialize(LANTAVAN.DataStore.Public.UserAssistant.User, new System.Text.Json.JsonSerializerOptions { IncludeFields = true }));
    }
}
