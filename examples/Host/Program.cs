// The host's part: starts the engine stand-in on the first scene and turns typed lines into the player's input.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Engine.Start();
        string line;
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null) Line(line);
        PlayerPrefs.Save();
    }

    public static void Line(string line)
    {
        string[] w = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        Console.WriteLine("> " + line.Trim());
        try { Run(w); }
        catch (Exception e) { Console.WriteLine("! " + (e.InnerException ?? e).Message); }
    }

    static void Run(string[] w)
    {
        switch (w[0])
        {
            case "wait": Engine.RunSeconds(float.Parse(w[1], CultureInfo.InvariantCulture)); break;
            case "tap": if (Tap(w[1], w.Length > 2 ? w[2] : null)) Engine.Frame(); break;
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

    // Presses an active button wired to Type.Method with that argument, as the player's tap does; a button that takes no
    // argument is picked by a text it shows. A slider or an input field wired to it takes arg as its new value.
    static bool Tap(string target, string arg)
    {
        foreach (Selectable s in Engine.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Selectable>()).Where(s => s.IsInteractable()))
        {
            UnityEventBase e = s is Button b ? b.onClick : s is Slider sl ? sl.onValueChanged : (s as InputField)?.onEndEdit;
            for (int i = 0; e != null && i < e.GetPersistentEventCount(); i++)
            {
                if (e.GetPersistentTarget(i).GetType().Name + "." + e.GetPersistentMethodName(i) != target) continue;
                string fixedArg = e.GetPersistentArgument(i);
                if (s is Button button && (fixedArg == arg || fixedArg == null && Texts(s.gameObject).Contains(arg))) button.onClick.Invoke();
                else if (s is Slider slider && arg != null) slider.value = float.Parse(arg, CultureInfo.InvariantCulture);
                else if (s is InputField field && arg != null) { field.text = arg; field.onEndEdit.Invoke(arg); }
                else continue;
                return true;
            }
        }
        Console.WriteLine("! no button for " + target + (arg == null ? "" : " " + arg));
        return false;
    }

    // The texts shown on an object and its active children.
    static string[] Texts(GameObject go)
    {
        return go.GetComponentsInChildren<Behaviour>().Where(c => c.enabled && c.gameObject.activeInHierarchy).Select(TextOf).Where(t => !string.IsNullOrEmpty(t)).ToArray();
    }

    // What a text component (Text, TextMeshPro, GUIText ...) shows; null for any other.
    static string TextOf(Behaviour c) { return c.GetType().GetProperty("text", typeof(string))?.GetValue(c) as string; }

    static string PathOf(Transform t) { return t.parent == null ? "/" + t.name : PathOf(t.parent) + "/" + t.name; }

    static void Show()
    {
        Console.WriteLine("scene: " + Application.loadedLevelName);
        Console.WriteLine("state: " + (StateMachine.currentState == null ? "none" : StateMachine.currentState.GetType().Name));
        foreach (GameObject go in Engine.Live().Where(g => g.activeInHierarchy))
            foreach (string text in go.GetComponents<Behaviour>().Where(b => b.enabled).Select(TextOf).Where(t => !string.IsNullOrEmpty(t)))
                Console.WriteLine("  " + PathOf(go.transform) + ": " + text.Replace("\n", " | "));
    }

    static void Prefs()
    {
        foreach (var p in PlayerPrefs.All().OrderBy(p => p.Key)) Console.WriteLine("  " + p.Key + " = " + p.Value);
        Console.WriteLine("user: " + System.Text.Json.JsonSerializer.Serialize(LANTAVAN.DataStore.Public.UserAssistant.User, new System.Text.Json.JsonSerializerOptions { IncludeFields = true }));
    }
}
