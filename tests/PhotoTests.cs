/*
 * Covers storage permission, the photo panel, saving, sharing, the gallery button and the
 * high-resolution key shot. The album is a folder under "storage" in the run's working folder,
 * named by GameView's private folderName, which is read by reflection. Tests that need a photo
 * first call HandAfterRestartWithPermission, because a grant made during the run makes photos ask
 * for a restart instead. Results are checked through files on disk and the toast, sound and
 * Android call lines the game writes to the console.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class PhotoTests
{
    /// <summary>
    /// Exact toast lines, counted in the output to tell the first prompt from later ones.
    /// </summary>
    const string Ask = "Toast: you need permission to save the image.", Restart = "Toast: please restart the game.";

    /// <summary>The album's name as the running GameView holds it.</summary>
    static string AlbumName()
    {
        var view = Play.Find("GameView").GetComponent<GameView>();
        // If the private field is not found, GetField returns null and the call throws, so a
        // renamed field fails the test here.
        return (string)typeof(GameView).GetField("folderName", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view);
    }

    /// <summary>
    /// The path is relative, so it resolves inside the working folder that NewRun set.
    /// </summary>
    static string Album() { return Path.Combine("storage", AlbumName()); }

    /// <summary>
    /// Regex.Escape makes the dots in the toasts match literally, and the count covers all output
    /// since the last NewRun.
    /// </summary>
    static int Count(string text) { return Regex.Matches(Play.Output, Regex.Escape(text)).Count; }

    /// <summary>The tutorial done (the photo button shows only after it) on a device that granted storage before this run.</summary>
    static void HandAfterRestartWithPermission()
    {
        Play.NewRun();
        // The first run exists only to record the grant, so the same-folder run that follows
        // starts with it already in place.
        UniAndroidPermission.RequestPermission(AndroidPermission.WRITE_EXTERNAL_STORAGE);
        Play.NewRun(sameFolder: true);
        Play.Do("click Play", "click ButtonsNails/1", "click BtnConfirm");
    }

    [Fact]
    public void WithoutPermissionTheGameAsksPulsesTheButtonAndTakesNoPhoto()
    {
        Play.NewRun();
        Play.Do("click Play");
        // Entering HandGame without permission shows the prompt once.
        Assert.Equal(1, Count(Ask));
        var button = Play.Find("TopBar/Permission").transform;
        float largest = 0;
        // Over 90 frames the permission button swells to 1.3 and is back at scale 1 by the end.
        for (int frame = 0; frame < 90; frame++, Host.Frame()) largest = Math.Max(largest, button.localScale.x);
        Assert.Equal(1.3f, largest, 2);
        Assert.Equal(1f, button.localScale.x, 2);
        Play.Do("click ButtonsNails/1", "click BtnConfirm", "click Photo");
        // Pressing Photo repeats the prompt and plays no camera sound.
        Assert.Equal(2, Count(Ask));
        Assert.DoesNotContain("camera_1", Play.Output);
        Assert.Null(Play.Find("PhotoPanel"));
    }

    [Fact]
    public void PermissionGrantedInTheRunRefusesPhotosUntilRestartAndADenialIsToasted()
    {
        Play.NewRun();
        Play.Do("click Play", "click Permission");
        // Granting in the run is answered at once by the restart toast, and the Permission button
        // goes away.
        Assert.Contains("Android: asks for WRITE_EXTERNAL_STORAGE\n" + Restart, Play.Output.Replace("\r", ""));
        Assert.Null(Play.Find("Permission"));
        Play.Do("click ButtonsNails/1", "click BtnConfirm", "click Photo");
        // The restart toast appears twice: once on the grant and once on the refused photo.
        Assert.Equal(2, Count(Restart));
        Assert.Null(Play.Find("Permission"));
        Assert.DoesNotContain("camera_1", Play.Output);
        Play.NewRun();
        // After "deny" the request fails, so the toast says so and the button stays.
        Play.Do("click Play", "deny", "click Permission");
        Assert.Contains("Toast: no permission.", Play.Output);
        Assert.NotNull(Play.Find("Permission"));
    }

    [Fact]
    public void PhotoFlashesAndOpensThePanelWithTheHandSmaller()
    {
        HandAfterRestartWithPermission();
        Assert.Null(Play.Find("Permission"));
        Play.Do("click Photo");
        Assert.Contains("Sound: camera_1", Play.Output);
        Assert.True(Play.Find("PhotoPanel") != null && Play.Find("BtnPanel") != null && Play.Find("TopBar") == null);
        // While the panel is open, the hand and GameManager are both scaled to 0.8.
        Assert.Equal(Vector3.one * 0.8f, Play.Find("Hand").transform.localScale);
        Assert.Equal(Vector3.one * 0.8f, GameManager.instance.transform.localScale);
        Play.Do("wait 1");
        // One second in, the flash has faded almost to clear but is still present; 0.2 seconds
        // later it is destroyed.
        Assert.InRange(Play.Find("Flash").GetComponent<UnityEngine.UI.Image>().color.a, 0.01f, 0.15f);
        Play.Do("wait 0.2");
        Assert.Null(Play.Find("Flash"));
    }

    [Fact]
    public void SaveWritesTheCaptureIntoTheAlbumAndShowsTheGallery()
    {
        HandAfterRestartWithPermission();
        Assert.Null(Play.Find("Gallery"));
        Play.Do("click Photo", "click Save");
        // Single fails unless the save wrote exactly one PNG into the album.
        var file = Directory.GetFiles(Album(), "*.png").Single();
        Assert.Equal((1080, 1920), Play.PngSize(file));
        // pathImg stores only the file name, not the full path.
        Assert.Equal(Path.GetFileName(file), Progress.game.pathImg);
        Assert.Contains("Sound: Save\nToast: Save.", Play.Output.Replace("\r", ""));
        Play.Do("click Back");
        Assert.NotNull(Play.Find("TopBar/Gallery"));
    }

    [Fact]
    public void ShareWritesThePhotoAndSendsTheIntentWithTheButtonOffMeanwhile()
    {
        HandAfterRestartWithPermission();
        Play.Do("click Photo");
        var share = Play.Find("Share").GetComponent<UnityEngine.UI.Button>();
        bool offWhileSharing = false;
        // Running the click and the check inside one frame shows the button disabled during the
        // share and enabled again once the frame ends.
        Host.Frame(() => { share.onClick.Invoke(); offWhileSharing = !share.enabled; });
        Assert.True(offWhileSharing && share.enabled);
        // The shared file goes to persistentDataPath, not to the album.
        var file = Directory.GetFiles(Application.persistentDataPath, "*.png").Single();
        Assert.Equal((1080, 1920), Play.PngSize(file));
        Assert.Contains("currentActivity.startActivity(android.content.Intent)", Play.Output);
        var output = Play.Output.Replace("\r", "");
        // The file reaches the intent through FileProvider, with the application identifier plus
        // ".fileprovider" as the authority, and read permission is granted on the URI.
        Assert.Contains("Android: new java.io.File(" + file + ")\nAndroid: androidx.core.content.FileProvider.getUriForFile(com.unity3d.player.UnityPlayer.currentActivity, " + Application.identifier + ".fileprovider, java.io.File)", output);
        Assert.Contains("Intent.FLAG_GRANT_READ_URI_PERMISSION\nAndroid: android.content.Intent.addFlags(", output);
        Assert.Contains("setType(image/png)", output);
        Assert.DoesNotContain("file://", output);
    }

    [Fact]
    public void BackRestoresTheHandAndGalleryOpensTheSavedPhoto()
    {
        HandAfterRestartWithPermission();
        Play.Do("click Photo", "click Save", "click Back");
        Assert.Equal(Vector3.one, Play.Find("Hand").transform.localScale);
        // Back restores GameManager to scale one at this exact local position.
        Assert.Equal((Vector3.one, new Vector3(-0.3435138f, 0.95f, 0)), (GameManager.instance.transform.localScale, GameManager.instance.transform.localPosition));
        Assert.True(Play.Find("PhotoPanel") == null && Play.Find("BtnPanel") == null);
        Play.Do("click Gallery");
        // The gallery call climbs four levels up from persistentDataPath and then appends the
        // album name and the saved file name.
        Assert.Contains("PlaginClass.Call(com.unity3d.player.UnityPlayer.currentActivity, " + Application.persistentDataPath + "/../../../../" + AlbumName() + "/" + Progress.game.pathImg + ")", Play.Output);
    }

    [Fact]
    public void GalleryButtonShowsOnlyWhenTheAlbumHoldsAPng()
    {
        Play.NewRun();
        Play.Do("click Play");
        string album = Album();
        Directory.CreateDirectory(album);
        // A non-PNG file in the album does not make the gallery button appear.
        File.WriteAllText(Path.Combine(album, "notes.txt"), "");
        Play.Do("click ButtonsNails/1", "click BtnConfirm");
        Assert.Null(Play.Find("Gallery"));
        File.WriteAllText(Path.Combine(album, "photo.png"), "");
        // A second round trip re-checks the album, and the PNG now present shows the button.
        Play.Do("click ButtonsNails/1", "click BtnConfirm");
        Assert.NotNull(Play.Find("Gallery"));
    }

    [Fact]
    public void KeyKWritesAHighResolutionShotAndShowsIt()
    {
        Play.NewRun();
        Play.Do("click Play", "key k");
        // Key k writes screen_1.png at 2550 by 3300 under the Resources folder next to the test
        // binaries and shows it as a sprite.
        Assert.Equal((2550, 3300), Play.PngSize(Path.Combine(AppContext.BaseDirectory, "Resources", "screen_1.png")));
        Assert.Equal(2550, Play.Find("HiResScreenShots").GetComponent<SpriteRenderer>().sprite.texture.width);
    }
}
