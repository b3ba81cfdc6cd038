/*
 * Runs the framework's managers inside a shared main scene and checks their effects through scene
 * objects, persistent files and the console. The constructor makes sure the main scene fixture is
 * set up, and the Game collection keeps these tests from running in parallel with others in it. Ad
 * SDK and toast calls are checked by capturing Console output around an action. Bundles are made
 * as text or PNG files in the persistent Android folder. Time passes only through Player's frame
 * and second steppers. Objects a test creates go into made; Dispose destroys them and restores the
 * time scale.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using RENTAREL;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameRun;

// The framework's calls through the running main scene: G12 settings, the feedback panel, F3 bundles,
// F4 pictures, F5 effects, F7 helpers, F8 timers, F9 audio, F11 ad buttons; then the rules they rest on.
[Collection("Game")]
public class FrameworkTests : IDisposable
{
    /// <summary>
    /// Shortcuts to the shared singletons; each property reads the instance again on every use.
    /// </summary>
    static ToolsManager Tools => ToolsManager.Instance;
    static MainMono Com => MainManager.Instance.Com;
    static GameData Data => MainManager.Instance.GetGameData();
    /// <summary>
    /// UI objects and loaded instances this test made, for Dispose to destroy; entries already
    /// destroyed fail Unity's bool check and are skipped.
    /// </summary>
    readonly List<GameObject> made = new List<GameObject>();

    public FrameworkTests() { MainSceneFixture.Ensure(); }

    /// <summary>
    /// Runs after each test: destroys what it made, undoes any pause and runs one frame so Unity's
    /// deferred Destroy takes effect before the next test.
    /// </summary>
    public void Dispose()
    {
        foreach (var go in made) if (go) UnityEngine.Object.Destroy(go);
        Time.timeScale = 1;
        Player.RunFrame();
    }

    /// <summary>
    /// The finally restores the previous writer even when action throws, so a failed assertion does
    /// not leave Console redirected.
    /// </summary>
    static string Logged(Action action)
    {
        var old = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { action(); } finally { Console.SetOut(old); }
        return log.ToString();
    }

    /// <summary>
    /// The button's name is the assertion message, so a failed click says which button it was.
    /// </summary>
    static void Click(Transform button) { Assert.True(Player.Click(button.GetComponent<Button>()), button.name); Player.Flush(); }
    static string Persistent(string file) => Path.Combine(Application.persistentDataPath, file);

    /// <summary>
    /// Writes a bundle file: a picture as PNG bytes, otherwise the prefab text, which lists one
    /// object per line with two-space indents for children, then components with fields in
    /// parentheses.
    /// </summary>
    static void Bundle(string name, string prefab = null, Texture2D picture = null)
    {
        Directory.CreateDirectory(Persistent("Android"));
        string file = Persistent("Android/" + name + ".assetbundle");
        if (picture != null) File.WriteAllBytes(file, picture.EncodeToPNG()); else File.WriteAllText(file, prefab);
    }

    /// <summary>
    /// SetParent with false keeps the new object's local values under the main canvas.
    /// </summary>
    GameObject Ui(string name, params Type[] components)
    {
        var go = new GameObject(name, new[] { typeof(RectTransform) }.Concat(components).ToArray());
        go.transform.SetParent(Com.m_tranCanvas, false);
        made.Add(go);
        return go;
    }

    [Fact]
    public void G12_SettingsPausesSwitchesSoundAndVibrationOpensLinksAndFeedbackAndResumesOnClose()
    {
        // Opening is logged so the ad calls it makes can be checked.
        string log = Logged(() => UIManager.Instance.ShowPanel<Panel_Set>());
        Transform set = UIManager.Instance.GetPanel<Panel_Set>().m_myTran, bg = set.Find("panel/imgBg");
        Assert.Equal(0, Time.timeScale);
        // AdPage, 1000 x 500 at (0, -700), in thousandths of the 1080 x 2248 screen: its top edge at 700, its left at 37.
        Assert.Contains("[AdSdk] OpenAdExpress 700 37 925 222", log);
        Assert.Contains("[AdSdk] CloseAdBanner", log);

        Transform sound = bg.Find("item_1/btnShengYin"), shake = bg.Find("item_2/btnZhenDong");
        // The saved vibration state may be either; it is toggled twice and must come back.
        bool shaking = Data.isShake;
        Click(sound);
        // One sound button sets both music and effects to zero and stops the background track.
        Assert.Equal((0.0, 0.0, false), (Data.yinYueValue, Data.yinXiaoValue, Com.m_auBG.isPlaying));
        Assert.DoesNotContain(Com.m_listAudio, s => s.isPlaying);   // its own click sound too
        // While sound is off, the button's first child hides and its second shows.
        Assert.False(sound.GetChild(0).gameObject.activeSelf);
        Assert.True(sound.GetChild(1).gameObject.activeSelf);
        // The change is saved too: GameData.json read back with LitJson holds music at zero.
        Assert.Equal(0.0, JsonMapper.ToObject<GameData>(File.ReadAllText(Persistent("GameData.json"))).yinYueValue);
        Click(sound);
        // A second click sets both volumes back to 1 and restarts the music.
        Assert.Equal((1.0, 1.0, true), (Data.yinYueValue, Data.yinXiaoValue, Com.m_auBG.isPlaying));
        Assert.True(sound.GetChild(0).gameObject.activeSelf);
        Click(shake);
        Assert.Equal(!shaking, Data.isShake);
        Assert.Equal(!shaking, shake.GetChild(0).gameObject.activeSelf);
        Click(shake);
        Assert.Equal(shaking, Data.isShake);

        log = Logged(() => { Click(bg.Find("btns/btnProtocol")); Click(bg.Find("btns/btnPrivacy")); Click(bg.Find("btns/btnFeedBack")); });
        Assert.Contains("[AdSdk] ShowUserAgreement", log);
        Assert.Contains("[AdSdk] ShowPrivacyPolicy", log);
        Assert.True(set.Find("PanelFeedback").gameObject.activeSelf);   // its submit is G4's

        // Closing resumes time and swaps the express ad for a native banner and an interstitial.
        log = Logged(() => Click(bg.Find("btnClose")));
        Assert.Equal(1, Time.timeScale);
        Assert.Contains("[AdSdk] ClostExpressAd", log);
        Assert.Contains("[AdSdk] OpenAdNativeBanner 100", log);
        Assert.Contains("[AdSdk] OpenAdInters", log);   // not on level 0
        Assert.Null(UIManager.Instance.GetPanel<Panel_Set>());
        // Unity's overloaded == reports the destroyed panel as null, which a reference check like
        // Assert.Null would miss.
        Assert.True(set == null);
    }

    [Fact]
    public void PanelFeedBack_SubmitShowsAToastClearsTheFieldsAndClosesThePanel()
    {
        var panel = UIManager.Instance.ShowPanel<RENTAREL.PanelFeedBack>();
        Transform window = panel.m_myTran.Find("window");
        // The feedback panel sits under the Normal layer.
        Assert.Equal("Normal", panel.m_myTran.parent.name);
        InputField title = window.Find("title").GetComponent<InputField>(), text = window.Find("description").GetComponent<InputField>();
        title.text = "idea";
        text.text = "more levels";
        // Submitting with both fields filled writes a toast line to the console.
        string log = Logged(() => Click(window.Find("btnSubmit")));
        Assert.Contains("[Toast] 提交成功", log);
        Assert.Equal(("", ""), (title.text, text.text));
        Assert.Null(UIManager.Instance.GetPanel<RENTAREL.PanelFeedBack>());
        Assert.True(window == null);
    }

    [Fact]
    public void F3_BundlesInThePersistentFolderLoadAsPanelsObjectsPicturesMaterialsAndTextEffects()
    {
        // Only the last path segment picks the file; ABLoadPanel returns the instance at once
        // under the Normal layer.
        Bundle("FwPanel", "FwPanel RectTransform\n  txt RectTransform Text(text=hi)\n");
        GameObject panel = Tools.ABLoadPanel("UI/FwPanel");
        made.Add(panel);
        Assert.Equal("Normal", panel.transform.parent.name);
        Assert.Equal("hi", panel.GetComponentInChildren<Text>().text);

        Bundle("FwTip", "FwTip RectTransform\n");
        GameObject tip = null;
        // The load is marked as in progress right away, but the callback waits for later frames;
        // the Tips level puts it under the Tips layer.
        Tools.ABLoadPanelAsync("FwTip", g => tip = g, panelLevel.Tips);
        // CheckIsLoad takes the full persistent path of the bundle file.
        Assert.True(Tools.CheckIsLoad(Tools.GetReadPersistentABPath() + "FwTip.assetbundle"));
        Assert.Null(tip);
        Player.RunFrames(2);
        made.Add(tip);
        Assert.Equal("Tips", tip.transform.parent.name);

        Bundle("FwObj", "FwObj\n  child\n");
        Transform parent = Ui("fwParent").transform;
        var got = new List<GameObject>();
        Tools.ABLoadObjAsync("Fx/FwObj", new Vector3(1, 2, 3), Quaternion.identity, parent, got.Add);
        Player.RunFrames(2);
        Tools.ABLoadObjAsync("FwObj", new Vector3(4, 5, 6), Quaternion.identity, parent, got.Add);   // cached: at once
        Assert.Equal(2, got.Count);
        // Each instance is parented under the given transform and placed at its requested world
        // position.
        Assert.All(got, g => Assert.Same(parent, g.transform.parent));
        Near(new Vector3(1, 2, 3), got[0].transform.position);
        Near(new Vector3(4, 5, 6), got[1].transform.position);

        // A 3 by 2 texture encoded as PNG serves as a picture bundle, and loading it as Texture
        // keeps its size.
        Bundle("FwPicture", picture: new Texture2D(3, 2));
        Texture texture = null;
        Tools.ABLoadAnyAsync<Texture>("FwPicture", t => texture = t);
        Player.RunFrames(2);
        Assert.Equal((3, 2), (texture.width, texture.height));

        // An empty bundle is enough for a material; each ABLoadMaterial call returns its own
        // clone.
        Bundle("FwPaint", "");
        Material material = Tools.ABH.ABLoadMaterial("Mat/FwPaint");
        Assert.Equal("FwPaint(Clone)", material.name);
        Assert.NotSame(material, Tools.ABH.ABLoadMaterial("FwPaint"));

        // The text effect needs a Canvas/Text path, where the given string is written; the effect
        // goes under the effect group.
        Bundle("FwText", "FwText\n  Canvas RectTransform Canvas\n    Text RectTransform Text\n");
        GameObject effect = null;
        Tools.ShowTextEffect("FwText", new Vector3(0, 1, 0), Vector3.zero, 1, null, "+25", g => effect = g);
        Player.RunFrames(2);
        made.Add(effect);
        Assert.Same(Com.m_tranEffectGroup, effect.transform.parent);
        Assert.Equal("+25", effect.transform.Find("Canvas/Text").GetComponent<Text>().text);
    }

    [Fact]
    public void ABundleThatIsNotThereIsNotCalledBackNorKeptAndLoadsOnceItIsThereEvenWhenAskedTwice()
    {
        var got = new List<UnityEngine.Object>();
        // None of these bundles exist yet, so every request must fail without calling back.
        string log = Logged(() =>
        {
            Tools.ABLoadPanelAsync("FwMissing", got.Add);
            Tools.ABLoadObjAsync("FwMissing2", got.Add);
            Player.RunFrames(3);
        });
        Assert.Empty(got);
        Assert.Contains("FwMissing is not find", log);
        // A failed async load is not left marked as loading, so a later request can start it
        // again.
        Assert.False(Tools.CheckIsLoad(Tools.GetReadPersistentABPath() + "FwMissing2.assetbundle"));
        // The synchronous loaders return null for a missing file.
        Assert.Null(Tools.ABLoadPanel("FwMissing3"));
        Assert.Null(Tools.ABH.ABLoadTexture("FwMissing4"));
        Assert.Null(Tools.ABH.ABLoad("FwMissing5", Vector3.zero, Quaternion.identity, null));

        // The same names are now written as real files, FwMissing4 as a picture.
        foreach (string name in new[] { "FwMissing", "FwMissing2", "FwMissing3", "FwMissing5" }) Bundle(name, name + " RectTransform\n");
        Bundle("FwMissing4", picture: new Texture2D(1, 1));
        Tools.ABLoadPanelAsync("FwMissing", got.Add);
        Tools.ABLoadObjAsync("FwMissing2", got.Add);
        Tools.ABLoadObjAsync("FwMissing2", got.Add);   // asked again while the first is on its way
        Tools.ABLoadAnyAsync<Texture>("Num/FwMissing4", got.Add);
        Tools.ABLoadAnyAsync<Texture>("Num/FwMissing4", got.Add);
        Player.RunFrames(2);
        made.AddRange(got.OfType<GameObject>());
        // Five results: one panel, two objects and two textures, so each repeated request is
        // answered too.
        Assert.Equal(5, got.Count);
        // Once the load is done, FwMissing2 is no longer marked as loading.
        Assert.False(Tools.CheckIsLoad(Tools.GetReadPersistentABPath() + "FwMissing2.assetbundle"));
        // The synchronous loaders that returned null before now find the files.
        GameObject panel = Tools.ABLoadPanel("FwMissing3"), obj = Tools.ABH.ABLoad("FwMissing5", Vector3.zero, Quaternion.identity, null);
        made.AddRange(new[] { panel, obj });
        Assert.True(panel != null && obj != null && Tools.ABH.ABLoadTexture("FwMissing4") != null);
    }

    [Fact]
    public void F4_SavedPicturesAreReadBackAndAMissingOneShowsTheDefault()
    {
        Tools.SavePictrue(40);   // above 36: no lobby default is looked for
        Tools.SaveWinPictrue();
        // Both screenshots are written as JPG files at the persistent root.
        Assert.True(File.Exists(Persistent("House40.jpg")) && File.Exists(Persistent("Win.jpg")));
        RawImage house = Ui("house", typeof(RawImage)).GetComponent<RawImage>(), win = Ui("win", typeof(RawImage)).GetComponent<RawImage>();
        RawImage missing = Ui("missing", typeof(RawImage)).GetComponent<RawImage>();
        object read = null;
        Tools.GetPictrue(40, house);
        MainManager.Instance.GetWinPictrue(win);
        // Level 99 has no saved picture, so the default resource is shown.
        Tools.GetPictrue(99, missing);
        // ReadNetImage also reads a local file through a file URL.
        Com.ReadNetImage("file://" + Persistent("Win.jpg"), t => read = t);
        Player.RunFrames(2);
        Assert.Equal((108, 224), (house.texture.width, house.texture.height));
        Assert.Equal((108, 224), (win.texture.width, win.texture.height));
        Assert.Equal(108, ((Texture2D)read).width);
        // The default is the loaded resource object itself, not a copy.
        Assert.Same(Resources.Load("Default/6666667"), missing.texture);
    }

    [Fact]
    public void F4_ANetImageFillsARawImageAndAnSdkButtonIsShownWithItsPicture()
    {
        string png = Persistent("net.png");
        File.WriteAllBytes(png, new Texture2D(4, 3).EncodeToPNG());
        RawImage raw = Ui("netRaw", typeof(RawImage)).GetComponent<RawImage>();
        GameObject button = Ui("sdk", typeof(Image), typeof(Button));
        button.SetActive(false);
        // ReadNetImage2 takes a plain path here, while the SDK button check takes a file URL.
        Tools.ReadNetImage2(png, new Vector2(64, 64), raw);
        MainManager.Instance.CheckSDKButtonCoroutine(button.GetComponent<Button>(), "file://" + png);
        Player.RunSeconds(0.1f);
        Assert.Equal((4, 3), (raw.texture.width, raw.texture.height));
        // The hidden SDK button is shown and sized to the picture's own 4 by 3 pixels.
        Assert.True(button.activeSelf);
        Assert.Equal(new Vector2(4, 3), ((RectTransform)button.transform).sizeDelta);

        Texture before = raw.texture;
        Tools.ReadNetImage2(Persistent("none.png"), new Vector2(64, 64), raw);   // a failed request keeps the picture
        Player.RunSeconds(0.1f);
        Assert.Same(before, raw.texture);
    }

    [Fact]
    public void F5_EffectsShowForTheirLifePooledOnesAreReusedAndTipsRiseThroughAPause()
    {
        // Lives 0.3 seconds under the effect group at the given position.
        GameObject fx = Tools.ShowEffect("Die_Red", new Vector3(1, 0, 2), Vector3.zero, 0.3f);
        Assert.Same(Com.m_tranEffectGroup, fx.transform.parent);
        Near(new Vector3(1, 0, 2), fx.transform.position);
        Assert.Null(Tools.ShowEffect("Die_Red", Vector3.zero, Vector3.zero, 0));
        // At 0.25 s the effect still shows; 0.1 s more passes its 0.3 s life and hides it.
        Player.RunSeconds(0.25f);
        Assert.True(fx.activeSelf);
        Player.RunSeconds(0.1f);
        Assert.False(fx.activeSelf);

        // After its life the pooled effect is hidden, and the next request for that name gets the
        // same object back, moved and shown again.
        GameObject pooled = Tools.ShowEffectPool("Die_Blue", Vector3.zero, Vector3.zero, 0.2f);
        Player.RunSeconds(0.25f);
        Assert.False(pooled.activeSelf);
        GameObject again = Tools.ShowEffectPool("Die_Blue", new Vector3(0, 0, 9), Vector3.zero, 0.2f);
        Assert.Same(pooled, again);
        Assert.True(again.activeSelf);
        Near(new Vector3(0, 0, 9), again.transform.position);

        GameObject hidden = Tools.ShowEffect("Die_Yollow", Vector3.zero, Vector3.zero, 0.3f);
        Tools.HideEffect(hidden);
        Assert.False(hidden.activeSelf);

        GameObject tip = Tools.ShowTipsEffect("Tips", Vector3.zero, "hello");
        Assert.Equal("Tips", tip.transform.parent.name);
        Assert.Equal("hello", tip.GetComponentInChildren<Text>().text);
        // With time stopped the tip still rises and is destroyed by about 1.05 s, so its motion
        // and lifetime run on unscaled time.
        Time.timeScale = 0;
        Player.RunSeconds(0.5f);
        Assert.InRange(tip.transform.localPosition.y, 60, 140);
        Player.RunSeconds(0.55f);
        Assert.True(tip == null);
    }

    [Fact]
    public void F7_GeometryHelpers()
    {
        Vector3 V(float x, float y) => new Vector3(x, y, 0);
        // Diagonals of the 2 by 2 square cross at their midpoints.
        Assert.Equal(V(1, 1), Tools.GetIntersectionXY(V(0, 0), V(2, 2), V(0, 2), V(2, 0)));
        Assert.Equal(V(1, 0), Tools.GetIntersectionXY(V(1, -1), V(1, 1), V(0, 0), V(2, 0)));       // a vertical one
        // The slope rises 4 over 7, so y = 1 is reached 3 units up at x = 3 × 7 / 4 = 5.25.
        Assert.Equal(V(5.25f, 1), Tools.GetIntersectionXY(V(0, 1), V(10, 1), V(0, -2), V(7, 2)));  // a level one, crossed by a slope
        // The zero vector is the result when there is no crossing.
        Assert.Equal(Vector3.zero, Tools.GetIntersectionXY(V(0, 0), V(0.5f, 0.5f), V(0, 2), V(2, 0)));   // short of it
        Assert.Equal(Vector3.zero, Tools.GetIntersectionXY(V(0, 0), V(2, 0), V(0, 1), V(2, 1)));    // parallel
        // The XZ version ignores height: both segments lie at y 5, yet the result has y 0.
        Assert.Equal(new Vector3(1, 0, 1), Tools.GetIntersectionXZ(new Vector3(0, 5, 0), new Vector3(2, 5, 2), new Vector3(0, 5, 2), new Vector3(2, 5, 0)));

        // A 90 degree turn takes (1, 0) to (0, 1) and keeps z; the XZ version turns x toward z and
        // keeps y.
        Near(new Vector3(0, 1, 5), Tools.RotaFormCenterXY(90, new Vector3(1, 0, 5)));
        Near(new Vector3(0, 7, 1), Tools.RotaFormCenterXZ(90, new Vector3(1, 7, 0)));
        // The Vector2 overload: 180 degrees negates both axes.
        Near(new Vector2(-2, -1), Tools.RotaFormCenterXY(180, new Vector2(2, 1)));
        for (int i = 0; i < 20; i++)
        {
            // Random points are sampled twenty times: circle points keep the centre's height
            // within radius 2, and sector points lie 20 to 30 from the centre with x and z not
            // negative.
            Vector3 c = Tools.GetCirclePoint(new Vector3(10, 3, 10), 2), s = Tools.GetSectorPoint(Vector3.zero, 30, 0, 90);
            Assert.True(c.y == 3 && Vector3.Distance(new Vector3(c.x, 0, c.z), new Vector3(10, 0, 10)) <= 2.001f);
            Assert.True(s.y == 0 && s.x > -1e-3f && s.z > -1e-3f && s.magnitude >= 19.99f && s.magnitude <= 30.01f);
        }
        var square = new List<Vector2> { new Vector2(0, 0), new Vector2(4, 0), new Vector2(4, 4), new Vector2(0, 4) };
        // A point inside the 4 by 4 square and one to its right.
        Assert.True(Tools.IsInSidePloy(square, new Vector2(2, 2)));
        Assert.False(Tools.IsInSidePloy(square, new Vector2(5, 2)));

        // The camera's centre is the panel's centre; the right edge of its view is half the 1080-wide panel.
        Transform cam = Camera.main.transform;
        // Half the view's width at distance 10: 10 × tan(half the vertical field of view) × the
        // aspect ratio.
        float edge = 10 * Mathf.Tan(Camera.main.fieldOfView * 0.5f * Mathf.Deg2Rad) * Screen.width / Screen.height;
        Near(Vector3.zero, Tools.Pos3D2Panel(cam.position + cam.forward * 10));
        Near(new Vector3(540, 0, 0), Tools.Pos3D2Panel(cam.position + cam.forward * 10 + cam.rotation * Vector3.right * edge));

        // Strings that do not parse give 0 rather than throwing.
        Assert.Equal((42, 0), (Tools.Str2Int("42"), Tools.Str2Int("4x")));
        Assert.Equal((2.5f, 0f), (Tools.Str2Float("2.5"), Tools.Str2Float("")));
    }

    [Fact]
    public void F7_FormulaHelpers()
    {
        // 125 seconds is 2 minutes 5 seconds; 3600 shows as 60:00, so minutes are not wrapped into
        // hours.
        Assert.Equal(("02:05", "60:00"), (Const.Instance.StringForTime(125), Const.Instance.StringForTime(3600)));
        Assert.Equal(new[] { 2, 10, 22, 50 }, new[] { 1, 2, 5, 12 }.Select(CommonHandle.CountTarget));
        Assert.Equal(new[] { 30, 67, 187 }, new[] { 1, 5, 12 }.Select(CommonHandle.CountTime));
        Assert.Equal(new[] { 40, 100, 10, 30, 7, 11, 12, 50 }, new[] { CommonConstHandle.GetBoxCoin(3), CommonConstHandle.GetPoolMaxCoin(2),
            CommonConstHandle.GetPoolMaxCoin(0), CommonConstHandle.GetHP(1), CommonConstHandle.GetAttackValue(3), CommonConstHandle.GetExp(2),
            CommonConstHandle.GetCoin(2), CommonConstHandle.GetUpNeedExp(2) });

        // GameData is shared with the other tests, so the level is restored in finally.
        int level = Data.currentLV;
        try
        {
            Data.currentLV = 25;   // beyond the table: its last row, shifted by the excess
            Assert.Equal(23, CommonConstHandle.GetEnemyLvByLv(true));
            // Without the flag the level is picked from a range, so only bounds are checked.
            Assert.InRange(CommonConstHandle.GetEnemyLvByLv(), 14, 22);
        }
        finally { Data.currentLV = level; }
    }

    [Fact]
    public void F8_DelaysFireOnTimeUnscaledOnesRunThroughAPauseAndRemovedOnesNever_EvenFromACallback()
    {
        var fired = new List<string>();
        Tools.DelayCall(0.3f, () => fired.Add("scaled"));
        // A timer removed right after it is made never fires.
        Tools.RemoveDelay(Tools.DelayCall(0.1f, () => fired.Add("removed")));
        // 0.25 s is short of the 0.3 s delay; another 0.1 s passes it.
        Player.RunSeconds(0.25f);
        Assert.Empty(fired);
        Player.RunSeconds(0.1f);
        Assert.Equal(new[] { "scaled" }, fired);

        // While paused a scaled delay does not advance, but the unscaled one fires within 0.2 real
        // seconds.
        Time.timeScale = 0;
        Tools.DelayCall(0.1f, () => fired.Add("paused"));
        Tools.DelayCallUnScale(0.1f, () => fired.Add("unscaled"));
        // ShowDelayLog prints the pending 0.1 second delay.
        Assert.Contains("时间:0.1", Logged(Tools.ShowDelayLog));
        Player.RunSeconds(0.2f);
        Assert.Equal(new[] { "scaled", "unscaled" }, fired);
        Time.timeScale = 1;
        // Removing all drops the paused delay, so nothing more fires once time runs again.
        Tools.RemoveAllDelay();
        Player.RunSeconds(0.2f);
        Assert.Equal(2, fired.Count);

        // A callback may cancel an earlier timer, or clear them all and start anew: the others fire, each once.
        fired.Clear();
        strDelay early = Tools.DelayCall(1, () => fired.Add("cancelled"));
        Tools.DelayCall(0.1f, () => { fired.Add("canceller"); Tools.RemoveDelay(early); });
        Tools.DelayCall(0.1f, () => fired.Add("next"));
        Player.RunSeconds(0.2f);
        // The callback clears every timer and then schedules a new one; the new one survives the
        // clear and fires 0.1 s later.
        Tools.DelayCall(0.1f, () => { Tools.RemoveAllDelay(); Tools.DelayCall(0.1f, () => fired.Add("anew")); });
        Player.RunSeconds(0.3f);
        Assert.Equal(new[] { "canceller", "next", "anew" }, fired);
    }

    [Fact]
    public void F9_MusicAndEffectsPlayOnTheirSourcesStopAndSwitch()
    {
        AudioSource bg = Com.m_auBG, loop = Com.m_auFrontLoop;
        List<AudioSource> slots = Com.m_listAudio;
        // Other tests share these sources, so everything is stopped first.
        Tools.StopAudtioAtAll();
        Tools.SwitchBgAudio(false);
        Assert.False(bg.isPlaying);
        // Track 0 plays BGM on the looping background source.
        Tools.PlayBgAudio(0);
        Assert.True(bg.isPlaying && bg.loop && bg.clip.name == "BGM");

        // One-shots take slots in order: sound 1 goes to slot 0 and sound 3 to slot 1.
        Tools.PlayAudio(1);
        Tools.PlayAudio(3);
        Assert.Equal(("fire", "die"), (slots[0].clip.name, slots[1].clip.name));
        // StopAudio stops by sound id and leaves the other slot playing.
        Tools.StopAudio(1);
        Assert.Equal((false, true), (slots[0].isPlaying, slots[1].isPlaying));
        Player.RunSeconds(1.05f);   // a one-shot ends with its clip
        Assert.False(slots[1].isPlaying);

        // A looped effect plays on the separate front-loop source and is still playing after 1.5
        // s.
        Tools.PlayAudio(2, true);
        Player.RunSeconds(1.5f);
        Assert.True(loop.isPlaying && loop.clip.name == "gold");
        Tools.StopAudio(2);
        Assert.False(loop.isPlaying);

        Tools.PlayAudio(1);
        Tools.PlayAudio(2, true);
        Tools.SwitchAudioAtAll(false);
        Assert.False(loop.isPlaying || slots.Any(s => s.isPlaying));
        Tools.SwitchAudioAtAll(true);   // each source resumes its clip
        Assert.True(loop.isPlaying && slots[0].isPlaying && slots[1].isPlaying);
        Tools.SwitchAudioAtAll(false);
    }

    [Fact]
    public void AudioHandle_WithMusicAndEffectsSetOffNothingStarts()
    {
        AudioSource bg = Com.m_auBG, loop = Com.m_auFrontLoop;
        Tools.SwitchBgAudio(false);
        Tools.StopAudtioAtAll();
        // With both volumes at zero nothing starts; finally sets them back to 1 because GameData
        // is shared.
        Data.yinYueValue = Data.yinXiaoValue = 0;
        try
        {
            Tools.PlayBgAudio(0);
            Tools.PlayAudio(1);
            Tools.PlayAudio(2, true);
            Assert.False(bg.isPlaying || loop.isPlaying || Com.m_listAudio.Any(s => s.isPlaying));
        }
        finally { Data.yinYueValue = Data.yinXiaoValue = 1; }
        Tools.PlayBgAudio(0);   // the refused request was not kept as the playing track
        Assert.True(bg.isPlaying);
    }

    [Fact]
    public void AudioHandle_AOneShotTakesTheFirstIdleSlotAndIsDroppedWhenAllAreBusy()
    {
        List<AudioSource> slots = Com.m_listAudio;
        Tools.StopAudtioAtAll();
        // Playing sound 1 once per slot fills every slot, so the next one-shot is dropped.
        foreach (var _ in slots) Tools.PlayAudio(1);
        Assert.All(slots, s => Assert.True(s.isPlaying && s.clip.name == "fire"));
        Tools.PlayAudio(3);
        Assert.DoesNotContain(slots, s => s.clip.name == "die");
        Tools.StopAudio(1);   // the first slot playing it
        Assert.Equal(slots.Count - 1, slots.Count(s => s.isPlaying));
        // The freed slot 0 is the first idle one, so the new sound goes there.
        Tools.PlayAudio(3);
        Assert.Equal("die", slots[0].clip.name);
        Tools.StopAudtioAtAll();
    }

    [Fact]
    public void F11_UIHandleCallsTheAdSdkAndSizesTheExpressAdFromItsBox()
    {
        var handle = Ui("uiHandle").AddComponent<UIHandle>();
        var box = (RectTransform)Ui("adBox").transform;
        // Half the canvas in each direction, 540 by 562, with its lower-left corner at the canvas
        // centre.
        box.sizeDelta = new Vector2(540, 562);
        box.localPosition = new Vector3(270, 281, 0);
        handle.adBox = box;
        string log = Logged(() =>
        {
            // All six SDK calls go into one captured log.
            handle.CallBanner(); handle.CallNativeBanner(); handle.CallInters(); handle.CallNativeInters(); handle.OpenAD(); handle.OpenExpress();
        });
        // Carriage returns are removed so the bare OpenAd line matches on any platform; its
        // newline keeps it from matching the longer call names.
        foreach (string call in new[] { "OpenAdBanner", "OpenAdNativeBanner 100", "OpenAdInters", "OpenAdNativeInters", "OpenAd\n" })
            Assert.Contains("[AdSdk] " + call, log.Replace("\r", ""));
        // Width 500 and height 250 thousandths, its left edge at 500 and its top at 250.
        Assert.Contains("[AdSdk] OpenAdExpress 250 500 500 250", log);
    }
}
