/*
 * Plays whole sessions through text commands passed to Do and checks quests, tutorial, camera,
 * fog, audio, HUD, props, ads, push messages and the L-key teleport. The checks read scene
 * objects, saved preferences and logged lines. Small static helpers wrap the command vocabulary:
 * Punch, Talk, Walk and Stroll move and act, Close dismisses an open dialog, and WaitFor polls in
 * 0.1 s steps. Saved seeds preferences before a session starts. Reload resets the loop,
 * preferences and logs so one test can run a second session with different progress.
 */
using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 16 to 25: quest givers, tutorial, camera, audio, HUD, props, services, push, the L key.</summary>
public class WorldTests : GameTest
{
    static string Text(string name) => Show(name, "Text.text");
    static bool On(string name) => Object(name).activeSelf;
    static Vector3 Pos(string name) => Object(name).transform.position;
    static string Music => Show("Music", "AudioSource.clip");
    /// <summary>
    /// The comparison is strict, so two points exactly d apart (0.1 by default) do not count as
    /// near.
    /// </summary>
    static bool Near(Vector3 a, Vector3 b, float d = 0.1f) => Vector3.Distance(a, b) < d;

    static void Close()
    {
        // Taps only when a dialog is open, so Close can follow any step without advancing a dialog
        // that was never shown.
        if (DialogHandler.Instance.DialogMenuActive)
        {
            Do("press Dialog TappedDialogMenu");
        }
    }

    static void WaitFor(Func<bool> done, float seconds)
    {
        // Checks done before each 0.1 s wait and stops early once it holds. With seconds = 2 the
        // loop runs about 20 waits, and float rounding of t may add one. The final assert checks
        // once more, so a condition that becomes true on the last step still passes.
        for (float t = 0; t < seconds && !done(); t += 0.1f)
        {
            Do("wait 0.1");
        }
        Assert.True(done(), "not within " + seconds + " s");
    }

    static void Punch(string enemy)
    {
        // Walks to the enemy, clears any dialog the approach opened, punches once and allows 0.4
        // s. The enemy must then be inactive, so one punch has to defeat it.
        Do("walk " + enemy);
        Close();
        Do("press Player TryPunch");
        Do("wait 0.4");
        Assert.False(On(enemy));
    }

    /// <summary>
    /// The four tutorial chickens, each defeated in order with a single punch.
    /// </summary>
    static void Chickens() => Array.ForEach(new[] { "Chicken1", "Chicken2", "Chicken3", "Chicken4" }, Punch);

    static void Walk(params string[] names) => Array.ForEach(names, n => Do("walk " + n));

    static void Stroll(float seconds)
    {
        // Holds the stick forward for the given time, then centres it so movement stops before the
        // caller goes on.
        Do("stick 0 1");
        Do("wait " + seconds);
        Do("stick 0 0");
    }

    static void Next(int taps)
    {
        // Each tap closes or advances one dialog page, so the count must match the pages the
        // conversation shows.
        for (int i = 0; i < taps; i++)
        {
            Do("press Dialog TappedDialogMenu");
        }
    }

    static void Talk(string npc)
    {
        // Clears any dialog opened on arrival and waits a second before tapping the character.
        Do("walk " + npc);
        Close();
        Do("wait 1");
        Do("tap " + npc);
    }

    /// <summary>Saved progress: the current quest (or null) and int values.</summary>
    static void Saved(string quest, params (string key, int value)[] prefs)
    {
        // A null quest leaves any existing CurrentQuest value in place instead of writing one.
        if (quest != null)
        {
            PlayerPrefs.SetString("CurrentQuest", quest);
        }
        foreach (var (key, value) in prefs)
        {
            PlayerPrefs.SetInt(key, value);
        }
    }

    /// <summary>A second session in the same test.</summary>
    static void Reload(string quest, params (string, int)[] prefs)
    {
        // Logs are cleared as well, so later Logged checks see only lines from the new session.
        PlayerLoop.Reset();
        PlayerPrefs.DeleteAll();
        Debug.Logs.Clear();
        Saved(quest, prefs);
    }

    static void ToQuestArea()
    {
        // The L key is followed by 4 s so the area switch can complete before the caller asserts.
        Do("key L");
        Do("wait 4");
    }

    [Fact]
    public void Job16_GiversFollowTheQuestOrderAndTheCourierBringsTheNextQuest()
    {
        // A new player in the tutorial: the courier stays in the village.
        StartGame();
        // After 30 s in the tutorial the courier is still inactive and at its village spot (0, 1,
        // -20).
        Do("wait 30");
        Assert.False(Object("Courier").activeInHierarchy);
        Assert.True(Near(Pos("Courier"), new Vector3(0, 1, -20)));

        // With seven feathers and no quest, the farmer is the next giver and the gardener's
        // interaction is off. Big bird's first step asks for eight feathers.
        Reload(null, ("Feathers", 7));
        StartInTown();
        Assert.True(On("Farmer_QuestPointer"));
        Assert.False(On("Gardener_QuestPointer"));
        Assert.False(Get<Interaction>("Gardener").enabled);
        Assert.Equal("Bring me 8 feathers\nand I will give you the final quest.", Show("BigBird", "Interaction.CurrentSteps.0.DialogText"));
        Talk("Farmer");
        Next(1);
        Do("press Dialog DialogYes");
        Assert.Equal("TheBoars", PlayerPrefs.GetString("CurrentQuest"));
        // Accepting the quest turns the farmer's pointer gray.
        Assert.Equal(Color.gray, Get<MeshRenderer>("Farmer_QuestPointer").material.color);

        // The boars chased off and the player home again: the courier walks up with the next quest.
        ToQuestArea();
        foreach (string boar in new[] { "Boar1", "Boar2" })
        {
            // Each boar gets up to six walk-and-punch rounds and stops as soon as it is inactive,
            // so boars that need several hits are covered.
            for (int i = 0; i < 6 && On(boar); i++)
            {
                Do("walk " + boar);
                Do("press Player TryPunch");
                Do("wait 0.4");
            }
        }
        Assert.Equal(1, PlayerPrefs.GetInt("Quest_TheBoars_Finished"));
        Close();
        Do("wait 2");
        Talk("ReturnStone_Boars");
        Do("press Dialog DialogYes");
        Do("wait 4");
        Assert.False(On("Farmer_QuestPointer"));
        Assert.True(On("Gardener_QuestPointer"));
        // Right after the return the courier is within 3 units of its start. It must then reach
        // the player and open a dialog within 8 s, ending 1.5 to 2.5 units away.
        Assert.True(Near(Pos("Courier"), new Vector3(0, 1, -20), 3f));
        WaitFor(() => DialogHandler.Instance.DialogMenuActive, 8f);
        Assert.InRange(Vector3.Distance(Pos("Courier"), Pos("Player")), 1.5f, 2.5f);
        Assert.Equal("Will you pick my flowers?", Text("DialogText"));

        // With eight feathers big bird's first step changes to the thank-you line, so the feather
        // count selects the dialog.
        Reload(null, ("Quest_TheBoars_Finished", 1), ("Feathers", 8));
        StartInTown();
        Assert.Equal("You found all my feathers!\nNow I can fly again.", Show("BigBird", "Interaction.CurrentSteps.0.DialogText"));
    }

    [Fact]
    public void Job17_TutorialLeadsThroughCheckpointsChickensAndFeatherHome()
    {
        StartGame();
        Assert.Equal("Tutorial", PlayerPrefs.GetString("CurrentQuest"));
        Assert.True(Near(Pos("Player"), Pos("TutorialSpawn")));
        Assert.False(On("Feather_Tutorial"));
        Assert.True(On("HomeButton"));
        Assert.False(On("QuestMenuButton"));
        Close();
        Do("press Dialog GotoTownArea");
        Assert.Equal("Finish the tutorial to unlock\nthe village teleport.", Text("DialogText"));
        Close();

        // words[i] is a fragment expected in the dialog at checkpoint names[i]. The arrays are
        // paired by index and looped by names.Length, so they must stay the same length.
        string[] words = { "conversation", "Coins", "jump by", "double jump", "attack your", "4 enemies", "dive", "edge" };
        string[] names = { "Dialog", "Coins", "Jump", "DoubleJump", "Attack", "AttackQuest", "Swim", "SwimJump" };
        for (int i = 0; i < names.Length; i++)
        {
            Do("walk Checkpoint_" + names[i]);
            Assert.Contains(words[i], Text("DialogText"));
            // Each checkpoint dialog freezes movement until it is closed.
            Assert.False(PlayerController.Instance.CanMove);
            Close();
        }
        Assert.Equal("Defeat the chickens", Text("InfoText"));
        string[] buttons = { "JumpButton", "SwimJumpButton", "AttackButton" };
        // After the checkpoints all three buttons have their scalers enabled, and
        // DisableHighlights turns every one off.
        Assert.All(buttons, b => Assert.True(Get<UIScaler>(b).enabled));
        Do("press Managers DisableHighlights");
        Assert.All(buttons, b => Assert.False(Get<UIScaler>(b).enabled));

        Assert.Equal(0, PlayerPrefs.GetInt("Tutorial_OldMan"));
        Talk("OldMan");
        Assert.Equal("Welcome, little bird.\nYou have lost your feathers.", Text("DialogText"));
        Next(3);
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial_OldMan"));

        Chickens();
        Assert.True(On("Feather_Tutorial"));
        Assert.Contains("collect feathers", Text("DialogText"));
        Transform rig = Object("CameraRig").transform;
        // Defeating the last chicken starts a quick show of FeatherView. The rig must reach it
        // within 3 s and clear the target within 2 s more.
        Assert.Equal("FeatherView", CameraMovement.Instance.QuickShowTarget.name);
        WaitFor(() => Near(rig.position, Pos("FeatherView")), 3);
        WaitFor(() => CameraMovement.Instance.QuickShowTarget == null, 2);
        Close();

        Do("walk Feather_Tutorial");
        Assert.Equal("01", Text("FeatherText"));
        Assert.Equal("You have collected a feather!\nNow tap the home button.", Text("DialogText"));
        Close();
        Do("press Dialog GotoTownArea");
        Do("wait 4");
        Assert.True(On("Area_Home"));
        Assert.False(On("Area_Tutorial"));
        Assert.True(Near(Pos("Player"), Pos("TownSpawn")));
        // Collecting the feather unlocks the teleport. It places the player at TownSpawn and turns
        // big bird's marker gray.
        Assert.Equal(Color.gray, Get<MeshRenderer>("BigBirdMarker").material.color);
    }

    [Fact]
    public void Job18_CameraFollowsOrbitsTiltsShowsDialogsAndToursTheVillage()
    {
        StartGame();
        Close();
        Transform rig = Object("CameraRig").transform, player = PlayerController.Instance.transform;
        Stroll(2);
        Close();
        Do("wait 1");
        Vector3 back = rig.position - player.position;
        // The rig sits behind the player: its horizontal offset points against player.forward (dot
        // below -0.9) and it is 2.5 to 3.5 units higher.
        Assert.True(Vector3.Dot(new Vector3(back.x, 0, back.z).normalized, player.forward) < -0.9f);
        Assert.InRange(back.y, 2.5f, 3.5f);

        float yaw = player.eulerAngles.y;
        Do("swipe 50 0");
        // A 50-pixel swipe turns the player 20 to 60 degrees, and the rig's yaw must follow within
        // 5 degrees. DeltaAngle handles the wrap past 360.
        Assert.InRange(Mathf.DeltaAngle(yaw, player.eulerAngles.y), 20f, 60f);
        Assert.InRange(Mathf.DeltaAngle(rig.eulerAngles.y, player.eulerAngles.y), -5f, 5f);

        Transform tilt = Object("JumpRotation").transform;
        Do("press Player Jump");
        Do("wait 0.6");
        // JumpRotation tilts more than 5 degrees mid-jump and returns below 1 degree within 2 s
        // more.
        Assert.True(tilt.localEulerAngles.x > 5f);
        Do("wait 2");
        Assert.True(tilt.localEulerAngles.x < 1f);

        Talk("OldMan");
        Do("wait 2");
        Assert.True(Near(rig.position, Pos("OldManView"), 0.2f));
        Next(3);

        // The first L press lets the tour run to its end, walking through the Tour_1 stop and the
        // big bird line, and the skip button hides afterwards.
        Do("key L");
        WaitFor(() => CameraMovement.Instance.StartAnimation, 5);
        Assert.True(On("SkipTourButton"));
        WaitFor(() => Text("DialogText") == "These people have found your feathers.\nTalk to them to receive quests.", 4);
        Assert.True(Near(rig.position, Pos("Tour_1"), 2f));
        WaitFor(() => Text("DialogText").StartsWith("This is big bird."), 10);
        WaitFor(() => !CameraMovement.Instance.StartAnimation, 2);
        Assert.False(On("SkipTourButton"));
        Close();

        Do("key L");
        WaitFor(() => CameraMovement.Instance.StartAnimation, 5);
        // SkipStartAnimation clears the flag and hides the button at once, and the rig settles 4
        // to 8 units from the player.
        Do("press CameraRig SkipStartAnimation");
        Assert.False(CameraMovement.Instance.StartAnimation);
        Assert.False(On("SkipTourButton"));
        Do("wait 3");
        Assert.InRange(Vector3.Distance(rig.position, player.position), 4f, 8f);
    }

    [Fact]
    public void Job19_FogSwitchesUnderWaterAndTheShakeSettlesBack()
    {
        StartGame();
        Close();
        Assert.Equal(new Color(0.8f, 0.9f, 1f), RenderSettings.fogColor);
        Transform cam = Object("MainCamera").transform;
        Punch("Chicken1");
        Do("wait 0.2");
        // A punch shakes the main camera off its local origin. About 1.2 s later it must be back
        // at exactly zero position and rotation.
        Assert.True(cam.localPosition.magnitude > 0.02f);
        Do("wait 1");
        Assert.Equal(Vector3.zero, cam.localPosition);
        Assert.Equal(Vector3.zero, cam.localEulerAngles);

        Do("walk Water");
        Close();
        // Diving switches the fog to the underwater colour with a 15-unit end distance. Surfacing
        // restores the surface colour and 120.
        Do("swim -1");
        Do("wait 2");
        Assert.Equal(new Color(0.1f, 0.3f, 0.5f), RenderSettings.fogColor);
        Assert.Equal(15f, RenderSettings.fogEndDistance);
        Do("swim 1");
        Do("wait 2");
        Assert.Equal(new Color(0.8f, 0.9f, 1f), RenderSettings.fogColor);
        Assert.Equal(120f, RenderSettings.fogEndDistance);
    }

    [Fact]
    public void Job20_MusicAmbienceEffectsAndFootsteps()
    {
        StartGame();
        Close();
        var shots = Get<AudioSource>("Audio").oneShots;
        Assert.Equal("Music_Casual", Music);
        Assert.True(On("Ambience_Forest"));
        Assert.False(On("Ambience_Underwater"));
        Stroll(1);
        // The same oneShots collection is checked after each action, so the expected clip names
        // refer to anything played since the test began.
        Assert.Contains(shots, c => c.name == "FX_FootSteps");
        Do("walk Coin_Tutorial1");
        Assert.Contains(shots, c => c.name == "FX_Coin");

        Punch("Chicken1");
        // Combat music is expected right after a hit. It is still expected to fall back to casual
        // 10.9 s after the punch (0.4 + 10.5).
        Assert.Equal("Music_Combat", Music);
        Assert.Contains(shots, c => c.name == "FX_EnemyDamage");
        Do("wait 10.5");
        Assert.Equal("Music_Casual", Music);

        Do("walk Water");
        Close();
        Do("wait 0.5");
        Assert.Contains(shots, c => c.name == "FX_WaterSplash");
        Assert.True(On("Ambience_Underwater"));
        Assert.False(On("Ambience_Forest"));
    }

    [Fact]
    public void Job21_HudCountsSwapsControlsPulsesAndFades()
    {
        StartGame();
        Close();
        Do("walk Water");
        Close();
        // In water the swimming controls replace the action controls. Stepping back onto land
        // swaps them back within 0.1 s.
        Assert.False(On("ActionControls"));
        Assert.True(On("SwimmingControls"));
        Do("walk OldMan");
        Close();
        Do("wait 0.1");
        Assert.True(On("ActionControls"));
        Assert.False(On("SwimmingControls"));

        // Second session in the main menu with nine feathers and the Flowers quest. The more-games
        // button grows within 0.3 s. The fader must become fully opaque after Start Game, then
        // clear and disable itself.
        Reload("Flowers", ("TutorialFinished", 1), ("Feathers", 9));
        LoadGame();
        Transform ads = Object("MoreGamesButton").transform;
        float scale = ads.localScale.x;
        Do("wait 0.3");
        Assert.True(ads.localScale.x > scale);
        Image fader = Get<Image>("Fader");
        Do("press Managers StartGame");
        WaitFor(() => fader.color.a >= 1f, 2);
        WaitFor(() => !fader.enabled && fader.color.a <= 0f, 3);
        Assert.Equal("00", Text("CoinsText"));
        Assert.Equal("09", Text("FeatherText"));

        ToQuestArea();
        // Quest counters read collected over needed: one coin and three flowers for this quest.
        Assert.Equal("0/1", Text("QuestCoins"));
        Assert.Equal("0/3", Text("QuestObjectsLeft"));
        Assert.Equal("Pick the flowers", Text("QuestHelper"));
        Do("walk Coin_Flowers1");
        Assert.Equal("01", Text("CoinsText"));
        Assert.Equal("1/1", Text("QuestCoins"));
        Assert.True(Get<UIScaler>("CoinIcon").enabled);
        Do("wait 2");
        // The coin icon pulses for under 2 s and must end at unit scale.
        Assert.False(Get<UIScaler>("CoinIcon").enabled);
        Assert.Equal(Vector3.one, Object("CoinIcon").transform.localScale);

        Walk("Flower1", "Flower2", "Flower3");
        Assert.Equal("3/3", Text("QuestObjectsLeft"));
        Assert.Equal("Collect your reward", Text("QuestHelper"));
        Close();
        Do("walk Eagle");
        // The eagle's reward raises feathers from 09 to 10 and changes the helper text. The tap
        // hint pulses first and the home button by 4 s, and the home button stops again by 7 s.
        Assert.Equal("10", Text("FeatherText"));
        Assert.Equal("Go back to your village", Text("QuestHelper"));
        Assert.True(Get<UIScaler>("TapToContinueHint").enabled);
        Do("wait 4");
        Assert.True(Get<UIScaler>("HomeButton").enabled);
        Assert.NotEqual(Vector3.one, Object("TapToContinueHint").transform.localScale);
        Do("wait 3");
        Assert.False(Get<UIScaler>("HomeButton").enabled);
    }

    [Fact]
    public void Job22_PropsMoveFollowAndAnimate()
    {
        Saved("Flowers", ("PetUnlocked", 1));
        StartInTown();
        Assert.False(On("EditorMarkers"));
        Assert.False(On("MapCamera"));
        Assert.Equal(1, Get<Camera>("MapCamera").renderCount);
        Assert.False(On("Arrow"));
        Assert.Contains("Sit", Get<Animator>("Gardener").triggers);
        Transform mill = Object("Windmill").transform, vane = Object("Weathervane").transform;
        float millYaw = mill.eulerAngles.y, vaneYaw = vane.eulerAngles.y, boatX = Pos("Boat").x, cloudZ = Pos("Cloud").z;
        Stroll(2);
        Do("wait 4.5");
        Vector3 player = Pos("Player");
        // The shadow tracks the player's x and z at a fixed height of 0.1.
        Assert.True(Near(Pos("PlayerShadow"), new Vector3(player.x, 0.1f, player.z), 0.01f));
        Assert.True(Near(Pos("Pet"), Pos("PetAnchor"), 1f));
        // Over the 6.5 s of strolling and waiting the windmill turns 95 to 100 degrees, about 15
        // degrees per second.
        Assert.InRange(Mathf.DeltaAngle(millYaw, mill.eulerAngles.y), 95f, 100f);
        Assert.NotEqual(vaneYaw, vane.eulerAngles.y);
        Assert.NotEqual(cloudZ, Pos("Cloud").z);
        // The cloud and the boat must move but stay in bounded ranges: cloud z 0 to 4, boat x 25.9
        // to 30.1.
        Assert.InRange(Pos("Cloud").z, 0f, 4f);
        Assert.NotEqual(boatX, Pos("Boat").x);
        Assert.InRange(Pos("Boat").x, 25.9f, 30.1f);
        Assert.Contains(Get<Animator>("Villager").triggers, t => t.StartsWith("Idle_"));
        Do("walk Coin_Town");
        // The first coin plays PS_CollectCoin1 at the coin's position while the second system
        // stays idle.
        Assert.True(Get<ParticleSystem>("PS_CollectCoin1").isPlaying);
        Assert.Equal(Pos("Coin_Town"), Pos("PS_CollectCoin1"));
        Assert.False(Get<ParticleSystem>("PS_CollectCoin2").isPlaying);

        ToQuestArea();
        Walk("Flower1", "Flower2", "Flower3");
        Assert.True(On("Arrow"));
        Do("wait 1");
        Transform arrow = Object("Arrow").transform;
        // A dot above 0.99 means the arrow points at the eagle to within about 8 degrees. It hides
        // once the eagle is reached.
        Assert.True(Vector3.Dot(arrow.forward, (Pos("Eagle") - arrow.position).normalized) > 0.99f);
        Close();
        Do("walk Eagle");
        Assert.False(On("Arrow"));
    }

    [Fact]
    public void Job23_AdsRatingMoreGamesAndAnalytics()
    {
        // ShowRateme starts at 2, so finishing this quest shows the rating prompt and resets the
        // value to 0.
        Saved("Flowers", ("TutorialFinished", 1), ("ShowRateme", 2));
        LoadGame();
        Do("press Managers ShowMoreGames");
        Assert.True(Logged("MoreGames: asked to show more games"));
        Do("press Managers StartGame");
        Do("wait 3");
        // No interstitial is requested on entering town; the request comes only on moving to the
        // quest area.
        Assert.False(Logged("Ads: asked for an interstitial"));
        ToQuestArea();
        Assert.True(Logged("Ads: asked for an interstitial"));
        Assert.True(Logged("Analytics event: Ads / Interstitial / Called / 1"));
        Walk("Flower1", "Flower2", "Flower3");
        Assert.True(Logged("Analytics event: Quests / Flowers / Finished / 1"));
        Assert.True(Logged("Rateme: asked to show the rating prompt"));
        Assert.Equal(0, PlayerPrefs.GetInt("ShowRateme"));

        Reload("TheBoars", ("CurrentHearts", 1));
        StartInTown();
        ToQuestArea();
        // With one heart the player keeps walking into Boar1 until health reaches 0. Each poll is
        // a walk plus the 0.1 s wait, for up to 30 s.
        WaitFor(() =>
        {
            Do("walk Boar1");
            return PlayerController.Instance.PlayerHealth <= 0;
        }, 30);
        Assert.Equal("Watch a video to continue?", Text("DialogText"));
        Assert.True(Logged("Analytics event: Quests / TheBoars / Failed: Died / 1"));
    }

    [Fact]
    public void Job24_PushTokenGoesToTheServerAndMessagesToTheDevice()
    {
        // Reading the flag here clears any value left by an earlier test before the push checks
        // below.
        FCMBridge.CheckNotificationReceivedFlag();
        // Binding port 0 lets the system pick a free port. The listener is stopped so the HTTP
        // listener can take the same port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string link = vg_interstitial.houseadslink;
        string host = "http://127.0.0.1:" + port;
        using var server = new HttpListener();
        server.Prefixes.Add(host + "/");
        server.Start();
        try
        {
            // Pointing houseadslink at the local listener captures the registration request. The
            // finally block restores the previous link even if an assert fails.
            vg_interstitial.houseadslink = host;
            SceneManager.LoadScene(0);
            PlayerLoop.Step();
            Assert.True(Logged("FCMBridge: Registering Firebase callbacks"));
            var request = server.GetContextAsync();
            Do("token abc123");
            Assert.True(Logged("FirebaseMessaging: subscribed to global"));
            Assert.True(request.Wait(5000));
            Assert.Equal("GET", request.Result.Request.HttpMethod);
            var url = request.Result.Request.Url;
            Assert.Equal("/androidpush.php", url.AbsolutePath);
            // The query must carry the token, bundle id and device id, in this order.
            Assert.Equal("?savedevicecode=abc123&bid=" + vg_interstitial.GBundleId + "&deviceid=" + SystemInfo.deviceUniqueIdentifier, url.Query);
            request.Result.Response.Close();

            Assert.False(FCMBridge.CheckNotificationReceivedFlag());
            Do("push Hello | New quest");
            Assert.True(Logged("AndroidJavaClass com.dalderio.fcmclient.FCMManager.sendNotification(Hello, New quest)"));
            // A push sets the flag, and reading it once clears it, so the second read is false.
            Assert.True(FCMBridge.CheckNotificationReceivedFlag());
            Assert.False(FCMBridge.CheckNotificationReceivedFlag());
        }
        finally
        {
            vg_interstitial.houseadslink = link;
        }
    }

    [Fact]
    public void Job25_TheLKeyTakesThePlayerToTheCurrentQuestArea()
    {
        Saved("TheBoars");
        StartInTown();
        Assert.True(On("Area_Home"));
        ToQuestArea();
        Assert.True(On("Area_Boars"));
        Assert.False(On("Area_Home"));
        Assert.True(On("Quest_TheBoars"));
        // The L key replaces the home area with the quest's area and places the player at its
        // spawn.
        Assert.True(Near(Pos("Player"), Pos("Spawn_Boars")));
    }

    [Fact]
    public void Rule_RatemeShowsOnEveryThirdCall()
    {
        LoadGame();
        // shown[i] is the number of Rateme log lines after i + 1 presses: the prompt appears on
        // the 3rd and 6th presses.
        int[] shown = { 0, 0, 1, 1, 1, 2 };
        for (int i = 0; i < shown.Length; i++)
        {
            Do("press Managers ShowRateme");
            Assert.Equal(shown[i], Debug.Logs.FindAll(l => l.StartsWith("Rateme:")).Count);
        }
    }

    [Fact]
    public void Rule_NoAdsBeforeTheTutorialIsDone()
    {
        StartGame();
        Close();
        ToQuestArea();
        Assert.True(On("Area_Tutorial"));
        Do("press Managers ShowAdvertisement");
        // Before the tutorial is finished, ShowAdvertisement logs nothing and leaves the
        // ShowAdvertisement preference at 0.
        Assert.False(Logged("Show Advertisements"));
        Assert.False(Logged("Ads: asked"));
        Assert.Equal(0, PlayerPrefs.GetInt("ShowAdvertisement"));
    }

    [Fact]
    public void Rule_HomeTeleportIsBlockedInTheTutorialUntilTheFeatherIsCollected()
    {
        StartGame();
        Close();
        Chickens();
        Close();
        Assert.True(On("Feather_Tutorial"));
        Vector3 at = Pos("Player");
        // Before the feather, the teleport only shows a refusal and leaves movement on. The player
        // stays in place for 4 s. After collecting it, the same press locks movement.
        Do("press Dialog GotoTownArea");
        Assert.Equal("Finish the tutorial to unlock\nthe village teleport.", Text("DialogText"));
        Close();
        Assert.True(PlayerController.Instance.CanMove);
        Do("wait 4");
        Assert.False(On("Area_Home"));
        Assert.True(Near(Pos("Player"), at));

        Do("walk Feather_Tutorial");
        Close();
        Do("press Dialog GotoTownArea");
        Assert.False(PlayerController.Instance.CanMove);
    }

    [Fact]
    public void Rule_CombatMusicFallsBackTenQuietSecondsAfterTheLastCombat()
    {
        StartGame();
        Close();
        Punch("Chicken1");
        Assert.Equal("Music_Combat", Music);
        Do("wait 6");
        Punch("Chicken2");
        // The second punch restarts the ten-second window. Music is still combat 9.9 s after it
        // (0.4 + 9.5) and casual by 10.5 s, when the AudioManager has also disabled itself.
        Do("wait 9.5");
        Assert.Equal("Music_Combat", Music);
        Assert.True(AudioManager.Instance.enabled);
        Do("wait 0.6");
        Assert.Equal("Music_Casual", Music);
        Assert.False(AudioManager.Instance.enabled);
    }
}
