/*
 * Drives the game without a device. Start resets the engine, registers the three scene builders,
 * makes the prefabs, builds the persistent objects and loads the main menu. After that, each
 * command line passed to Execute acts on the running scene and then advances time in fixed 1/60 s
 * steps through Wait. Press reaches public methods on live components by reflection. Show prints
 * the visible texts, the animator bools that are set and the slider values.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// The host's side of Unity: builds the scenes, runs the player loop at 60 frames a second and
// plays the typed commands.
public static class GameHost
{
    public static void Start(string persistentDataPath = null)
    {
        // Reset comes first so that a second Start begins from an empty engine; Prefabs.Create
        // likewise clears its chip table.
        Engine.Reset();
        if (persistentDataPath != null) Application.persistentDataPath = persistentDataPath;
        Engine.RegisterScene("MainMenu", MenuScenes.MainMenu);
        Engine.RegisterScene("LoadingScreen", MenuScenes.LoadingScreen);
        Engine.RegisterScene("MainScene", MainSceneBuilder.Build);
        // Prefabs are made before any scene builder runs, because MainSceneBuilder reads Prefabs'
        // static fields.
        Prefabs.Create();
        Engine.Build(PersistentScene.Build);
        SceneManager.LoadSceneAsync("MainMenu", LoadSceneMode.Additive);
        Engine.Step(1 / 60f);
    }

    public static void Wait(float seconds)
    {
        // Rounds to whole frames, with at least one: 0.5 s runs 30 steps, and 0 s (as after every
        // command other than wait) still runs one. The loop stops early once quit is requested.
        for (int i = Math.Max(1, (int)Math.Round(seconds * 60)); i > 0 && !Engine.QuitRequested; i--)
            Engine.Step(1 / 60f);
    }

    public static bool Execute(string line)
    {
        // A null separator splits on any whitespace, and empty entries are dropped, so repeated
        // spaces don't shift the arguments.
        string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # are skipped without running a frame.
        if (a.Length == 0 || a[0].StartsWith("#")) return true;
        float seconds = 0;
        try
        {
            switch (a[0])
            {
                case "wait": seconds = Num(a[1]); break;
                case "click": Engine.Click(Num(a[1]), Num(a[2])); break;
                case "key": Engine.Key(Enum.Parse<KeyCode>(a[1], true)); break;
                // Everything after the method name is joined back with single spaces into one
                // argument, so a text argument may contain spaces.
                case "press": Press(a[1], a[2], a.Length > 3 ? string.Join(" ", a.Skip(3)) : null); break;
                case "pause": Engine.ApplicationPause(true); break;
                case "resume": Engine.ApplicationPause(false); break;
                case "show": Console.Write(Show()); break;
                // Quit returns false at once, skipping the wait, so the caller stops feeding
                // commands.
                case "quit": Engine.ApplicationPause(true); Application.Quit(); return false;
                default: throw new FormatException("unknown command");
            }
        }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        catch (Exception e) { Console.WriteLine("bad command: " + line + " (" + e.Message + ")"); return true; }
        Wait(seconds);
        return !Engine.QuitRequested;
    }

    static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static void Press(string objectName, string method, string arg)
    {
        GameObject go = GameObject.Find(objectName);
        int n = arg == null ? 0 : 1;
        foreach (Component c in go != null ? go.GetComponents<Component>() : new Component[0])
        {
            // Takes the first component, in GetComponents order, that has a public method with
            // this name and a parameter count of 0 or 1, matching whether an argument was given;
            // overloads with other counts are never tried.
            MethodInfo m = c.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == n);
            if (m == null) continue;
            Type t = n == 0 ? null : m.GetParameters()[0].ParameterType;
            // The argument text becomes an enum by case-insensitive name, a Vector2 from "x,y" (so
            // "1.5,2" gives (1.5, 2)), or any other type through Convert with invariant culture.
            object[] args = n == 0 ? null : new[] { t.IsEnum ? Enum.Parse(t, arg, true) : t == typeof(Vector2) ? new Vector2(Num(arg.Split(',')[0]), Num(arg.Split(',')[1])) : Convert.ChangeType(arg, t, CultureInfo.InvariantCulture) };
            // A method that returns an IEnumerator is started as a coroutine on its own component,
            // so its later steps play out during the following Wait.
            if (m.Invoke(c, args) is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
            return;
        }
        // Reached when the object isn't found or no component matches; Execute reports it as a bad
        // command.
        throw new ArgumentException("no active " + objectName + " with a public " + method);
    }

    public static string Show()
    {
        var s = new StringBuilder("--- screen ---\n");
        foreach (Text t in Object.FindObjectsOfType<Text>()) s.Append(t.name + ": " + t.text.Replace("\n", " ") + "\n");
        foreach (Animator an in Object.FindObjectsOfType<Animator>())
            if (an.Bools().Any(b => b.Value)) s.Append(an.name + " (animator): " + string.Join(", ", an.Bools().Where(b => b.Value).Select(b => b.Key)) + "\n");
        // Three decimals at most: 0.12345 prints as 0.123 and 2 prints as 2.
        foreach (Slider sl in Object.FindObjectsOfType<Slider>()) s.Append(sl.name + " (slider): " + sl.value.ToString("0.###", CultureInfo.InvariantCulture) + "\n");
        return s.ToString();
    }
}
