// The engine's part of the start program: builds the game's scenes in code, as the engine's scene
// files would hold them (objects, their fields and links; art is blank placeholders), and loads
// them. Each object that holds one of the game's scripts is named after that script.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Set by Begin for each scene; the screens, popups and more-games panels are parented to it.
    /// </summary>
    static Transform canvas;

    /// <summary>
    /// Parents with worldPositionStays false, then sets the object's own active flag; a child built
    /// active still shows only when all its parents are active.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        var o = new GameObject(name);
        if (parent != null) o.transform.SetParent(parent, false);
        o.SetActive(active);
        return o;
    }

    /// <summary>
    /// Each component gets an object of its own, named as given, so Engine.Find and click commands
    /// reach scripts by those names.
    /// </summary>
    static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component => Obj(name, parent, active).AddComponent<T>();

    /// <summary>
    /// Labels start empty unless given text, and PrintScreen lists only labels whose text is not
    /// empty.
    /// </summary>
    static Text Label(string name, Transform parent, string text = "")
    {
        Text t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    /// <summary>
    /// A blank 4 by 4 texture as a sprite with its pivot at the lower-left corner, used wherever
    /// art is needed.
    /// </summary>
    static Sprite Blank() => Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);

    static void Box(BoxCollider2D box, Vector2 size, Vector2 offset, bool isTrigger = false)
    {
        box.size = size;
        box.offset = offset;
        box.isTrigger = isTrigger;
    }

    /// <summary>
    /// An edge collider named Ground through the given points, joined in the order given.
    /// </summary>
    static void Ground(Transform parent, params Vector2[] points) => Add<EdgeCollider2D>("Ground", parent).points = points;

    /// <summary>
    /// Engine.Clear first drops any earlier scene, its input and its billing state, so each scene
    /// builder starts from nothing; the Canvas is made before anything is parented to it.
    /// </summary>
    static void Begin()
    {
        Engine.Clear();
        // Application.identifier is what VT_Rate.Btn_RateNow appends to the store page address.
        Application.identifier = "com.zalberen.mountain.hillclimbracing.roaddraw";
        Application.version = "1.0";
        Application.productName = "Road Draw";
        canvas = Obj("Canvas").transform;
    }

    /// <summary>InlineExample and CustomPluginExampleBrain with its Text.</summary>
    public static void Examples()
    {
        Begin();
        Add<InlineExample>("InlineExample");
        Add<CustomPluginExampleBrain>("CustomPluginExampleBrain").txtCustomRange = Label("CustomRange", canvas);
        // Load comes after every link is set, since it runs Awake and OnEnable on the active root
        // objects and their active children.
        Engine.Load();
    }

    /// <summary>
    /// The order must match UIController.GAMESCREENS, because S below casts a screen value to an
    /// index into this array; MainScreen, at index 0, is the only screen built active.
    /// </summary>
    public static readonly string[] ScreenNames = { "MainScreen", "CarSelectionScreen", "MapSelectionScreen", "PlayScreen", "PauseScreen", "LevelFailedScreen", "LevelCompletedScreen", "StoreScreen", "ConformationScreen" };

    public static void Game()
    {
        Begin();
        // The main camera's object is named after the Follow2DRigidbody script it carries; the
        // MainCamera tag is what Camera.main looks for, and z -10 stays because that script moves
        // only x and y.
        Camera main = Add<Camera>("Follow2DRigidbody");
        main.gameObject.tag = "MainCamera";
        main.orthographicSize = 10;
        main.transform.position = new Vector3(0, 0, -10);
        main.gameObject.AddComponent<Follow2DRigidbody>();
        // The showcase camera sits at x 100, over CarSelectionParent and ShowcaseGround; clearing
        // only depth keeps what was drawn before it.
        Camera showcase = Add<Camera>("ShowcaseCamera");
        showcase.clearFlags = CameraClearFlags.Depth;
        showcase.transform.position = new Vector3(100, 2, -10);

        GameObject[] screens = ScreenNames.Select((n, i) => Add<CPanel>(n, canvas, i == 0).gameObject).ToArray();
        Transform S(UIController.GAMESCREENS s) => screens[(int)s].transform;

        UIController ui = Add<UIController>("UIController");
        ui.gameicon = Blank();
        ui.GameScreens = screens;
        ui.lastScreens = new List<UIController.GAMESCREENS>();
        // Entries are per car and per map, by index: the first car and the first map have false
        // and price 0, the others true with prices 50, 500 and 80; the car prices agree with the
        // specs below.
        ui._LockedItem = new UIController.LockedItem
        {
            LCars = new List<bool> { false, true, true },
            LCarPrice = new List<int> { 0, 50, 500 },
            LMaps = new List<bool> { false, true },
            LMapPrice = new List<int> { 0, 80 },
        };
        ui.txt_carSpeed = Label("Speed", S(UIController.GAMESCREENS.PLAYSCREEN));
        ui.txt_distance = Label("Distance", S(UIController.GAMESCREENS.PLAYSCREEN));
        // One TotalCoins label on each of four screens, so the coin count shows on the main, car,
        // map and store screens alike.
        ui.txt_total_coins = new[] { UIController.GAMESCREENS.MAINSCREEN, UIController.GAMESCREENS.CARSELECTION, UIController.GAMESCREENS.MAPSELECTION, UIController.GAMESCREENS.STORESCREEN }
            .Select(s => Label("TotalCoins", S(s))).ToArray();
        ui.img_btnsound = Add<Image>("SoundButton", S(UIController.GAMESCREENS.MAINSCREEN));
        // Two blank sprites told apart by name, index 0 SoundOff and index 1 SoundOn, so the name
        // tells which one the sound button shows.
        ui.sp_sound = new[] { Blank(), Blank() };
        ui.sp_sound[0].name = "SoundOff";
        ui.sp_sound[1].name = "SoundOn";
        // Index 0 of each pair sits on the level-failed screen and index 1 on the level-completed
        // screen.
        ui.txt_travelledDistance = new[] { Label("TravelledDistance", S(UIController.GAMESCREENS.LEVELFAILED)), Label("TravelledDistance", S(UIController.GAMESCREENS.LEVELCOMPLETED)) };
        ui.txt_CollectedCoins = new[] { Label("CollectedCoins", S(UIController.GAMESCREENS.LEVELFAILED)), Label("CollectedCoins", S(UIController.GAMESCREENS.LEVELCOMPLETED)) };
        ui.txt_ConformationTitle = Label("ConformationTitle", S(UIController.GAMESCREENS.CONFORMATION));
        ui.txt_ConformationMsg = Label("ConformationMsg", S(UIController.GAMESCREENS.CONFORMATION));
        ui.Button_RemoveAds = Add<Button>("RemoveAdsButton", S(UIController.GAMESCREENS.STORESCREEN));
        ui.ButtonRemoveAdsText = Label("RemoveAdsText", ui.Button_RemoveAds.transform, "Remove Ads");

        // The car showcase: JumpCar cars (wheels, lock icon) on a ground edge, seen by the second camera.
        ui.CarSelectionParent = Obj("CarSelectionParent", null, false).transform;
        // At x 100 the parent lines up with the showcase camera and the middle of ShowcaseGround,
        // which spans x 90 to 110; the parent starts hidden.
        ui.CarSelectionParent.position = new Vector3(100, 0, 0);
        Ground(Obj("ShowcaseGround").transform, new Vector2(90, 0), new Vector2(110, 0));
        // Three showcase cars, the same count as the car entries in LockedItem and in the specs;
        // each starts hidden, with two Wheel children and a hidden Lock.
        for (int i = 0; i < 3; i++)
        {
            GameObject car = Obj("JumpCar", ui.CarSelectionParent, false);
            car.AddComponent<SpriteRenderer>();
            car.AddComponent<Rigidbody2D>();
            // A 3 by 1.5 box raised by half its height, 0.75, spans y 0 to 1.5 above the car's
            // origin.
            Box(car.AddComponent<BoxCollider2D>(), new Vector2(3, 1.5f), new Vector2(0, 0.75f));
            car.AddComponent<JumpCar>();
            Add<SpriteRenderer>("Wheel", car.transform);
            Add<SpriteRenderer>("Wheel", car.transform);
            Obj("Lock", car.transform, false);
        }
        // Three dots on the car screen, one for each showcase car.
        ui.WhiteDots = Enumerable.Range(0, 3).Select(i => Add<Image>("WhiteDot", S(UIController.GAMESCREENS.CARSELECTION))).ToArray();
        ui.levelmapscrollparent = Obj("MapButtons", S(UIController.GAMESCREENS.MAPSELECTION)).transform;
        // Two map buttons, one for each map, and each holds a hidden Lock.
        for (int i = 0; i < 2; i++)
            Obj("Lock", Add<Image>("MapButton", ui.levelmapscrollparent).transform, false);

        CarSpecification spec = Add<CarSpecification>("CarSpecification", S(UIController.GAMESCREENS.CARSELECTION));
        spec.txt_price = Label("Price", spec.transform);
        spec.txt_power = Label("Power", spec.transform);
        spec.txt_speed = Label("CarSpeed", spec.transform);
        spec.txt_suspension = Label("Suspension", spec.transform);
        spec.txt_fual = Label("Fual", spec.transform);
        spec.img_power = Add<Image>("PowerBar", spec.transform);
        spec.img_speed = Add<Image>("SpeedBar", spec.transform);
        spec.img_suspension = Add<Image>("SuspensionBar", spec.transform);
        spec.img_fual = Add<Image>("FualBar", spec.transform);
        // All four bars start empty.
        foreach (Image bar in new[] { spec.img_power, spec.img_speed, spec.img_suspension, spec.img_fual }) bar.fillAmount = 0;

        GameController game = Add<GameController>("GameController");
        game.MapParent = Obj("MapParent").transform;
        // Only Map1 gets the tutorial triggers.
        game.MapsPrefebs = new[] { MapPrefab("Map1", true), MapPrefab("Map2", false) };
        // Each tuple is price, power, speed, suspension and fuel capacity, in that order, and
        // GameCar maps these values to CarSpec.
        var specs = new[] { (0, 75f, 60f, 50f, 80f), (50, 80f, 70f, 60f, 70f), (500, 95f, 90f, 85f, 90f) };
        // Speeds step by 100 per car, giving 1000, 1100 and 1200.
        game.Cars = specs.Select((s, i) => GameCar(1000 + 100 * i, s)).ToArray();
        // Two background entries, one for each map, and each entry has its own two layer textures.
        game.parallexBgs = Enumerable.Range(0, 2).Select(i => new GameController.ParallexBG { layer1 = new Texture2D(4, 4), layer2 = new Texture2D(4, 4) }).ToArray();
        game.BG_Layer1 = new Material();
        game.BG_Layer2 = new Material();

        SoundController sound = Add<SoundController>("SoundController");
        // The three audio sources share one object and are told apart only by the field that holds
        // each one.
        sound.as_SFX = sound.gameObject.AddComponent<AudioSource>();
        sound.as_BG = sound.gameObject.AddComponent<AudioSource>();
        sound.as_Car = sound.gameObject.AddComponent<AudioSource>();
        sound.Clip_Click = new AudioClip { name = "Click" };
        sound.Clip_Coincollect = new AudioClip { name = "CoinCollect" };
        sound.Clip_LevelComplete = new AudioClip { name = "LevelComplete" };
        sound.Clip_LevelFail = new AudioClip { name = "LevelFail" };
        sound.Clip_carHit = new AudioClip { name = "CarHit" };

        PSCollection ps = Add<PSCollection>("PSCollection");
        for (int i = 0; i < 3; i++) ps.PS_Coins.Add(Add<ParticleSystem>("PSCoins", ps.transform));
        Add<TutorialManager>("TutorialManager").Hand = Add<Animator>("Hand", S(UIController.GAMESCREENS.PLAYSCREEN)).gameObject;
        DrawLine2D draw = Add<DrawLine2D>("DrawLine2D");
        draw.LineMaterial = new Material();
        // The textures are in map order and named per map, so SelectLineTexture(mapId) picks
        // Map1Line for 0 and Map2Line for 1.
        draw.LineTextures = new[] { new Texture2D(4, 4) { name = "Map1Line" }, new Texture2D(4, 4) { name = "Map2Line" } };

        VT_Rate rate = Add<VT_Rate>("VT_Rate");
        // The popup starts hidden; its QuitButton starts shown, and ShowRatePopup hides it when
        // isRateOnly is true.
        rate.RatePopup = Obj("RatePopup", canvas, false);
        rate.img_icon = Add<Image>("RateIcon", rate.RatePopup.transform);
        rate.QuitButton = Obj("QuitButton", rate.RatePopup.transform);
        MoreGames();
        // Load is the last step, so every field above is set before any script's Awake.
        Engine.Load();
    }

    /// <summary>Ground with a pit from x 10 to 14 that the player must bridge, coins, and the flag at x 50.</summary>
    static GameObject MapPrefab(string name, bool tutorial)
    {
        Map map = Add<Map>(name);
        map.gameObject.isPrefab = true;
        Transform t = map.transform;
        // The points trace y 0 from x -5 to 10, drop straight to y -3, run across to x 14, rise
        // back to y 0 and go on to x 60, so the pit is 4 wide and 3 deep.
        Ground(t, new Vector2(-5, 0), new Vector2(10, 0), new Vector2(10, -3), new Vector2(14, -3), new Vector2(14, 0), new Vector2(60, 0));
        // StartPoint stays at the map's origin; EndPoint and the Flag trigger both sit at x 50.
        map.StartPoint = Obj("StartPoint", t).transform;
        map.EndPoint = Obj("EndPoint", t).transform;
        map.EndPoint.localPosition = new Vector3(50, 0, 0);
        Trigger("Flag", t, 50);
        map.CoinsParent = Obj("Coins", t).transform;
        // Coins at x 5 and 7 lie before the pit, and those at 20 and 30 lie after it.
        foreach (float x in new[] { 5f, 7f, 20f, 30f }) Trigger("Coin", map.CoinsParent, x);
        if (tutorial)
        {
            // Both tutorial triggers, at x 3 and 8, come before the pit's edge at x 10.
            Trigger("TutsStart", t, 3);
            Trigger("TutsDone", t, 8);
        }
        return map.gameObject;
    }

    static void Trigger(string name, Transform parent, float x)
    {
        BoxCollider2D box = Add<BoxCollider2D>(name, parent);
        // A 1 by 2 box centred 0.5 up spans y -0.5 to 1.5, so it covers the ground line at y 0.
        box.transform.localPosition = new Vector3(x, 0.5f, 0);
        Box(box, new Vector2(1, 2), Vector2.zero, true);
    }

    static GameObject GameCar(float speed, (int, float, float, float, float) spec)
    {
        // The car object starts hidden; its body, both wheel joints and its audio source are
        // components of that one object, and the first WheelJoint2D serves as the front wheel.
        CarController car = Add<CarController>("CarController", null, false);
        car.rbCarBody = car.gameObject.AddComponent<Rigidbody2D>();
        car.frontwheel = car.gameObject.AddComponent<WheelJoint2D>();
        car.backwheel = car.gameObject.AddComponent<WheelJoint2D>();
        car.asCar = car.gameObject.AddComponent<AudioSource>();
        car.speed = speed;
        car.carspec = new CarController.CarSpec { Price = spec.Item1, Power = spec.Item2, Speed = spec.Item3, Suspension = spec.Item4, FualCapacity = spec.Item5 };
        return car.gameObject;
    }

    /// <summary>
    /// The prefix for the icon addresses of the fixed more-games entries; each entry appends a file
    /// name.
    /// </summary>
    const string Icons = "https://moregames.example/GameDevelopment/MoreGameApi/icons/";

    /// <summary>The more-games button (child 0 the hint, its child 0 the hint Text), the panels and their row prefabs.</summary>
    static void MoreGames()
    {
        MoreGameApi api = Add<MoreGameApi>("MoreGameApi");
        api.AppDetails = new List<Details>();
        api.MoreGameButton = Obj("MoreGameButton", canvas, false);
        // The hint and its text start hidden inside the button, which also starts hidden.
        Label("HintText", Obj("Hint", api.MoreGameButton.transform, false).transform, "Please Hold on till 3 Second");
        MoreGameDataController more = Add<MoreGameDataController>("MoreGameDataController");
        more.MoreGamePanel = Obj("MoreGamePanel", canvas, false);
        more.parent = Obj("Rows", more.MoreGamePanel.transform);
        more.GamePrefab = RowPrefab("MoreGameRow");
        more.Versioncode = Label("Version", more.MoreGamePanel.transform);
        more.ClickSound = more.gameObject.AddComponent<AudioSource>();

        StaticMoreGameController kids = Add<StaticMoreGameController>("StaticMoreGameController");
        kids.staticMoreGamePanel = Obj("StaticMoreGamePanel", canvas, false);
        kids.parentPanel = Obj("Rows", kids.staticMoreGamePanel.transform);
        kids.staticPrefab = RowPrefab("StaticGameRow");
        // Two fixed entries with ids 0 and 1; in its Start, StaticPanelGameAPI has
        // StaticMoreGameController.DownloadData run.
        Add<StaticPanelGameAPI>("StaticPanelGameAPI").AppDetails = new List<Details>
        {
            new Details(0, "Kids Puzzle", "https://play.google.com/store/apps/details?id=com.example.kidspuzzle", Icons + "kids0.png"),
            new Details(1, "Kids Colors", "https://play.google.com/store/apps/details?id=com.example.kidscolors", Icons + "kids1.png"),
        };
    }

    /// <summary>
    /// A row template marked as a prefab, with an Icon image and a Name label as children, for the
    /// more-games panels.
    /// </summary>
    static GameObject RowPrefab(string name)
    {
        MoreGameButtonClick row = Add<MoreGameButtonClick>(name);
        row.gameObject.isPrefab = true;
        Add<Image>("Icon", row.transform);
        Label("Name", row.transform);
        return row.gameObject;
    }
}
