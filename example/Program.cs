// Starts the game in the engine stand-in and turns typed commands, one a line, into taps, drags,
// keys and frames. What the game logs, plays and toasts is printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// This holds the screen point of the latest OnMouseDown, so every later drag offset is
    /// measured from where the press began.
    /// </summary>
    static Vector3 pressedAt;

    public static void Main()
    {
        Game.Start();
        Run(Console.In);
    }

    /// <summary>Runs each command and a frame after it, until the input ends.</summary>
    public static void Run(TextReader input)
    {
        // Commands are read one per line until the input ends; blank lines are skipped and run no
        // frame.
        for (var line = input.ReadLine(); line != null; line = input.ReadLine())
        {
            if (line.Trim().Length == 0) continue;
            Do(line);
            Host.Frame();
        }
    }

    public static void Do(string line)
    {
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Only click, drag and png need an object, which is found from the path given as the
        // second word.
        bool onObject = words[0] == "click" || words[0] == "drag" || words[0] == "png";
        var target = onObject && words.Length > 1 ? Find(words[1]) : null;
        if (onObject && target == null)
        {
            Console.WriteLine("no active object at " + (words.Length > 1 ? words[1] : "(no PATH)"));
            return;
        }
        switch (words[0])
        {
            case "click": Click(target); break;
            // DX and DY are parsed in the invariant culture, so "drag Play 1.5 0" works in any
            // locale.
            case "drag": Drag(target, Number(words[2]), Number(words[3])); break;
            case "key": Host.Frame(() => Host.PressKey(words[1])); break;
            case "wait": Host.Wait(Number(words[1])); break;
            case "tree": foreach (var o in Active()) Console.WriteLine(Describe(o)); break;
            // This writes the PNG bytes of the object's sprite texture to the file named in the
            // third word.
            case "png": File.WriteAllBytes(words[2], target.GetComponent<SpriteRenderer>().sprite.texture.EncodeToPNG()); break;
            case "deny": UniAndroidPermission.DenyNextRequest = true; break;
            case "allow": UniAndroidPermission.DenyNextRequest = false; break;
            default: Console.WriteLine("commands: click PATH, drag PATH DX DY, key K, wait SECONDS, tree, png PATH FILE, deny, allow"); break;
        }
    }

    /// <summary>An active object whose path is PATH or ends with /PATH.</summary>
    public static GameObject Find(string path)
    {
        // The first match is taken in depth-first order over the roots; the "/" prefix means
        // "Play" matches "Canvas/Play" but not "Canvas/Replay".
        return Active().FirstOrDefault(o => Path(o) == path || Path(o).EndsWith("/" + path));
    }

    static void Click(GameObject target)
    {
        var button = target.GetComponent<UnityEngine.UI.Button>();
        if (button != null)
        {
            // A disabled button does nothing and falls back to no mouse messages.
            if (button.enabled) Host.Frame(() => button.onClick.Invoke());
            return;
        }
        Host.Frame(() => Press(target, Vector3.zero, "OnMouseDown", "OnMouseUp", "OnMouseUpAsButton"));
    }

    static void Drag(GameObject target, float dx, float dy)
    {
        const int steps = 10;
        Host.Frame(() => Press(target, Vector3.zero, "OnMouseDown"));
        for (int i = 1; i <= steps; i++)
        {
            // Step i moves i/10 of the total distance, so dx = 100 gives offsets 10, 20, …, 100.
            var moved = new Vector3(dx, dy) * ((float)i / steps);
            Host.Frame(() => Press(target, moved, "OnMouseDrag"));
        }
        // The release is sent directly, with no collider check, and leaves the mouse at the last
        // drag point.
        Host.Frame(() => target.SendMessage("OnMouseUp"));
    }

    /// <summary>The mouse over the object, moved by offset screen pixels, and the mouse messages of its collider.</summary>
    static void Press(GameObject target, Vector3 offset, params string[] messages)
    {
        // Objects without a BoxCollider2D get no mouse messages and no mouse move.
        if (target.GetComponent<BoxCollider2D>() == null) return;
        // Only a press resets the anchor; drag steps add their offsets to it.
        if (messages[0] == "OnMouseDown") pressedAt = Camera.main.WorldToScreenPoint(target.transform.position);
        Input.mousePosition = new Vector3(pressedAt.x + offset.x, pressedAt.y + offset.y, 0);
        foreach (var message in messages) target.SendMessage(message);
    }

    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    static IEnumerable<GameObject> Active()
    {
        // Inactive children are still walked, but only objects active in the hierarchy are
        // returned.
        return Host.Roots.SelectMany(Tree).Where(o => o.activeInHierarchy);
    }

    static IEnumerable<GameObject> Tree(GameObject o)
    {
        // This walks the tree in preorder: the object first, then each child's subtree in child
        // order.
        return new[] { o }.Concat(Enumerable.Range(0, o.transform.childCount).SelectMany(i => Tree(o.transform.GetChild(i).gameObject)));
    }

    static string Path(GameObject o)
    {
        var parent = o.transform.parent;
        // The path joins names from the root down, for example "Canvas/TopBar/Menu".
        return parent == null ? o.name : Path(parent.gameObject) + "/" + o.name;
    }

    /// <summary>Path, position, scale, and what the object shows: sprite, colour, sorting order.</summary>
    public static string Describe(GameObject o)
    {
        var text = Path(o) + " at " + o.transform.position + " scale " + o.transform.lossyScale;
        if (o.transform is RectTransform rect) text += " anchored " + rect.anchoredPosition;
        var renderer = o.GetComponent<SpriteRenderer>();
        if (renderer != null && renderer.sprite != null) text += " sprite " + renderer.sprite.name + " " + renderer.color + " order " + renderer.sortingOrder;
        var image = o.GetComponent<UnityEngine.UI.Image>();
        if (image != null) text += " " + image.color;
        return text;
    }
}
