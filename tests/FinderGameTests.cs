/*
 * Scripted play-through tests of the decorating screen. Each test starts a new run on finger 2 and
 * feeds Play.Do a list of click and drag steps, which run in the order given. The tests then read
 * the results back through Play.Find paths, the returned Nail's pattern managers and item lists,
 * painted texture pixels, the settings bar's height and Host.Errors, which several tests require
 * to stay empty. They cover painting, patterns, stickers, jewels, undo, tool switching and where a
 * colour choice goes.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class FinderGameTests
{
    /// <summary>
    /// Every test starts here: a new run, then the Play button, then the second button under
    /// ButtonsNails, whose Nail is returned for inspection.
    /// </summary>
    static Nail StartOnFinger2()
    {
        Play.NewRun();
        Play.Do("click Play", "click ButtonsNails/2");
        return Play.Nail(2);
    }

    /// <summary>
    /// Height of the settings bar. The first test expects -153 after one second; after a tool
    /// switch it is expected to rise past 125.1 and settle at 114.1.
    /// </summary>
    static float BarY() { return Play.Find("SettingsBar").GetComponent<RectTransform>().anchoredPosition.y; }

    /// <summary>
    /// Third child of the item's first child. The tests use its active state to tell which items
    /// show as editable for the current tool, so this depends on that child order.
    /// </summary>
    static GameObject Shown(Component item) { return item.transform.GetChild(0).GetChild(2).gameObject; }

    [Fact]
    public void BrushPaintsRoundDotsInItsColourAndTheEraserInTheErasColour()
    {
        var nail = StartOnFinger2();
        Play.Do("wait 1");
        // Before anything is placed, the eraser button must exist but the undo button must not.
        Assert.Equal(-153f, BarY());
        Assert.True(Play.Find("ButtonEraser") != null && Play.Find("BtnBackStep") == null);
        // A 60-unit horizontal stroke, then the nail's layer is saved as nail.png, whose size is
        // later read back as 60 by 90.
        Play.Do("drag GameManager/2 60 0", "png GameManager/2 nail.png");
        var texture = Play.Paint(nail);
        Assert.Equal(new Color(1, 0.4f, 0.7f), texture.GetPixel(30, 45));
        // Round dots: four pixels left of the sample is still painted, but four left and four up
        // stays white, so the brush covers a disc, not a square.
        Assert.Equal(texture.GetPixel(30, 45), texture.GetPixel(26, 45));
        Assert.Equal(Color.white, texture.GetPixel(26, 49));
        Assert.Equal((60, 90), Play.PngSize("nail.png"));
        // Colour 2 switches the brush to green for the next stroke, which is drawn 60 units
        // downward.
        Play.Do("click ColorBar/2", "drag GameManager/2 0 -60");
        Assert.Equal(Color.green, texture.GetPixel(30, 40));
        Play.Do("click ButtonEraser", "drag GameManager/2 60 0");
        Assert.Equal(Color.white, texture.GetPixel(34, 45));
        // The tool icon under ToolsGameObj/1 follows the tool, and picking any colour switches
        // back to the brush.
        Assert.True(Play.Find("ToolsGameObj/1/eraser") != null && Play.Find("ToolsGameObj/1/brush") == null);
        Play.Do("click ColorBar/1");
        Assert.True(Play.Find("ToolsGameObj/1/brush") != null && Play.Find("ToolsGameObj/1/eraser") == null);
    }

    [Fact]
    public void PatternButtonShowsOnlyItsPatternWhichTheBarTints()
    {
        var nail = StartOnFinger2();
        // Tool 2, then its third pattern button, then colour 1: only pattern3 may be active, it is
        // tinted red (index 2), and the selected marker moves from button 1 to button 3.
        Play.Do("click Tools/2", "click Scroll/2/3", "click ColorBar/1");
        Assert.Equal(new[] { "pattern3" }, nail.pattern1Manager.Patterns.Where(p => p.gameObject.activeSelf).Select(p => p.name));
        Assert.Equal(Color.red, nail.pattern1Manager.Patterns[2].color);
        Assert.True(Play.Find("Scroll/2/3/selected") != null && Play.Find("Scroll/2/1/selected") == null);
    }

    [Fact]
    public void Pattern2ShowsItsArtFrameAndHandlesWhichMoveAndResizeIt()
    {
        var nail = StartOnFinger2();
        Play.Do("click Tools/3", "click Scroll/3/2", "click ColorBar/3");
        var item = nail.pattern2Manager.Patterns[1];
        Assert.Equal(new[] { "p2_2" }, nail.pattern2Manager.Patterns.Where(p => p.gameObject.activeSelf).Select(p => p.name));
        Assert.Equal(("2patt_2", Color.blue), (item.sprite.sprite.name, item.sprite.color));
        Assert.True(item.frame.activeInHierarchy && Shown(item).activeInHierarchy);
        var at = item.transform.position;
        var size = item.transform.localScale;
        // A 96 by 48 drag is expected to move the item 0.5 by 0.25 world units, i.e. 192 drag
        // units per world unit; the scale handle turns 96 units into +2 of x scale.
        Play.Do("drag p2_2/content/handles/move 96 48");
        Assert.Equal(at + new Vector3(0.5f, 0.25f), item.transform.position);
        Play.Do("drag p2_2/content/handles/scale 96 0");
        Assert.Equal(size.x + 2, item.transform.localScale.x, 3);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void StickersAndJewelsAreAddedLayeredWithWorkingHandlesAndDeleted()
    {
        var nail = StartOnFinger2();
        Play.Do("click Tools/4", "click Scroll/4/1", "click Scroll/4/2");
        var first = nail.stikersOptions[0];
        Assert.Equal(new[] { "13_ds", "15_ds" }, nail.stikersOptions.Select(s => s.name));
        // The first sticker sits at z 189 with sorting order 12 and the second at z 187 with order
        // 14, so each newer sticker is 2 nearer and 2 orders higher.
        Assert.Equal((189f, 12, "sticker1"), (first.transform.localPosition.z, first.sprite.sortingOrder, first.sprite.sprite.name));
        Assert.Equal((187f, 14), (nail.stikersOptions[1].transform.localPosition.z, nail.stikersOptions[1].sprite.sortingOrder));
        // Sticker scale is expected to vary randomly between 0.7 and 1.3.
        Assert.InRange(first.transform.localScale.x, 0.7f, 1.3f);
        var at = first.transform.position;
        Play.Do("drag 13_ds/content/handles/move 0 96");
        Assert.Equal(at + new Vector3(0, 0.5f), first.transform.position);
        Play.Do("click 13_ds/content/handles/delete");
        Assert.Equal(new[] { "15_ds" }, nail.stikersOptions.Select(s => s.name));
        Assert.Null(Play.Find("13_ds"));
        Play.Do("click Tools/5", "click Scroll/5/3", "click Scroll/5/1");
        var jewel = nail.jewelryOptions[0];
        // Jewels start at z 100 and order 101; the first jewel added (button 3) is first in the
        // list.
        Assert.Equal((100f, 101, "Jewelry3"), (jewel.transform.localPosition.z, jewel.sprite.sortingOrder, jewel.sprite.sprite.name));
        Assert.True(Shown(jewel).activeInHierarchy);
        // On the jewel tool only jewels show as editable; going back to tool 4 reverses this.
        Assert.False(Shown(nail.stikersOptions[0]).activeInHierarchy);
        // Jewel names are read at run time rather than written into the step.
        Play.Do("click " + nail.jewelryOptions[1].name + "/content/handles/delete");
        Assert.Equal(new[] { jewel }, nail.jewelryOptions);
        Play.Do("click Tools/4");
        Assert.True(Shown(nail.stikersOptions[0]).activeInHierarchy && !Shown(jewel).activeInHierarchy);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void UndoHidesThePatternOrRemovesTheNewestItemUntilNoneIsLeft()
    {
        var nail = StartOnFinger2();
        Play.Do("click Tools/2", "click Scroll/2/1", "click BtnBackStep");
        Assert.DoesNotContain(nail.pattern1Manager.Patterns, p => p.gameObject.activeSelf);
        Play.Do("click Tools/3", "click Scroll/3/1", "click BtnBackStep");
        Assert.DoesNotContain(nail.pattern2Manager.Patterns, p => p.gameObject.activeSelf);
        Play.Do("click Tools/5", "click Scroll/5/1", "click Scroll/5/2", "click BtnBackStep");
        // Undo removes the newest jewel (Jewelry2), keeping Jewelry1.
        Assert.Equal("Jewelry1", nail.jewelryOptions.Single().sprite.sprite.name);
        // The second undo empties the list; the third has nothing left to undo and must log no
        // error.
        Play.Do("click BtnBackStep", "click BtnBackStep");
        Assert.Empty(nail.jewelryOptions);
        Assert.Null(Play.Find("GameManager/2/102_dj"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SwitchingToolsMarksItAndSlidesUpItsBar()
    {
        StartOnFinger2();
        Play.Do("click Tools/3");
        // Only tool 3 carries a marker, and switching is expected to print the sound N_2.
        Assert.Equal(new[] { 3 }, Enumerable.Range(1, 5).Where(n => Play.Find("Tools/" + n + "/marker") != null));
        Assert.Contains("Sound: N_2", Play.Output);
        var bar = Play.Find("Scroll/3");
        // The scroll view's content becomes bar 3, and bar 2 is removed.
        Assert.Equal(bar.transform, Play.Find("Scroll").GetComponent<UnityEngine.UI.ScrollRect>().content);
        Assert.Null(Play.Find("Scroll/2"));
        float highest = -1000;
        // The bar is read before each frame advances. It must overshoot to 125.1 within 100 frames
        // and end at 114.1, 11 units lower.
        for (int frame = 0; frame < 100; frame++, Host.Frame()) highest = System.Math.Max(highest, BarY());
        Assert.Equal(125.1f, highest, 3);
        Assert.Equal(114.1f, BarY(), 3);
    }

    [Fact]
    public void ColourReachesOnlyTheCurrentToolsPatternAndNotWithAName()
    {
        var nail = StartOnFinger2();
        // Pattern tool 3 is current when colour 1 is picked, so only its pattern turns red; the
        // earlier tool 2 pattern stays white.
        Play.Do("click Tools/2", "click Scroll/2/1", "click Tools/3", "click Scroll/3/1", "click ColorBar/1");
        Assert.Equal(Color.red, nail.pattern2Manager.Patterns[0].sprite.color);
        Assert.Equal(Color.white, nail.pattern1Manager.Patterns[0].color);
        // A colour change given a name is expected not to reach the pattern, which stays red.
        ColorBarView.OnColorChange(Color.green, "named");
        Assert.Equal(Color.red, nail.pattern2Manager.Patterns[0].sprite.color);
    }
}
