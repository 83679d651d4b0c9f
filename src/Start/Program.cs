/*
 * Drives the game scene from text commands and prints the screen after each one. Main reads
 * optional flag and value pairs, builds the scene, lets it run for 0.1 seconds, then passes each
 * input line to Execute until input ends or a line reads quit, and finally sends a pause. Execute
 * hands the first word to a handler, which returns null or a complaint, and then appends
 * ScreenText. ScreenText prints object paths built by Segment, and Find resolves those same
 * segments, so a printed path can be used again in click or button.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start: stands in for the phone and the editor around the scene. It builds the scene
/// (GameScene), then reads commands, one a line, and after each prints the screen: every visible
/// text, slider and button by its object path, then the field.
/// Options: --platform IPhonePlayer, --scene AppLovinSample.
/// </summary>
public static class Program
{
    /// <summary>Where a finger on the field touches the screen, in pixels from the bottom.</summary>
    const float FieldScreenY = 400;

    public static void Main(string[] args)
    {
        var scene = "Game";
        // Flags are read in pairs, and the i + 1 bound skips a trailing word that has no value.
        for (var i = 0; i + 1 < args.Length; i += 2)
        {
            // Enum.Parse throws on an unknown platform name, so the program stops before the scene
            // is built.
            if (args[i] == "--platform") Application.platform = Enum.Parse<RuntimePlatform>(args[i + 1]);
            else if (args[i] == "--scene") scene = args[i + 1];
        }

        GameScene.Build(scene);
        // The first screen is printed only after the scene has run for 0.1 seconds.
        Console.WriteLine(Execute("wait 0.1"));
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.WriteLine(Execute(line));
        }
        // A phone sends the app to the background before it is closed.
        Pause(true);
    }

    /// <summary>Runs one command and returns the screen after it, led by any complaint.</summary>
    public static string Execute(string line)
    {
        // Splitting into at most two parts keeps the argument whole, so "button Menu/Shop Buy
        // ball" gives the command button and the argument "Menu/Shop Buy ball". A blank line gives
        // no words, runs nothing, and only prints the screen.
        var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        var arg = words.Length > 1 ? words[1].Trim() : "";
        var complaint = words.FirstOrDefault() switch
        {
            null => null,
            "wait" => Wait(arg),
            "click" => Click(arg),
            "touch" => Touch(arg),
            "release" => Touch(null),
            "pause" => Pause(true),
            "resume" => Pause(false),
            "button" => Press(arg),
            _ => $"unknown command: {words[0]} (wait SECONDS, click PATH, touch X, release, pause, resume, button PATH LABEL, quit)",
        };
        return (complaint == null ? "" : complaint + "\n") + ScreenText();
    }

    static string Wait(string seconds)
    {
        // With the invariant culture, "0.5" parses the same way whatever the system locale is.
        if (!float.TryParse(seconds, NumberStyles.Float, CultureInfo.InvariantCulture, out var s)) return $"not a number of seconds: {seconds}";
        // A wait of zero or less still runs one frame, so "wait 0" advances by Engine.FrameTime.
        Engine.RunSeconds(Math.Max(s, Engine.FrameTime));
        return null;
    }

    static string Click(string path)
    {
        var target = Find(path);
        // A UI object that is off screen cannot be clicked, which matches how ScreenText leaves it
        // out.
        if (target == null || !OnScreen(target)) return $"nothing to click at {path}";
        EventSystem.current.Click(target);
        Engine.Frame();
        return null;
    }

    static string Touch(string x)
    {
        if (x == null)
        {
            Input.SetTouch(null);
            return null;
        }
        if (!float.TryParse(x, NumberStyles.Float, CultureInfo.InvariantCulture, out var px)) return $"not a screen x: {x}";
        // Only x varies, because every touch lands at the fixed field height.
        Input.SetTouch(new Vector2(px, FieldScreenY));
        return null;
    }

    static string Pause(bool pause)
    {
        Engine.SendToAll("OnApplicationPause", pause);
        return null;
    }

    /// <summary>An inspector button: the method marked [Button] with that label.</summary>
    static string Press(string arg)
    {
        // The first word is the path and the rest is the label, so a label may contain spaces.
        // With no label given, only a [Button] whose name is empty matches.
        var parts = arg.Split(' ', 2);
        var target = Find(parts[0]);
        var label = parts.Length > 1 ? parts[1] : "";
        // This looks through every MonoBehaviour's instance methods, public or not, for one with
        // no parameters whose button name equals the label. The first match wins, in component
        // order.
        var button = target?.GetComponents<MonoBehaviour>()
            .SelectMany(c => c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(m => m.GetCustomAttribute<ButtonAttribute>()?.Name == label && m.GetParameters().Length == 0)
                .Select(m => (c, m)))
            .FirstOrDefault();
        // This catches both cases: a missing target, which gives a null tuple, and no matching
        // method, which gives a default tuple with a null m.
        if (button?.m == null) return $"no inspector button '{label}' at {parts[0]}";
        try
        {
            button.Value.m.Invoke(button.Value.c, null);
        }
        catch (TargetInvocationException e)
        {
            // Reflection wraps what the invoked method throws, so unwrapping it reports the
            // method's own message.
            return $"{label}: {e.InnerException.Message}";
        }
        Engine.Frame();
        return null;
    }

    static bool OnScreen(GameObject go)
    {
        // Objects that are not UI, and scenes with no main camera, count as on screen.
        if (!(go.transform is RectTransform) || Camera.main == null) return true;
        var p = Camera.main.WorldToScreenPoint(go.transform.position);
        return p.x >= 0 && p.x <= UnityEngine.Screen.width && p.y >= 0 && p.y <= UnityEngine.Screen.height;
    }

    public static string ScreenText()
    {
        var lines = new List<string>();
        foreach (var root in Roots()) Show(root, Segment(root), lines);
        var balls = Engine.SceneObjects().Count(g => g.GetComponent<Ball>() != null);
        var blocks = Engine.SceneObjects().Select(g => g.GetComponent<Block>()).Where(b => b != null).ToList();
        var paddle = Find("Field/Paddle");
        if (paddle != null)
            lines.Add($"field: {balls} balls in flight, {blocks.Count(b => !b.Broken)} of {blocks.Count} bricks left, paddle at x {paddle.transform.position.x:0.00}");
        return string.Join("\n", lines) + "\n";
    }

    static void Show(GameObject go, string path, List<string> lines)
    {
        // Returning here hides the object's whole subtree, because the recursion stops.
        if (!go.activeInHierarchy || !OnScreen(go)) return;
        var text = go.GetComponent<TextMeshProUGUI>();
        // Texts that are disabled or empty are not printed.
        if (text != null && text.enabled && text.text != "") lines.Add($"{path}: {text.text}");
        var slider = go.GetComponent<Slider>();
        if (slider != null) lines.Add($"{path}: {slider.value:0.00}");
        var button = go.GetComponent<Button>();
        if (button != null) lines.Add($"{path} [button{(button.interactable ? "" : ", disabled")}]");
        foreach (var child in Children(go.transform)) Show(child, path + "/" + Segment(child), lines);
    }

    static List<GameObject> Roots() => Engine.SceneObjects().Where(g => g.transform.parent == null).ToList();

    static List<GameObject> Children(Transform t) => Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).gameObject).ToList();

    static List<GameObject> Siblings(GameObject go) => go.transform.parent == null ? Roots() : Children(go.transform.parent);

    /// <summary>The object's name in a path, with its index among siblings of the same name, e.g. BallNode(Clone)[1].</summary>
    static string Segment(GameObject go)
    {
        var same = Siblings(go).Where(g => g.name == go.name).ToList();
        // For example, three siblings named BallNode(Clone) print as BallNode(Clone)[0], [1] and
        // [2]. Inactive siblings count toward the index, so Find gets the same segments as the
        // screen printed.
        return same.Count == 1 ? go.name : $"{go.name}[{same.IndexOf(go)}]";
    }

    /// <summary>The active object at a path as the screen prints it.</summary>
    static GameObject Find(string path)
    {
        var found = Roots();
        GameObject go = null;
        foreach (var segment in path.Split('/'))
        {
            // Each segment must match an active object. If any step fails, the whole path gives
            // null.
            go = found.FirstOrDefault(g => g.activeInHierarchy && Segment(g) == segment);
            if (go == null) return null;
            found = Children(go.transform);
        }
        return go;
    }
}
