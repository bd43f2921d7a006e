using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Starts the game as the example does and plays it with the example's commands.</summary>
static class Play
{
    static StringWriter output = new StringWriter();
    public static string Output { get { return output.ToString(); } }

    /// <summary>A new run of the program: statics as at its start, in a new working folder unless told to keep it.</summary>
    public static void NewRun(bool sameFolder = false)
    {
        Host.Clear();
        Progress.game = new Progress.Game();
        Progress.tutorial = new Progress.Tutorial();
        GameView.firstNail = true;
        GameView.nailCopyList.Clear();
        GameView.NailCopyBtn = string.Empty;
        foreach (var name in new[] { "OneShowToast", "IsGamePermission" })
            typeof(GameView).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        if (!sameFolder) Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
        output = new StringWriter();
        Console.SetOut(output);
        Game.Start();
    }

    /// <summary>Each command as typed, with the frame the example runs after it.</summary>
    public static void Do(params string[] commands)
    {
        foreach (var command in commands)
        {
            Program.Do(command);
            Host.Frame();
        }
    }

    public static GameObject Find(string path) { return Program.Find(path); }

    public static GameObject Child(GameObject parent, string name)
    {
        var t = parent.transform;
        return Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).gameObject).Last(o => o.name == name);
    }

    public static Nail Nail(int finger) { return Child(GameManager.instance.gameObject, finger.ToString()).GetComponent<Nail>(); }

    public static (int, int) PngSize(string file)
    {
        var b = File.ReadAllBytes(file);
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, b.Take(4));
        return (b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]);
    }

    public static Texture2D Paint(Nail nail) { return nail.GetComponent<SpriteRenderer>().sprite.texture; }
}
