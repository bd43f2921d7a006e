/*
 * Checks the menu scene and the switch to HandGame. It covers the menu music, stars that light for
 * a timed span, a storage grant carried into the next run, nails kept across Menu and Play, and
 * the command loop going on after an unknown path. Tests read the console text that Play captures,
 * together with Host's root objects, scene name and error list.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MenuPlaysItsMusicAndLightsStarsForFourSeconds()
    {
        Play.NewRun();
        // Carriage returns are stripped so the two expected lines match whatever newline Console
        // writes.
        Assert.Contains("Music: Menu\nMusic volume: 0.7", Play.Output.Replace("\r", ""));
        var stars = Host.Roots.Where(o => o.name.StartsWith("Star")).ToArray();
        var litFrames = new int[stars.Length];
        var longest = new int[stars.Length];
        for (int frame = 0; frame < 600; frame++)
        {
            Host.Frame();
            for (int i = 0; i < stars.Length; i++)
            {
                // Counts consecutive active frames per star and resets to zero when the star
                // hides, while longest keeps each star's longest streak.
                litFrames[i] = stars[i].activeSelf ? litFrames[i] + 1 : 0;
                longest[i] = System.Math.Max(longest[i], litFrames[i]);
                float scale = stars[i].transform.GetChild(0).localScale.x;
                // While a star is lit, its first child's x scale stays between 0.2 and 1.2.
                if (stars[i].activeSelf) Assert.InRange(scale, 0.2f, 1.2f);
            }
        }
        // Over 600 frames no streak passes 241 and at least one reaches 239, which allows 240
        // frames with one frame of slack either way.
        Assert.All(longest, n => Assert.True(n <= 241));
        Assert.Contains(longest, n => n >= 239);
    }

    [Fact]
    public void StorageGrantedOnTheDeviceIsSeenAtStart()
    {
        Play.NewRun();
        Assert.False(Progress.game.IsPermission);
        // The first run starts without permission. The grant is made, and a new run in the same
        // folder must read it at start.
        UniAndroidPermission.RequestPermission(AndroidPermission.WRITE_EXTERNAL_STORAGE);
        Play.NewRun(sameFolder: true);
        Assert.True(Progress.game.IsPermission);
    }

    [Fact]
    public void PlaySwitchesToHandGameWhoseViewStarts()
    {
        Play.NewRun();
        Play.Do("click Play");
        Assert.Equal("HandGame", Host.SceneName);
        Assert.Contains("Music: Game", Play.Output);
        Assert.All(Enumerable.Range(1, 5), n => Assert.True(Play.Nail(n).gameObject.activeInHierarchy));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MenuButtonHidesTheNailsAndPlayShowsTheSameNailsAgain()
    {
        Play.NewRun();
        Play.Do("click Play");
        var nails = Enumerable.Range(1, 5).Select(Play.Nail).ToList();
        Play.Do("click TopBar/Menu");
        Assert.Equal("Menu", Host.SceneName);
        Assert.All(nails, n => Assert.False(n.gameObject.activeSelf));
        Play.Do("click Play");
        // Play shows the very same Nail instances again instead of building new ones.
        Assert.Equal(nails, Enumerable.Range(1, 5).Select(Play.Nail));
        Assert.All(nails, n => Assert.True(n.gameObject.activeInHierarchy));
        // Going back to Menu and then to Play keeps one GameManager and one SceneLoader root, with
        // no duplicates.
        Assert.Single(Host.Roots, o => o.name == "GameManager");
        Assert.Single(Host.Roots, o => o.name == "SceneLoader");
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void UnknownPathIsReportedAndTheLoopGoesOnToTheEndOfInput()
    {
        Play.NewRun();
        // Program.Run reads lines until the end of input: the unknown path is reported and the
        // next line still switches the scene.
        Program.Run(new StringReader("click Nowhere\nclick Play\n"));
        Assert.Contains("no active object at Nowhere", Play.Output);
        Assert.Equal("HandGame", Host.SceneName);
    }
}
