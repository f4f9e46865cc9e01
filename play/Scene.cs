/*
 * Builds the game's whole scene in code, then hands it to UnityPlayer: manager objects, the camera
 * and the follower, prefabs for track, obstacle and peace chunks, three player craft prefabs with
 * their shop entries, the UI canvas with its panels, and the tutorial rig. Build runs its steps in
 * a fixed order because later steps read fields that earlier ones set: BuildLevel gives level the
 * ui created first, BuildUiManager copies level, cameraMovement and deActivator into ui, and the
 * tutorial helpers parent under ui.tutorial_Gui.tutorialParent. Chunks and crafts become prefabs
 * through UnityPlayer.MakePrefab; everything else stays a scene object. Program's Tap and State
 * read the fields kept here.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// The game's scene and prefabs, built as Unity would load them: every object exists, wired and
/// active, before any Awake. Art is blank: no meshes, blank sprites, plain materials.
/// </summary>
public partial class Scene
{
    /// <summary>
    /// The UI manager component; its *_Gui members are objects created with new in BuildCanvas and
    /// BuildTutorial and then filled in field by field, and State reads its texts and panels from
    /// them.
    /// </summary>
    public Ui_Manager ui;
    public Level_Manager level;
    public CameraMovement cameraMovement;
    public DeActivator_Follow deActivator;
    public PlayerMovement_Tutorial tutorialCraft;
    /// <summary>
    /// Prefabs in the order Rocket, Plane, Jet; index i here matches Players_SetUp[i] and its
    /// price.
    /// </summary>
    public GameObject[] playerPrefabs;

    /// <summary>Builds the scene, then loads it: Awake and OnEnable now, Start with the first frame.</summary>
    public static Scene Load()
    {
        // Every object is created and wired between BeginScene and LoadScene, so no Awake started
        // by LoadScene finds a field here still unset.
        UnityPlayer.BeginScene();
        var scene = new Scene();
        scene.Build();
        UnityPlayer.LoadScene();
        return scene;
    }

    void Build()
    {
        // Created first because BuildLevel hands ui to the Level_Manager and every later step
        // writes into ui.
        var uiObject = Obj("Ui_Manager", null, "Ui_Manager");
        ui = uiObject.AddComponent<Ui_Manager>();

        var camera = Obj("Main Camera", null, "MainCamera");
        // Starts 3 above the height of 5 used for the crafts, coins and movers, and 10 behind the
        // crafts' start at z 10.
        camera.transform.position = new Vector3(0, 8, 0);
        cameraMovement = camera.AddComponent<CameraMovement>();
        cameraMovement.maxDif = 5;
        cameraMovement.animTime = 0.5f;
        ui.vignette = Obj("Vignette", camera.transform).AddComponent<VignetteAndChromaticAberration>();

        var follower = Obj("DeActivator", null, "DeActivator");
        // Sits 30 behind the crafts' start at z 10. Its trigger is 60 by 60 across like the other
        // track triggers, and the kinematic Rigidbody is what lets Unity report its contacts with
        // the chunks' triggers, which carry no Rigidbody of their own.
        follower.transform.position = new Vector3(0, 5, -20);
        deActivator = follower.AddComponent<DeActivator_Follow>();
        follower.AddComponent<Rigidbody>().isKinematic = true;
        Box(follower, new Vector3(60, 60, 2), true);

        // BuildLevel must precede BuildUiManager, which copies level into ui; swapping the two
        // would leave ui.level_Manager null.
        BuildLevel();
        BuildUiManager(uiObject);
        BuildCanvas();
        BuildTutorial();
    }

    void BuildUiManager(GameObject uiObject)
    {
        ui.level_Manager = level;
        ui.cameraMovement = cameraMovement;
        ui.deActivator_Follow = deActivator;
        ui.whichStore = App_Stores.Not_Initialized;
        ui.originalMaterial = new Material { name = "Original" };
        ui.transparentMaterial = new Material { name = "Transparent", color = new Color(1, 1, 1, 0) };
        ui.consParticle = Obj("Coin Burst", uiObject.transform).AddComponent<ParticleSystem>();
        ui.alManager = uiObject.AddComponent<ALManager>();
        ui.shareManager = uiObject.AddComponent<ShareManager>();
        ui.ads_SetUp = uiObject.AddComponent<Ads_SetUp>();
        ui.chartboost_Manager = uiObject.AddComponent<Chartboost_Manager>();
        ui.unityAds_Manager = uiObject.AddComponent<UnityAds_Manager>();
        ui.appLovin_Manager = uiObject.AddComponent<AppLovin_Manager>();
        ui.admob_Manager = uiObject.AddComponent<Admob_Manager>();

        // Ten AudioSource components on one Audio object, one per field, so no two sounds share a
        // component.
        var audio = Obj("Audio", uiObject.transform);
        ui.ColorChange_Audio = audio.AddComponent<AudioSource>();
        ui.Consumables_Audio = audio.AddComponent<AudioSource>();
        ui.Fail_Audio = audio.AddComponent<AudioSource>();
        ui.MenuClick_Audio = audio.AddComponent<AudioSource>();
        ui.Music_Audio = audio.AddComponent<AudioSource>();
        ui.PlayerBuy_Audio = audio.AddComponent<AudioSource>();
        ui.PlayerCancel_Audio = audio.AddComponent<AudioSource>();
        ui.PlayerSelect_Audio = audio.AddComponent<AudioSource>();
        ui.Speed_Audio = audio.AddComponent<AudioSource>();
        ui.Propeller_Audio = audio.AddComponent<AudioSource>();

        ui.playerPrefs_Players = uiObject.AddComponent<PlayerPrefs_Players>();
        // Only Plane is built with a propeller.
        playerPrefabs = new[] { Craft("Rocket", false), Craft("Plane", true), Craft("Jet", false) };
        // Prices by index: Rocket 0, Plane 50, Jet 400; below, only index 0 gets the status
        // "unlocked", so the free Rocket is the one craft that starts unlocked.
        int[] prices = { 0, 50, 400 };
        ui.playerPrefs_Players.Players_SetUp = new PlayersSetUp[playerPrefabs.Length];
        for (int i = 0; i < playerPrefabs.Length; i++)
        {
            // columnName repeats the prefab's name, for example "Plane" for index 1, and the shop
            // sprite is a blank Sprite under that same name.
            ui.playerPrefs_Players.Players_SetUp[i] = new PlayersSetUp
            {
                columnName = playerPrefabs[i].name,
                player = playerPrefabs[i],
                shopSprite = new Sprite { name = playerPrefabs[i].name },
                status = i == 0 ? "unlocked" : "locked",
                price = prices[i],
                index = i
            };
        }
    }

    /// <summary>A player craft prefab, tagged Player, at the start position (0, 5, 10).</summary>
    GameObject Craft(string name, bool propeller)
    {
        var craft = Obj(name, null, "Player");
        // The same (0, 5, 10) as the tutorial craft's local position; y 5 is the height the coins,
        // movers and tutorial boxes are placed at.
        craft.transform.position = new Vector3(0, 5, 10);
        // Kinematic, so physics forces never move it, while the Rigidbody still lets its collider
        // report trigger contacts with coins, score triggers and obstacle blades.
        craft.AddComponent<Rigidbody>().isKinematic = true;
        var movement = craft.AddComponent<PlayerMovement>();
        // The one SphereCollider is both added to the craft and handed to PlayerMovement as
        // tempCollider.
        movement.tempCollider = craft.AddComponent<SphereCollider>();
        movement.speed = 30;
        movement.maxSpeed = 60;
        movement.lerpSpeed = 30;
        movement.particle = Obj("Burst", craft.transform).AddComponent<ParticleSystem>();
        movement.mesh = Obj("Mesh", craft.transform);

        var audio = craft.AddComponent<PlayerAudio>();
        audio.usesPropeller = propeller;
        audio.windAudioAnim = new AudioAnim();
        audio.propellerAudioAnim = new AudioAnim();

        var colors = craft.AddComponent<PlayerColorToggle>();
        colors.maxSum = 20;
        // Two coloured parts under Mesh, each given its own Material by Part, so recolouring one
        // part's material leaves the other unchanged.
        colors.children = new[] { Part("Body", movement.mesh, Color.white), Part("Wing", movement.mesh, Color.red) };

        var tail = craft.AddComponent<PlayerTailRotation>();
        tail.tails = new[] { new PlayerTailRotation.CustomTail { trans = Obj("Tail", movement.mesh.transform).transform, axis = new Vector3(0, 0, 1), speed = 1, space = Space.Self } };
        // The returned prefab, not the craft built here, is what playerPrefabs and the shop
        // entries hold.
        return UnityPlayer.MakePrefab(craft);
    }

    GameObject Part(string name, GameObject parent, Color color)
    {
        var part = Obj(name, parent.transform);
        part.AddComponent<MeshRenderer>().sharedMaterial = new Material { name = name, color = color };
        return part;
    }

    void BuildLevel()
    {
        var levelObject = Obj("Level_Manager", null, "Level_Manager");
        level = levelObject.AddComponent<Level_Manager>();
        // Needs ui already set, which Build ensures by creating it before calling this.
        level.ui_Manager = ui;
        // Both sizes are 100, the same length as LevelChunk and PeaceChunk, whose DeActivation
        // triggers sit at local z 100.
        level.levelChunkSize = 100;
        level.peaceChunkSize = 100;
        level.consumableProbability = 0.5f;
        level.consumablePeaceProbability = 0.7f;
        level.colorLerpTime = 0.5f;
        // Index 0 into ColorValues, the first of the three palettes set below.
        level.startColor = 0;
        level.groundMaterial = new Material { name = "Ground" };
        level.steelMaterial = new Material { name = "Steel" };
        level.ColorValues = new[]
        {
            Palette(new Color32(70, 130, 180, 255), new Color32(200, 200, 210, 255)),
            Palette(new Color32(190, 90, 60, 255), new Color32(90, 60, 50, 255)),
            Palette(new Color32(80, 160, 90, 255), new Color32(40, 80, 50, 255))
        };
        level.PeaceColorValue = Palette(new Color32(250, 240, 220, 255), new Color32(255, 255, 255, 255));
        level.PeaceAreaEnter = Marker("PeaceAreaEnter");
        level.PeaceAreaExit = Marker("PeaceAreaExit");

        // One track prefab and one array of four obstacle prefabs are shared by both stages, so
        // the two stages differ only in name.
        var levelChunk = LevelChunk();
        var obstacles = new[] { RotateAroundObstacle(), ParentRotateChildrenObstacle(), ScalerObstacle(), PositionerObstacle() };
        level.LevelStages = new[] { Stage("Stage 1", levelChunk, obstacles), Stage("Stage 2", levelChunk, obstacles) };
        level.PeaceChunksValues = new[] { new PeaceChunkValues { chunkNumber = 4, Chunk = PeaceChunk() } };
    }

    static ColorValue Palette(Color32 floor, Color32 steel) { return new ColorValue { floorColor = floor, steelColor = steel }; }

    GameObject Marker(string tag)
    {
        var marker = Obj(tag, null, tag);
        // Parked at z -1000, far behind the crafts' start at z 10, with a 60 by 60 trigger; the
        // tag equals the name, for example "PeaceAreaEnter".
        marker.transform.position = new Vector3(0, 0, -1000);
        Box(marker, new Vector3(60, 60, 1), true);
        return marker;
    }

    static LevelStage Stage(string name, GameObject levelChunk, GameObject[] obstacles)
    {
        var stage = new LevelStage { Name = name, ChunksForNextStage = 5 };
        // Four entries that all point at the same track prefab, each with randomSpawnOffset 10.
        stage.LevelChunksValues = new LevelChunkValues[4];
        for (int i = 0; i < stage.LevelChunksValues.Length; i++)
            stage.LevelChunksValues[i] = new LevelChunkValues { Chunk = levelChunk, randomSpawnOffset = 10 };
        // One entry per obstacle prefab, each with chunkNumber 2; with the four obstacles from
        // BuildLevel that makes four entries per stage.
        stage.ObstaclesChunksValues = new ObstacleChunkValues[obstacles.Length];
        for (int i = 0; i < obstacles.Length; i++)
            stage.ObstaclesChunksValues[i] = new ObstacleChunkValues { chunkNumber = 2, Chunk = obstacles[i] };
        return stage;
    }

    /// <summary>A 100 long piece of track: spawn points, the trigger that brings the next piece, the one the follower switches it off with, and a design prop.</summary>
    GameObject LevelChunk()
    {
        var chunk = Obj("Level Chunk");
        var spawnPoints = Obj("Spawn Points", chunk.transform);
        // Spawn points at local z 50 and 75, both inside the chunk's length of 100.
        Obj("Spawn Point 1", spawnPoints.transform).transform.localPosition = new Vector3(0, 0, 50);
        Obj("Spawn Point 2", spawnPoints.transform).transform.localPosition = new Vector3(0, 0, 75);
        var activation = Obj("Activation", chunk.transform);
        // The Activation trigger at z 40 lies before both spawn points along the chunk.
        activation.transform.localPosition = new Vector3(0, 0, 40);
        activation.AddComponent<LevelChunkActivation>();
        Box(activation, new Vector3(60, 60, 1), true);
        DeActivation<LevelChunkDeActivation>(chunk, 100);
        var prop = Obj("Prop", chunk.transform);
        // Placed on layer 9 with a solid, non-trigger box 30 deep, so it covers z 35 to 65 at x
        // 10; an obstacle chunk's Prop Hider stands at the same x of 10.
        prop.layer = 9;
        prop.transform.localPosition = new Vector3(10, 0, 50);
        Box(prop, new Vector3(6, 6, 30), false);
        chunk.AddComponent<EnableDesignProps>().DesignProps = new[] { prop };
        return UnityPlayer.MakePrefab(chunk);
    }

    /// <summary>
    /// Adds a 60 by 60 by 1 trigger named DeActivation at local z, carrying the component T; track
    /// and peace chunks use it at z 100 with LevelChunkDeActivation, obstacle chunks at z 10 with
    /// ObstacleChunkDeActivation.
    /// </summary>
    static void DeActivation<T>(GameObject chunk, float z) where T : MonoBehaviour
    {
        var trigger = Obj("DeActivation", chunk.transform);
        trigger.transform.localPosition = new Vector3(0, 0, z);
        trigger.AddComponent<T>();
        Box(trigger, new Vector3(60, 60, 1), true);
    }

    /// <summary>
    /// An obstacle chunk: child 0 the coin, a mover at craft height with the obstacle colliders as
    /// its children (so an obstacle's parent's parent is the chunk), the score trigger, the
    /// follower's trigger, and the trigger that hides the design prop it stands on.
    /// </summary>
    GameObject ObstacleChunk(string name, Vector3 moverPosition, out GameObject mover)
    {
        var chunk = Obj(name);
        // Created first so the coin is child 0; moving this call later would change that index.
        Coin(chunk, new Vector3(0, 5, -10));
        mover = Obj("Mover", chunk.transform);
        // Each caller gives the mover a y of 5, the craft height, so blade offsets are measured
        // from the crafts' path.
        mover.transform.localPosition = moverPosition;
        var score = Obj("Score", chunk.transform, "IncreaseScore");
        // The score trigger at z 3 lies just past the mover at z 0, so a craft passes the obstacle
        // before reaching it; the DeActivation trigger follows at z 10.
        score.transform.localPosition = new Vector3(0, 0, 3);
        Box(score, new Vector3(60, 60, 1), true);
        DeActivation<ObstacleChunkDeActivation>(chunk, 10);
        var hider = Obj("Prop Hider", chunk.transform);
        hider.transform.localPosition = new Vector3(10, 0, 0);
        hider.AddComponent<DisableDesignProp>();
        // The hider's trigger box is 10 on each side at x 10, the prop's x, so it overlaps a track
        // chunk's design prop when the obstacle sits over one; the kinematic Rigidbody lets that
        // trigger report the prop's collider, which has no Rigidbody.
        hider.AddComponent<Rigidbody>().isKinematic = true;
        Box(hider, new Vector3(10, 10, 10), true);
        return chunk;
    }

    static GameObject Blade(GameObject mover, string name, Vector3 localPosition, Vector3 size)
    {
        // Each blade is a child of the mover, tagged Obstacle, with a trigger box, so whatever
        // moves the mover carries the blade, and the blade's parent's parent is the chunk.
        var blade = Obj(name, mover.transform, "Obstacle");
        blade.transform.localPosition = localPosition;
        Box(blade, size, true);
        return blade;
    }

    GameObject RotateAroundObstacle()
    {
        var chunk = ObstacleChunk("Rotating Arm", new Vector3(3, 5, 0), out var mover);
        // The arm is 6 tall and centred at local y 3, so it reaches from the mover's pivot out to
        // y 6 and turns about that end.
        Blade(mover, "Arm", new Vector3(0, 3, 0), new Vector3(1, 6, 1));
        var rotate = mover.AddComponent<RotateAround>();
        rotate.axis = new[] { new Vector3(0, 0, 1), new Vector3(0, 0, -1) };
        rotate.space = Space.Self;
        rotate.minSpeed = 60;
        rotate.maxSpeed = 120;
        rotate.maxSpeedMultiplier = 2;
        rotate.speedMultiIncrPerScore = 0.04f;
        chunk.AddComponent<ObstacleParent>().rotateAround = rotate;
        return UnityPlayer.MakePrefab(chunk);
    }

    GameObject ParentRotateChildrenObstacle()
    {
        var chunk = ObstacleChunk("Twin Bars", new Vector3(0, 5, 0), out var mover);
        var rotate = mover.AddComponent<ParentRotateChildren>();
        // Two bars 6 wide centred at x -3 and 3 meet at the mover, together spanning x -6 to 6.
        rotate.children = new[]
        {
            Blade(mover, "Left Bar", new Vector3(-3, 0, 0), new Vector3(6, 1, 1)).transform,
            Blade(mover, "Right Bar", new Vector3(3, 0, 0), new Vector3(6, 1, 1)).transform
        };
        rotate.oppositeDirection = true;
        rotate.axis = new[] { new Vector3(0, 0, 1) };
        rotate.space = Space.Self;
        rotate.minSpeed = 60;
        rotate.maxSpeed = 120;
        rotate.maxSpeedMultiplier = 2;
        rotate.speedMultiIncrPerScore = 0.04f;
        chunk.AddComponent<ObstacleParent>().parentRotateChildren = rotate;
        return UnityPlayer.MakePrefab(chunk);
    }

    GameObject ScalerObstacle()
    {
        var chunk = ObstacleChunk("Closing Walls", new Vector3(0, 5, 0), out var mover);
        // Walls 3 wide centred at x -2.5 and 2.5 leave a gap from -1 to 1. Under a mover X scale
        // of s the gap is 2s wide: 2 at 1, and 0.6 at the minScale of 0.3.
        Blade(mover, "Left Wall", new Vector3(-2.5f, 0, 0), new Vector3(3, 10, 1));
        Blade(mover, "Right Wall", new Vector3(2.5f, 0, 0), new Vector3(3, 10, 1));
        var scaler = mover.AddComponent<Scaler>();
        scaler.axis = Axis.X;
        scaler.minScale = 0.3f;
        scaler.maxScale = 1;
        scaler.minSpeed = 0.5f;
        scaler.maxSpeed = 1;
        scaler.maxSpeedMultiplier = 2;
        scaler.speedMultiIncrPerScore = 0.04f;
        chunk.AddComponent<ObstacleParent>().scaler = scaler;
        return UnityPlayer.MakePrefab(chunk);
    }

    GameObject PositionerObstacle()
    {
        // The mover starts at x -6 and the distance is 12 along x in world space, so a full travel
        // ends at x 6, symmetric about the track centre.
        var chunk = ObstacleChunk("Sliding Block", new Vector3(-6, 5, 0), out var mover);
        Blade(mover, "Block", Vector3.zero, new Vector3(2, 2, 1));
        var positioner = mover.AddComponent<Positioner>();
        positioner.distance = new[] { new Vector3(12, 0, 0) };
        positioner.space = Space.World;
        positioner.minSpeed = 6;
        positioner.maxSpeed = 10;
        positioner.waitTime = 0.2f;
        chunk.AddComponent<ObstacleParent>().positioner = positioner;
        return UnityPlayer.MakePrefab(chunk);
    }

    GameObject PeaceChunk()
    {
        var chunk = Obj("Peace Chunk");
        // The coin sits halfway along the 100 length, at craft height.
        Coin(chunk, new Vector3(0, 5, 50));
        var spinner = Obj("Spinner", chunk.transform);
        // The two props at x -10 and 10 carry rotators but no colliders.
        spinner.transform.localPosition = new Vector3(-10, 5, 50);
        var axis = spinner.AddComponent<RotateAroundAxis>();
        axis.axis = Axis.Y;
        axis.minSpeed = 20;
        axis.maxSpeed = 40;
        var tumbler = Obj("Tumbler", chunk.transform);
        tumbler.transform.localPosition = new Vector3(10, 5, 50);
        var random = tumbler.AddComponent<RotateAroundRandom>();
        random.minSpeed = 20;
        random.maxSpeed = 40;
        // Unlike LevelChunk there is no Activation trigger and no spawn point, only the
        // DeActivation at z 100.
        DeActivation<LevelChunkDeActivation>(chunk, 100);
        return UnityPlayer.MakePrefab(chunk);
    }

    static void Coin(GameObject chunk, Vector3 localPosition)
    {
        var coin = Obj("Coin", chunk.transform, "Consumable");
        coin.transform.localPosition = localPosition;
        var consumable = coin.AddComponent<Consumable>();
        consumable.axis = new[] { new Vector3(0, 1, 0) };
        consumable.minSpeed = 90;
        consumable.maxSpeed = 180;
        var collider = coin.AddComponent<SphereCollider>();
        // A trigger sphere of radius 1, tagged Consumable, turning about y at a speed between 90
        // and 180.
        collider.isTrigger = true;
        collider.radius = 1;
    }

    void BuildCanvas()
    {
        var canvas = Ui("Canvas", null);
        // Each Gui object is created with new and stored into ui before its fields are filled in.
        var main = ui.main_Gui = new Main_Gui();
        main.mainCanvas = canvas;
        main.thisPanel = Ui("Main Panel", canvas.transform);
        main.thisCanvasGroup = main.thisPanel.AddComponent<CanvasGroup>();
        main.anim = main.thisPanel.AddComponent<Animator>();
        main.lerpStartGame = 0.3f;
        main.play_Btn = Btn("play", main.thisPanel);
        main.shop_Btn = Btn("shop", main.thisPanel);
        main.tutorial_Btn = Btn("tutorial", main.thisPanel);
        main.achievements_Btn = Btn("achievements", main.thisPanel);
        main.leaderBoard_Btn = Btn("leaderboard", main.thisPanel);
        main.noAds_Btn = Btn("noads", main.thisPanel);
        main.no_Ads = new Sprite { name = "no ads" };
        main.pro_Ads = new Sprite { name = "pro" };
        main.music_Toggle = Ui("music", main.thisPanel.transform).AddComponent<Toggle>();
        main.music_Img = main.music_Toggle.gameObject.AddComponent<Image>();
        main.musicIsOn = new Sprite { name = "music on" };
        main.musicIsOff = new Sprite { name = "music off" };
        main.sound_Toggle = Ui("sound", main.thisPanel.transform).AddComponent<Toggle>();
        main.sound_Img = main.sound_Toggle.gameObject.AddComponent<Image>();
        main.soundIsOn = new Sprite { name = "sound on" };
        main.soundIsOff = new Sprite { name = "sound off" };
        main.consumables_Txt = Txt("Coins", main.thisPanel);
        // Continue hangs off the canvas, not the main panel, and starts inactive; State lists it
        // as "continue" once it is active.
        main.continue_Btn = Btn("continue", canvas);
        main.continue_Btn.gameObject.SetActive(false);

        var game = ui.game_Gui = new Game_Gui();
        game.thisPanel = Ui("Game Panel", canvas.transform);
        game.thisCanvasGroup = game.thisPanel.AddComponent<CanvasGroup>();
        game.pause_Btn = Btn("pause", game.thisPanel);
        game.score_Txt = Txt("Score", game.thisPanel);
        // Set to "0" so the first State line already shows a score.
        game.score_Txt.text = "0";

        var pause = ui.pause_Gui = new Pause_Gui();
        // No CanvasGroup here, so State counts the pause panel as shown whenever it is active.
        pause.thisPanel = Ui("Pause Panel", canvas.transform);
        pause.resume_Btn = Btn("resume", pause.thisPanel);
        pause.menu_Btn = Btn("menu", pause.thisPanel);

        BuildShop(canvas);
        BuildGameOver(canvas);

        // The animation panel is not among the panels State lists.
        var animation = ui.animation_Gui = new Animation_Gui();
        animation.thisPanel = Ui("Animation Panel", canvas.transform);
        animation.thisCanvasGroup = animation.thisPanel.AddComponent<CanvasGroup>();

        var rate = ui.rate_Gui = new Rate_Gui();
        rate.thisPanel = Ui("Rate PopUp", canvas.transform);
        rate.thisImage = rate.thisPanel.AddComponent<Image>();
        var inside = Ui("Inside", rate.thisPanel.transform);
        // The CanvasGroup sits on Inside, not on the popup panel, so State judges the rate popup
        // by whether it is active alone.
        rate.insideCanvasGroup = inside.AddComponent<CanvasGroup>();
        rate.startColor = new Color(0, 0, 0, 0);
        rate.targetColor = new Color(0, 0, 0, 0.6f);
        rate.lerpOpen = 0.3f;
        rate.lerpClose = 0.3f;
        rate.rate_Btn = Btn("popup_rate", inside);
        rate.no_Btn = Btn("popup_no", inside);
        rate.score = 3;

        var loading = ui.loading_Gui = new Loading_Gui();
        // State reports loading from isLoading, not from this panel being active.
        loading.thisPanel = Ui("Loading Panel", canvas.transform);
        loading.Loading_Delay = 0.5f;
    }

    void BuildShop(GameObject canvas)
    {
        var shop = ui.shop_Gui = new Shop_Gui();
        shop.thisPanel = Ui("Shop Panel", canvas.transform);
        // Not stored in a field, but State finds it with GetComponent to test the shop panel's
        // alpha.
        shop.thisPanel.AddComponent<CanvasGroup>();
        shop.lerpOpen = 0.4f;
        shop.lerpClose = 0.4f;
        shop.lerpFailBuy = 0.4f;
        shop.failBuyStart = Color.white;
        shop.failBuyTarget = Color.red;
        shop.back_Btn = Btn("back", shop.thisPanel);
        shop.consumables_Txt = Txt("Shop Coins", shop.thisPanel);
        var scroll = Ui("Scroll View", shop.thisPanel.transform);
        // Ui gives every object a RectTransform, so this cast and the one in ShopTemplate hold;
        // the content area is 400 by 600.
        shop.scrollView = (RectTransform)Ui("Content", scroll.transform).transform;
        shop.scrollView.size = new Vector2(400, 600);
        // ShopTemplate reads scrollView, so it must be set first. Three 150 square buttons: two in
        // the first row at x -100 and 100, one below at y -300.
        shop.btn1_Row1 = ShopTemplate("btn1_Row1", new Vector3(-100, -100, 0));
        shop.btn2_Row1 = ShopTemplate("btn2_Row1", new Vector3(100, -100, 0));
        shop.btn1_Row2 = ShopTemplate("btn1_Row2", new Vector3(-100, -300, 0));
    }

    /// <summary>A shop button: its children in the order Shops_Initialize reads them (1 item, 2 lock, 4 price).</summary>
    RectTransform ShopTemplate(string name, Vector3 position)
    {
        var button = Btn(name, ui.shop_Gui.scrollView.gameObject);
        var rect = (RectTransform)button.transform;
        rect.localPosition = position;
        rect.size = new Vector2(150, 150);
        // The order of these four calls fixes the children's order; a new child added before Price
        // would shift the positions Shops_Initialize reads.
        Ui("Item", rect).AddComponent<Image>();
        Ui("Lock", rect).AddComponent<Image>();
        Ui("Coin Icon", rect).AddComponent<Image>();
        Txt("Price", button.gameObject);
        return rect;
    }

    void BuildGameOver(GameObject canvas)
    {
        var over = ui.gameOver_Gui = new GameOver_Gui();
        over.thisPanel = Ui("GameOver Panel", canvas.transform);
        over.thisCanvasGroup = over.thisPanel.AddComponent<CanvasGroup>();
        over.panelImage = over.thisPanel.AddComponent<Image>();
        over.panelColor = new Color(0.2f, 0.2f, 0.3f, 1);
        over.highscorePanelColor = new Color(0.9f, 0.7f, 0.1f, 1);
        over.highscoreImage = Ui("New Best", over.thisPanel.transform);
        over.highscoreImage.AddComponent<Image>();
        over.timeOpen = 0.6f;
        over.timeClose = 0.6f;
        over.score_Txt = Txt("GameOver Score", over.thisPanel);
        over.bestScore_Txt = Txt("Best", over.thisPanel);
        over.restart_Btn = Btn("restart", over.thisPanel);
        over.rate_Btn = Btn("rate", over.thisPanel);
        over.share_Btn = Btn("share", over.thisPanel);
        over.revive_Btn = Btn("revive", over.thisPanel);
        over.revive_Btn.gameObject.AddComponent<CanvasGroup>();
        over.consumables_Btn = Btn("coins", over.thisPanel);
        over.consumables_Btn.gameObject.AddComponent<CanvasGroup>();
        over.consumablesReward_Txt = Txt("Reward", over.consumables_Btn.gameObject);
        over.minReward = 10;
    }

    void BuildTutorial()
    {
        var tutorial = ui.tutorial_Gui = new Tutorial_Gui();
        // The tutorial canvas is a root of its own, outside Canvas; State reports it as "tutorial"
        // by whether it is active and by its CanvasGroup alpha.
        tutorial.tutorialCanvas = Ui("Tutorial Canvas", null);
        tutorial.tutorialCanvasGroup = tutorial.tutorialCanvas.AddComponent<CanvasGroup>();
        tutorial.ok_Btn = Btn("ok", tutorial.tutorialCanvas);
        tutorial.finger_img = Ui("Finger", tutorial.tutorialCanvas.transform).AddComponent<Image>();
        tutorial.fingerClicked_img = Ui("Finger Clicked", tutorial.tutorialCanvas.transform).AddComponent<Image>();
        tutorial.fingerClicked_img.gameObject.SetActive(false);

        // Set before the helpers below, which parent their objects under tutorialParent.
        tutorial.tutorialParent = Obj("Tutorial");
        var craft = Obj("Tutorial Craft", tutorial.tutorialParent.transform);
        craft.transform.localPosition = new Vector3(0, 5, 10);
        craft.AddComponent<Rigidbody>().isKinematic = true;
        craft.AddComponent<SphereCollider>();
        var audio = craft.AddComponent<PlayerAudio>();
        audio.windAudioAnim = new AudioAnim();
        audio.propellerAudioAnim = new AudioAnim();
        tutorialCraft = tutorial.playerMovement = craft.AddComponent<PlayerMovement_Tutorial>();
        tutorialCraft.speed = 30;
        tutorialCraft.maxSpeed = 60;
        tutorialCraft.lerpSpeed = 30;
        tutorialCraft.ui_Manager = ui;
        // Obstacles at z 110 and -110 under tutorialParent, each given the tutorial craft as its
        // target.
        tutorialCraft.obstacle1 = TutorialObstacle("Tutorial Obstacle 1", 110, craft.transform);
        tutorialCraft.obstacle2 = TutorialObstacle("Tutorial Obstacle 2", -110, craft.transform);
        // Chunks at z 0, 100 and 200; with each Teleport trigger 100 deep at local z 50, they
        // cover z 0 to 300 without gap or overlap.
        tutorialCraft.chunk_0 = TutorialChunk("Tutorial Chunk 0", 0);
        tutorialCraft.chunk_1 = TutorialChunk("Tutorial Chunk 1", 100);
        tutorialCraft.chunk_2 = TutorialChunk("Tutorial Chunk 2", 200);
        var tail = craft.AddComponent<PlayerTailRotation_Tutorial>();
        tail.tails = new[] { new PlayerTailRotation_Tutorial.CustomTail { trans = Obj("Tail", craft.transform).transform, axis = new Vector3(0, 0, 1), speed = 1 } };

        var camera = Obj("Tutorial Camera", tutorial.tutorialParent.transform);
        camera.transform.localPosition = new Vector3(0, 8, 0);
        // The camera component is stored in tutorialCraft.cameraMovement and given the tutorial
        // craft as target; its maxDif and animTime equal the main camera's.
        var follow = tutorialCraft.cameraMovement = camera.AddComponent<CameraMovement_Tutorial>();
        follow.target = craft.transform;
        follow.maxDif = 5;
        follow.animTime = 0.5f;
    }

    PlayerMovement_Tutorial.CustomPoolObstacle TutorialObstacle(string name, float z, Transform craft)
    {
        var obstacle = Obj(name, ui.tutorial_Gui.tutorialParent.transform);
        obstacle.transform.localPosition = new Vector3(0, 0, z);
        var rotate = obstacle.AddComponent<RotateAround_Tutorial>();
        rotate.axis = new[] { new Vector3(0, 0, 1) };
        rotate.space = Space.Self;
        rotate.fadeTime = 0.5f;
        rotate.target = craft;
        // One Material shared by both boxes, so a change to its colour shows on both at once.
        var material = new Material { name = "Tutorial Box" };
        // Boxes at x -3 and 3, 5 up, leave the middle of the track open; they get renderers only,
        // no colliders.
        rotate.box1 = TutorialBox("Box 1", obstacle, new Vector3(-3, 5, 0), material);
        rotate.box2 = TutorialBox("Box 2", obstacle, new Vector3(3, 5, 0), material);
        return new PlayerMovement_Tutorial.CustomPoolObstacle { transform = obstacle.transform, rotateArround = rotate };
    }

    static MeshRenderer TutorialBox(string name, GameObject obstacle, Vector3 position, Material material)
    {
        var box = Obj(name, obstacle.transform);
        box.transform.localPosition = position;
        var renderer = box.AddComponent<MeshRenderer>();
        renderer.sharedMaterial = material;
        return renderer;
    }

    GameObject TutorialChunk(string name, float z)
    {
        var chunk = Obj(name, ui.tutorial_Gui.tutorialParent.transform);
        chunk.transform.localPosition = new Vector3(0, 0, z);
        var teleport = Obj("Teleport", chunk.transform);
        teleport.transform.localPosition = new Vector3(0, 0, 50);
        teleport.AddComponent<LevelChunkTeleport>();
        Box(teleport, new Vector3(60, 60, 100), true);
        return chunk;
    }

    static GameObject Obj(string name, Transform parent = null, string tag = null)
    {
        var go = new GameObject(name);
        if (tag != null) go.tag = tag;
        // With worldPositionStays false the new object keeps its zero local position, so it starts
        // at the parent's origin and callers then set localPosition.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static GameObject Ui(string name, Transform parent)
    {
        // The RectTransform is passed to the constructor, so transform is a RectTransform from the
        // start, as the casts in BuildShop and ShopTemplate require.
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static Button Btn(string name, GameObject parent)
    {
        var go = Ui(name, parent.transform);
        go.AddComponent<Image>();
        return go.AddComponent<Button>();
    }

    static Text Txt(string name, GameObject parent)
    {
        return Ui(name, parent.transform).AddComponent<Text>();
    }

    static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }
}
