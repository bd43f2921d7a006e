/*
 * Drives the hand screen through Play's text commands and checks scene objects, sprite names,
 * paint textures and Progress.game after each step. Every test starts with Play.NewRun, so statics
 * and the working folder are fresh, and then clicks Play to reach HandGame. A finger button
 * switches to FinderGame, where tools, scrolls and drags decorate that finger's nail, and
 * BtnConfirm brings the nail back to HandGame. The copy, reset and shape tests build on that round
 * trip and then check that the nails stay independent.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HandGameTests
{
    /// <summary>
    /// The colour a drag leaves on a nail when no ColorBar colour was picked, as the copy and shape
    /// tests expect at pixel (30, 45).
    /// </summary>
    static readonly Color Pink = new Color(1, 0.4f, 0.7f);

    /// <summary>
    /// A nail counts as decorated once its stikersOptions list holds any entry, and as plain at
    /// Count 0.
    /// </summary>
    static bool HasSticker(Nail nail) { return nail.stikersOptions.Count > 0; }

    [Fact]
    public void HandButtonShowsOnlyThatHand()
    {
        Play.NewRun();
        Play.Do("click Play", "click ButtonsColorHand/2");
        // Find yields null for a hand that isn't shown, so filtering hands 1 to 4 must leave
        // exactly hand 2.
        Assert.Equal(new[] { 2 }, Enumerable.Range(1, 4).Where(n => Play.Find("Hands/" + n) != null));
        Assert.Equal("2", Progress.game.Hand);
        Assert.Contains("Sound: N_2", Play.Output);
    }

    [Fact]
    public void NailShapeButtonMarksItselfShapesEveryNailAndShowsTheTutorial()
    {
        Play.NewRun();
        // A confirmed finger round trip alone does not bring up the tutorial, so the later NotNull
        // can only come from the shape pick.
        Play.Do("click Play", "click ButtonsNails/1", "click BtnConfirm");
        Assert.Null(Play.Find("Canvas/tutorial"));
        Play.Do("click ButtonsNailsUI/3");
        Assert.NotNull(Play.Find("ButtonsNailsUI/3/selected"));
        // Exactly one of the eight shape buttons carries a selected child, so picking shape 3
        // leaves no earlier mark behind.
        Assert.Single(Enumerable.Range(1, 8), n => Play.Find("ButtonsNailsUI/" + n + "/selected") != null);
        // All five nails take the sprite named after the picked shape, here nail3.
        Assert.All(Enumerable.Range(1, 5), n => Assert.Equal("nail3", Play.Nail(n).GetComponent<SpriteRenderer>().sprite.name));
        Assert.Equal("3", Progress.game.Nail);
        Assert.Contains("Sound: Button_05", Play.Output);
        Assert.NotNull(Play.Find("Canvas/tutorial"));
    }

    [Fact]
    public void FingerTapPutsItsNailOnTheBigNailOfTheChosenShapeAndHand()
    {
        Play.NewRun();
        Play.Do("click Play", "click ButtonsColorHand/3", "click ButtonsNailsUI/5", "click ButtonsNails/2");
        // The tuple checks three things in one assert: the scene switch, the finger stored as a
        // string, and the arrow tutorial flag.
        Assert.Equal(("FinderGame", "2", true), (Host.SceneName, Progress.game.Finger, Progress.tutorial.IsArrowTutorial));
        var big = Play.Find("FindersNails/5").transform;
        // The finger's nail is moved onto the big nail of shape 5, and its world scale equals the
        // big nail's local scale.
        Assert.Equal(big.position, Play.Nail(2).transform.position);
        Assert.Equal(big.localScale, Play.Nail(2).transform.lossyScale);
        Assert.Equal("nail5", Play.Nail(2).GetComponent<SpriteRenderer>().sprite.name);
        Assert.NotNull(Play.Find("Finders/3"));
        // While finger 2 is decorated, every other nail is inactive.
        Assert.All(new[] { 1, 3, 4, 5 }, n => Assert.False(Play.Nail(n).gameObject.activeSelf));
    }

    [Fact]
    public void ConfirmBringsTheDecoratedNailBackToItsPlaceWithItsCopyButton()
    {
        Play.NewRun();
        // Tools/4 followed by Scroll/4/1 adds a sticker, so the nail counts as decorated when it
        // returns.
        Play.Do("click Play", "click ButtonsNails/2", "click Tools/4", "click Scroll/4/1", "click BtnConfirm");
        Assert.Equal("HandGame", Host.SceneName);
        Assert.Equal(Play.Find("GameManager/place2").transform.position, Play.Nail(2).transform.position);
        Assert.True(HasSticker(Play.Nail(2)) && Play.Nail(2).gameObject.activeInHierarchy);
        Assert.NotNull(Play.Find("btnCopyList/2"));
        // A copy button appears only for the decorated finger.
        Assert.Null(Play.Find("btnCopyList/1"));
    }

    [Fact]
    public void CopyMakesTheOtherNailsIndependentCopiesAndNoCopiesNothing()
    {
        Play.NewRun();
        Play.Do("click Play", "click ButtonsNails/2", "drag GameManager/2 60 0", "click Tools/4", "click Scroll/4/1", "click BtnConfirm");
        // Answering No closes the panel and copies nothing, so nail 1 stays plain.
        Play.Do("click btnCopyList/2", "click CopyPanel/No");
        Assert.Null(Play.Find("CopyPanel"));
        Assert.False(HasSticker(Play.Nail(1)));
        Play.Do("click btnCopyList/2", "click CopyPanel/Yes");
        Assert.All(new[] { 1, 3, 4, 5 }, n =>
        {
            Assert.True(HasSticker(Play.Nail(n)));
            // Each copy carries nail 2's paint and sticker but keeps its own place on the hand.
            Assert.Equal(Pink, Play.Paint(Play.Nail(n)).GetPixel(30, 45));
            Assert.Equal(Play.Find("GameManager/place" + n).transform.position, Play.Nail(n).transform.position);
        });
        // Once the copy is used, finger 2's copy button is gone.
        Assert.Null(Play.Find("btnCopyList/2"));
        // Decorating nail 3 after the copy must change only nail 3: it gets blue paint and a
        // second sticker. The others keep white at (30, 40) and one sticker each, which shows the
        // copies share neither texture nor sticker list.
        Play.Do("click ButtonsNails/3", "click ColorBar/3", "drag GameManager/3 0 -60", "click Tools/4", "click Scroll/4/2", "click BtnConfirm");
        Assert.Equal(Color.blue, Play.Paint(Play.Nail(3)).GetPixel(30, 40));
        Assert.All(new[] { 1, 2, 4, 5 }, n =>
        {
            Assert.Equal(Color.white, Play.Paint(Play.Nail(n)).GetPixel(30, 40));
            Assert.Single(Play.Nail(n).stikersOptions);
        });
        Assert.Equal(2, Play.Nail(3).stikersOptions.Count);
        // No errors were logged over the whole run.
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ResetGivesPlainNailsOnTheFirstHandAndShapeAndSlidesThePanelUp()
    {
        Play.NewRun();
        Play.Do("click Play", "click ButtonsColorHand/2", "click ButtonsNailsUI/4", "click ButtonsNails/2", "drag GameManager/2 60 0");
        Play.Do("click Tools/4", "click Scroll/4/1", "click BtnConfirm", "click panelButton/Reset");
        float highest = 0;
        // The loop increments by calling Host.Frame, so the first sample is taken before any
        // frame. The peak of 125.1 above the resting 114.1 shows the panel rising past its rest
        // height before it settles.
        for (int frame = 0; frame < 100; frame++, Host.Frame()) highest = System.Math.Max(highest, Play.Find("NailPanel").GetComponent<RectTransform>().anchoredPosition.y);
        Assert.Equal(125.1f, highest, 2);
        Assert.Equal(114.1f, Play.Find("NailPanel").GetComponent<RectTransform>().anchoredPosition.y, 2);
        Assert.All(Enumerable.Range(1, 5), n =>
        {
            Assert.False(HasSticker(Play.Nail(n)));
            // Reset sets shape 8 and hand 1 even though shape 4 and hand 2 were picked before.
            Assert.Equal("nail8", Play.Nail(n).GetComponent<SpriteRenderer>().sprite.name);
            Assert.Equal(Color.white, Play.Paint(Play.Nail(n)).GetPixel(30, 45));
        });
        Assert.Equal(("8", "1"), (Progress.game.Nail, Progress.game.Hand));
        Assert.Null(Play.Find("btnCopyList/2"));
        var manager = GameManager.instance.transform;
        // Reset leaves exactly five Nail children under GameManager, so no extra nails are left
        // behind.
        Assert.Equal(5, Enumerable.Range(0, manager.childCount).Count(i => manager.GetChild(i).GetComponent<Nail>() != null));
    }

    [Fact]
    public void PaintSurvivesPickingTheSameShapeButNotAnotherShape()
    {
        Play.NewRun();
        // Shape 8 is the one in use here, so picking it again keeps the pink paint, while shape 3
        // then resets nail 2 to white.
        Play.Do("click Play", "click ButtonsNails/2", "drag GameManager/2 60 0", "click BtnConfirm", "click ButtonsNailsUI/8");
        Assert.Equal(Pink, Play.Paint(Play.Nail(2)).GetPixel(30, 45));
        Play.Do("click ButtonsNailsUI/3");
        Assert.Equal(Color.white, Play.Paint(Play.Nail(2)).GetPixel(30, 45));
    }
}
