// Stand-in for the screenshot plug-in that saves into the phone's album: writes the PNG into the
// album folder (persistentDataPath/../../../../<album>, i.e. <working folder>/storage/<album>).
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public static class ScreenshotManager
{
    public static event Action ScreenshotFinishedSaving;
    public static event Action<string> OnSaveFile;

    public static IEnumerator Save(string fileName, string albumName, bool callback, Texture2D screenshot)
    {
        yield return new WaitForEndOfFrame();
        var album = Directory.CreateDirectory(Application.persistentDataPath + "/../../../../" + albumName);
        string name = fileName + DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + ".png";
        File.WriteAllBytes(Path.Combine(album.FullName, name), screenshot.EncodeToPNG());
        OnSaveFile?.Invoke(name);
        ScreenshotFinishedSaving?.Invoke();
    }
}
