// The engine's part: builds the game's scenes and prefabs in code, as the engine would load them
// from its scene files, and registers them with the engine stand-in. The art is blank placeholders.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Game
{
    /// <summary>
    /// HandCount sets the hand sprites, finder sprites and hand colour buttons; NailShapes sets the
    /// nail art, the nail buttons and the big finder nails; Items sets how many of each sticker,
    /// jewelry and pattern exist and how many buttons each tool bar gets.
    /// </summary>
    const int HandCount = 4, NailShapes = 8, Items = 4;
    /// <summary>
    /// Each of the six colours becomes a colour button in FinderGame, and ColorBarView sends a
    /// button's Image colour when it is clicked; the pink entry equals the StartColor given to
    /// FinderView.
    /// </summary>
    static readonly Color[] Palette = { Color.red, Color.green, Color.blue, new Color(1, 0.4f, 0.7f), new Color(1, 0.85f, 0), Color.black };

    /// <summary>Registers the scenes and prefabs and starts the Menu scene with its first frame.</summary>
    public static void Start()
    {
        // Scenes are registered as builder methods under names, and Menu is loaded by its name at
        // the end of Start.
        Host.RegisterScene("Menu", Menu);
        Host.RegisterScene("HandGame", HandGame);
        Host.RegisterScene("FinderGame", FinderGame);
        // Makes art "nail1".."nail8"; GameManager.ChangeNails loads "nail{name}", so the shape
        // names 1..8 must match these, and the Nail prefab below reads "nail8".
        for (int n = 1; n <= NailShapes; n++) Art("nail" + n, 60, 90);
        // For n = 1..4 this makes "sticker1".."sticker4" (40x40), "Jewelry1".."Jewelry4" (24x24)
        // and "2patt_1".."2patt_4" (50x50).
        for (int n = 1; n <= Items; n++)
        {
            Art("sticker" + n, 40, 40);
            Art("Jewelry" + n, 24, 24);
            Art("2patt_" + n, 50, 50);
        }
        // GameManager.Set instantiates Resources.Load("Nail"), so this name must match; each new
        // nail starts with the sprite of "nail8", which is loaded when the prefab is built and so
        // must already be registered then.
        Host.RegisterPrefab("Nail", () =>
        {
            var nail = Obj("Nail", null, typeof(SpriteRenderer), typeof(Nail));
            nail.GetComponent<SpriteRenderer>().sprite = ArtSprite("nail8");
            return nail;
        });
        Host.RegisterPrefab("Pattern1", () =>
        {
            var manager = Obj("Pattern1", null, typeof(Pattern1Manager));
            // The query is lazy; ToList on the next line runs it once, so each child
            // "pattern1".."pattern4" is made exactly once before the loop.
            var patterns = Enumerable.Range(1, Items).Select(n => Obj("pattern" + n, manager.transform, typeof(SpriteRenderer)));
            foreach (var p in patterns.ToList())
            {
                p.GetComponent<SpriteRenderer>().sprite = Placeholder(p.name, 50, 50);
                p.SetActive(false);
                // The children are added to Patterns in order, so Patterns[0] is "pattern1"; each
                // starts inactive.
                manager.GetComponent<Pattern1Manager>().Patterns.Add(p.GetComponent<SpriteRenderer>());
            }
            return manager;
        });
        Host.RegisterPrefab("Pattern2", () =>
        {
            var manager = Obj("Pattern2", null, typeof(Pattern2Manager));
            for (int n = 1; n <= Items; n++)
            {
                // Pattern2 items are not deletable, so they get no delete handle; each is hidden
                // and added to Patterns in order p2_1..p2_4.
                var item = Item("p2_" + n, false);
                item.transform.SetParent(manager.transform);
                item.SetActive(false);
                manager.GetComponent<Pattern2Manager>().Patterns.Add(item.GetComponent<OptionsPanel>());
            }
            return manager;
        });
        // Frames are deletable items, so they also get a delete handle wired to an EventManager.
        Host.RegisterPrefab("FrameStikers", () => Item("FrameStikers", true));
        Host.RegisterPrefab("FrameJewelry", () => Item("FrameJewelry", true));
        Host.LoadScene("Menu");
        // One frame runs right after loading, just as Program.Run runs one after each command.
        Host.Frame();
    }

    static void Menu()
    {
        MainCamera();
        Obj("SceneLoader", null, typeof(SceneLoader));
        var stars = Enumerable.Range(1, 6).Select(n =>
        {
            var star = Obj("Star" + n, null);
            // x goes from -2 in steps of 0.8 (n=1 gives -2, n=6 gives 2), and y is 4 for odd n and
            // 3 for even n, so the stars zigzag.
            star.transform.position = new Vector3(-2 + 0.8f * (n - 1), 3 + n % 2, 0);
            Obj("glow", star.transform, typeof(SpriteRenderer));
            star.SetActive(false);
            return star;
        }).ToList();
        // Set matches the anonymous property "stars" to a field of that exact name on
        // MainMenuController.
        Set(Obj("MainMenuController", null, typeof(MainMenuController)).GetComponent<MainMenuController>(), new { stars });
        var canvas = Ui("Canvas", null);
        // The Play button gets a persistent listener that switches to HandGame.
        Host.AddPersistentListener(Btn("Play", canvas).onClick, () => SceneLoader.Instance.SwitchToScene(Scenes.HandGame));
    }

    static void HandGame()
    {
        MainCamera();
        // GameManager reads NailsManager.Nails when it makes its nails, so both components share
        // one object and both fields are filled below.
        var manager = Obj("GameManager", null, typeof(GameManager), typeof(NailsManager));
        manager.transform.position = new Vector3(-0.3435138f, 0.95f, 0);
        // These are the five nail places as local offsets from the manager: x runs from -0.9 to
        // 1.5 in steps of 0.6, and y rises to 1.7 in the middle, tracing an arc.
        var places = new[] { new Vector3(-0.9f, 0.9f), new Vector3(-0.3f, 1.5f), new Vector3(0.3f, 1.7f), new Vector3(0.9f, 1.5f), new Vector3(1.5f, 0.9f) };
        // Places are named "place1".."place5" and are children of the manager, so their world
        // position is the manager's position plus the offset.
        var placeObjects = places.Select((p, i) => { var o = Obj("place" + (i + 1), manager.transform); o.transform.localPosition = p; return o; }).ToList();
        Set(manager.GetComponent<NailsManager>(), new { Nails = placeObjects });
        Set(manager.GetComponent<GameManager>(), new { NailsManager = manager.GetComponent<NailsManager>() });

        var hand = Obj("Hand", null);
        var handsParent = Obj("Hands", hand.transform).transform;
        // There are four hand sprites named "1".."4" under Hand/Hands.
        var hands = Enumerable.Range(1, HandCount).Select(n => Obj(n.ToString(), handsParent, typeof(SpriteRenderer))).ToList();
        var fingers = Obj("ButtonsNails", null).transform;
        var copies = Obj("btnCopyList", null).transform;
        for (int i = 0; i < places.Length; i++)
        {
            // Each finger collider sits at the world point of its place, for example place 1 at
            // (-0.3435, 0.95) + (-0.9, 0.9) = (-1.2435, 1.85); its name "1".."5" is what
            // ButtonCollider reports when it is tapped.
            Obj((i + 1).ToString(), fingers, typeof(BoxCollider2D), typeof(ButtonCollider)).transform.position = manager.transform.position + places[i];
            var copy = Obj((i + 1).ToString(), copies, typeof(BoxCollider2D), typeof(EventManager));
            // Copy targets sit 0.8 above their fingers and start hidden; each one's EventManager
            // raises MouseDown when pressed.
            copy.transform.position = manager.transform.position + places[i] + new Vector3(0, 0.8f);
            copy.SetActive(false);
        }

        var canvas = Ui("Canvas", null);
        var colorHand = Ui("ButtonsColorHand", canvas);
        var nailPanel = Ui("NailPanel", canvas);
        var nailButtonsParent = Ui("ButtonsNailsUI", nailPanel);
        // There are eight nail shape buttons "1".."8", each with an icon and a hidden "selected"
        // mark.
        var nailButtons = Enumerable.Range(1, NailShapes).Select(n => Marked(n.ToString(), nailButtonsParent)).ToList();
        var topBar = Ui("TopBar", canvas);
        var panelButton = Ui("panelButton", canvas);
        var copyPanel = Ui("CopyPanel", canvas);
        var photoPanel = Ui("PhotoPanel", canvas);
        var btnPanel = Ui("BtnPanel", canvas);
        var flash = Ui("Flash", canvas, typeof(Image));
        var menu = Btn("Menu", topBar);
        // The Menu button goes back to the Menu scene; the same button is also passed to GameView
        // as btnMenu.
        Host.AddPersistentListener(menu.onClick, () => SceneLoader.Instance.SwitchToScene(Scenes.Menu));
        var backPhoto = Obj("backPhoto", null);
        var backPhotoFaska = Obj("backPhotoFaska", null);
        var view = Obj("GameView", null, typeof(GameView), typeof(Platform.Android.PermissionProvider));
        // Every property name must equal a GameView field. ButtonsNails and btnCopyList are read
        // back in child order, so index i belongs to finger i+1. CurveButton rises from 1 to 1.3
        // at the midpoint and returns to 1.
        Set(view.GetComponent<GameView>(), new
        {
            ButtonsColorHand = Enumerable.Range(1, HandCount).Select(n => Btn(n.ToString(), colorHand)).ToList(),
            Hands = hands,
            Nails = placeObjects,
            ButtonsNails = Enumerable.Range(0, fingers.childCount).Select(i => fingers.GetChild(i).GetComponent<ButtonCollider>()).ToList(),
            ButtonsNailsUI = nailButtons,
            tutorial = Ui("tutorial", canvas).gameObject,
            HandGame = hand,
            panelButton = panelButton.gameObject,
            NailPanel = nailPanel,
            btnResetNails = Btn("Reset", panelButton),
            btnConfirmNails = Btn("Confirm", panelButton),
            btnSreenshoot = Btn("Photo", topBar),
            PhotoPanel = photoPanel.gameObject,
            BtnPanel = btnPanel.gameObject,
            img = Ui("img", photoPanel, typeof(Image)).GetComponent<Image>(),
            Flash = flash.GetComponent<Image>(),
            btnShare = Btn("Share", btnPanel),
            btnSave = Btn("Save", btnPanel),
            btnBack = Btn("Back", btnPanel),
            btnMenu = menu,
            btnGallery = Btn("Gallery", topBar),
            btnPermisson = Btn("Permission", topBar),
            btnCopy = Btn("Copy", canvas),
            tranHand = hand.transform,
            backPhoto,
            backPhotoFaska,
            Permission = view.GetComponent<Platform.Android.PermissionProvider>(),
            CurveButton = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 1.3f), new Keyframe(1, 1)),
            panel = copyPanel.gameObject,
            bntYesPanelCopy = Btn("Yes", copyPanel),
            bntNOPanelCopy = Btn("No", copyPanel),
            btnCopyList = Enumerable.Range(0, copies.childCount).Select(i => copies.GetChild(i).GetComponent<EventManager>()).ToList(),
            offObjects = new[] { colorHand.gameObject, nailPanel.gameObject, topBar.gameObject }.ToList(),
        });
        // These are hidden only after GameView holds references to them.
        foreach (var o in new[] { photoPanel.gameObject, btnPanel.gameObject, flash.gameObject, copyPanel.gameObject, backPhoto, backPhotoFaska }) o.SetActive(false);
        var shots = Obj("HiResScreenShots", null, typeof(SpriteRenderer), typeof(HiResScreenShots));
        // The screenshot component gets the SpriteRenderer on its own object as its field
        // "sprite".
        Set(shots.GetComponent<HiResScreenShots>(), new { sprite = shots.GetComponent<SpriteRenderer>() });
    }

    static void FinderGame()
    {
        MainCamera();
        var finderGame = Obj("FinderGame1", null);
        var findersParent = Obj("Finders", finderGame.transform).transform;
        // There are four finder sprites named "1".."4" under FinderGame1/Finders.
        var finders = Enumerable.Range(1, HandCount).Select(n => Obj(n.ToString(), findersParent, typeof(SpriteRenderer))).ToList();
        var bigNailsParent = Obj("FindersNails", finderGame.transform).transform;
        var findersNails = Enumerable.Range(1, NailShapes).Select(n =>
        {
            var big = Obj(n.ToString(), bigNailsParent);
            // All eight big nails sit at world (0,1,0) at four times scale;
            // GameManager.SetFinderNails copies this position and scale onto the current finger's
            // nail.
            big.transform.position = new Vector3(0, 1, 0);
            big.transform.localScale = new Vector3(4, 4, 1);
            return big;
        }).ToList();

        var canvas = Ui("Canvas", null);
        var settingsBar = Ui("SettingsBar", canvas);
        var scroll = Ui("Scroll", settingsBar, typeof(ScrollRect));
        // Range(2, 4) yields bars named "2".."5", so bars[0] is "2" and holds Pattern1Buttons, up
        // to bars[3], which is "5" and holds JewelrysButtons; all bars start hidden.
        var bars = Enumerable.Range(2, 4).Select(n => Ui(n.ToString(), scroll)).ToList();
        // Each call makes four marked buttons "1".."4" in the given bar.
        Func<RectTransform, Button[]> itemButtons = bar => Enumerable.Range(1, Items).Select(n => Marked(n.ToString(), bar)).ToArray();
        var toolsPanel = Ui("Tools", canvas);
        var eraser = Btn("ButtonEraser", canvas);
        var colorPanel = Ui("ColorPanel", canvas);
        var colorBar = Ui("ColorBar", canvas, typeof(ColorBarView));
        // Each colour button "1".."6" gets its Palette colour on its Image, and that colour is
        // what ColorBarView sends.
        var colors = Palette.Select((c, i) => { var b = Btn((i + 1).ToString(), colorBar); b.GetComponent<Image>().color = c; return b; }).ToList();
        Set(colorBar.GetComponent<ColorBarView>(), new { panel = colorPanel.gameObject, ColorButtons = colors });
        // The colour panel starts hidden; ColorBarView shows it through OnShowColorPanel.
        colorPanel.gameObject.SetActive(false);
        bars.ForEach(b => b.gameObject.SetActive(false));

        // The brush is tool "1" under ToolsGameObj, and its brush and eraser icons are children
        // that Brush.ShowEraser switches between.
        var brush = Obj("1", Obj("ToolsGameObj", null).transform, typeof(Brush));
        Set(brush.GetComponent<Brush>(), new { brushIcon = Obj("brush", brush.transform), eraserIcon = Obj("eraser", brush.transform) });
        // There are five tool buttons, each with a "marker" child. Eras is white and StartColor is
        // the same pink as Palette[3].
        Set(Obj("FinderView", null, typeof(FinderView)).GetComponent<FinderView>(), new
        {
            BtnConfirm = Btn("BtnConfirm", canvas),
            BtnBackStep = Btn("BtnBackStep", canvas),
            BtnEraser = eraser,
            SettingsBar = settingsBar,
            Eras = Color.white,
            StartColor = new Color(1, 0.4f, 0.7f),
            FinderGame1 = finderGame,
            Finders = finders,
            FindersNails = findersNails,
            scroll = scroll.GetComponent<ScrollRect>(),
            ToolsGameObj = new[] { brush },
            Tools = Enumerable.Range(1, 5).Select(n => { var b = Btn(n.ToString(), toolsPanel); Ui("marker", b.transform); return b; }).ToList(),
            ToolsBar = bars.Select(b => b.gameObject).ToList(),
            offTool = new[] { eraser.gameObject, toolsPanel.gameObject },
            Pattern1Buttons = itemButtons(bars[0]),
            Pattern2Buttons = itemButtons(bars[1]),
            StikersButtons = itemButtons(bars[2]),
            JewelrysButtons = itemButtons(bars[3]),
            colorPanel = colorPanel.gameObject,
        });
    }

    /// <summary>item [OptionsPanel] > content > sprite, frame, handles > move, scale (and delete).</summary>
    static GameObject Item(string name, bool deletable)
    {
        var item = Obj(name, null, typeof(OptionsPanel));
        var content = Obj("content", item.transform);
        var sprite = Obj("sprite", content.transform, typeof(SpriteRenderer));
        var frame = Obj("frame", content.transform);
        var handles = Obj("handles", content.transform);
        // The move handle sits at the item's centre, and the scale handle sits at (0.25, -0.25)
        // below and right of it.
        Handle(Obj("move", handles.transform, typeof(BoxCollider2D), typeof(DragAndDrop), typeof(MoveHandle)), item, Vector3.zero);
        Handle(Obj("scale", handles.transform, typeof(BoxCollider2D), typeof(DragAndDrop), typeof(ScaleHandle)), item, new Vector3(0.25f, -0.25f));
        var delete = deletable ? Obj("delete", handles.transform, typeof(BoxCollider2D), typeof(EventManager)) : null;
        // Only deletable items get a delete handle, placed at (-0.25, 0.25) above and left of the
        // centre.
        if (delete != null) delete.transform.localPosition = new Vector3(-0.25f, 0.25f);
        // For items that are not deletable, delete is null, so the OptionsPanel field delete is
        // null too.
        Set(item.GetComponent<OptionsPanel>(), new { sprite = sprite.GetComponent<SpriteRenderer>(), frame, delete = delete?.GetComponent<EventManager>() });
        return item;
    }

    static void Handle(GameObject handle, GameObject target, Vector3 at)
    {
        handle.transform.localPosition = at;
        // Inside this class the simple name Handle means this method, so the enum has to be
        // reached through global::Handle.
        Set(handle.GetComponent<Handle>(), new { Drag = handle.GetComponent<DragAndDrop>(), Target = target.transform, Axis = global::Handle.HandleAxis.XY });
    }

    /// <summary>Blank placeholder art: an asset whose sprite is a white texture of that size.</summary>
    static void Art(string name, int width, int height)
    {
        // The sprite is made once, so every instance of this prefab shares the same sprite and
        // texture.
        var sprite = Placeholder(name, width, height);
        Host.RegisterPrefab(name, () => { var art = Obj(name, null, typeof(SpriteRenderer)); art.GetComponent<SpriteRenderer>().sprite = sprite; return art; });
    }

    static Sprite Placeholder(string name, int width, int height)
    {
        // The sprite covers the whole texture, its pivot is at the centre, and the texture takes
        // the given name.
        return Sprite.Create(new Texture2D(width, height) { name = name }, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
    }

    static Sprite ArtSprite(string name)
    {
        // This loads a prefab registered by Art and takes its sprite; the name must already be
        // registered.
        return ((GameObject)Resources.Load(name)).GetComponent<SpriteRenderer>().sprite;
    }

    static void MainCamera()
    {
        // The camera sits at z = -10, in front of the z = 0 plane where the scene objects are.
        Obj("Main Camera", null, typeof(Camera)).transform.position = new Vector3(0, 0, -10);
    }

    static GameObject Obj(string name, Transform parent, params Type[] components)
    {
        // The components are added when the object is created, in the order given.
        var go = new GameObject(name, components);
        // Passing false keeps the new object's local zero position and unit scale, so they become
        // relative to the parent.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static RectTransform Ui(string name, Transform parent, params Type[] components)
    {
        // RectTransform goes first so the object gets a RectTransform as its transform, which the
        // cast depends on.
        return (RectTransform)Obj(name, parent, components.Prepend(typeof(RectTransform)).ToArray()).transform;
    }

    static Button Btn(string name, Transform parent)
    {
        return Ui(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
    }

    /// <summary>A choice button: child 0 its icon, child 1 the mark of the chosen one.</summary>
    static Button Marked(string name, Transform parent)
    {
        var button = Btn(name, parent);
        Ui("icon", button.transform);
        // Only "icon" is shown at first; the "selected" mark stays hidden until a choice turns it
        // on.
        Ui("selected", button.transform).gameObject.SetActive(false);
        return button;
    }

    /// <summary>Fills fields by name, as the scene file would; lists are made from any sequence.</summary>
    static T Set<T>(T target, object values)
    {
        foreach (var p in values.GetType().GetProperties())
        {
            // Each anonymous property must name an instance field of the target's type, public or
            // private; if none exists, field is null and the access below throws.
            var field = target.GetType().GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var value = p.GetValue(values);
            // If a sequence does not fit the field's type, for example an array given for a List
            // field, a new instance of the field type is made with its parameterless constructor
            // and filled item by item. A value that already fits, such as a string for a string
            // field, is assigned as it is.
            if (value is IEnumerable items && !field.FieldType.IsInstanceOfType(value))
            {
                var list = (IList)Activator.CreateInstance(field.FieldType);
                foreach (var item in items) list.Add(item);
                value = list;
            }
            field.SetValue(target, value);
        }
        return target;
    }
}
