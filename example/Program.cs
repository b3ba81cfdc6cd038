// The start: plays the boot scene (or the scene named as the one argument) and reads the player's commands
// from standard input, one a line: click NAME, type NAME TEXT, press, move DX, release, key KEY, wait SECONDS,
// show, quit. The log and, on show, the screen (each active Text and InputField as `path = text`) go to
// standard output.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Commands reach scene objects only while those objects are active in the hierarchy, and they are
/// found by name or by the end of their slash path. Every problem is printed as a line starting
/// with "!" and the run goes on.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Scenes.Register();
        Player.LoadScene(args.Length > 0 ? args[0] : Scenes.Boot);
        Player.RunFrame();
        string line;
        // ReadLine gives null at the end of input, which ends the loop just as quit does, so
        // Player.Quit still runs.
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped, so a command script can carry its
            // own comments.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            if (line == "quit") break;
            // An exception from one command is reported together with its line, and reading
            // continues. An example is float.Parse on a missing or malformed number.
            try { Execute(line); }
            catch (Exception e) { Console.WriteLine("! " + line + ": " + e.Message); }
        }
        Player.Quit();
        return 0;
    }

    /// <summary>
    /// Builds the path from the root down by recursion, for example Canvas/panelStart/btnStart.
    /// </summary>
    static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

    /// <summary>
    /// Either the object's own name or a path tail matches, so "btnStart" and "panelStart/btnStart"
    /// find the same button. When several objects match, the last one in SceneObjects order wins.
    /// </summary>
    static T FindActive<T>(string name) where T : Component =>
        Player.SceneObjects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>())
            .LastOrDefault(c => c != null && (c.name == name || PathOf(c.transform).EndsWith("/" + name)));

    static void Execute(string line)
    {
        // The line splits into at most three parts, so the text of type keeps its inner spaces:
        // "type Input hello world" gives the text "hello world".
        var parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        string arg = parts.Length > 1 ? parts[1] : null;
        switch (parts[0])
        {
            case "click":
                var button = FindActive<Button>(arg);
                if (button == null) { Console.WriteLine("! no active button " + arg); return; }
                if (!Player.Click(button)) { Console.WriteLine("! button " + arg + " does not respond"); return; }
                Player.Flush();
                Player.RunFrame();
                break;
            case "type":
                var field = FindActive<InputField>(arg);
                if (field == null) { Console.WriteLine("! no active input field " + arg); return; }
                field.text = parts.Length > 2 ? parts[2] : "";
                Player.RunFrame();
                break;
            case "press": Player.PointerDown(Player.PointerPosition); Player.Flush(); break;
            case "move":
                var p = Player.PointerPosition;
                // Only x changes: with the pointer at (100, 200), "move -30" puts it at (70, 200).
                Player.PointerMove(new Vector2(p.x + float.Parse(arg, CultureInfo.InvariantCulture), p.y));
                Player.Flush();
                break;
            case "release": Player.PointerUp(); Player.Flush(); break;
            case "key":
                // Key names match case-insensitively, so "key escape" gives KeyCode.Escape.
                if (!Enum.TryParse(arg, true, out KeyCode key)) { Console.WriteLine("! unknown key " + arg); return; }
                Player.KeyDown(key);
                Player.Flush();
                break;
            case "wait": Player.RunSeconds(float.Parse(arg, CultureInfo.InvariantCulture)); break;
            case "show": Show(); break;
            default: Console.WriteLine("! unknown command " + parts[0]); break;
        }
    }

    static void Show()
    {
        Console.WriteLine("--- screen ---");
        foreach (var go in Player.SceneObjects)
        {
            // Objects under an inactive parent are skipped too, because activeInHierarchy checks
            // every ancestor. An object with both a Text and an InputField prints two lines.
            if (!go.activeInHierarchy) continue;
            var text = go.GetComponent<Text>();
            if (text != null) Console.WriteLine(PathOf(go.transform) + " = " + text.text);
            var field = go.GetComponent<InputField>();
            if (field != null) Console.WriteLine(PathOf(go.transform) + " = " + field.text);
        }
        Console.WriteLine("--- end ---");
    }
}
