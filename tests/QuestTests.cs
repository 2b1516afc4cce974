/*
 * Drives the game with scripted commands (walk, press, tap, wait) and then checks scene objects,
 * UI text and saved PlayerPrefs for enemies, player health and hearts, collectibles, dialogs,
 * quests, the quest book menu and the end-of-quest summary. Small static helpers read UI text,
 * test whether objects are active, measure distances, and bundle common command sequences such as
 * travelling through the portal, punching and talking. Tests that need prior progress seed
 * PlayerPrefs before the start call that loads the scene. Reload lets one test start the game
 * several times, either keeping saved progress or wiping it to get a first-time player.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 9 to 15 (enemies, health, collecting, talking, quests, quest books, summary) and their rules.</summary>
public class QuestTests : GameTest
{
    /// <summary>
    /// Returns the string shown by the UI Text component on the named object.
    /// </summary>
    static string Text(string name) => Get<Text>(name).text;
    /// <summary>
    /// activeInHierarchy is also false when a parent is inactive, so a deactivated dead enemy and a
    /// child of a hidden menu both read as not active.
    /// </summary>
    static bool Active(string name) => Object(name).activeInHierarchy;
    static PlayerController Player => PlayerController.Instance;
    /// <summary>
    /// World distance between the named object and a point; the tests use 0.1 as the bound for
    /// "standing at a spawn".
    /// </summary>
    static float From(string name, Vector3 p) => Vector3.Distance(Object(name).transform.position, p);

    /// <summary>
    /// keepProgress true keeps PlayerPrefs, so the next start sees items collected earlier; false
    /// wipes them, giving a fresh player.
    /// </summary>
    static void Reload(bool keepProgress = true)
    {
        PlayerLoop.Reset();
        Scenes.Register();
        if (!keepProgress)
        {
            // Every saved key goes, including finished flags and hearts, so any prefs a test needs
            // must be set after Reload(false), as the quest enabler rule does.
            PlayerPrefs.DeleteAll();
        }
    }

    /// <summary>A returning player with this quest current steps into the portal and travels.</summary>
    static void ToQuest(string quest)
    {
        // Saving the quest before starting makes the portal offer real travel; with no quest its
        // Yes only answers "You do not have a quest!".
        PlayerPrefs.SetString("CurrentQuest", quest);
        StartInTown();
        Travel();
    }

    static void Travel()
    {
        // Pauses, walks into the portal, accepts its dialog, then waits 4 s so the teleport has
        // finished before the caller asserts.
        Do("wait 0.6");
        Do("walk Portal");
        Do("press Dialog DialogYes");
        Do("wait 4");
    }

    static void Punch(string name)
    {
        // The 0.4 s wait lets the hit land before the caller checks health or whether the target
        // is still active.
        Do("walk " + name);
        Do("press Player TryPunch");
        Do("wait 0.4");
    }

    static void KillBoars()
    {
        foreach (string boar in new[] { "Boar1", "Boar2" })
        {
            // Each boar gets at most 6 punches and is skipped once inactive, so the loop stays
            // bounded even if a boar survives.
            for (int i = 0; i < 6 && Active(boar); i++)
            {
                Punch(boar);
            }
        }
    }

    static void Talk(string npc)
    {
        // The 1 s wait comes between reaching the NPC and tapping it, the same pause Job12 uses
        // before its tap.
        Do("walk " + npc);
        Do("wait 1");
        Do("tap " + npc);
    }

    [Fact]
    public void Job09_EnemiesWanderChaseHitRetaliateDieAndRespawnUnlessQuestObjects()
    {
        StartGame();
        // Dismisses the opening dialog so the player can move.
        Do("press Dialog TappedDialogMenu");
        Vector3 home = new Vector3(186, 0.3f, -4); // where the scene sets it
        Do("wait 1");
        // After 1 s the chicken has wandered more than 0.5 units from its start.
        Assert.True(From("Chicken1", home) > 0.5f);
        Do("walk Chicken1");
        Do("press Dialog TappedDialogMenu");
        Punch("Chicken1");
        Assert.False(Active("Chicken1"));
        Assert.True(Get<ParticleSystem>("PS_SmallPoof1").isPlaying);
        // 4.9 s plus at most 10 polls of 0.02 s means the respawn must come between about 4.9 and
        // 5.1 s after death.
        Do("wait 4.9");
        for (int i = 0; i < 10 && !Active("Chicken1"); i++)
        {
            Do("wait 0.02");
        }
        // Back at its start, without the push of the punch that killed it.
        Assert.True(Active("Chicken1"));
        Assert.True(From("Chicken1", home) < 0.1f);
        Assert.True(Get<Rigidbody>("Chicken1").velocity.magnitude < 0.5f);
        // Respawn restores full health, 2 here.
        Assert.Equal(2, Get<AiController>("Chicken1").Health);

        // A fresh save gives the player 9 health, which the boar fight below counts down from.
        Reload(false);
        ToQuest("TheBoars");
        AiController boar1 = Get<AiController>("Boar1"), boar2 = Get<AiController>("Boar2");
        Assert.False(boar2.Attacking);
        // Aggressive boars look for the player once a second: punch just after a look.
        for (int i = 0; i < 60 && float.Parse(Show("Boar1", "AiController.AggresiveTimer"), System.Globalization.CultureInfo.InvariantCulture) > 0.1f; i++)
        {
            Do("wait 0.02");
        }
        Do("walk Boar1");
        Do("press Player TryPunch");
        // The punch lands between 0.28 and 0.30 s: before it the boar is not attacking, after it
        // health is 2 and it retaliates.
        Do("wait 0.28");
        Assert.False(boar1.Attacking);
        Do("wait 0.02");
        Assert.Equal(2, boar1.Health);
        Assert.True(boar1.Attacking);
        // Keeps walking into the boar, up to 40 times 0.5 s, until the first hit, which costs
        // exactly one point: 9 to 8.
        for (int i = 0; i < 40 && Player.PlayerHealth == 9; i++)
        {
            Do("walk Boar1");
            Do("wait 0.5");
        }
        Assert.Equal(8, Player.PlayerHealth);
        Assert.Contains("Attack", Get<Animator>("Boar1").triggers);
        KillBoars();
        Assert.True(Get<ParticleSystem>("PS_BigPoof1").isPlaying);
        // Quest objects stay gone after 6 s, past the roughly 5 s after which the chicken came
        // back.
        Do("wait 6");
        Assert.False(Active("Boar1"));
        Assert.False(Active("Boar2"));
    }

    [Fact]
    public void Job10_DamageShowsOnHeartsDeathOffersVideoOrRestartInTown()
    {
        // One heart gives 3 health, one per shard.
        PlayerPrefs.SetInt("CurrentHearts", 1);
        ToQuest("TheBoars");
        Assert.Equal(3, Player.PlayerHealth);
        for (int i = 0; i < 40 && Player.PlayerHealth == 3; i++)
        {
            Do("walk Boar2");
            Do("wait 0.5");
        }
        // One hit, 3 to 2, hides the third shard of heart 1 and keeps the second.
        Assert.Equal(2, Player.PlayerHealth);
        Assert.False(Active("Heart1_Shard3"));
        Assert.True(Active("Heart1_Shard2"));
        for (int i = 0; i < 40 && Player.PlayerHealth > 0; i++)
        {
            Do("walk Boar2");
            Do("wait 0.5");
        }
        Assert.Equal("Game Over", Text("DialogTitle"));
        Assert.True(Active("DialogButtons"));
        Assert.False(Active("Heart1_Shard1"));

        // Yes asks for a rewarded video; No then turns the dialog into the restart prompt.
        Do("press Dialog DialogYes");
        Assert.True(Logged("VideoAd: asked for a rewarded video"));
        Do("press Dialog DialogNo");
        Assert.Equal("Tap to Restart", Text("DialogText"));
        Do("press Dialog TappedDialogMenu");
        // Restarting returns the player to TownSpawn with full health, a full heart and movement
        // back.
        Do("wait 4");
        Assert.True(Active("Area_Home"));
        Assert.True(From("Player", Object("TownSpawn").transform.position) < 0.1f);
        Assert.Equal(3, Player.PlayerHealth);
        Assert.True(Active("Heart1_Shard3"));
        Assert.True(Player.CanMove);
    }

    [Fact]
    public void Job11_CoinsShardsHeartsEagleAndRewardsAreCollectedAndCounted()
    {
        // One shard is already saved, so two more picked up in the quest complete a heart.
        PlayerPrefs.SetInt("HeartShards", 1);
        PlayerPrefs.SetString("CurrentQuest", "TheBoars");
        StartInTown();
        Do("walk Coin_Town");
        Assert.Equal("01", Text("CoinsText"));
        // The collected town coin is saved under its own key.
        Assert.Equal(1, PlayerPrefs.GetInt("_Coin_Town"));
        Travel();
        Do("walk Coin_Boars1");
        Assert.Equal("1/2", Text("QuestCoins"));
        Assert.Equal(1, PlayerPrefs.GetInt("Quest_TheBoars_TotalCollected_Coins"));
        Do("walk Shard_Boars1");
        Assert.True(Active("Heart4_EmptyShard2"));
        // Three shards in total: hearts rise to 4 and the shard count goes back to 0, while the
        // quest counter shows the two found here as 2/3.
        Do("walk Shard_Boars2");
        Assert.Equal(4, Player.CurrentHearts);
        Assert.Equal(0, GameManager.Instance.HeartShards);
        Assert.True(Active("Heart4_Empty"));
        Assert.Equal("2/3", Text("QuestHeartShards"));

        Reload();
        PlayerPrefs.SetInt("CurrentHearts", 9);
        PlayerPrefs.SetInt("HeartShards", 2);
        ToQuest("TheBoars");
        // With progress kept, the town coin and the first quest shard stay gone, yet the quest
        // coin is shown again.
        Assert.False(Active("Coin_Town"));
        Assert.False(Active("Shard_Boars1"));
        Assert.True(Active("Coin_Boars1"));
        // A completed heart at 9 hearts leaves the count at 9 and still clears the saved shards.
        Do("walk Shard_Boars3");
        Assert.Equal(9, Player.CurrentHearts);
        Assert.Equal(0, PlayerPrefs.GetInt("HeartShards"));
        Assert.Equal("3/3", Text("QuestHeartShards"));

        Reload();
        ToQuest("Flowers");
        // The eagle appears only once all three flowers are picked.
        Assert.False(Active("Eagle"));
        foreach (string flower in new[] { "Flower1", "Flower2", "Flower3" })
        {
            Do("walk " + flower);
        }
        Assert.True(Active("Eagle"));
        Do("walk Eagle");
        Assert.Equal("You have found your eagle!", Text("DialogText"));
        // Finding the eagle unlocks and saves the pet, adds a feather and counts as the quest
        // reward.
        Assert.True(GameManager.Instance.PetUnlocked);
        Assert.Equal(1, PlayerPrefs.GetInt("PetUnlocked"));
        Assert.Equal("01", Text("FeatherText"));
        Assert.Equal("1/1", Text("QuestRewards"));
        Assert.Equal(1, PlayerPrefs.GetInt("Quest_Flowers_TotalCollected_QuestRewards"));
    }

    [Fact]
    public void Job12_EnterTriggersTapToTalkTapToContinueAndYesNo()
    {
        StartInTown();
        Do("walk Villager");
        // Entering the trigger alone sets the info text and current interaction; no tap is needed
        // yet.
        Assert.Equal("Villager", Text("InfoText"));
        Assert.Same(Get<Interaction>("Villager"), DialogHandler.Instance.CurrentInteraction);
        Do("wait 1");
        Do("tap Villager");
        Assert.Equal("Nice weather today.", Text("DialogText"));
        // A plain dialog shows tap-to-continue, no buttons, and locks movement until tapped away.
        Assert.True(Active("DialogTapToContinue"));
        Assert.False(Active("DialogButtons"));
        Assert.False(Player.CanMove);
        Do("press Dialog TappedDialogMenu");
        Assert.False(Active("DialogMenu"));
        Assert.True(Player.CanMove);

        Do("wait 0.6");
        Do("walk Portal");
        Assert.Equal("Travel to your quest?", Text("DialogText"));
        Assert.True(Active("DialogButtons"));
        // A yes/no dialog ignores taps on the menu; only Yes or No move it on.
        Do("press Dialog TappedDialogMenu");
        Assert.Equal("Travel to your quest?", Text("DialogText"));
        Do("press Dialog DialogYes");
        Assert.Equal("You do not have a quest!", Text("DialogText"));
        Do("press Dialog TappedDialogMenu");
        Assert.False(Active("DialogMenu"));

        // Leaving the trigger clears the info text and the current interaction.
        Do("walk TownSpawn");
        Assert.Equal(string.Empty, Text("InfoText"));
        Assert.Null(DialogHandler.Instance.CurrentInteraction);
    }

    [Fact]
    public void Job13_QuestIsAcceptedTravelledToFinishedAndLeft()
    {
        StartInTown();
        Talk("Farmer");
        // Taps past the farmer's first line, then accepts with Yes.
        Do("press Dialog TappedDialogMenu");
        Do("press Dialog DialogYes");
        Assert.Equal("TheBoars", Text("CurrentQuestTitle"));
        Assert.Equal("TheBoars", PlayerPrefs.GetString("CurrentQuest"));
        // Accepting swaps the portal texture to the quest image and greys the farmer's pointer.
        Assert.Equal("QuestImage_TheBoars", Get<MeshRenderer>("Portal").material.GetTexture("_Diffuse").name);
        Assert.Equal(Color.gray, Get<MeshRenderer>("Farmer_QuestPointer").material.color);

        // The courier comes up while the teleport runs; its offer does not stop the teleport.
        Do("wait 0.6");
        Do("walk Portal");
        // Polls every 0.1 s until the courier is within 6 units of the player.
        while (From("Courier", Player.transform.position) > 6f)
        {
            Do("wait 0.1");
        }
        Do("press Dialog DialogYes");
        // After arrival the player stands at the area spawn, the camera intro runs, and the reward
        // stays hidden until both boars are down.
        Do("wait 3.2");
        Assert.True(Active("Area_Boars"));
        Assert.False(Active("Area_Home"));
        Assert.True(From("Player", Object("Spawn_Boars").transform.position) < 0.1f);
        Assert.True(CameraMovement.Instance.StartAnimation);
        Assert.True(Active("Boar1"));
        Assert.False(Active("Reward_Boars"));
        Assert.Equal("0/2", Text("QuestObjectsLeft"));
        Assert.Equal("Boars are eating my crops!\nThey found one of your feathers.", Text("DialogText"));

        Do("wait 2");
        Assert.True(ScreenFader.Instance.FadingOutDone);
        Do("press Dialog TappedDialogMenu");
        // No on the yes/no that follows closes the dialog menu.
        Do("press Dialog DialogNo");
        Assert.False(DialogHandler.Instance.DialogMenuActive);
        KillBoars();
        // Killing both boars finishes the quest: the reward and an arrow pointing at it appear,
        // and the finished flag and rating flag are saved as 1.
        Assert.Equal("Quest", Text("DialogTitle"));
        Assert.Equal("You have finished the quest!\nGo collect your reward!", Text("DialogText"));
        Assert.True(Active("Reward_Boars"));
        Assert.True(Active("Arrow"));
        Assert.Same(Object("Reward_Boars").transform, QuestHandler.Instance.Arrow.Target);
        Assert.Equal(1, PlayerPrefs.GetInt("Quest_TheBoars_Finished"));
        Assert.Equal(1, PlayerPrefs.GetInt("ShowRateme"));

        // The camera is set to quick-show the reward's view target.
        Assert.Same(Object("Reward_BoarsView").transform, CameraMovement.Instance.QuickShowTarget);
        Do("press Dialog TappedDialogMenu");
        Do("wait 2");
        // The return stone takes the player home, clears the quest and lights the gardener's
        // pointer for the next one.
        Talk("ReturnStone_Boars");
        Do("press Dialog DialogYes");
        Do("wait 4");
        Assert.True(Active("Area_Home"));
        Assert.True(From("Player", Object("TownSpawn").transform.position) < 0.1f);
        Assert.Null(QuestHandler.Instance.CurrentQuest);
        Assert.Equal("No quest", Text("CurrentQuestTitle"));
        Assert.True(Active("Gardener_QuestPointer"));
    }

    [Fact]
    public void Job14_QuestMenuTogglesBooksSwitchPagesShowProgressAndReplay()
    {
        // Seeds progress: TheBoars finished with one coin, and Flowers with one coin and its
        // reward.
        PlayerPrefs.SetInt("Quest_TheBoars_Finished", 1);
        PlayerPrefs.SetInt("Quest_TheBoars_TotalCollected_Coins", 1);
        PlayerPrefs.SetInt("Quest_Flowers_TotalCollected_Coins", 1);
        PlayerPrefs.SetInt("Quest_Flowers_TotalCollected_QuestRewards", 1);
        StartInTown();
        Do("press UI ShowQuestMenu");
        Do("wait 0.1");
        Assert.True(Active("QuestMenu"));
        Assert.True(Active("Book_WildLands"));
        Assert.False(Active("Page_TheBoars_Locked"));
        Assert.True(Active("Page_Flowers_Locked"));
        Assert.Equal("TheBoars", Text("Page_TheBoars_Title"));
        // Counters are two-digit, against totals of 2 coins, 1 reward and 3 shards.
        Assert.Equal("01/02", Text("Page_TheBoars_Coins"));
        Assert.Equal("00/01", Text("Page_TheBoars_Rewards"));
        Assert.Equal("00/03", Text("Page_TheBoars_HeartShards"));
        Assert.False(Active("Page_TheBoars_Finished"));
        Assert.True(Active("Page_Flowers_Finished"));

        // Book index 2 shows SkyLands and hides WildLands; index 0 goes back.
        Do("press QuestBooks SwitchQuestBook 2");
        Assert.True(Active("Book_SkyLands"));
        Assert.False(Active("Book_WildLands"));
        Do("press QuestBooks SwitchQuestBook 0");
        // The locked Flowers page does nothing when activated.
        Do("press Page_Flowers ActivateQuest");
        Assert.False(Active("DialogMenu"));
        Do("press Page_TheBoars ActivateQuest");
        // A finished quest's page offers a replay; Yes makes it current and closes the menu.
        Assert.Equal("Would you like to\nreplay this quest?", Text("DialogText"));
        Do("press Dialog DialogYes");
        Assert.Equal("TheBoars", Text("CurrentQuestTitle"));
        Assert.False(Active("QuestMenu"));
        // The quest menu button toggles the menu open and closed.
        Do("press UI ShowQuestMenu");
        Assert.True(Active("QuestMenu"));
        Do("press UI ShowQuestMenu");
        Assert.False(Active("QuestMenu"));

        Reload(false);
        StartGame();
        // On a fresh save the quest menu does not open.
        Do("press UI ShowQuestMenu");
        Assert.False(Active("QuestMenu"));
    }

    [Fact]
    public void Job15_SummaryCountsCoinsRewardsAndShardsUpOneByOne()
    {
        ToQuest("TheBoars");
        foreach (string item in new[] { "Coin_Boars1", "Coin_Boars2", "Shard_Boars1" })
        {
            Do("walk " + item);
        }
        KillBoars();
        Do("press Dialog TappedDialogMenu");
        AudioSource audio = Get<AudioSource>("Audio");
        // Coin sounds played so far, so only those from the summary are counted below.
        int coinSounds = audio.oneShots.FindAll(c => c.name == "FX_Coin").Count;
        Do("walk Reward_Boars");
        Assert.True(Active("QuestFinishedMenu"));
        Assert.Equal("TheBoars", Text("Summary_QuestName"));
        // Every 0.2 s one counter rises by one: coins 1 to 2, rewards 0 to 1, shards 0 to 1.
        string[] steps = { "01/02 00/01 00/03", "02/02 00/01 00/03", "02/02 01/01 00/03", "02/02 01/01 01/03" };
        foreach (string step in steps)
        {
            Assert.Equal(step, Text("Summary_Coins") + " " + Text("Summary_Rewards") + " " + Text("Summary_HeartShards"));
            Do("wait 0.2");
        }
        // One coin sound per tick: 1 coin plus 1 reward plus 1 shard plus the first coin already
        // shown makes 4.
        Assert.Equal(coinSounds + 4, audio.oneShots.FindAll(c => c.name == "FX_Coin").Count);
    }

    [Fact]
    public void Rule_AFinishedQuestIsReplayedWithItsItemsResetAndFinishesAgain()
    {
        PlayerPrefs.SetInt("Quest_TheBoars_Finished", 1);
        // The reward is already saved as collected and the rating counter stands at 2.
        PlayerPrefs.SetInt("Quest_TheBoars_Reward_Boars", 1);
        PlayerPrefs.SetInt("Quest_TheBoars_TotalCollected_QuestRewards", 1);
        PlayerPrefs.SetInt("ShowRateme", 2);
        StartInTown();
        Do("press UI ShowQuestMenu");
        Do("wait 0.1");
        Do("press Page_TheBoars ActivateQuest");
        Do("press Dialog DialogYes");
        Travel();
        // A replay resets the quest's boars and coins.
        Assert.True(Active("Boar1"));
        Assert.True(Active("Coin_Boars1"));
        Assert.False(Active("Reward_Boars"));
        KillBoars();
        // The already-collected reward stays hidden and the summary opens straight away, counting
        // it as 01/01.
        Assert.False(Active("Reward_Boars"));
        Assert.True(Active("QuestFinishedMenu"));
        Assert.Equal("01/01", Text("Summary_Rewards"));
        // The rating prompt is requested and its saved counter goes back to 0.
        Assert.True(Logged("Rateme: asked to show the rating prompt"));
        Assert.Equal(0, PlayerPrefs.GetInt("ShowRateme"));
    }

    [Fact]
    public void Rule_QuestEnablerOffersFlowersOnlyOnceTheBoarsIsSavedFinished()
    {
        StartInTown();
        // On a fresh save only the farmer has a pointer; the gardener neither registers an
        // interaction nor opens a dialog.
        Assert.True(Active("Farmer_QuestPointer"));
        Assert.False(Active("Gardener_QuestPointer"));
        Do("walk Gardener");
        Assert.Null(DialogHandler.Instance.CurrentInteraction);
        Do("tap Gardener");
        Assert.False(Active("DialogMenu"));

        Reload(false);
        // With TheBoars saved finished, the pointer moves to the gardener and his offer sets
        // Flowers as the current quest.
        PlayerPrefs.SetInt("Quest_TheBoars_Finished", 1);
        StartInTown();
        Assert.False(Active("Farmer_QuestPointer"));
        Assert.True(Active("Gardener_QuestPointer"));
        Talk("Gardener");
        Assert.Equal("Will you pick my flowers?", Text("DialogText"));
        Do("press Dialog DialogYes");
        Assert.Equal("Flowers", PlayerPrefs.GetString("CurrentQuest"));

        Reload(false);
        PlayerPrefs.SetInt("Quest_TheBoars_Finished", 1);
        PlayerPrefs.SetInt("Quest_Flowers_Finished", 1);
        StartInTown();
        // With both quests finished the gardener shows no pointer.
        Assert.False(Active("Gardener_QuestPointer"));
    }

    [Fact]
    public void Rule_InteractionShowsEachStepThenItsAnswerThenStops()
    {
        StartGame();
        Do("press Dialog TappedDialogMenu");
        Do("walk OldMan");
        Do("press Dialog TappedDialogMenu");
        Do("wait 0.6");
        Do("tap OldMan");
        // Each step pairs a speaker title with its text; the render camera follows the speaker,
        // the old man on steps 1 and 3, the player on step 2.
        string[] expected = { "Old man: Welcome, little bird.\nYou have lost your feathers.", "You: How do I get them back?", "Old man: Follow the path\nand learn how to get them back." };
        bool[] speakerCam = { true, false, true };
        for (int i = 0; i < expected.Length; i++)
        {
            Assert.Equal(expected[i], Text("DialogTitle") + ": " + Text("DialogText"));
            Assert.Equal(speakerCam[i], Get<Camera>("OldManRenderCam").enabled);
            Assert.Equal(!speakerCam[i], Get<Camera>("PlayerRenderCam").enabled);
            Do("press Dialog TappedDialogMenu");
        }
        // After the last step the dialog closes, the interaction ends and the tutorial is saved as
        // seen.
        Assert.False(Active("DialogMenu"));
        Assert.False(Get<Interaction>("OldMan").InteractionActive);
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial_OldMan"));
    }

    [Fact]
    public void Rule_DialogActionsGetAStringATransformAndAQuestName()
    {
        StartInTown();

        // Teleport takes the step's Transform.
        Talk("Ferry");
        Do("press Dialog DialogYes");
        Do("wait 4");
        // The ferry's step moves the player onto its TowerTop transform.
        Assert.True(From("Player", Object("TowerTop").transform.position) < 0.1f);

        // AcceptQuest takes the step's quest name.
        Talk("Farmer");
        Do("press Dialog TappedDialogMenu");
        Do("press Dialog DialogYes");
        Assert.Equal(QuestHandler.QuestNames.TheBoars, QuestHandler.Instance.CurrentQuest.QuestName);

        // ChangeScene takes the step's scene name.
        GameManager first = GameManager.Instance;
        Do("walk Signpost");
        Do("wait 1");
        Do("press Player TryInteract");
        Do("press Dialog DialogYes");
        Do("wait 0.1");
        Assert.True(GameManager.Instance != first);
        Assert.True(Active("MainMenuUI"));
        // No cast error is logged while the three actions read their argument types.
        Assert.False(Logged("InvalidCastException"));
    }

    [Fact]
    public void Rule_HudCountersArePaddedToTwoDigits()
    {
        PlayerPrefs.SetInt("Coins", 9);
        PlayerPrefs.SetInt("Feathers", 10);
        StartInTown();
        // 9 shows as "09", 10 as "10", and one more coin takes 9 to "10".
        Assert.Equal("09", Text("CoinsText"));
        Assert.Equal("10", Text("FeatherText"));
        Do("walk Coin_Town");
        Assert.Equal("10", Text("CoinsText"));
    }
}
