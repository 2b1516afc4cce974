// The host's scenes, built in code as the Unity editor would have saved them: every object,
// component, tag, layer and inspector field that the game's jobs need, with blank placeholder art
// (textures, sprites, clips and meshes are named empty objects).
using EZCameraShake;
using Strobotnik.GUA;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using WelbeVel.Common;
using WelbeVel.MoreGames;
using WelbeVel.Rateme;

/// <summary>
/// Builds the host's two scenes in code and registers them, tying scene index 0 to BuildSplash and
/// 1 to BuildGame. Each build method creates objects, adds components and fills their public fields
/// the way saved scene data would. BuildGame makes the player, camera rig, managers, audio, UI and
/// areas in that order. It passes shared components such as QuestHandler and TutorialHandler
/// between builders, so later steps read fields that earlier ones set. Helper builders at the end
/// make the recurring shapes; because Make sets transform.position after parenting, every position
/// written here is a world coordinate.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// This is the physics layer Npc gives every interactable. The player's InteractionRaycast
    /// mask, 1 &lt;&lt; 8 = 256, selects this layer alone.
    /// </summary>
    public const int InteractableLayer = 8;

    /// <summary>Registers scene 0 "Splash" and scene 1 "Game".</summary>
    public static void Register()
    {
        // Program loads index 0 at start, so the splash scene runs first.
        SceneManager.Register(0, "Splash", BuildSplash);
        // "Game" is also the scene name that the signpost's ChangeScene step carries in
        // TappedYesVariable.
        SceneManager.Register(1, "Game", BuildGame);
    }

    static void BuildSplash()
    {
        // A full-screen black image for ScreenFader; the game scene builds the same pair under its
        // UI.
        GameObject fader = Make("Fader", null, Vector3.zero);
        fader.AddComponent<Image>().color = Color.black;
        fader.AddComponent<ScreenFader>();
        Make("SplashLoader", null, Vector3.zero).AddComponent<MoveToGameScene>();
        Make("FCMBridge", null, Vector3.zero).AddComponent<FCMBridge>();
    }

    /// <summary>
    /// Order matters here: BuildHome and BuildTutorial must run before the tutorial quest is made.
    /// That quest reads TutorialSpawn, TutorialFeather and CameraStartAnimation, which those two
    /// builders set on the TutorialHandler.
    /// </summary>
    static void BuildGame()
    {
        // The player comes first: other scripts reach PlayerController.Instance in their Awake and Start.
        GameObject player = Make("Player", null, new Vector3(0, 1, 0));
        player.tag = "Player";
        player.AddComponent<Rigidbody>();
        CapsuleCollider capsule = player.AddComponent<CapsuleCollider>();
        PlayerController pc = player.AddComponent<PlayerController>();
        pc.JumpForce = 3f;
        pc.CanSlide = true;
        pc.PM_Movement = new PhysicMaterial("PM_Movement");
        // Differs from PM_Movement only in having zero dynamic friction; the capsule starts with
        // PM_Movement.
        pc.PM_Sliding = new PhysicMaterial("PM_Sliding") { dynamicFriction = 0f };
        capsule.material = pc.PM_Movement;
        pc.InteractionRaycast = 1 << InteractableLayer;
        // The model sits at the player's own position, so its local offset is zero.
        // AnimatorCatchEvents goes on the same object as the Animator whose event fields are set
        // below.
        GameObject model = Make("PlayerModel", player.transform, new Vector3(0, 1, 0));
        pc.CharacterAnimator = model.AddComponent<Animator>();
        pc.CharacterAnimator.eventParameter = "Movement";
        pc.CharacterAnimator.eventFunction = "Play_FX_FootSteps";
        model.AddComponent<AnimatorCatchEvents>();
        // World (0, 2.2, 0.8), with the player at (0, 1, 0), is a local offset of (0, 1.2, 0.8):
        // above and in front of the body.
        pc.CarryItemPosition = Make("CarryItemPosition", player.transform, new Vector3(0, 2.2f, 0.8f)).transform;
        // At world y 0 this point lies one unit below the player's origin, level with the top face
        // of the home ground.
        pc.LowestPoint = Make("LowestPoint", player.transform, new Vector3(0, 0, 0)).transform;
        pc.DamagePoint = Make("DamagePoint", player.transform, new Vector3(0, 1, 1)).transform;
        pc.BreathingBubbles = Make("BreathingBubbles", player.transform, new Vector3(0, 1.5f, 0.3f)).AddComponent<ParticleSystem>();
        pc.BreathingBubbles.loop = true;
        GameObject renderCam = Make("PlayerRenderCam", player.transform, new Vector3(0, 1.5f, 2));
        // The tag lets this camera be found by tag; it sits at local (0, 0.5, 2) in front of the
        // player.
        renderCam.tag = "PlayerRenderCam";
        renderCam.AddComponent<Camera>();
        // The anchor moves with the player. The pet itself is made at the scene root and reaches
        // the anchor only through EagleFollow.Target.
        Transform petAnchor = Make("PetAnchor", player.transform, new Vector3(-1, 2.5f, -1)).transform;
        GameObject arrow = Make("Arrow", player.transform, new Vector3(0, 3.5f, 0));
        arrow.AddComponent<MeshRenderer>();
        ArrowLookat arrowLookat = arrow.AddComponent<ArrowLookat>();
        pc.Pet = Make("Pet", null, new Vector3(-1, 2.5f, -1));
        pc.Pet.AddComponent<EagleFollow>().Target = petAnchor;
        // Kept at the root and pointed at the player through Target rather than parented to it.
        Make("PlayerShadow", null, new Vector3(0, 0.1f, 0)).AddComponent<Shadow>().Target = player.transform;

        // The camera rig: CameraMovement and CameraEffects on the rig, the pivot that tilts in a
        // jump, and the main camera with the shake on it.
        GameObject rig = Make("CameraRig", null, new Vector3(0, 4, -6));
        CameraMovement cameraMovement = rig.AddComponent<CameraMovement>();
        cameraMovement.Target = player.transform;
        cameraMovement.Height = 3f;
        cameraMovement.Distance = 6f;
        cameraMovement.MinDistance = 5f;
        cameraMovement.LookAtOffSet = new Vector3(0, 1, 0);
        CameraEffects effects = rig.AddComponent<CameraEffects>();
        effects.UnderwaterFogColor = new Color(0.1f, 0.3f, 0.5f);
        effects.UnderwaterFogDistance = new Vector2(0, 15);
        effects.AreaFogColor = new Color(0.8f, 0.9f, 1f);
        effects.AreaFogDistance = new Vector2(30, 120);
        // JumpRotation and MainCamera are made at the rig's own world position, so both have zero
        // local offsets. Any rotation of JumpRotation therefore turns the camera about the rig's
        // point.
        cameraMovement.JumpRotation = Make("JumpRotation", rig.transform, new Vector3(0, 4, -6)).transform;
        GameObject mainCamera = Make("MainCamera", cameraMovement.JumpRotation, new Vector3(0, 4, -6));
        // The MainCamera tag makes this camera Camera.main, which Tap in Commands.cs projects
        // through.
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<CameraShaker>();

        // The managers and the service plug-ins.
        GameObject managers = Make("Managers", null, Vector3.zero);
        GameManager gm = managers.AddComponent<GameManager>();
        gm.PlayerC = pc;
        // GameManager holds the rig as playerCamera, not the camera itself.
        gm.playerCamera = rig;
        gm.MainMenu = Make("MainMenu", null, new Vector3(0, 2, -10));
        AreaHandler areas = managers.AddComponent<AreaHandler>();
        TutorialHandler tutorial = managers.AddComponent<TutorialHandler>();
        ParticleHandler particles = managers.AddComponent<ParticleHandler>();
        // Each pool holds two particle systems at the scene root, such as PS_SmallPoof1 and
        // PS_SmallPoof2.
        particles.PS_SmallPoof = Pool("SmallPoof");
        particles.PS_CollectFeather = Pool("CollectFeather");
        particles.PS_CollectCoin = Pool("CollectCoin");
        particles.PS_Teleport = Pool("Teleport");
        particles.PS_HeartShard = Pool("HeartShard");
        particles.PS_JumpAndLand = Pool("JumpAndLand");
        particles.PS_Hits = Pool("Hits");
        particles.PS_BigPoof = Pool("BigPoof");
        BuildAudio();
        GameObject services = Make("Services", null, Vector3.zero);
        // All five service components share one object.
        services.AddComponent<Analytics>();
        services.AddComponent<RatemeHandler>();
        services.AddComponent<MoreGamesManager>();
        services.AddComponent<AdsHandler>();
        services.AddComponent<VideoAdHandler>();

        // The UI.
        GameObject canvas = Make("UI", null, Vector3.zero);
        UIHandler ui = canvas.AddComponent<UIHandler>();
        GameObject questBooks = Make("QuestBooks", canvas.transform, Vector3.zero);
        QuestHandler quests = questBooks.AddComponent<QuestHandler>();
        // This arrow is the player's child made above, so QuestHandler gets an arrow that travels
        // with the player.
        quests.Arrow = arrowLookat;
        quests.PortalTexture = new Texture("PortalDefault");

        ui.UI_MainMenu = Make("MainMenuUI", canvas.transform, Vector3.zero);
        Make("StartButton", ui.UI_MainMenu.transform, Vector3.zero).AddComponent<Image>();
        GameObject moreGames = Make("MoreGamesButton", ui.UI_MainMenu.transform, Vector3.zero);
        moreGames.AddComponent<Image>();
        moreGames.AddComponent<HouseAdsScaler>();

        ui.UI_InGame = Make("InGame", canvas.transform, Vector3.zero);
        Transform inGame = ui.UI_InGame.transform;
        ui.UI_PlayerControls = Make("PlayerControls", inGame, Vector3.zero);
        // The stick command in Commands.cs looks this object up by the name MoveStick.
        pc.MovementJoystick = Make("MoveStick", ui.UI_PlayerControls.transform, Vector3.zero).AddComponent<Joystick>();
        ui.UI_ActionControls = Make("ActionControls", inGame, Vector3.zero);
        tutorial.AttackButton = Button("AttackButton", ui.UI_ActionControls.transform);
        tutorial.DoubleJumpButton = Button("JumpButton", ui.UI_ActionControls.transform);
        Button("PickUpButton", ui.UI_ActionControls.transform);
        ui.UI_SwimmingControls = Make("SwimmingControls", inGame, Vector3.zero);
        Joystick swimStick = Make("SwimStick", ui.UI_SwimmingControls.transform, Vector3.zero).AddComponent<Joystick>();
        // With an empty horizontal axis name and SwimmingHeight as the vertical one, only up and
        // down apply; the swim command drags this stick along y alone.
        swimStick.horizontalAxisName = string.Empty;
        swimStick.verticalAxisName = "SwimmingHeight";
        tutorial.JumpButton = Button("SwimJumpButton", inGame);
        // One button object serves both TutorialHandler and UIHandler.
        ui.UI_SwimmingJump = tutorial.JumpButton.gameObject;
        tutorial.HomeButton = Button("HomeButton", inGame);
        ui.UI_HomeBtn = tutorial.HomeButton.gameObject;
        ui.UI_QuestMenuBtn = Button("QuestMenuButton", inGame).gameObject;
        ui.UI_SkipCameraStartAnimation = Button("SkipTourButton", inGame).gameObject;
        ui.UI_Menu = Make("Menu", inGame, Vector3.zero);
        ui.UI_CurrentQuest = Make("CurrentQuest", inGame, Vector3.zero);
        quests.CurrentQuestTitle = Label("CurrentQuestTitle", ui.UI_CurrentQuest.transform);
        ui.Infotext = Label("InfoText", inGame);
        ui.CoinsText = Label("CoinsText", inGame);
        ui.FeatherText = Label("FeatherText", inGame);
        // The scaler fields take a UIScaler, so the icons are built with Button to get one.
        ui.Scaler_Coins = Button("CoinIcon", inGame);
        ui.UI_HeartShards = Make("QuestCounters", inGame, Vector3.zero);
        Transform counters = ui.UI_HeartShards.transform;
        ui.QuestCoins = Label("QuestCoins", counters);
        ui.QuestRewards = Label("QuestRewards", counters);
        ui.QuestHeartShards = Label("QuestHeartShards", counters);
        ui.QuestObjectsLeft = Label("QuestObjectsLeft", counters);
        ui.QuestHelper = Label("QuestHelper", counters);
        ui.Scaler_QuestRewards = Button("QuestRewardsIcon", counters);
        ui.Scaler_QuestObjects = Button("QuestObjectsIcon", counters);
        ui.Scaler_HeartShards = Button("HeartShardsIcon", counters);
        ui.QuestRewardImage = Make("QuestRewardImage", counters, Vector3.zero).AddComponent<Image>();
        ui.QuestTypeImage = Make("QuestTypeImage", counters, Vector3.zero).AddComponent<Image>();
        ui.Img_GameOver = new Texture("Img_GameOver");
        ui.Img_QuestCompleted = new Texture("Img_QuestCompleted");
        ui.Img_Alpha0 = new Texture("Img_Alpha0");
        ui.Img_QuestTypeDestroy = new Sprite("Img_QuestTypeDestroy");
        ui.Img_QuestTypeCollect = new Sprite("Img_QuestTypeCollect");
        ui.Img_QuestTypeBoss = new Sprite("Img_QuestTypeBoss");

        GameObject hearts = Make("Hearts", inGame, Vector3.zero);
        // The array size comes from PlayerController's MaxHearts, and each slot gets an object
        // named Heart1 to HeartN.
        pc.Hearts = new PlayerHeart[pc.MaxHearts];
        for (int i = 0; i < pc.MaxHearts; i++)
        {
            GameObject h = Make("Heart" + (i + 1), hearts.transform, Vector3.zero);
            PlayerHeart heart = pc.Hearts[i] = h.AddComponent<PlayerHeart>();
            heart.EmptyHeart = Make("Heart" + (i + 1) + "_Empty", h.transform, Vector3.zero);
            // Each heart has three full and three empty shards, named like Heart2_Shard3 and
            // Heart2_EmptyShard3.
            heart.HeartShards = new GameObject[3];
            heart.EmptyHeartShards = new GameObject[3];
            for (int j = 0; j < 3; j++)
            {
                heart.HeartShards[j] = Make("Heart" + (i + 1) + "_Shard" + (j + 1), h.transform, Vector3.zero);
                heart.EmptyHeartShards[j] = Make("Heart" + (i + 1) + "_EmptyShard" + (j + 1), h.transform, Vector3.zero);
            }
        }
        // These are empty arrays rather than null, so a loop over them does nothing instead of
        // throwing.
        pc.HeartParts = new GameObject[0];
        pc.HeartBackgrounds = new GameObject[0];

        ui.UI_QuestMenu = Make("QuestMenu", inGame, Vector3.zero);
        quests.QuestBook_WildLands = Make("Book_WildLands", ui.UI_QuestMenu.transform, Vector3.zero);
        quests.QuestBook_Mountains = Make("Book_Mountains", ui.UI_QuestMenu.transform, Vector3.zero);
        quests.QuestBook_SkyLands = Make("Book_SkyLands", ui.UI_QuestMenu.transform, Vector3.zero);
        quests.QuestBook_DarkWoods = Make("Book_DarkWoods", ui.UI_QuestMenu.transform, Vector3.zero);
        // Only the WildLands book gets pages, one for each quest in QuestOrder; the other three
        // books stay empty.
        Page(QuestHandler.QuestNames.TheBoars, quests.QuestBook_WildLands.transform);
        Page(QuestHandler.QuestNames.Flowers, quests.QuestBook_WildLands.transform);

        ui.UI_QuestFinishedMenu = Make("QuestFinishedMenu", inGame, Vector3.zero);
        Transform finishedMenu = ui.UI_QuestFinishedMenu.transform;
        QuestFinished finished = ui.UI_QuestFinishedMenu.AddComponent<QuestFinished>();
        finished.CoinImage = Button("Summary_CoinIcon", finishedMenu);
        finished.QuestRewardImage = Button("Summary_RewardIcon", finishedMenu);
        finished.ShardImage = Button("Summary_ShardIcon", finishedMenu);
        finished.Coins = Label("Summary_Coins", finishedMenu);
        finished.QuestRewards = Label("Summary_Rewards", finishedMenu);
        finished.HeartShards = Label("Summary_HeartShards", finishedMenu);
        finished.QuestName = Label("Summary_QuestName", finishedMenu);
        finished.QuestRewardsImage = Make("Summary_RewardImage", finishedMenu, Vector3.zero).AddComponent<Image>();
        finished.Raw = Make("Summary_QuestImage", finishedMenu, Vector3.zero).AddComponent<RawImage>();

        GameObject dialog = Make("Dialog", canvas.transform, Vector3.zero);
        DialogHandler dh = dialog.AddComponent<DialogHandler>();
        dh.DialogMenu = Make("DialogMenu", dialog.transform, Vector3.zero);
        dh.DialogTitle = Label("DialogTitle", dh.DialogMenu.transform);
        dh.DialogText = Label("DialogText", dh.DialogMenu.transform);
        dh.DialogButtons = Make("DialogButtons", dh.DialogMenu.transform, Vector3.zero);
        dh.DialogTapToContinue = Make("DialogTapToContinue", dh.DialogMenu.transform, Vector3.zero);
        // Endless is set on this one scaler only.
        Button("TapToContinueHint", dh.DialogTapToContinue.transform).Endless = true;
        dh.RenderTarget = Make("DialogFace", dh.DialogMenu.transform, Vector3.zero).AddComponent<RawImage>();
        // DialogHandler gets both the face texture and the DialogFace RawImage as its target.
        dh.RenderTex = new RenderTexture("DialogFaceTexture");

        GameObject fader = Make("Fader", canvas.transform, Vector3.zero);
        fader.AddComponent<Image>().color = Color.black;
        fader.AddComponent<ScreenFader>();

        // The areas: 0 home, 1 tutorial, then the quest areas.
        GameObject home = BuildHome(quests, tutorial);
        GameObject tutorialArea = BuildTutorial(tutorial);
        // The array has four slots: 0 home, 1 tutorial, and 2 and 3 left null here. BuildBoars and
        // BuildFlowers fill slots 2 and 3 through their out parameters.
        areas.Areas = new[] { home, tutorialArea, null, null };
        Quest tutorialQuest = NewQuest(QuestHandler.QuestNames.Tutorial, tutorialArea, tutorial.TutorialSpawn);
        // Placed at x 200, like the rest of the tutorial area.
        tutorialQuest.QuestItems = Make("Quest_Tutorial", tutorialArea.transform, new Vector3(200, 0, 0));
        tutorialQuest.CollectableQuestRewards = new[] { tutorial.TutorialFeather };
        tutorialQuest.CameraStartAnimation = tutorial.CameraStartAnimation;
        tutorialQuest.QuestHelper = "Follow the path";
        // Passing an array element as out writes the new area straight into areas.Areas[2].
        Quest boars = BuildBoars(out areas.Areas[2]);
        Quest flowers = BuildFlowers(out areas.Areas[3]);
        // Quests lists all three quests, while QuestOrder names only the two that the town givers
        // hand out.
        quests.Quests = new[] { tutorialQuest, boars, flowers };
        quests.QuestOrder = new[] { QuestHandler.QuestNames.TheBoars, QuestHandler.QuestNames.Flowers };

        // The courier that brings the next quest to the player in town; ActivateHomeArea switches it on.
        GameObject courier = Make("Courier", home.transform, new Vector3(0, 1, -20));
        // Built inactive, and kinematic so physics does not move it.
        courier.SetActive(false);
        courier.AddComponent<Rigidbody>().isKinematic = true;
        courier.AddComponent<CapsuleCollider>();
        courier.AddComponent<Animator>();
        Interaction courierTalk = courier.AddComponent<Interaction>();
        courierTalk.Steps = new Step[0];
        courierTalk.AlternativeSteps = new Step[0];
        courier.AddComponent<NpcQuestGiver>().Target = player.transform;
        quests.Quest_Delivery_Npc = courier;
    }

    static GameObject BuildHome(QuestHandler quests, TutorialHandler tutorial)
    {
        GameObject home = Make("Area_Home", null, Vector3.zero);
        // A centre at y -0.5 and height 1 put the top face at y 0, 80 by 80 around the origin, so
        // TownSpawn one unit up stands on it.
        Ground("Ground_Home", home.transform, new Vector3(0, -0.5f, 0), new Vector3(80, 1, 80));
        quests.TownSpawn = Make("TownSpawn", home.transform, new Vector3(0, 1, 0)).transform;
        quests.TownLeaveArea = Make("TownLeaveArea", home.transform, new Vector3(0, 3, 9)).transform;

        Interaction portal = Npc("Portal", home.transform, new Vector3(0, 1, 15), "Step in to travel",
            Say("Portal", "Travel to your quest?", DialogHandler.actions.GoToQuestArea, true));
        // Points the trigger at its own Interaction, so walking into the 4 by 3 by 4 zone starts
        // the portal dialog without a tap.
        portal.GetComponent<EnterTrigger>().StartInteractionOnEnter = portal;
        quests.PortalRenderer = portal.gameObject.AddComponent<MeshRenderer>();

        // The farmer needs no earlier quest, while the gardener requires TheBoars, which chains
        // the two quests.
        Giver("Farmer", home.transform, new Vector3(-8, 1, 5), QuestHandler.QuestNames.TheBoars, QuestHandler.QuestNames.None, false);
        Giver("Gardener", home.transform, new Vector3(8, 1, 5), QuestHandler.QuestNames.Flowers, QuestHandler.QuestNames.TheBoars, true);

        Interaction bigBird = Npc("BigBird", home.transform, new Vector3(0, 1, -15), "Big bird",
            Say("Big bird", "You found all my feathers!\nNow I can fly again."));
        // The found-all-feathers line is in Steps and the request is in AlternativeSteps.
        // RequiresFeathers, added below, has SwitchInteractionSteps on.
        bigBird.AlternativeSteps = new[] { Say("Big bird", "Bring me 8 feathers\nand I will give you the final quest.") };
        GameObject bigBirdMarker = Make("BigBirdMarker", bigBird.transform, new Vector3(0, 3.5f, -15));
        bigBirdMarker.AddComponent<MeshRenderer>().material.color = Color.yellow;
        // The trigger's InfoObject is the yellow marker, 2.5 units above the bird.
        bigBird.GetComponent<EnterTrigger>().InfoObject = bigBirdMarker;
        bigBird.gameObject.AddComponent<RequiresFeathers>().SwitchInteractionSteps = true;
        bigBird.gameObject.AddComponent<Tutorial_BigBird>();
        bigBird.gameObject.AddComponent<NpcAnimationController>().IsSitting = true;

        // Npc returns the Interaction, so Steps[0] is the Say step just built. Its yes answer
        // carries the Teleport target, TowerTop at (30, 1, 30).
        Npc("Ferry", home.transform, new Vector3(15, 1, 0), "Ferry",
            Say("Ferry", "Shall I take you to the tower?", DialogHandler.actions.Teleport, true)).Steps[0].TappedYesTransform =
            Make("TowerTop", home.transform, new Vector3(30, 1, 30)).transform;
        // ChangeScene gets its scene name through TappedYesVariable, here the registered name of
        // scene 1.
        Step signpost = Say("Signpost", "Back to the title screen?", DialogHandler.actions.ChangeScene, true);
        signpost.TappedYesVariable = "Game";
        Npc("Signpost", home.transform, new Vector3(-15, 1, 0), "Signpost", signpost);
        Npc("Villager", home.transform, new Vector3(5, 1, 10), "Villager",
            Say("Villager", "Nice weather today.")).gameObject.AddComponent<NpcAnimationController>();

        // This coin passes true for CanBeCollectedOnce; the tutorial and quest coins pass false.
        Pickup("Coin_Town", home.transform, new Vector3(5, 1, -5), Collectable.CollectableTypes.Coin, true);
        GameObject crate = Make("Crate", home.transform, new Vector3(-5, 0.3f, -5));
        // A 0.6 box centred at y 0.3 rests exactly on the ground top at y 0.
        crate.tag = "CarryObject";
        crate.AddComponent<Rigidbody>();
        crate.AddComponent<BoxCollider>().size = Vector3.one * 0.6f;

        GameObject slope = Make("Slope", home.transform, new Vector3(20, 2, -20));
        // Tilted 50 degrees about x, with a 6 by 1 by 10 box collider.
        slope.transform.eulerAngles = new Vector3(50, 0, 0);
        slope.AddComponent<BoxCollider>().size = new Vector3(6, 1, 10);
        Make("SlopeTop", home.transform, new Vector3(20, 4, -20));

        // Village tour for a new player: nine stops, the messages come at stops 2, 4, 6 and 8.
        tutorial.CameraStartAnimation = new Transform[9];
        for (int i = 0; i < 9; i++)
        {
            // x steps by 5 from -20 to 20 while z alternates between -10 and -2. Stop 0 is (-20,
            // 6, -10), stop 1 is (-15, 6, -2) and stop 8 is (20, 6, -10).
            Transform stop = Make("Tour_" + i, home.transform, new Vector3(-20 + 5 * i, 6, -10 + (i % 2) * 8)).transform;
            // Every stop pitches down 20 degrees.
            stop.eulerAngles = new Vector3(20, 0, 0);
            tutorial.CameraStartAnimation[i] = stop;
        }

        // Props.
        Make("Windmill", home.transform, new Vector3(-25, 5, 20)).AddComponent<RotateObject>();
        // DeactivateOnStart is turned off on this ObjectRotater.
        Make("Weathervane", home.transform, new Vector3(-25, 10, 20)).AddComponent<ObjectRotater>().DeactivateOnStart = false;
        Make("Cloud", home.transform, new Vector3(0, 20, 0)).AddComponent<PingPongMovement>().TargetPosition = new Vector3(0, 0, 4);
        Make("Boat", home.transform, new Vector3(30, 0, -30)).AddComponent<ObjectMoveNow>();
        GameObject mapCam = Make("MapCamera", home.transform, new Vector3(0, 50, 0));
        mapCam.AddComponent<Camera>();
        // A map camera 50 units above the village, with RenderOnce on it.
        mapCam.AddComponent<RenderOnce>();
        Make("EditorMarkers", home.transform, Vector3.zero).AddComponent<DeactivateOnStart>();
        return home;
    }

    static GameObject BuildTutorial(TutorialHandler tutorial)
    {
        GameObject area = Make("Area_Tutorial", null, Vector3.zero);
        Transform t = area.transform;
        // Three floor boxes run along z at x 200. The path spans z -30 to 10 with its top at y 0,
        // the basin spans z 10 to 30 with its top at y -5, and the far shore spans z 30 to 60 back
        // at y 0.
        Ground("Ground_Tutorial", t, new Vector3(200, -0.5f, -10), new Vector3(60, 1, 40));
        Ground("Ground_Basin", t, new Vector3(200, -5.5f, 20), new Vector3(60, 1, 20));
        Ground("Ground_FarShore", t, new Vector3(200, -0.5f, 45), new Vector3(60, 1, 30));
        // The water fills the basin: centre y -2.75 and height 4.5 span y -5 to -0.5, and its 60
        // by 20 footprint matches the basin in x and z.
        GameObject water = Make("Water", t, new Vector3(200, -2.75f, 20));
        water.tag = "Water";
        BoxCollider waterZone = water.AddComponent<BoxCollider>();
        waterZone.isTrigger = true;
        waterZone.size = new Vector3(60, 4.5f, 20);
        // Vertices are local to the water object. The four at y 2.25 lie at world y -0.5 over the
        // box's top corners, and the fifth, at -2.25, reaches the basin floor at -5.
        water.AddComponent<MeshFilter>().sharedMesh = new Mesh
        {
            vertices = new[] { new Vector3(-30, 2.25f, -10), new Vector3(30, 2.25f, -10), new Vector3(-30, 2.25f, 10), new Vector3(30, 2.25f, 10), new Vector3(0, -2.25f, 0) }
        };
        // WaterPlane marks the water surface at y -0.5.
        Make("WaterPlane", t, new Vector3(200, -0.5f, 20)).tag = "WaterPlane";

        tutorial.TutorialSpawn = Make("TutorialSpawn", t, new Vector3(200, 1, -25)).transform;
        // names and z are paired by index and must stay the same length, since the loop runs over
        // names.Length.
        string[] names = { "Dialog", "Coins", "Jump", "DoubleJump", "Attack", "AttackQuest", "Swim", "SwimJump" };
        // The z values climb along the path: Swim at 9 sits just before the basin edge at 10, and
        // SwimJump at 27 just before the far shore at 30.
        float[] z = { -20, -15, -11, -7, -3, 1, 9, 27 };
        tutorial.Checkpoints = new GameObject[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            GameObject checkpoint = Make("Checkpoint_" + names[i], t, new Vector3(200, 1, z[i]));
            BoxCollider zone = checkpoint.AddComponent<BoxCollider>();
            zone.isTrigger = true;
            // Each checkpoint is 60 wide, the full width of the floor, and 2 deep along the path.
            zone.size = new Vector3(60, 3, 2);
            tutorial.Checkpoints[i] = checkpoint;
        }

        Interaction oldMan = Npc("OldMan", t, new Vector3(205, 1, -19), "Old man",
            Say("Old man", "Welcome, little bird.\nYou have lost your feathers."),
            Say("Old man", "Follow the path\nand learn how to get them back."));
        // The first step also opens an answer line titled You.
        oldMan.Steps[0].OpenDialogAnswer = true;
        oldMan.Steps[0].DialogAnswerTitle = "You";
        oldMan.Steps[0].DialogAnswerText = "How do I get them back?";
        // A view beside the old man, pitched 15 degrees and turned 150 degrees about y.
        oldMan.CameraView = Make("OldManView", oldMan.transform, new Vector3(203, 2.5f, -16)).transform;
        oldMan.CameraView.eulerAngles = new Vector3(15, 150, 0);
        GameObject oldManCam = Make("OldManRenderCam", oldMan.transform, new Vector3(205, 2, -17));
        oldMan.RenderCam = oldManCam.AddComponent<Camera>();
        oldMan.RenderCam.enabled = false;

        // The tutorial coins pass false for CanBeCollectedOnce.
        Pickup("Coin_Tutorial1", t, new Vector3(198, 1, -13), Collectable.CollectableTypes.Coin, false);
        Pickup("Coin_Tutorial2", t, new Vector3(202, 1, -13), Collectable.CollectableTypes.Coin, false);
        for (int i = 0; i < 4; i++)
        {
            // Chickens stand at x 186, 188, 190 and 192, with z alternating between -4 and -1. A y
            // of 0.3 is half their 0.6 size, so they rest on the floor.
            AiController chicken = Enemy("Chicken" + (i + 1), t, new Vector3(186 + 2 * i, 0.3f, -4 + (i % 2) * 3), 2, 0.6f);
            chicken.MovementSpeed = 1f;
            // Replaces the BigPoof that Enemy sets by default.
            chicken.ParticlesOnDestroy = ParticleHandler.PS.SmallPoof;
        }
        tutorial.TutorialFeather = Pickup("Feather_Tutorial", t, new Vector3(200, 1, 5), Collectable.CollectableTypes.Feather, false);
        // FeatherView at (200, 3, 1) becomes the feather's LookAtTransform.
        tutorial.TutorialFeather.LookAtTransform = Make("FeatherView", t, new Vector3(200, 3, 1)).transform;
        return area;
    }

    static Quest BuildBoars(out GameObject area)
    {
        area = Make("Area_Boars", null, Vector3.zero);
        Transform t = area.transform;
        // A 60 by 60 floor centred at z 200 spans z 170 to 230, with its top at y 0.
        Ground("Ground_Boars", t, new Vector3(0, -0.5f, 200), new Vector3(60, 1, 60));
        Quest q = NewQuest(QuestHandler.QuestNames.TheBoars, area, Make("Spawn_Boars", t, new Vector3(0, 1, 185)).transform);
        q.QuestType = QuestHandler.QuestType.Destroy;
        q.QuestHelper = "Chase off the boars";
        // The items holder sits at the origin; since Make uses world positions, each child keeps
        // the coordinates written here.
        Transform items = (q.QuestItems = Make("Quest_TheBoars", t, Vector3.zero)).transform;
        // Health 4 and size 1, centred at y 0.5 so the boars rest on the floor.
        AiController boar1 = Enemy("Boar1", items, new Vector3(-4, 0.5f, 200), 4, 1f);
        AiController boar2 = Enemy("Boar2", items, new Vector3(4, 0.5f, 200), 4, 1f);
        foreach (AiController boar in new[] { boar1, boar2 })
        {
            boar.IsAggressive = true;
            boar.DoesRetaliate = true;
            boar.AttackDamage = -1;
        }
        // Each boar also gets a QuestObject, so this Destroy quest has two objects.
        q.QuestObjects = new[] { boar1.gameObject.AddComponent<QuestObject>(), boar2.gameObject.AddComponent<QuestObject>() };
        q.CollectableCoins = new[]
        {
            Pickup("Coin_Boars1", items, new Vector3(-6, 1, 190), Collectable.CollectableTypes.Coin, false),
            Pickup("Coin_Boars2", items, new Vector3(6, 1, 190), Collectable.CollectableTypes.Coin, false)
        };
        // The three shards pass true for CanBeCollectedOnce, unlike the coins.
        q.CollectableHeartShards = new[]
        {
            Pickup("Shard_Boars1", items, new Vector3(-10, 1, 210), Collectable.CollectableTypes.HeartShards, true),
            Pickup("Shard_Boars2", items, new Vector3(0, 1, 215), Collectable.CollectableTypes.HeartShards, true),
            Pickup("Shard_Boars3", items, new Vector3(10, 1, 210), Collectable.CollectableTypes.HeartShards, true)
        };
        Collectable reward = Pickup("Reward_Boars", items, new Vector3(0, 1, 205), Collectable.CollectableTypes.Feather, true);
        reward.LookAtTransform = Make("Reward_BoarsView", t, new Vector3(0, 3, 200)).transform;
        q.CollectableQuestRewards = new[] { reward };
        q.CameraStartAnimation = new[] { Make("BoarsTour_0", t, new Vector3(0, 8, 180)).transform, Make("BoarsTour_1", t, new Vector3(0, 8, 190)).transform };
        q.DialogSteps = new[]
        {
            Say("Farmer", "Boars are eating my crops!\nThey found one of your feathers."),
            Say("Farmer", "Will you chase them off?", DialogHandler.actions.AcceptQuest, true)
        };
        // Only the second step, the one with AcceptQuest, names the quest.
        q.DialogSteps[1].QuestName = QuestHandler.QuestNames.TheBoars;
        Npc("ReturnStone_Boars", t, new Vector3(5, 1, 185), "Return stone",
            Say("Return stone", "Go back to the village?", DialogHandler.actions.GotoTownArea, true));
        return q;
    }

    static Quest BuildFlowers(out GameObject area)
    {
        area = Make("Area_Flowers", null, Vector3.zero);
        Transform t = area.transform;
        // The same 60 by 60 floor, moved to x 200.
        Ground("Ground_Flowers", t, new Vector3(200, -0.5f, 200), new Vector3(60, 1, 60));
        Quest q = NewQuest(QuestHandler.QuestNames.Flowers, area, Make("Spawn_Flowers", t, new Vector3(200, 1, 185)).transform);
        q.QuestType = QuestHandler.QuestType.Collect;
        q.QuestHelper = "Pick the flowers";
        Transform items = (q.QuestItems = Make("Quest_Flowers", t, Vector3.zero)).transform;
        q.QuestObjects = new QuestObject[3];
        for (int i = 0; i < 3; i++)
        {
            // Flowers stand at x 192, 200 and 208 on z 200. Each is both a QuestObject-type pickup
            // and a QuestObject component, three in all for this Collect quest.
            Collectable flower = Pickup("Flower" + (i + 1), items, new Vector3(192 + 8 * i, 1, 200), Collectable.CollectableTypes.QuestObject, false);
            q.QuestObjects[i] = flower.gameObject.AddComponent<QuestObject>();
        }
        q.CollectableCoins = new[] { Pickup("Coin_Flowers1", items, new Vector3(195, 1, 190), Collectable.CollectableTypes.Coin, false) };
        // Pickup's particle choice gives the eagle CollectFeather.
        Collectable eagle = Pickup("Eagle", items, new Vector3(200, 1, 212), Collectable.CollectableTypes.Eagle, true);
        eagle.LookAtTransform = Make("EagleView", t, new Vector3(200, 3, 206)).transform;
        q.CollectableQuestRewards = new[] { eagle };
        q.DialogSteps = new[] { Say("Gardener", "Will you pick my flowers?", DialogHandler.actions.AcceptQuest, true) };
        q.DialogSteps[0].QuestName = QuestHandler.QuestNames.Flowers;
        Npc("ReturnStone_Flowers", t, new Vector3(205, 1, 185), "Return stone",
            Say("Return stone", "Go back to the village?", DialogHandler.actions.GotoTownArea, true));
        return q;
    }

    static void BuildAudio()
    {
        GameObject audio = Make("Audio", null, Vector3.zero);
        // An AudioSource on the manager's own object, besides the ambience sources below.
        audio.AddComponent<AudioSource>();
        AudioManager am = audio.AddComponent<AudioManager>();
        am.FX_Coin = Clip("FX_Coin");
        am.FX_Click = Clip("FX_Click");
        am.FX_GroundImpact = Clip("FX_GroundImpact");
        am.FX_Feather = Clip("FX_Feather");
        am.FX_Eagle = Clip("FX_Eagle");
        am.FX_HeartShard = Clip("FX_HeartShard");
        am.FX_Teleport = Clip("FX_Teleport");
        am.FX_OpenMenu = Clip("FX_OpenMenu");
        // These fields take arrays, and each gets one clip here.
        am.FX_WaterSplash = new[] { Clip("FX_WaterSplash") };
        am.FX_PlayerDamage = new[] { Clip("FX_PlayerDamage") };
        am.FX_PlayerAttack = new[] { Clip("FX_PlayerAttack") };
        am.FX_EnemyDamage = new[] { Clip("FX_EnemyDamage") };
        am.FX_PositiveTune = new[] { Clip("FX_PositiveTune") };
        am.FX_NegativeTune = new[] { Clip("FX_NegativeTune") };
        am.FX_SubtleExplosion = new[] { Clip("FX_SubtleExplosion") };
        am.FX_FootSteps = new[] { Clip("FX_FootSteps") };
        am.Music_Casual = new[] { Clip("Music_Casual") };
        am.Music_Combat = new[] { Clip("Music_Combat") };
        am.Ambience_Forest = Make("Ambience_Forest", audio.transform, Vector3.zero);
        am.Ambience_Forest.AddComponent<AudioSource>().clip = Clip("Ambience_Forest");
        am.Ambience_Underwater = Make("Ambience_Underwater", audio.transform, Vector3.zero);
        am.Ambience_Underwater.AddComponent<AudioSource>().clip = Clip("Ambience_Underwater");
        // Music gets only an AudioSource, with no clip.
        am.Ambience_Music = Make("Music", audio.transform, Vector3.zero).AddComponent<AudioSource>();
    }

    //--------------------------
    // Building blocks
    //--------------------------

    static GameObject Make(string name, Transform parent, Vector3 position)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        // Because the parent is set first and transform.position is world space, the given point
        // is the world position whatever the parent.
        go.transform.position = position;
        return go;
    }

    /// <summary>
    /// An empty clip that carries only a name.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip(name);

    static Text Label(string name, Transform parent) => Make(name, parent, Vector3.zero).AddComponent<Text>();

    /// <summary>A button image with the scaler that pulses it.</summary>
    static UIScaler Button(string name, Transform parent)
    {
        GameObject go = Make(name, parent, Vector3.zero);
        go.AddComponent<Image>();
        return go.AddComponent<UIScaler>();
    }

    static ParticleSystem[] Pool(string name)
    {
        var pool = new ParticleSystem[2];
        for (int i = 0; i < pool.Length; i++)
        {
            pool[i] = Make("PS_" + name + (i + 1), null, Vector3.zero).AddComponent<ParticleSystem>();
        }
        return pool;
    }

    static void Ground(string name, Transform parent, Vector3 center, Vector3 size)
    {
        GameObject go = Make(name, parent, center);
        // Collider only, with no renderer.
        go.AddComponent<BoxCollider>().size = size;
    }

    static Step Say(string title, string text, DialogHandler.actions yes = DialogHandler.actions.Nothing, bool buttons = false)
    {
        // Strings default to empty, not null. Without yes and buttons the step's action is Nothing
        // and it shows no buttons.
        return new Step
        {
            OpenDialog = true,
            DialogTitle = title,
            DialogText = text,
            TappedYes = yes,
            TappedYesVariable = string.Empty,
            ShowButtons = buttons,
            DialogAnswerTitle = string.Empty,
            DialogAnswerText = string.Empty
        };
    }

    /// <summary>A character the player talks to: a body to tap on and a zone that makes it the current interaction.</summary>
    static Interaction Npc(string name, Transform parent, Vector3 position, string info, params Step[] steps)
    {
        GameObject go = Make(name, parent, position);
        go.tag = "Interactable";
        go.layer = InteractableLayer;
        // A solid capsule for the body, plus a 4 by 3 by 4 trigger zone around it.
        go.AddComponent<CapsuleCollider>();
        BoxCollider zone = go.AddComponent<BoxCollider>();
        zone.isTrigger = true;
        zone.size = new Vector3(4, 3, 4);
        go.AddComponent<Animator>();
        Interaction interaction = go.AddComponent<Interaction>();
        interaction.Steps = steps;
        // AlternativeSteps starts empty; callers that need a second set replace it.
        interaction.AlternativeSteps = new Step[0];
        go.AddComponent<EnterTrigger>().InfoText = info;
        return interaction;
    }

    static void Giver(string name, Transform parent, Vector3 position, QuestHandler.QuestNames quest, QuestHandler.QuestNames required, bool sitting)
    {
        // No steps are passed, so Steps is an empty params array and QuestToGive names the quest.
        Interaction giver = Npc(name, parent, position, "Tap to talk");
        giver.QuestToGive = quest;
        giver.CameraView = Make(name + "View", giver.transform, position + new Vector3(0, 1.5f, -3)).transform;
        giver.gameObject.AddComponent<NpcAnimationController>().IsSitting = sitting;
        QuestEnabler enabler = giver.gameObject.AddComponent<QuestEnabler>();
        enabler.RequiredQuest = required;
        // The pointer sits three units and the particles two units above the giver, and the
        // pointer carries the marker renderer.
        enabler.QuestPointer = Make(name + "_QuestPointer", giver.transform, position + new Vector3(0, 3, 0));
        enabler.QuestParticles = Make(name + "_QuestParticles", giver.transform, position + new Vector3(0, 2, 0));
        enabler.QuestMarkerRenderer = enabler.QuestPointer.AddComponent<MeshRenderer>();
    }

    static Collectable Pickup(string name, Transform parent, Vector3 position, Collectable.CollectableTypes type, bool once)
    {
        GameObject go = Make(name, parent, position);
        BoxCollider zone = go.AddComponent<BoxCollider>();
        zone.isTrigger = true;
        // A 2 by 2 by 2 trigger.
        zone.size = Vector3.one * 2f;
        go.AddComponent<MeshRenderer>();
        Collectable c = go.AddComponent<Collectable>();
        c.CollectableType = type;
        c.CanBeCollectedOnce = once;
        // Coins get CollectCoin and heart shards get HeartShard. Every other type, including
        // Feather, QuestObject and Eagle, gets CollectFeather.
        c.ParticlesOnDestroy = type == Collectable.CollectableTypes.Coin ? ParticleHandler.PS.CollectCoin
            : type == Collectable.CollectableTypes.HeartShards ? ParticleHandler.PS.HeartShard : ParticleHandler.PS.CollectFeather;
        EnterTrigger et = go.AddComponent<EnterTrigger>();
        et.InfoText = string.Empty;
        // The trigger's CollectOnEnter points back at this Collectable, and its InfoText stays
        // empty.
        et.CollectOnEnter = c;
        return c;
    }

    static AiController Enemy(string name, Transform parent, Vector3 position, int health, float size)
    {
        GameObject go = Make(name, parent, position);
        go.tag = "Ai";
        go.AddComponent<Rigidbody>();
        go.AddComponent<BoxCollider>().size = Vector3.one * size;
        go.AddComponent<AudioSource>();
        go.AddComponent<Animator>();
        AiController ai = go.AddComponent<AiController>();
        ai.Health = health;
        // One empty clip named after the enemy, such as Sound_Boar1.
        ai.Sounds = new[] { Clip("Sound_" + name) };
        ai.ParticlesOnDestroy = ParticleHandler.PS.BigPoof;
        return ai;
    }

    static Quest NewQuest(QuestHandler.QuestNames name, GameObject area, Transform spawn)
    {
        // Every array starts empty rather than null. The sprite and render texture names use the
        // quest enum name, as in Reward_TheBoars.
        return new Quest
        {
            QuestName = name,
            QuestArea = area,
            QuestSpawn = spawn,
            CollectableCoins = new Collectable[0],
            CollectableHeartShards = new Collectable[0],
            CollectableQuestRewards = new Collectable[0],
            QuestObjects = new QuestObject[0],
            CameraStartAnimation = new Transform[0],
            DialogSteps = new Step[0],
            QuestRewardImage = new Sprite("Reward_" + name),
            QuestImage = new RenderTexture("QuestImage_" + name)
        };
    }

    static void Page(QuestHandler.QuestNames quest, Transform book)
    {
        // Child names follow the quest name, as in Page_Flowers_Title.
        GameObject go = Make("Page_" + quest, book, Vector3.zero);
        BookQuestPage page = go.AddComponent<BookQuestPage>();
        page.QuestName = quest;
        page.QuestImage = Make("Page_" + quest + "_Image", go.transform, Vector3.zero).AddComponent<RawImage>();
        page.QuestLocked = Make("Page_" + quest + "_Locked", go.transform, Vector3.zero);
        page.QuestFinished = Make("Page_" + quest + "_Finished", go.transform, Vector3.zero);
        // The finished marker starts hidden.
        page.QuestFinished.SetActive(false);
        page.Page_QuestTitle = Label("Page_" + quest + "_Title", go.transform);
        page.Page_CoinText = Label("Page_" + quest + "_Coins", go.transform);
        page.Page_QuestRewardText = Label("Page_" + quest + "_Rewards", go.transform);
        page.Page_HeartShardText = Label("Page_" + quest + "_HeartShards", go.transform);
        page.QuestRewardsImage = Make("Page_" + quest + "_RewardImage", go.transform, Vector3.zero).AddComponent<Image>();
    }
}
