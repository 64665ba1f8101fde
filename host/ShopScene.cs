// Stands in for the shop scenes' scene and prefab files. ShopScene.Build makes every object a shop scene holds,
// as Unity would load it: the fields an inspector would set, the names code finds, the buttons wired as the scene
// wires them, blank placeholder art. Prefabs are made with EngineLoop.MakePrefab (buttons inside prefabs are
// wired to methods of the prefab's own components, so clones call their own copies).
// World: floors go down from y=-2 every 6 units; the street (Ground) is at y=3..4 above them; the camera starts at the top.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using GameCore.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using B = Build;

/// <summary>
/// Builds one shop scene. Build sets main early, and the later helpers (BuildUI, BuildBonusPanel,
/// BuildMap, Greeting) read it, so they must run after that assignment.
/// </summary>
public static class ShopScene
{
    /// <summary>
    /// Size of the customer pool: BuildCustomers makes this many and hands them to MainScript as
    /// manPool.
    /// </summary>
    public const int Customers = 6;
    /// <summary>
    /// Floor i (0-based) sits at y = -2 - 6i, so floor 1 is at -2 and floor 9 is at -50. downPoint
    /// at -56 is one step below the last floor.
    /// </summary>
    public const float FloorStep = 6f, FirstFloorY = -2f;

    /// <summary>
    /// The scene's MainScript. Build sets it, and the builder methods below fill its fields.
    /// </summary>
    static MainScript main;

    public static void Build(string sceneName, double mapShopMultiplayer)
    {
        // ---- the camera and its scripts (MainScript first: the others reach it in Awake) ----
        var camGo = B.Obj("Main Camera");
        camGo.tag = "MainCamera";
        // At y 2.4 with an orthographic size of 9.6, the view spans y -7.2 to 12, so its top meets
        // upperPoint. At 9:16 it is 10.8 units wide, the same as the view collider.
        camGo.transform.position = new Vector3(0, 2.4f, -10);
        var cam = camGo.AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = 9.6f;
        camGo.AddComponent<AudioListener>();
        var view = camGo.AddComponent<BoxCollider2D>();   // the view, a trigger: art with MyOcclusionScript shows while it overlaps it
        view.size = new Vector2(10.8f, 19.2f);
        view.isTrigger = true;
        main = camGo.AddComponent<MainScript>();
        var camMove = camGo.AddComponent<CameraMove>();
        var you = camGo.AddComponent<YouCharackterScript>();
        var tutorial = camGo.AddComponent<TutorialScript>();
        var calc = camGo.AddComponent<CalculateUpgradeTimeScript>();
        var fps = camGo.AddComponent<DebugFPS>();
        // DebugFPS is given a style but starts disabled.
        fps.style = new GUIStyle();
        fps.enabled = false;
        var intro = new RuntimeAnimatorController { name = "CameraIntro" };
        intro.AddState("Intro", length: 0.1f, next: "Idle", events: new[] { Ev(0f, "Close") });   // YouCharackterScript.Close
        intro.AddState("Idle", loop: true);
        Anim(camGo, intro);

        B.Obj("EventSystem").AddComponent<EventSystem>();

        // ---- managers ----
        var pm = B.Obj("ParamsManager").AddComponent<ParamsManager>();
        // These fields come straight from GameAssets, so GameAssets.RegisterAll must have run
        // before any shop scene is built.
        pm.wholeparams = GameAssets.wholeParams;
        pm.charSet = GameAssets.charSet;
        pm.allWorkshopParams = GameAssets.workshopParams;
        pm.touchParams = GameAssets.touchParams;
        pm.sellerCharParams = GameAssets.sellerParams;
        // Per scene, taken from Scenes.Shops: 1, 100 or 10000.
        pm.mapShopMultiplayer = mapShopMultiplayer;

        var am = B.Obj("AudioManager").AddComponent<AudioManager>();
        // Sounds and music each get their own AudioSource child; only the music source loops.
        am.audioSourceSounds = B.Obj("Sounds", am.transform).AddComponent<AudioSource>();
        am.audioSourceMusic = B.Obj("Music", am.transform).AddComponent<AudioSource>();
        am.audioSourceMusic.loop = true;
        am.soundSet = GameAssets.soundSet;

        B.Obj("MyNotificationManager").AddComponent<MyNotificationManager>().LargeIcon = new Texture2D(2, 2);

        // ---- the UI canvas: a child of the camera (a Screen Space - Camera canvas follows the camera) ----
        var canvas = B.Panel("Canvas", camGo.transform);
        // 1080 x 1920 pixels at a scale of 0.01 gives 10.8 x 19.2 units, the size of the camera's
        // view. Local z 10 puts the canvas at world z 0, since the camera is at z -10.
        canvas.sizeDelta = new Vector2(1080, 1920);
        canvas.localScale = Vector3.one * 0.01f;
        canvas.localPosition = new Vector3(0, 0, 10);
        var canvasC = canvas.gameObject.AddComponent<Canvas>();
        canvasC.renderMode = RenderMode.ScreenSpaceCamera;
        canvasC.worldCamera = cam;
        canvas.gameObject.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 1920);
        canvas.gameObject.AddComponent<GraphicRaycaster>();

        // Built before the world objects: the IAP and ads objects are roots of their own.
        BuildIAP(canvas);
        BuildAds();

        var fem = B.Obj("FlyingElementsManager").AddComponent<FlyingElementsManager>();
        fem.canvas = canvasC;
        fem.flyingPrefab = FlyingPrefab();
        fem.coinSprite = B.Blank("coin");
        fem.dimondSprite = B.Blank("gem");
        fem.plusSprite = B.Blank("plus");

        // ---- world: points, ground, shop, businessman, floors, customers, cockroach ----
        Point("upperPoint", 0, 12);
        Point("downPoint", 0, FirstFloorY - FloorStep * GameAssets.Floors);
        Point("waitPos", 2, 4);
        Point("getBaloonPoint", 1, 4);
        Point("gPoint", 3.5f, 5.5f);
        Point("firstGamePoint", 0, -9);

        var ground = B.Obj("Ground");
        ground.tag = "Ground";
        // The ground's centre at y 3.5 with a collider 1 unit tall covers y 3..4.
        ground.transform.position = new Vector3(0, 3.5f, 0);
        ground.AddComponent<BoxCollider2D>().size = new Vector2(40, 1);
        // The blank sprite is 2 px at 100 px per unit, so it is 0.02 units wide. Scaled 2000 x 50
        // it becomes 40 x 1 units, matching the collider.
        B.Sprite("Road", ground.transform).transform.localScale = new Vector3(2000, 50, 1);

        // The order matters: BuildFloors must run before calc takes floors[0] and floors[1], and
        // BuildUI creates main.moneyText before BuildBonusPanel parents buttons to it.
        var shop = BuildShop();
        BuildBuisnessMan();
        var floors = BuildFloors(out var buyButtonPrefab);
        var pool = BuildCustomers();
        var roach = BuildCockroach();

        // ---- UI ----
        main.workshops = floors;
        main.buyButtonPrefab = buyButtonPrefab;
        main.manPool = pool;
        main.cockroach = roach;
        main.canvas = canvasC;
        BuildUI(canvas, camMove, you, shop);
        BuildTutorial(canvas, tutorial);
        BuildMap(camGo.transform);
        // The welcome-back panel has two ad offers; the money window has one.
        main.greetingPanelPrefab = Greeting("GreetingPanel", true);
        main.moneyWindowPrefab = Greeting("MoneyWindow", false);

        // calc is given the first two floors only.
        calc.workshopObj1 = floors[0];
        calc.WorkshopObj2 = floors[1];
    }

    // ----------------------------------------------------------------------------------------------------------
    static GameObject Prefab(GameObject go)
    {
        // Returns the same object, so that a build and MakePrefab can be chained in one
        // expression.
        EngineLoop.MakePrefab(go);
        return go;
    }

    /// <summary>
    /// Places the point in world coordinates with a GizmosPoints marker and returns its transform.
    /// </summary>
    static Transform Point(string name, float x, float y)
    {
        var go = B.Obj(name);
        go.transform.position = new Vector3(x, y, 0);
        go.AddComponent<GizmosPoints>();
        return go.transform;
    }

    /// <summary>
    /// When w is 0 the size is left as it was; h is only used when w &gt; 0.
    /// </summary>
    static RectTransform At(Component c, float x, float y, float w = 0, float h = 0)
    {
        var rt = (RectTransform)c.transform;
        rt.anchoredPosition = new Vector2(x, y);
        if (w > 0) rt.sizeDelta = new Vector2(w, h);
        return rt;
    }

    // A button; key: the localisation key of its label (a child "Text" with UILangText).
    static Button Btn(string name, Transform parent, float x, float y, UnityAction onClick, string key = null, bool active = true)
    {
        // Every such button is 200 x 100. Without a key it gets no label child at all.
        var b = B.Button(name, parent, onClick, active);
        At(b, x, y, 200, 100);
        if (key != null) LangText("Text", b.transform, 0, 0, key);
        return b;
    }

    static Text Txt(string name, Transform parent, float x, float y, string text = "")
    {
        // Every such label is 300 x 80, placed with At.
        var t = B.Text(name, parent, text);
        At(t, x, y, 300, 80);
        return t;
    }

    static Text LangText(string name, Transform parent, float x, float y, string key)
    {
        var t = Txt(name, parent, x, y);
        var l = t.gameObject.AddComponent<UILangText>();
        // The key is set by reflection because the field is private. If the field is renamed,
        // GetField returns null and SetValue throws.
        typeof(UILangText).GetField("key", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(l, key);   // [SerializeField] private
        return t;
    }

    // A world-space canvas on a world object, for its buttons and labels.
    static RectTransform WorldCanvas(Transform parent, float w = 1000, float h = 500)
    {
        // The default 1000 x 500 pixels at a scale of 0.01 gives 10 x 5 units, the size of a
        // floor's collider.
        var rt = B.Panel("Canvas", parent);
        rt.sizeDelta = new Vector2(w, h);
        rt.localScale = Vector3.one * 0.01f;
        rt.gameObject.AddComponent<Canvas>().renderMode = RenderMode.WorldSpace;
        rt.gameObject.AddComponent<GraphicRaycaster>();
        return rt;
    }

    static AnimationEvent Ev(float time, string function, int i = 0)
    {
        // The int parameter defaults to 0 and is only used by events that take one, such as
        // ChangeAsianFrame.
        return new AnimationEvent { time = time, functionName = function, intParameter = i };
    }

    // A controller whose states all loop (1 s each); the first is the default.
    static RuntimeAnimatorController Loops(string name, params string[] states)
    {
        var c = new RuntimeAnimatorController { name = name };
        foreach (var st in states) c.AddState(st, length: 1f, loop: true);
        return c;
    }

    static Animator Anim(GameObject go, RuntimeAnimatorController c)
    {
        var a = go.AddComponent<Animator>();
        a.runtimeAnimatorController = c;
        return a;
    }

    // "Idle" and a one-shot "Effect" on the trigger Effect (counters, texts).
    static RuntimeAnimatorController EffectCtrl()
    {
        var c = Loops("Effect", "Idle");
        // The null source lets the Effect trigger start the 0.2 s Effect state from any state,
        // after which it returns to Idle.
        c.AddState("Effect", length: 0.2f, next: "Idle");
        c.AddTransition(null, "Effect", "Effect");
        return c;
    }

    // A window: Open on the trigger Open, Close on the trigger Close, which ends with the event InvokeEvents.
    static RuntimeAnimatorController WindowCtrl()
    {
        // Closed is the default state. Open and Close each last 0.25 s, and InvokeEvents fires at
        // the very end of Close.
        var c = Loops("Window", "Closed");
        c.AddState("Open", length: 0.25f, next: "Opened");
        c.AddState("Opened", length: 1f, loop: true);
        c.AddState("Close", length: 0.25f, next: "Closed", events: new[] { Ev(0.25f, "InvokeEvents") });
        c.AddTransition(null, "Open", "Open");
        c.AddTransition(null, "Close", "Close");
        return c;
    }

    // ----------------------------------------------------------------------------------------------------------
    static void BuildIAP(Transform canvas)
    {
        var go = B.Obj("IAPController");
        var iap = go.AddComponent<IAPController>();
        iap.iaps = new List<IAP>();
        // Initialized by BonusesScript.Init once the bonuses have added their products (Init runs only once).
        iap.initializeAutomatic = false;
        // Template for the products the bonuses add; made a prefab so it is cloned rather than
        // used directly.
        var prefab = B.Obj("IAP").AddComponent<IAP>();
        prefab.onPurchased = new UnityEvent();
        iap.iapPrefab = Prefab(prefab.gameObject);
        // An inactive full image on the UI canvas, kept for the controller to show during a
        // purchase.
        iap.block = B.Image("PurchaseBlock", canvas, false).gameObject;

        // Restores the no-ads purchase at start (IAP.Start invokes onPurchased when it was bought before).
        var noAdsGo = B.Obj("IAPNoAds");
        var noAds = noAdsGo.AddComponent<IAPNoAds>();
        var noAdsIap = noAdsGo.AddComponent<IAP>();
        noAdsIap.iapName = "no_ads";
        noAdsIap.nonconsumable = true;
        noAdsIap.onPurchased = new UnityEvent();
        noAdsIap.onPurchased.AddPersistentListener(noAds.NoAds);
    }

    static void BuildAds()
    {
        // AdsController gets no fields here.
        B.Obj("AdsController").AddComponent<AdsController>();
        // The own promo: a full-screen image on its own canvas; tapping it opens the game's page, Close closes it.
        // While it shows, every other root is switched off: the network provider sits under it to keep running.
        var go = B.Obj("OwnAdsProvider");
        var own = go.AddComponent<OwnAdsProvider>();
        B.Obj("UnityAdsProvider", go.transform).AddComponent<UnityAdsProvider>();
        var adCanvas = B.Panel("AdCanvas", go.transform);
        adCanvas.sizeDelta = new Vector2(1080, 1920);
        own.adCanvas = adCanvas.gameObject.AddComponent<Canvas>();
        adCanvas.gameObject.AddComponent<CanvasScaler>();
        adCanvas.gameObject.AddComponent<GraphicRaycaster>();
        own.imgVertical = B.Button("Vertical", adCanvas, own.GoToUrl).image;
        own.imgHorizontal = B.Button("Horizontal", adCanvas, own.GoToUrl).image;
        Btn("Close", own.imgVertical.transform, 440, 860, own.Close);
        Btn("Close", own.imgHorizontal.transform, 860, 440, own.Close);
        // The promo image came from the publisher's server; a file shipped with the game stands in (no picture: blank art).
        string promo = "file://" + Path.Combine(AppContext.BaseDirectory, "Resources", "AdsSettings.txt") + "?id=";
        own.verticalImageURL = promo;
        own.horizontalImageURL = promo;
    }

    static GameObject FlyingPrefab()
    {
        var go = B.Obj("FlyingElement");
        var fe = go.AddComponent<FlyingElement>();
        fe.im = B.Sprite("Icon", go.transform);
        fe.justText = B.Obj("JustText", go.transform).AddComponent<TextMeshPro>();
        // Each TextMeshPro is given a Renderer on the same object.
        fe.justText.gameObject.AddComponent<Renderer>();
        var panel = B.Obj("TextPanel", go.transform);
        fe.text = B.Obj("Text", panel.transform).AddComponent<TextMeshPro>();
        fe.text.gameObject.AddComponent<Renderer>();
        return Prefab(go);
    }

    // ----------------------------------------------------------------------------------------------------------
    static ShopScript BuildShop()
    {
        var go = B.Obj("Shop");
        // The shop starts at y 6, above the ground's top at y 4.
        go.transform.position = new Vector3(-1, 6, 0);
        var c = new RuntimeAnimatorController { name = "Shop" };
        c.AddState("Hidden", length: 1f, loop: true);
        // The shop flies in, papers fly out, landing enables it (first visit, no floor bought yet).
        c.AddState("Arrive", length: 2f, next: "Idle", events: new[] { Ev(1.5f, "PapersPlease"), Ev(2f, "MakeEnabled") });
        c.AddState("Idle", length: 1f, loop: true);
        c.AddState("Hello", length: 1f, next: "Idle");
        c.AddState("Work", length: 1f, loop: true);
        // Sold: flies away and a new one arrives as on a first visit (not through Hidden, where NoFly may still be set).
        c.AddState("Fly", length: 2f, next: "Arrive", events: new[] { Ev(2f, "ResetAllProgress") });
        // NoFly goes from Hidden straight to Idle and skips the arrival. Appear plays Arrive. Idle
        // and Work switch back and forth on the same name, with false on the way back.
        c.AddTransition("Hidden", "NoFly", "Idle");
        c.AddTransition("Hidden", "Appear", "Arrive");
        c.AddTransition("Idle", "Hello", "Hello");
        c.AddTransition("Idle", "Work", "Work");
        c.AddTransition("Work", "Work", "Idle", false);
        c.AddTransition(null, "Fly", "Fly");
        Anim(go, c);
        var s = go.AddComponent<ShopScript>();
        s.animalRenderer = B.Sprite("Animal", go.transform, new Vector3(0, 1, 0));
        s.table = B.Obj("Table", go.transform).transform;
        s.charRenderer = B.Sprite("Seller", go.transform, new Vector3(0.5f, 0.5f, 0));
        s.bonusImageCoins = B.Blank("shopBonusCoins");
        s.bonusImageDimonds = B.Blank("shopBonusGems");
        s.papersEffect = B.Obj("Papers", go.transform).AddComponent<ParticleSystem>();
        // Its button sits on a world canvas of the shop itself, so it moves with the shop.
        s.openShopButton = Btn("OpenShopButton", WorldCanvas(go.transform), 0, 150, s.Open);   // the loudspeaker
        return s;
    }

    static BuisnessManScript BuildBuisnessMan()
    {
        var go = B.Obj("BuisnessMan");
        // He starts at y 16, above the view's top at 12, with the same x as gPoint (3.5, 5.5), so
        // he comes straight down to it.
        go.transform.position = new Vector3(3.5f, 16, 0);
        var c = Loops("BuisnessMan", "Idle", "Fly");
        c.AddTransition("Idle", "Fly", "Fly");
        Anim(go, c);
        // The collider is 1.5 x 3 units. The body's scale of 75 x 150 on the 0.02-unit sprite
        // gives the same size.
        go.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 3);
        B.Sprite("Body", go.transform).transform.localScale = new Vector3(75, 150, 1);
        var man = go.AddComponent<BuisnessManScript>();
        man.moveSpeed = 2;
        man.openPanelBtn = Btn("SellButton", WorldCanvas(go.transform, 200, 300), 0, 0, null);
        var jet = B.Sprite("Jet", go.transform, new Vector3(0, -1.5f, 0)).gameObject;
        jet.AddComponent<ParticleSystem>();
        jet.AddComponent<EmitParticlesBySpeed>();
        var trail = B.Obj("Trail");   // stays where he lands (gPoint): the trail fades as he comes down to it
        trail.transform.position = GameObject.Find("gPoint").transform.position;
        var ct = trail.AddComponent<ClearTrailRenderer>();
        ct.trail = trail.AddComponent<LineRenderer>();
        ct.point1 = jet.transform;
        ct.point2 = go.transform;
        return man;
    }

    // ----------------------------------------------------------------------------------------------------------
    static List<WorkshopScript> BuildFloors(out GameObject buyButtonPrefab)
    {
        // The cycle runs Prepare, then Blowing (looping until stopBlowing), then Finish, then back
        // to Prepare. The three ChangeAsianFrame events pass 0, 1 and 2, matching the three worker
        // sprites each floor gets.
        var wc = new RuntimeAnimatorController { name = "Workshop" };
        // Prepare and Finish take (0.1 + 0.1) / moveSpeed 0.4 = 0.5 s, under the shortest cycle (1 s): blowing fills the rest.
        wc.AddState("Prepare", length: 0.1f, next: "Blowing", events: new[] { Ev(0f, "ChangeAsianFrame", 0), Ev(0.1f, "StartBlowing") });
        wc.AddState("Blowing", length: 1f, loop: true, events: new[] { Ev(0f, "ChangeAsianFrame", 1) });
        wc.AddState("Finish", length: 0.1f, next: "Prepare", events: new[] { Ev(0f, "ChangeAsianFrame", 2), Ev(0.1f, "UpgradeMoney") });
        wc.AddTransition("Blowing", "stopBlowing", "Finish");

        // A single build effect prefab is shared by all floors.
        var effect = Prefab(B.Obj("BuildEffect"));
        effect.AddComponent<ParticleSystem>();
        // The buy button: a world button with the coin-and-price button "CoinNText" and a bobbing Animator.
        var bb = B.Panel("BuyButton", null);
        bb.localScale = Vector3.one * 0.01f;
        bb.gameObject.AddComponent<Canvas>().renderMode = RenderMode.WorldSpace;
        var buy = bb.gameObject.AddComponent<Image>();
        buy.sprite = B.Blank();
        bb.gameObject.AddComponent<Button>().targetGraphic = buy;
        // The cast selects the overload without a label, because a bare null would be ambiguous
        // between the string and UnityAction overloads.
        var coin = B.Button("CoinNText", bb, (UnityAction)null);
        B.Text("Text", coin.transform, "");
        Anim(coin.gameObject, Loops("BuyButton", "Idle"));
        buyButtonPrefab = Prefab(bb.gameObject);

        var root = B.Obj("Workshops");
        root.AddComponent<WarehousSetPosScript>().betweenDistance = FloorStep;
        // The layer is looked up once and applied to every floor.
        int layer = LayerMask.NameToLayer("Workshop");
        var list = new List<WorkshopScript>();
        for (int i = 0; i < GameAssets.Floors; i++)
        {
            // Objects are named Workshop1..Workshop9, while workshopLevel counts from 0.
            var go = B.Obj("Workshop" + (i + 1), root.transform);
            go.layer = layer;
            go.transform.position = new Vector3(0, FirstFloorY - FloorStep * i, 0);
            go.AddComponent<BoxCollider2D>().size = new Vector2(10, 5);
            go.AddComponent<AudioSource>().loop = true;
            Anim(go, wc);
            var w = go.AddComponent<WorkshopScript>();
            w.workshopName = "workshop_" + (i + 1);
            w.workshopLevel = i;
            w.bonusImageCoins = B.Blank("floorBonusCoins" + (i + 1));
            w.bonusImageDimonds = B.Blank("floorBonusGems" + (i + 1));
            w.buildEffect = effect;
            // Four balloon frames per floor; three worker sprites, indexed by ChangeAsianFrame's
            // 0..2.
            for (int f = 0; f < 4; f++) w.animalFrames.Add(B.Blank("balloon" + (i + 1) + "_" + f));
            for (int f = 0; f < 3; f++) w.asianSprites.Add(B.Blank("worker" + f));
            w.rend = B.Sprite("Room", go.transform);
            // 500 x 250 on the 0.02-unit sprite gives 10 x 5 units, matching the floor's collider
            // and canvas.
            w.rend.transform.localScale = new Vector3(500, 250, 1);
            w.asianWorker = B.Sprite("Worker", go.transform, new Vector3(-2, -1, 0));
            w.animationAnimal = B.Sprite("Balloon", go.transform, new Vector3(1, 0, 0));
            w.speedEffect = B.Obj("SpeedEffect", go.transform).AddComponent<ParticleSystem>();
            B.Obj("Build", go.transform).transform.localPosition = new Vector3(0, 0, -1);
            var art = B.Obj("Art", go.transform);   // the floor's back wall, shown only while the camera's view overlaps it
            art.AddComponent<BoxCollider2D>().size = new Vector2(10, 5);
            art.AddComponent<MyOcclusionScript>();
            // The wall under Art starts inactive.
            B.Sprite("Wall", art.transform).gameObject.SetActive(false);

            var c = WorldCanvas(go.transform);
            var up = B.Panel("UpgradePanel", c);
            At(up, 300, -150);
            // The upgrade button has no listener here; its cost label sits on the button itself.
            w.upgradeButton = Btn("UpgradeButton", up, 0, 0, null);
            w.upgradeCostText = Txt("Cost", w.upgradeButton.transform, 0, 0);
            Txt("Text", up, 0, 80);   // the balance readout the floor hides
            var grade = B.Panel("GradePanel", c);
            At(grade, 300, -60);
            w.gradeText = Txt("GradeText", grade, 0, 0);
            w.nameText = Txt("NameText", c, -300, 200);
            w.numberOfWorkshopText = Txt("Number", c, -450, 200);
            w.baloonCostText = Txt("BaloonCost", c, 300, 200);
            w.timerText = Txt("Timer", c, 0, 200);
            w.curLevelText = Txt("Level", c, 0, 120);
            w.progressBarImage = B.Image("Progress", c);
            At(w.progressBarImage, 0, -220, 600, 30);
            // Filled, so the bar's fill amount can show progress; SpeedyProgress starts inactive
            // in the same rect.
            w.progressBarImage.type = Image.Type.Filled;
            w.speedyProgress = B.Image("SpeedyProgress", c, false);
            At(w.speedyProgress, 0, -220, 600, 30);
            list.Add(w);
        }
        return list;
    }

    static List<CharacterScript> BuildCustomers()
    {
        // Walk is the default state. Idle switches between Walk and Stand, and GetBaloon leads to
        // Hold from any state.
        var c = Loops("Customer", "Walk", "Stand", "Hold");
        c.AddTransition("Walk", "Idle", "Stand");
        c.AddTransition("Stand", "Idle", "Walk", false);
        c.AddTransition(null, "GetBaloon", "Hold");

        var root = B.Obj("Customers");
        var list = new List<CharacterScript>();
        for (int i = 0; i < Customers; i++)
        {
            var go = B.Obj("Customer" + i, root.transform);
            // All customers start at x 9, past the view's right edge at 5.4. The 2-unit collider
            // centred at y 5 spans 4..6, so their feet sit on the ground's top.
            go.transform.position = new Vector3(9, 5, 0);
            go.AddComponent<BoxCollider2D>().size = new Vector2(1, 2);
            Anim(go, c);
            var ch = go.AddComponent<CharacterScript>();
            ch.moveSpeed = 2;
            var body = B.Sprite("Body", go.transform);
            body.transform.localScale = new Vector3(5, 5, 1);
            // Skins repeat by index modulo the skin count.
            body.sprite = GameAssets.charSet.scins[i % GameAssets.charSet.scins.Length];
            var sheet = body.gameObject.AddComponent<SpriteSheetAnimatorScript>();
            // Row 0 holds the single Idle frame and row 1 holds four Move frames.
            sheet.anims.Add(new Anim { name = "Idle", row = 0, framesCount = 1 });
            sheet.anims.Add(new Anim { name = "Move", row = 1, framesCount = 4 });
            ch.rend = body;
            var hand = B.Obj("Hand", go.transform);
            hand.transform.localPosition = new Vector3(0.3f, 0.2f, 0);
            ch.baloon = B.Obj("Baloon", go.transform);
            ch.baloon.transform.localPosition = new Vector3(0.3f, 2, 0);
            ch.baloonSprite = B.Sprite("Sprite", ch.baloon.transform);
            ch.ropeEnd = B.Obj("RopeEnd", ch.baloon.transform).transform;
            // The rope runs from Hand to RopeEnd under the balloon, 2 units above the customer.
            var rope = B.Obj("Rope", go.transform);
            rope.AddComponent<LineRenderer>();
            ch.rope = rope.AddComponent<RopeScript>();
            ch.rope.startPos = hand.transform;
            ch.rope.endPos = ch.ropeEnd;
            list.Add(ch);
        }
        return list;
    }

    static CockroachScript BuildCockroach()
    {
        var go = B.Obj("Cockroach");
        // The roach starts at x -20, far outside the view, and at z -1, in front of the floors.
        go.transform.position = new Vector3(-20, 0, -1);
        var c = Loops("Cockroach", "Stay", "Run");
        // Dead lasts 1 s: GiveMoney fires at 0.5 s and Disactivate at 1 s, then the state returns
        // to Stay.
        c.AddState("Dead", length: 1f, next: "Stay", events: new[] { Ev(0.5f, "GiveMoney"), Ev(1f, "Disactivate") });
        c.AddTransition("Stay", "Move", "Run");
        c.AddTransition("Run", "Move", "Stay", false);
        c.AddTransition("Stay", "Dead", "Dead");
        c.AddTransition("Run", "Dead", "Dead");
        Anim(go, c);
        B.Sprite("Body", go.transform).transform.localScale = new Vector3(50, 25, 1);
        var r = go.AddComponent<CockroachScript>();
        // The wait is between 1 and 2 minutes.
        r.waitTimeInMinutesFrom = 1;
        r.waitTimeInMinutesTo = 2;
        r.birka = B.Sprite("birka", go.transform, new Vector3(0, 0.5f, 0)).gameObject;
        r.settingsPerWorkshop = new RoachSettingsPerWorkshop[GameAssets.Floors];
        for (int i = 0; i < GameAssets.Floors; i++)
            r.settingsPerWorkshop[i] = new RoachSettingsPerWorkshop { giveMoneyTime = 5 + 5 * i, chanceRange = 3 };
        Btn("Button", WorldCanvas(go.transform, 150, 100), 0, 0, r.Kill);   // tapping the roach
        return r;
    }

    // ----------------------------------------------------------------------------------------------------------
    static void BuildUI(RectTransform canvas, CameraMove camMove, YouCharackterScript you, ShopScript shop)
    {
        // One effect controller is shared by the money, gems and experience texts.
        var effect = EffectCtrl();
        var pm = B.Image("PanelMoney", canvas);
        // The canvas is 1920 px tall, so y 760 is near the top: money sits on the left and gems on
        // the right.
        At(pm, -300, 760, 400, 100);
        main.moneyText = Txt("MoneyText", pm.transform, 0, 0);
        Anim(main.moneyText.gameObject, effect);
        var pd = B.Image("PanelDimonds", canvas);
        At(pd, 300, 760, 400, 100);
        main.dimondsText = Txt("DimondsText", pd.transform, 0, 0);
        Anim(main.dimondsText.gameObject, effect);

        var gs = Btn("GradeSwitcher", canvas, 400, -850, null).gameObject.AddComponent<GradeSwitcher>();
        // The listener is added after the component, because Btn creates the button before the
        // GradeSwitcher exists. The grade "max" has value 0.
        gs.GetComponent<Button>().onClick.AddPersistentListener(gs.SwitchGrade);
        gs.gradeText = Txt("Text", gs.transform, 0, 0);
        gs.grades = new List<Grade> { new Grade { name = "x1", value = 1 }, new Grade { name = "x10", value = 10 }, new Grade { name = "max", value = 0 } };

        shop.optionsButton = Btn("OptionsButton", canvas, 440, 640, null, "options");
        camMove.goUpBtn = Btn("GoUpButton", canvas, 440, 520, camMove.GoUp);
        camMove.goDownBtn = Btn("GoDownButton", canvas, 440, -700, camMove.GoDown);

        // BlackBack starts inactive and covers the whole canvas; its PanelBlock is a separate
        // inactive image.
        var black = B.Image("BlackBack", canvas, false);
        At(black, 0, 0, 1080, 1920);
        black.gameObject.AddComponent<BlackBackScript>().panelBlock = B.Image("PanelBlock", canvas, false).gameObject;
        main.blackBack = black.gameObject;

        var bonus = BuildBonusPanel(canvas);
        var rupor = B.Image("RuporPanel", canvas, false);
        At(rupor, 0, 0, 900, 1000);
        main.ruporPanel = rupor.gameObject;
        LangText("Title", rupor.transform, 0, 400, "rupor_title");
        LangText("Descr", rupor.transform, 0, 200, "rupor_desc");
        Txt("TimerText", rupor.transform, 0, 100);
        var plash = B.Image("plash", rupor.transform);
        At(plash, 0, 0, 400, 100);
        Txt("workTime", plash.transform, -100, 0);
        LangText("Caption", plash.transform, 100, 0, "rupor_hours");
        Btn("activate", rupor.transform, 0, -200, null, "activate");
        // activate and continue share the same position and size.
        Btn("continue", rupor.transform, 0, -200, null, "continue");
        Btn("Close", rupor.transform, 0, -350, () => rupor.gameObject.SetActive(false), "close");

        // BuildCharacterPanel must run before the top panel, which reads you.openButton's
        // transform; BuildOptions needs the bonus panel for its NoAds button.
        BuildSellingPanel(canvas);
        BuildCharacterPanel(canvas, you, effect);
        var options = BuildOptions(canvas, bonus);

        // The upper panel: every child is a button with an Image (TutorialScript dims and enables them one by one).
        // A strip over the canvas's top 140 px, its height from its anchors, as AdaptIphoneX needs: saved as the editor's
        // iPhone X preview left it (top pulled down by monoBrov of the screen), which AdaptIphoneX undoes on other phones.
        var top = B.Panel("TopPanel", canvas);
        // The anchors span the top 140 px. offsetMax then lowers the top edge by 0.05 x 1920 = 96
        // px, the monoBrov share given to AdaptIphoneX.
        top.anchorMin = new Vector2(0, 1 - 140f / 1920);
        top.anchorMax = Vector2.one;
        top.sizeDelta = Vector2.zero;
        top.offsetMax = new Vector2(0, -0.05f * 1920);
        top.gameObject.AddComponent<HorizontalLayoutGroup>();
        top.gameObject.AddComponent<AdaptIphoneX>().monoBrov = 0.05f;
        // The bonus panel opens on tab 0 here. Its close button starts inactive.
        bonus.openButton = Btn("BonusButton", top, 0, 0, () => bonus.Open(0), "bonuses");
        bonus.notificationPoint = B.Image("Notification", bonus.openButton.transform).gameObject.AddComponent<NotificationPoint>();
        bonus.closeButton = Btn("CloseBonusesButton", top, 0, 0, () => bonus.gameObject.SetActive(false), "close", false);
        you.openButton = Btn("CharacterButton", top, 0, 0, you.Activate, "character_title");
        B.Image("Notification", you.openButton.transform).gameObject.AddComponent<NotificationPoint>();
        // Takes the open button's place (SwitchButtons copies the rect); not in the upper panel, which the tutorial dims.
        you.closeButton = Btn("CharacterCloseButton", canvas, 0, 880, you.Close, "close", false);
        you.closeButton.gameObject.AddComponent<CopyRectTransform>().original = (RectTransform)you.openButton.transform;
        main.openMapBtn = Btn("MapButton", top, 0, 0, null, "map");
        main.optionsPanel = options;
    }

    static BonusesScript BuildBonusPanel(RectTransform canvas)
    {
        var panel = B.Image("BonusPanel", canvas, false);
        At(panel, 0, -50, 1080, 1700);
        var bonus = panel.gameObject.AddComponent<BonusesScript>();
        bonus.main = main;
        LangText("Title", panel.transform, 0, 800, "bonus_shop");
        // These open the bonus panel with 1 and 2, from buttons beside the money and gems
        // readouts; Open must not run before main.moneyText is set in BuildUI.
        bonus.openCoinsButton = Btn("CoinsButton", main.moneyText.transform.parent, 250, 0, () => bonus.Open(1));
        bonus.openDimondsButton = Btn("DimondsButton", main.dimondsText.transform.parent, 250, 0, () => bonus.Open(2));

        var tabCtrl = Loops("Tab", "Off", "On");
        tabCtrl.AddTransition("Off", "Opened", "On");
        tabCtrl.AddTransition("On", "Opened", "Off", false);
        var bar = B.Panel("TabBar", panel.transform);   // the tabs' own strip: GridScaler sizes the cells from their parent
        At(bar, 0, 700, 1000, 120);
        var tabs = B.Panel("Tabs", bar);
        tabs.sizeDelta = bar.sizeDelta;
        tabs.gameObject.AddComponent<GridLayoutGroup>();
        tabs.gameObject.AddComponent<GridScaler>().cols = 4;
        string[] names = { "PromoTab", "CoinsTab", "GemsTab", "StoreTab" }, keys = { "bonus_shop", "tab_coins", "tab_gems", "tab_store" };
        bonus.panelButtons = new Image[names.Length];
        Text first = null;
        for (int i = 0; i < names.Length; i++)
        {
            // The index is copied to a local in each pass, so each lambda keeps its own tab
            // number; capturing i would give every tab the loop's final value.
            int type = i;
            var tab = Btn(names[i], tabs, 0, 0, () => bonus.SelectType(type), keys[i]);
            Anim(tab.gameObject, tabCtrl);
            bonus.panelButtons[i] = tab.image;
            var label = tab.GetComponentInChildren<Text>(true);   // the panel is inactive
            if (first == null) (first = label).resizeTextForBestFit = true;   // the others take the size it fits at
            else label.gameObject.AddComponent<BestFitByRef>().referenceText = first;
        }
        // A grey with full alpha.
        bonus.inactiveColor = new Color(0.6f, 0.6f, 0.6f, 1);

        var scroll = B.Panel("Scroll", panel.transform);
        At(scroll, 0, -100, 1000, 1400);
        var viewport = B.Panel("Viewport", scroll);
        viewport.sizeDelta = new Vector2(1000, 1400);
        var content = B.Panel("Content", viewport);
        content.sizeDelta = new Vector2(1000, 1400);
        // One column of 1000 x 300 cells, each cell as wide as the scroll view.
        var grid = content.gameObject.AddComponent<AutoExpandGridLayoutGroup>();
        grid.constraint = AutoExpandGridLayoutGroup.Constraint.FixedColumnCount;
        grid.constraintCount = 1;
        grid.cellSize = new Vector2(1000, 300);
        var sr = scroll.gameObject.AddComponent<ScrollRect>();
        sr.horizontal = false;
        sr.content = content;
        sr.viewport = viewport;
        var pos = scroll.gameObject.AddComponent<MapPosScript>();
        pos.scrollRect = sr;
        pos.contentPanel = content;
        pos.viewPort = viewport;
        bonus.posScript = pos;
        bonus.bonusesContainer = content;

        // An offer: plank, texts, price button ("Text" price, "Image" coin/gem/store mark), icon.
        var promo = B.Panel("Promo", null);
        B.Image("Back", promo);
        var tp = B.Panel("TextPanel", promo);
        Txt("Name", tp, 0, 80);
        Txt("Discription", tp, 0, 0);
        var buy = Btn("BuyButton", tp, 0, -90, null);
        B.Text("Text", buy.transform);
        B.Image("Image", buy.transform);
        B.Image("Icon", B.Panel("ImagePanel", promo));
        bonus.promoPrefab = Prefab(promo.gameObject);
        var sale = B.Panel("PromoSale", null);
        B.Image("Icon", sale);
        var saleBuy = Btn("BuyButton", sale, 0, -100, null);
        B.Text("Text", saleBuy.transform);
        B.Image("Image", saleBuy.transform);
        bonus.promoSalePrefab = Prefab(sale.gameObject);
        // An empty panel prefab, made alongside the two offer prefabs.
        bonus.promoPlaceHolder = Prefab(B.Panel("PlaceHolder", null).gameObject);
        bonus.plankOrange = B.Blank("plankOrange");
        bonus.plankGreen = B.Blank("plankGreen");
        bonus.plankPurple = B.Blank("plankPurple");
        // Three marks in this order: coins, gems, store.
        bonus.moneySprites = new[] { B.Blank("markCoins"), B.Blank("markGems"), B.Blank("markStore") };
        bonus.buyingEffect = Prefab(B.Obj("BuyingEffect")).AddComponent<ParticleSystem>();
        main.bonusPanel = bonus;
        return bonus;
    }

    static void BuildSellingPanel(RectTransform canvas)
    {
        var panel = B.Image("SellingPanel", canvas, false);
        At(panel, 0, 0, 900, 1200);
        var sell = panel.gameObject.AddComponent<SellingPanelScript>();
        LangText("Title", panel.transform, 0, 500, "sell_title");
        LangText("Desc", panel.transform, 0, 400, "sell_desc");
        LangText("ExpCaption", panel.transform, -150, 300, "sell_exp");
        sell.expForSellingText = Txt("ExpText", panel.transform, 150, 300);
        // Sell is called with false for the plain sale and with true for the best sale.
        Btn("SellButton", panel.transform, 0, 100, () => sell.Sell(false), "Sell");
        sell.bestSellButton = Btn("BestSellButton", panel.transform, 0, -50, () => sell.Sell(true));
        sell.gradeXText = Txt("Text", sell.bestSellButton.transform, 0, 20);
        sell.bestCostText = Txt("CostText", sell.bestSellButton.transform, 0, -30);
        Btn("AdsSellButton", panel.transform, 0, -200, sell.openOfferForAds, "sell_ad_offer");
        Btn("CloseButton", panel.transform, 0, -450, sell.Close, "close");
        // The offer for ads is nested inside the selling panel and starts inactive.
        var offer = B.Image("OfferForAds", panel.transform, false);
        At(offer, 0, 0, 800, 600);
        sell.offerForAds = offer.transform;
        sell.adsPercText = Txt("PercText", offer.transform, 0, 100);
        Btn("WatchAdsButton", offer.transform, 0, -50, sell.watchAds, "watch_ad");
        Btn("CloseButton", offer.transform, 0, -200, () => offer.gameObject.SetActive(false), "close");
    }

    static void BuildCharacterPanel(RectTransform canvas, YouCharackterScript you, RuntimeAnimatorController effect)
    {
        // Starts open, as FetchParams and YouCharackterScript.Start need (GetComponentInChildren sees active objects only);
        // the camera's intro animation closes it after the first frame.
        var panel = B.Image("CharacterPanel", canvas);
        At(panel, 0, -50, 1080, 1700);
        you.upgradePanel = panel.gameObject;
        LangText("Title", panel.transform, 0, 780, "character_title");
        you.charackterBackImage = B.Image("Back", panel.transform);
        At(you.charackterBackImage, 0, 500, 400, 400);
        you.charackterImage = B.Image("Character", panel.transform);
        At(you.charackterImage, 0, 500, 300, 380);
        LangText("ExpCaption", panel.transform, -150, 250, "experience");
        you.expText = Txt("ExpText", panel.transform, 150, 250);
        Anim(you.expText.gameObject, effect);

        var skills = B.Panel("Params", panel.transform);
        At(skills, 0, -50, 1000, 500);
        // The three stats cost 10, 10 and 20. Only the work-time stat's influence is changed, to
        // 0.5.
        you.baloonCostLevel = Stat(skills, "PriceParam", 150, "param_price", 10);
        you.expLevel = Stat(skills, "ExpParam", 0, "param_exp", 10);
        you.timeAfterCloseLevel = Stat(skills, "WorkTimeParam", -150, "param_worktime", 20);
        you.timeAfterCloseLevel.influence = 0.5f;

        var outfits = B.Panel("Outfits", panel.transform);
        At(outfits, 0, -550, 1000, 400);
        outfits.gameObject.AddComponent<HorizontalLayoutGroup>();
        // One slot per outfit in sellerParams, three in all.
        you.clothesUpgrades = new Transform[GameAssets.sellerParams.upgrades.Length];
        for (int i = 0; i < you.clothesUpgrades.Length; i++)
        {
            var slot = B.Panel("Outfit" + i, outfits);
            slot.sizeDelta = new Vector2(300, 400);
            B.Image("Icon", slot);
            Txt("Text", B.Image("Plash", slot).transform, 0, 0);
            B.Image("closedPanel", slot);
            Btn("Button", slot, 0, -120, null, "buy");
            var cost = B.Panel("CostPanel", slot);
            Txt("Text", B.Image("Panel", cost).transform, 0, 0);
            LangText("buyedText", cost, 0, 0, "bought");
            you.clothesUpgrades[i] = slot;
        }
    }

    // One character stat and its panel, filled as the inspector's FetchParams fills it.
    static Param Stat(Transform parent, string name, float y, string key, double cost)
    {
        // The children's names are the ones FetchParams-style filling expects: Name, Level, Desc,
        // ProgressBar with Progress, and Button.
        var panel = B.Image(name, parent);
        At(panel, 0, y, 1000, 140);
        Txt("Name", panel.transform, -300, 40);
        Txt("Level", panel.transform, 300, 40);
        Txt("Desc", panel.transform, -200, -20);
        var bar = B.Image("ProgressBar", panel.transform);
        At(bar, 0, -60, 600, 30);
        B.Image("Progress", bar.transform).type = Image.Type.Filled;
        Txt("Text", bar.transform, 0, 0);
        Txt("Text", B.Image("Crystal", bar.transform).transform, 0, 0);
        Btn("Button", panel.transform, 400, 0, null);
        // Btn without a key adds no label, so the button's "Text" child is added here. Find
        // locates the button made just above.
        B.Text("Text", panel.transform.Find("Button"));
        // The stat's name is its localisation key, and its description key is the name plus
        // "_desc". Prepare runs after the panel's children exist.
        var p = new Param { name = key, description = key + "_desc", baseUpgradeCharackterCost = cost, panel = panel.transform };
        p.Prepare();
        return p;
    }

    static GameObject BuildOptions(RectTransform canvas, BonusesScript bonus)
    {
        var panel = B.Image("OptionsPanel", canvas, false);
        At(panel, 0, 0, 900, 1400);
        var options = panel.gameObject.AddComponent<OptionsPanel>();
        LangText("Title", panel.transform, 0, 600, "options");

        var langs = B.Panel("Languages", panel.transform);
        At(langs, 0, 400, 800, 150);
        var lg = langs.gameObject.AddComponent<GridLayoutGroup>();
        // A single row; GridLayoutMaximiser is added next to the grid.
        lg.constraint = GridLayoutGroup.Constraint.FixedRowCount;
        lg.constraintCount = 1;
        langs.gameObject.AddComponent<GridLayoutMaximiser>();
        var lcp = langs.gameObject.AddComponent<LanguageChoosePanel>();
        // The cast selects the overload without a label, since a bare null would be ambiguous.
        lcp.languagePrefab = Prefab(B.Button("LangButton", null, (UnityAction)null).gameObject);
        lcp.langImage = B.Image("LangImage", panel.transform);
        At(lcp.langImage, 0, 250, 150, 100);
        options.languageChoosePanel = lcp;

        var sound = Btn("SoundButton", panel.transform, -200, 100, null, "sound").gameObject.AddComponent<AudioButtonScript>();
        // As with the grade switcher, each listener is added once its component exists.
        sound.GetComponent<Button>().onClick.AddPersistentListener(sound.SwitchSound);
        sound.soundOn = B.Image("On", sound.transform).gameObject;
        var notes = Btn("NotificationsButton", panel.transform, 200, 100, null, "notifications").gameObject.AddComponent<NotificationButtoScript>();
        notes.GetComponent<Button>().onClick.AddPersistentListener(notes.Switch);
        notes.notificationsOn = B.Image("On", notes.transform).gameObject;
        var link = Btn("LinkButton", panel.transform, 0, -50, null, "more_games").gameObject.AddComponent<ButtonOpenURL>();
        link.url = "https://example.com/more-games";
        link.GetComponent<Button>().onClick.AddPersistentListener(link.OpenURL);
        var restore = Btn("RestoreButton", panel.transform, 0, -200, null, "restore_purchases").gameObject.AddComponent<RestorePurchaces>();
        restore.GetComponent<Button>().onClick.AddPersistentListener(restore.Restore);
        // The NoAds button opens the bonus panel with 3.
        Btn("NoAdsButton", panel.transform, 0, -350, () => bonus.Open(3), "no_ads");
        Btn("CloseButton", panel.transform, 0, -550, () => panel.gameObject.SetActive(false), "close");
        return panel.gameObject;
    }

    static void BuildTutorial(RectTransform canvas, TutorialScript tutorial)
    {
        // Shown is the default state. NextPhase, from any state, plays Close (0.25 s) and then
        // Open (0.25 s) before returning to Shown.
        var c = Loops("TutorialText", "Shown");
        c.AddState("Close", length: 0.25f, next: "Open");
        c.AddState("Open", length: 0.25f, next: "Shown");
        c.AddTransition(null, "NextPhase", "Close");
        var panel = B.Panel("TutorialPanel", canvas);
        At(panel, 0, -600, 900, 300);
        Anim(panel.gameObject, c);
        Txt("Text", B.Image("Bubble", panel).transform, 0, 0);
        tutorial.textPanel = panel;

        // Point is the default state. Tap toggles between Point and Tap, Swipe plays once and
        // returns to Point, and Restart goes to Point from any state.
        var f = Loops("Finger", "Point", "Tap");
        f.AddState("Swipe", length: 1f, next: "Point");
        f.AddTransition(null, "Restart", "Point");
        f.AddTransition("Point", "Tap", "Tap");
        f.AddTransition("Tap", "Tap", "Point", false);
        f.AddTransition(null, "Swipe", "Swipe");
        var finger = B.Obj("Finger");
        Anim(finger, f);
        B.Sprite("Sprite", finger.transform).transform.localScale = new Vector3(50, 50, 1);
        tutorial.fingerPrefab = Prefab(finger);
    }

    // The city map: opened into "chooseWorldCanvas" (a canvas that follows the camera, empty while the map is closed).
    static void BuildMap(Transform cam)
    {
        var cw = B.Panel("chooseWorldCanvas", cam);
        cw.sizeDelta = new Vector2(1080, 1920);
        cw.localScale = Vector3.one * 0.01f;
        // With the camera at z -10, local z 9 puts this canvas at world z -1, in front of the UI
        // canvas at 0; sortingOrder 10 also sorts it above.
        cw.localPosition = new Vector3(0, 0, 9);
        var cwc = cw.gameObject.AddComponent<Canvas>();
        cwc.renderMode = RenderMode.WorldSpace;
        cwc.sortingOrder = 10;
        cw.gameObject.AddComponent<GraphicRaycaster>();

        var c = new RuntimeAnimatorController { name = "MapShop" };
        c.AddState("Locked", length: 1f, loop: true);
        c.AddState("Unlock", length: 0.5f, next: "Opened");
        c.AddState("Opened", length: 1f, loop: true);
        // Locked is the default state. Opened plays Unlock for 0.5 s, then Opened loops.
        c.AddTransition("Locked", "Opened", "Unlock");

        var map = B.Image("Map", null);
        At(map, 0, 0, 1080, 1920);
        var ms = map.gameObject.AddComponent<MapScript>();
        LangText("Title", map.transform, 0, 850, "city_map");
        var scroll = B.Panel("Scroll", map.transform);
        At(scroll, 0, 0, 1000, 1500);
        var content = B.Panel("Content", scroll);   // the city, taller than the view
        content.sizeDelta = new Vector2(1000, 1700);
        scroll.gameObject.AddComponent<ScrollRect>().content = content;
        scroll.gameObject.AddComponent<VerticalScrollRect>().normPosition = 1;
        ms.closeButton = Btn("CloseButton", map.transform, 0, -850, null, "close");
        // Six map slots, of which the first three are existing scenes. The rest cost 1e13 x
        // 1000^i, e.g. 1e22 for i = 3 and 1e28 for i = 5. Only the first starts opened.
        ms.shops = new MapShopScript[6];
        for (int i = 0; i < ms.shops.Length; i++)
        {
            bool exists = i < Scenes.Shops.Length;
            var go = B.Panel("Shop" + (i + 1), content);
            // Slots step down 240 px from y 600, so the sixth is at -600, inside content 1700 px
            // tall.
            At(go, 0, 600 - 240 * i, 900, 220);
            var s = go.gameObject.AddComponent<MapShopScript>();
            s.shopName = "shop_" + (i + 1);
            s.sceneName = exists ? Scenes.Shops[i].name : "Shop" + (i + 1);
            s.cost = exists ? Scenes.Shops[i].cost : 1e13 * Math.Pow(1000, i);
            s.isOpened = i == 0;
            s.isExist = exists;
            var anim = B.Panel("Anim", go);
            Anim(anim.gameObject, c);
            B.Image("House", anim);
            s.siluetImage = B.Image("siluet", go);
            B.Image("arrow", go);
            Txt("Text", B.Image("MoneyCost", go).transform, 0, 0);
            s.nameText = Txt("NameText", go, -250, 0);
            s.goToButton = Btn("GoToButton", go, 350, 0, s.GoTo, "go");
            ms.shops[i] = s;
        }
        // The map is kept as a prefab, not placed in the scene.
        main.mapPrefab = Prefab(map.gameObject);
    }

    // The welcome-back panel and the money window (no time away, no second ad), opened by MainScript into the canvas;
    // Close plays the close animation, whose end pays what is left (GreetingPanelSettings.Close) and destroys it.
    static GameObject Greeting(string name, bool welcome)
    {
        var root = B.Image(name, null);
        At(root, 0, 0, 900, 1200);
        Anim(root.gameObject, WindowCtrl());
        var events = root.gameObject.AddComponent<EventsForAnimator>();
        var g = root.gameObject.AddComponent<GreetingPanelSettings>();
        if (welcome)
        {
            LangText("Title", root.transform, 0, 500, "welcome_title");
            LangText("Desc", root.transform, 0, 420, "welcome_desc");
            LangText("TimeCaption", root.transform, -150, 340, "welcome_time");
            g.wastedTimeText = Txt("WastedTimeText", root.transform, 150, 340);
        }
        g.moneyText = Txt("MoneyText", root.transform, 0, 250);
        // The first ad offer uses grade 2; the welcome panel adds a second one with grade 4.
        g.adsButton = Offer(root.transform, "AdsButton", 100, g.UseAds, out g.gradeForAdsText);
        g.gradeForAds = 2;
        if (welcome)
        {
            g.adsButton2 = Offer(root.transform, "AdsButton2", -50, g.UseAds2, out g.gradeForAdsText2);
            g.gradeForAds2 = 4;
        }
        g.dimondsButton = Offer(root.transform, "DimondsButton", -200, g.UseDimonds, out g.gradeForDimondsText);
        g.dimondsCostText = Txt("CostText", g.dimondsButton.transform, 150, -30);
        g.closeButton = Btn("CloseButton", root.transform, 0, -450, events.Close, "collect");
        events.closeToDo = new UnityEvent();
        // These run in the order added: first g.Close, then DestroyGO.
        events.closeToDo.AddPersistentListener(g.Close);
        events.closeToDo.AddPersistentListener(events.DestroyGO);
        return Prefab(root.gameObject);
    }

    static Button Offer(Transform parent, string name, float y, UnityAction onClick, out Text grade)
    {
        // Offer buttons are 600 x 120 instead of Btn's 200 x 100. The money label's fitter sizes
        // its width to its preferred size.
        var b = Btn(name, parent, 0, y, onClick);
        b.GetComponent<RectTransform>().sizeDelta = new Vector2(600, 120);
        grade = Txt("GradeText", b.transform, -200, 0);
        var money = Txt("moneyText", b.transform, 100, 0);
        var fitter = money.gameObject.AddComponent<ContentSizeFitter>();
        fitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
        money.gameObject.AddComponent<ContentSizeFitterControl>().fitter = fitter;
        return b;
    }
}
