// Shared builders for the tests, and the fresh state each test starts from.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Base of every test class: each test starts from fresh engine state, PlayerPrefs and game statics.</summary>
public abstract class GameTest
{
    protected readonly string DataPath;

    protected GameTest()
    {
        DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Player.Reset(DataPath);
        Messenger.Cleanup();
        Loading.current = null;
        MapScene.BackTimes = 0;
        StepChoose.ChooseName = null;
        StepChoose.MoldIndex = 1;
        CharacterSceneScript.Mode = CharacterSceneScript.SceneMode.AddPhoto;
        CharacterSceneScript.CurrentFood = null;
        StepChooseCupMold.MeatName = null;
        StepChooseCupMold.MoldIndex = 1;
        Tobox.IsDisPlaySave = false;
        StepChooseToast.MeatName = null;
        StepChooseToast.MoldIndex = 1;
        StepDec.stikeindex = null;
        A_MyfoodChoose_Help.count = 0;
        A_MyfoodChoose_Help.Yes1 = A_MyfoodChoose_Help.Yes2 = A_MyfoodChoose_Help.Yes3 = true;
        A_MyfoodChoose_Help.Yes4 = A_MyfoodChoose_Help.Yes5 = A_MyfoodChoose_Help.Yes6 = true;
        BurgerCutView.BugerURL = BurgerCutView.BugerURL_U = CookRice.sushi1URL = CookMeat.MeatURL = null;
        BurgerScene.Issushi2 = BurgerScene.Issushi3 = CharacterSceneScript.Buger = CharacterSceneScript.ISsushi2 = false;
        StepChooseMeatMold.MeatName = null;
        StepChooseMeatMold.MoldIndex = 1;
    }

    protected static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        go.SetActive(active);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    protected static T Make<T>(string name, Transform parent = null, bool active = true) where T : Component
        => Make(name, parent, active).AddComponent<T>();

    /// <summary>The sounds AudioManager holds under a path's name (playing, or left from a one-shot not yet over).</summary>
    protected static AudioSource[] Sounds(string path) =>
        AudioManager.Instance.GetComponentsInChildren<AudioSource>().Where(s => s.name == path).ToArray();

    /// <summary>Gives a path a silent clip of the given length, so each sound of it stays long enough to be counted.</summary>
    protected static void RegisterSound(string path, float seconds) =>
        Player.RegisterAsset(path, AudioClip.Create(path, (int)(44100 * seconds), 1, 44100, false));

    /// <summary>What the game logs to standard output while <paramref name="run"/> runs.</summary>
    protected static string CaptureLog(Action run)
    {
        var old = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { run(); } finally { Console.SetOut(old); }
        return log.ToString();
    }

    protected static Camera MakeCamera()
    {
        var cam = Make<Camera>("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        return cam;
    }
}

/// <summary>Builders for the step framework: the Next button, sprites, drags and taps through the input stand-in.</summary>
public abstract class StepTest : GameTest
{
    /// <summary>A GameUIController (or subclass) with its Next button, as a making scene holds it.</summary>
    protected static T MakeNextButtonUI<T>() where T : GameUIController
    {
        var canvas = Make("Canvas", null, false);
        var ui = canvas.AddComponent<T>();
        ui.nextBtn = Make<UnityEngine.UI.Button>("NextBtn", canvas.transform);
        canvas.SetActive(true);
        return ui;
    }

    /// <summary>A sprite with a 1 x 1 BoxCollider2D at a world position.</summary>
    protected static BoxCollider2D MakeSprite(string name, Vector3 position, Transform parent = null)
    {
        var col = Make<BoxCollider2D>(name, parent);
        col.gameObject.AddComponent<SpriteRenderer>();
        col.size = Vector2.one;
        col.transform.position = position;
        return col;
    }

    /// <summary>A draggable tool (SpriteDrag + SpriteDragHoverListener) whose targets are the given colliders.</summary>
    protected static SpriteDragHoverListener MakeDragTool(string name, Vector3 position, params Collider2D[] targets)
    {
        var col = MakeSprite(name, position);
        col.gameObject.AddComponent<SpriteDrag>();
        var listener = col.gameObject.AddComponent<SpriteDragHoverListener>();
        listener.specifiedTargets = targets;
        return listener;
    }

    // A bar with a scrolling list; each icon's button calls the handler with the icon, as the scene wires it.
    protected static Button[] MakeIconBar(RectTransform bar, System.Action<GameObject> onClick, params string[] names)
    {
        bar.gameObject.AddComponent<ScrollRect>().content = Make<RectTransform>("Content", bar);
        var icons = new Button[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            var icon = icons[i] = Make<Button>(names[i], bar.GetComponent<ScrollRect>().content);
            icon.onClick.AddListener(() => onClick(icon.gameObject));
        }
        return icons;
    }

    protected static Vector3 ToScreen(Vector3 world) => Camera.main.WorldToScreenPoint(world);

    /// <summary>Presses at a world point, drags in a few frames to another, and releases there.</summary>
    protected static void DragTo(Vector3 from, Vector3 to)
    {
        Input.SetMouse(ToScreen(from), true);
        Player.Step();
        for (int i = 1; i <= 3; i++)
        {
            Input.SetMouse(ToScreen(Vector3.Lerp(from, to, i / 3f)), true);
            Player.Step();
        }
        Input.SetMouse(ToScreen(to), false);
        Player.Step();
    }

    /// <summary>Taps (press and release) at a world point: SpriteLayerInputManager sends OnDown, OnUp, OnClick.</summary>
    protected static void Tap(Vector3 world)
    {
        Input.SetMouse(ToScreen(world), true);
        Player.Step();
        Input.SetMouse(ToScreen(world), false);
        Player.Step();
    }
}

/// <summary>Builders for the character scene.</summary>
public abstract class CharacterSceneTest : StepTest
{
    protected static T MakeUI<T>(string name, Transform parent, Vector2 size) where T : Component
    {
        var go = Make(name, parent);
        var rt = go.AddComponent<RectTransform>();
        rt.sizeDelta = size;
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>
    /// The character scene as CharacterSceneScript reads it; call inside a scene builder. An overlay Canvas (screen
    /// pixels) holds the Home and Next buttons and the hidden portrait window (camera preview, picture, portrait frame,
    /// its buttons, the WebCamTextureHelper wired to OnInit). Characters boy, girl1, girl2, girl3 (Armature with
    /// BodyParts: head (its mesh), head/Face, head/hair hidden by a photo, hand) stand at x = -3, -1, 1, 3, y = -1.97,
    /// each with a tap slot (ClickableSlot -> OnClickAddPhoto(i)) that ColliderEventScript routes taps to. The page
    /// sits on its own RectTransform object; GlobalTouch is in the scene.
    /// </summary>
    protected static CharacterSceneScript MakeCharacterScene()
    {
        MakeCamera();
        Make<GlobalTouch>("GlobalTouch");
        Make<ColliderEventScript>("ColliderEvents");
        var canvas = MakeUI<Canvas>("Canvas", null, new Vector2(Screen.width, Screen.height));
        canvas.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f);
        var page = MakeUI<CharacterSceneScript>("Page", null, new Vector2(100, 100));
        page.cavans = (RectTransform)canvas.transform;
        page.Bgpictrue = Make<DynamicAsset>("Bg").transform;
        page.HomeButton = MakeUI<UnityEngine.UI.Button>("Home", canvas.transform, new Vector2(100, 100));
        page.NextButton = MakeUI<UnityEngine.UI.Button>("Next", canvas.transform, new Vector2(100, 100));
        page.NextButton.gameObject.SetActive(false);
        page.Desk = Make<SpriteRenderer>("Desk");

        page.portraitWindow = MakeUI<RectTransform>("PortraitWindow", canvas.transform, new Vector2(700, 900));
        page.portraitWindow.gameObject.SetActive(false);
        page.CameraPreview = MakeUI<UnityEngine.UI.RawImage>("CameraPreview", page.portraitWindow, new Vector2(600, 600));
        page.CameraPreview.gameObject.AddComponent<UnityEngine.UI.AspectRatioFitter>();
        page.AlbumOrCamearImage = MakeUI<UnityEngine.UI.RawImage>("Picture", page.portraitWindow, new Vector2(600, 600));
        page.portraitImage = MakeUI<UnityEngine.UI.RawImage>("Portrait", page.portraitWindow, new Vector2(300, 300));
        var buttons = MakeUI<RectTransform>("Buttons", page.portraitWindow, new Vector2(700, 100));
        page.uiLayer = new[] { buttons };
        page.closeBtn = MakeUI<UnityEngine.UI.Button>("Close", buttons, new Vector2(80, 80));
        page.turnBtn = MakeUI<UnityEngine.UI.Button>("Turn", buttons, new Vector2(80, 80));
        page.resetBtn = MakeUI<UnityEngine.UI.Button>("Reset", buttons, new Vector2(80, 80));
        page.takeBtn = MakeUI<UnityEngine.UI.Button>("Take", buttons, new Vector2(80, 80));
        page.albumBtn = MakeUI<UnityEngine.UI.Button>("Album", buttons, new Vector2(80, 80));
        page.m_WebCameTexHelper = Make<WebCamTextureHelper>("WebCam", page.portraitWindow);
        page.m_WebCameTexHelper.OnInitedEvent = new UnityEngine.Events.UnityEvent();
        page.m_WebCameTexHelper.OnInitedEvent.AddListener(page.OnInit);

        var people = Make("Characters");
        var rigs = new Bone2D.Armature[4];
        page.ClickSlots = new ClickableSlot[4];
        page.PersonHead_P = new Transform[0];
        string[] names = { "boy", "girl1", "girl2", "girl3" };
        for (int i = 0; i < 4; i++)
        {
            rigs[i] = Make<Bone2D.Armature>(names[i], people.transform);
            rigs[i].transform.localPosition = new Vector3(-3 + 2 * i, -1.97f);
            var body = rigs[i].gameObject.AddComponent<BodyParts>();
            var head = Make<MeshRenderer>("head", rigs[i].transform);
            body.Face = Make<SpriteRenderer>("Face", head.transform);
            body.HideParts = new[] { Make("hair", head.transform).transform };
            body.Hand = Make("hand", rigs[i].transform).transform;
            var slot = Make<ClickableSlot>("slot", rigs[i].transform);
            slot.gameObject.AddComponent<MeshRenderer>();
            slot.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 3f);
            slot.OnClick = new UnityEngine.Events.UnityEvent();
            int n = i;
            slot.OnClick.AddListener(() => page.OnClickAddPhoto(n));
            page.ClickSlots[i] = slot;
        }
        page.boy = rigs[0]; page.girl1 = rigs[1]; page.girl2 = rigs[2]; page.girl3 = rigs[3];
        return page;
    }
}

/// <summary>
/// Builders for painting: painters (RenderTexturePainter canvases, 100 canvas pixels a world unit),
/// tools on a camera canvas, and UI drags delivered to a UGUIDrag as the EventSystem would.
/// </summary>
public abstract class PaintTest : StepTest
{
    protected PaintTest()
    {
        typeof(BaseTool).GetField("currentTool", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
    }

    /// <summary>A texture of one colour.</summary>
    protected static Texture2D Solid(int w, int h, Color color)
    {
        var tex = new Texture2D(w, h);
        var pixels = new Color[w * h];
        Array.Fill(pixels, color);
        tex.SetPixels(pixels);
        return tex;
    }

    /// <summary>An initialised painter centred at a world point: size x size canvas pixels (size / 100 world units).</summary>
    protected static RenderTexturePainter MakePainter(string name, Vector3 position, int size = 200,
        RenderTexturePainter.PaintType type = RenderTexturePainter.PaintType.Scribble, Texture2D source = null, bool erase = false)
    {
        var painter = Make<RenderTexturePainter>(name);
        painter.transform.position = position;
        painter.paintType = type;
        painter.sourceTexture = source;
        painter.useSourceTexSize = false;
        painter.canvasWidth = painter.canvasHeight = size;
        painter.isErase = erase;
        painter.Init();
        return painter;
    }

    /// <summary>A Screen Space - Camera canvas on the main camera (made if missing), as the tool bars sit in.</summary>
    protected static Canvas MakeToolCanvas()
    {
        var cam = Camera.main != null ? Camera.main : MakeCamera();
        var canvas = Make<Canvas>("Canvas");
        canvas.gameObject.AddComponent<RectTransform>();
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        canvas.worldCamera = cam;
        return canvas;
    }

    /// <summary>A tool of type T at a world point on the canvas, with an Image and a UGUIDrag.</summary>
    protected static T MakeTool<T>(string name, Canvas canvas, Vector3 position) where T : Component
    {
        var go = Make(name, canvas.transform, false);
        go.AddComponent<RectTransform>();
        go.AddComponent<UnityEngine.UI.Image>();
        go.AddComponent<UGUIDrag>();
        go.transform.position = position;
        var tool = go.AddComponent<T>();
        go.SetActive(true);
        return tool;
    }

    static UnityEngine.EventSystems.PointerEventData Pointer(Vector3 world) =>
        new UnityEngine.EventSystems.PointerEventData(null) { position = ToScreen(world) };

    /// <summary>
    /// Grabs the UGUIDrag on go where it is, drags it through the world points, a frame each, and lets go at the last
    /// (no frames after).
    /// </summary>
    protected static void DragUI(GameObject go, params Vector3[] path)
    {
        UnityEngine.EventSystems.ExecuteEvents.Execute(go, Pointer(go.transform.position), UnityEngine.EventSystems.ExecuteEvents.beginDragHandler);
        Player.Step();
        foreach (var p in path)
        {
            UnityEngine.EventSystems.ExecuteEvents.Execute(go, Pointer(p), UnityEngine.EventSystems.ExecuteEvents.dragHandler);
            Player.Step();
        }
        UnityEngine.EventSystems.ExecuteEvents.Execute(go, Pointer(path[path.Length - 1]), UnityEngine.EventSystems.ExecuteEvents.endDragHandler);
    }

    /// <summary>Presses the mouse at the first world point, moves it through the others (a frame each), releases at the last.</summary>
    protected static void MouseDrag(params Vector3[] path)
    {
        foreach (var p in path)
        {
            Input.SetMouse(ToScreen(p), true);
            Player.Step();
        }
        Input.SetMouse(ToScreen(path[path.Length - 1]), false);
        Player.Step();
    }

    /// <summary>A tap on a UI object (pointer click).</summary>
    protected static void ClickUI(GameObject go)
    {
        UnityEngine.EventSystems.ExecuteEvents.Execute(go, Pointer(go.transform.position), UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);
    }
}
