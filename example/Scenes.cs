// The game's two scenes, built in code as the editor's scene files would hold them (scenes are not written as files).
using RENTAREL;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Every object the builders create with new GameObject joins the loaded scene, because
/// GameObject's constructor registers it with Player.
/// </summary>
public static class Scenes
{
    public const string Boot = "Boot";
    public const string Main = "MainScene";

    /// <summary>
    /// Program calls this before it loads any scene by name.
    /// </summary>
    public static void Register()
    {
        Player.RegisterScene(Boot, BuildBoot);
        Player.RegisterScene(Main, BuildMain);
    }

    /// <summary>
    /// The RectTransform given to the constructor replaces the plain Transform. The components are
    /// added before parenting, and SetParent with false keeps the local values.
    /// </summary>
    static GameObject Ui(string name, Transform parent, params System.Type[] components)
    {
        var go = new GameObject(name, typeof(RectTransform));
        foreach (var c in components) go.AddComponent(c);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// The position is local to the parent, or the world position for a root object.
    /// </summary>
    static GameObject Obj(string name, Transform parent, Vector3 position)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        return go;
    }

    /// <summary>
    /// Each call also makes its own root EventSystem. The 1080×2248 reference resolution is a
    /// portrait screen.
    /// </summary>
    static Transform Canvas()
    {
        var canvas = Ui("Canvas", null, typeof(Canvas), typeof(CanvasScaler));
        canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 2248);
        new GameObject("EventSystem", typeof(EventSystem));
        return canvas.transform;
    }

    /// <summary>The hot-update scene: a start panel and the hidden download panel, wired to HotFixMono.</summary>
    public static void BuildBoot()
    {
        var canvas = Canvas();
        // AddComponent on this active scene object hands HotFixMono to Player.WakeComponent at
        // once, so that happens before the panels are assigned at the end.
        var mono = new GameObject("HotFixMono").AddComponent<HotFixMono>();
        var panelStart = Ui("panelStart", canvas);
        Ui("btnStart", panelStart.transform, typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(mono.StartGame);
        Ui("btnHotFix", panelStart.transform, typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(mono.HotFixStart);
        var panelHotFix = Ui("panelHotFix", canvas);
        Ui("Text", panelHotFix.transform, typeof(Text));
        Ui("btnDownload", panelHotFix.transform, typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(mono.HotFixDowmload);
        // The panel is hidden, so its Text is left out of show, and btnDownload cannot be clicked
        // until the panel is shown.
        panelHotFix.SetActive(false);
        mono.panelStart = panelStart;
        mono.panelHotFix = panelHotFix;
    }

    /// <summary>The game's scene: camera, canvas, the MainMono that starts the managers, the car and the groups.</summary>
    public static void BuildMain()
    {
        // Pitched 45° down from (0, 60, -45), the camera's view line drops 60 units over 60 units
        // of z and so meets y = 0 at (0, 0, 15).
        var cam = Obj("Main Camera", null, new Vector3(0, 60, -45));
        cam.tag = "MainCamera";
        cam.transform.rotation = Quaternion.Euler(45, 0, 0);
        cam.AddComponent<Camera>();
        var canvas = Canvas();
        // These child names match the panelLevel values Normal and Tips.
        Ui("Normal", canvas);
        Ui("Tips", canvas);
        var uiCamera = Obj("UICamera", null, Vector3.zero).AddComponent<Camera>();

        var mainGo = new GameObject("MainMono");
        var effects = Obj("EffectGroup", null, Vector3.zero);
        // As with HotFixMono, MainMono is added to an active object before any of the fields below
        // are set.
        var main = mainGo.AddComponent<MainMono>();
        main.m_tranCanvas = canvas;
        main.m_tranEffectGroup = effects.transform;
        main.m_auBG = Obj("audioBG", mainGo.transform, Vector3.zero).AddComponent<AudioSource>();
        main.m_auFront = Obj("audioFront", mainGo.transform, Vector3.zero).AddComponent<AudioSource>();
        main.m_auFrontLoop = Obj("audioFrontLoop", mainGo.transform, Vector3.zero).AddComponent<AudioSource>();
        main.m_auFrontLoop.loop = true;
        main.AudioNumber = 5;
        // 108×224 is a tenth of the 1080×2248 reference resolution, rounded down. The 24 is the
        // depth-buffer bits.
        main.m_renGet = new RenderTexture(108, 224, 24);
        main.m_renWin = new RenderTexture(108, 224, 24);
        main.UICamera = uiCamera;

        var car = Obj("car", null, Vector3.zero);
        var guns = Obj("guns", car.transform, Vector3.zero);
        for (int i = 1; i <= 3; i++) Obj("gun" + i, guns.transform, Vector3.zero).AddComponent<Animator>();
        // One unit up and three units ahead of the car, in the car's local space.
        Obj("firePos", car.transform, new Vector3(0, 1, 3));
        var nengliang = Obj("nengliang", car.transform, Vector3.zero);
        Obj("glow", nengliang.transform, Vector3.zero);
        Obj("particles", nengliang.transform, Vector3.zero).AddComponent<ParticleSystem>();
        Obj("baoqi", car.transform, Vector3.zero).SetActive(false);
        var carCanvas = Ui("Canvas", car.transform, typeof(Canvas));
        Ui("imgSld", carCanvas.transform, typeof(Image));
        new GameObject("OwnSolider");
        new GameObject("EnemyParent");
    }
}
