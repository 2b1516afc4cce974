using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 3 to 8 (saved progress, walking, jumping, swimming, carrying, fighting) and the rules they
/// rest on: sliding hysteresis, heart shards, collect-once keys.
/// </summary>
public class MovementTests : GameTest
{
    static PlayerController Player => PlayerController.Instance;

    static Animator Anim => Player.CharacterAnimator;

    /// <summary>A returning player in the village with every quest done, so no courier walks up with a quest.</summary>
    static void StartInQuietVillage()
    {
        PlayerPrefs.SetInt("Quest_TheBoars_Finished", 1);
        PlayerPrefs.SetInt("Quest_Flowers_Finished", 1);
        StartInTown();
    }

    /// <summary>A returning player on the boars quest, taken to its area with the L key.</summary>
    static void StartInBoarsArea()
    {
        PlayerPrefs.SetString("CurrentQuest", "TheBoars");
        StartInTown();
        Do("key L");
        Do("wait 5");
        Assert.True(QuestHandler.Instance.InQuestArea);
    }

    /// <summary>Runs frames until the condition holds, failing after the given seconds.</summary>
    static void Until(System.Func<bool> condition, float seconds = 5f)
    {
        for (float t = 0f; !condition(); t += Time.deltaTime)
        {
            Assert.True(t < seconds, "timed out after " + seconds + " s");
            PlayerLoop.Step();
        }
    }

    static int Jumps() => Anim.triggers.Count(t => t == "Jump");

    static string[] OneShots() => Get<AudioSource>("Audio").oneShots.Select(c => c.name).ToArray();

    static bool Playing(string particles) => Get<ParticleSystem>(particles).isPlaying;

    /// <summary>Whether a system of the pool (PS_Hits1, PS_Hits2, ...) is playing at the point.</summary>
    static bool PlayingAt(string pool, Vector3 point) =>
        PlayerLoop.AllObjects.Any(o => o.name.StartsWith("PS_" + pool) && o.GetComponent<ParticleSystem>().isPlaying && o.transform.position == point);

    static float Yaw(Vector3 direction) => Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;

    static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0f, v.z);

    /// <summary>
    /// A ramp beside the village, turned by angle degrees, with the player set down on its middle.
    /// </summary>
    static GameObject Slope(float angle)
    {
        var slope = new GameObject("TestSlope");
        slope.transform.position = new Vector3(-20, 4, -25);
        slope.AddComponent<BoxCollider>().size = new Vector3(10, 1, 20);
        Turn(slope, angle);
        Player.transform.position = new Vector3(-20, 4 + 0.5f / Mathf.Cos(angle * Mathf.Deg2Rad) + 1.05f, -25);
        Player.Rb.velocity = Vector3.zero;
        Do("wait 0.5");
        Assert.True(Player.Grounded);
        return slope;
    }

    static void Turn(GameObject slope, float angle)
    {
        slope.transform.eulerAngles = new Vector3(angle, 0, 0);
        Do("wait 0.3");
    }

    [Fact]
    public void Job03_SavedProgressComesBackAndAFinishedCurrentQuestIsDropped()
    {
        PlayerPrefs.SetInt("Coins", 12);
        PlayerPrefs.SetInt("Feathers", 5);
        PlayerPrefs.SetInt("HeartShards", 2);
        PlayerPrefs.SetInt("CurrentHearts", 4);
        PlayerPrefs.SetInt("TutorialFinished", 1);
        PlayerPrefs.SetInt("PetUnlocked", 1);
        PlayerPrefs.SetString("CurrentQuest", "Flowers");
        PlayerPrefs.SetInt("Quest_TheBoars_Finished", 1);
        PlayerPrefs.SetInt("Quest_TheBoars_TotalCollected_Coins", 2);
        PlayerPrefs.SetInt("Quest_TheBoars_TotalCollected_QuestRewards", 1);
        PlayerPrefs.SetInt("Quest_TheBoars_TotalCollected_HeartShards", 3);
        PlayerPrefs.SetInt("Quest_TheBoars_Shard_Boars1", 1);
        StartGame();

        Assert.Equal(12, GameManager.Instance.Coins);
        Assert.Equal(5, GameManager.Instance.Feathers);
        Assert.Equal("12", Show("CoinsText", "Text.text"));
        Assert.Equal("05", Show("FeatherText", "Text.text"));

        // Four hearts, all full, and two shards shown on the fifth, still locked, heart.
        Assert.Equal(2, GameManager.Instance.HeartShards);
        Assert.Equal(4, Player.CurrentHearts);
        Assert.Equal(12, Player.PlayerHealth);
        Assert.True(Object("Heart4_Empty").activeSelf);
        Assert.True(Object("Heart4_Shard3").activeSelf);
        Assert.False(Object("Heart5_Empty").activeSelf);
        Assert.True(Object("Heart5_EmptyShard1").activeSelf);
        Assert.True(Object("Heart5_EmptyShard2").activeSelf);
        Assert.False(Object("Heart5_EmptyShard3").activeSelf);

        // Tutorial done: the village, not the tutorial; the eagle follows.
        Assert.True(GameManager.Instance.TutorialFinished);
        Assert.True(Object("Area_Home").activeSelf);
        Assert.False(Object("Area_Tutorial").activeSelf);
        Assert.True(GameManager.Instance.PetUnlocked);
        Assert.True(Object("Pet").activeSelf);

        Assert.Equal(QuestHandler.QuestNames.Flowers, QuestHandler.Instance.CurrentQuest.QuestName);
        Assert.Equal("Flowers", Show("CurrentQuestTitle", "Text.text"));

        // A collect-once shard saved as collected stays hidden; its neighbour does not.
        Assert.True(Get<Collectable>("Shard_Boars1").Collected);
        Assert.False(Object("Shard_Boars1").activeSelf);
        Assert.False(Get<Collectable>("Shard_Boars2").Collected);
        Assert.True(Object("Shard_Boars2").activeSelf);

        // The quest book's page reads the saved totals.
        Do("press UI ShowQuestMenu");
        PlayerLoop.Step();
        Assert.Equal("02/02", Show("Page_TheBoars_Coins", "Text.text"));
        Assert.Equal("01/01", Show("Page_TheBoars_Rewards", "Text.text"));
        Assert.Equal("03/03", Show("Page_TheBoars_HeartShards", "Text.text"));
        Assert.False(Object("Page_TheBoars_Locked").activeSelf);
        Assert.True(Object("Page_TheBoars_Finished").activeSelf);

        // Saved as current but also as finished: dropped as the game loads again.
        PlayerPrefs.SetInt("Quest_Flowers_Finished", 1);
        LoadGame();
        Assert.Null(QuestHandler.Instance.CurrentQuest);
        Assert.Equal("None", PlayerPrefs.GetString("CurrentQuest"));
        Assert.True(Logged("QuitQuest"));
        Do("press Managers StartGame");
        Do("wait 3");
        Assert.Equal("No quest", Show("CurrentQuestTitle", "Text.text"));
        Assert.Equal(12, GameManager.Instance.Coins);
    }

    [Fact]
    public void Job04_TheStickTurnsAndMovesThePlayerOnGroundFoundByRay()
    {
        StartInQuietVillage();
        Assert.True(Player.Grounded);
        Assert.True(Anim.GetBool("Grounded"));
        Assert.False(Anim.GetBool("Swimming"));
        Assert.Equal(0f, Anim.GetFloat("Movement"));

        // Stick to the right: each frame the player turns by at most RotationSpeed * 100 degrees
        // a second toward the camera's right, and the speed builds up by Acceleration a frame.
        Vector3 start = Player.transform.position;
        Vector3 cameraRight = Flat(Camera.main.transform.right);
        float maxTurn = Player.RotationSpeed * 100f * Time.deltaTime;
        Do("stick 1 0");
        for (int i = 0; i < 20; i++)
        {
            float before = Player.transform.eulerAngles.y;
            PlayerLoop.Step();
            float target = Yaw(Flat(Camera.main.transform.right));
            float expected = before + Mathf.Clamp(Mathf.DeltaAngle(before, target), -maxTurn, maxTurn);
            Assert.InRange(Mathf.DeltaAngle(expected, Player.transform.eulerAngles.y), -0.1f, 0.1f);
            Assert.Equal(Mathf.Min(i + 1, 3) / 3f, Anim.GetFloat("Movement"), 3);
        }
        Vector3 moved = Flat(Player.transform.position - start);
        Assert.True(moved.magnitude > 0.5f, "moved " + moved);
        Assert.True(Vector3.Dot(moved.normalized, cameraRight.normalized) > 0.5f, "moved " + moved);

        // Full stick: MaxSpeed (3 a second). Half stick: the speed is capped at half MaxSpeed and
        // the move scales by the stick's power again, so 0.75 a second.
        Do("stick 0 1");
        Do("wait 1");
        start = Player.transform.position;
        Do("wait 1");
        Assert.Equal(1f, Anim.GetFloat("Movement"), 3);
        Assert.InRange(Flat(Player.transform.position - start).magnitude, 2.9f, 3.05f);
        Do("stick 0 0.5");
        Do("wait 1");
        start = Player.transform.position;
        Do("wait 1");
        Assert.Equal(0.5f, Anim.GetFloat("Movement"), 3);
        Assert.InRange(Flat(Player.transform.position - start).magnitude, 0.72f, 0.76f);

        // Let go: the player stops.
        Do("stick 0 0");
        Do("wait 0.1");
        Assert.Equal(0f, Anim.GetFloat("Movement"));
        start = Player.transform.position;
        Do("wait 0.5");
        Assert.Equal(start, Player.transform.position);

        // Ground is found by a ray to just below the feet (half the capsule plus 0.3).
        Player.transform.position = start + new Vector3(0, 0.25f, 0);
        PlayerLoop.Step();
        Assert.True(Player.Grounded);
        Player.transform.position = start + new Vector3(0, 0.4f, 0);
        Player.Rb.velocity = Vector3.zero;
        PlayerLoop.Step();
        Assert.False(Player.Grounded);
        Assert.False(Anim.GetBool("Grounded"));
        Until(() => Player.Grounded, 1f);
        Assert.True(Anim.GetBool("Grounded"));

        // The village's steep slope: no sliding while CanSlide is off; with it on the player
        // slides down, shown by the animator, and stops sliding on the flat ground below.
        Player.CanSlide = false;
        Do("walk SlopeTop");
        Do("wait 0.7");
        Assert.True(Player.Grounded);
        Assert.False(Player.Sliding);
        Player.CanSlide = true;
        Do("walk SlopeTop");
        Do("wait 0.7");
        Assert.True(Player.Sliding);
        Assert.True(Anim.GetBool("Sliding"));
        float high = Player.transform.position.y;
        Do("wait 3");
        Assert.True(Player.transform.position.y < high - 1f);
        Assert.False(Player.Sliding);
    }

    [Fact]
    public void Job05_JumpDoubleJumpAfterHalfASecondAndReadyAgainAfterLanding()
    {
        StartInQuietVillage();
        Assert.True(Player.JumpReady);
        float jumpSpeed = Player.JumpForce * 2f;

        Do("press Player Jump");
        Assert.Equal(jumpSpeed, Player.Rb.velocity.y, 3);
        Assert.Equal(1, Jumps());
        Assert.False(Player.JumpReady);

        // Not yet half a second in the air: no second jump.
        Do("wait 0.4");
        Assert.False(Player.Grounded);
        Assert.False(Player.AirJumpReady);
        float falling = Player.Rb.velocity.y;
        Do("press Player Jump");
        Assert.Equal(falling, Player.Rb.velocity.y);
        Assert.Equal(1, Jumps());

        // Past half a second: the air jump starts a fresh climb, once.
        Do("wait 0.2");
        Assert.True(Player.AirJumpReady);
        Do("press Player Jump");
        Assert.Equal(jumpSpeed, Player.Rb.velocity.y, 3);
        Assert.Equal(2, Jumps());
        Assert.False(Player.AirJumpReady);
        Do("wait 0.1");
        falling = Player.Rb.velocity.y;
        Do("press Player Jump");
        Assert.Equal(falling, Player.Rb.velocity.y);
        Assert.Equal(2, Jumps());

        // Landed: a jump is ready again 0.25 s later, not at once.
        Until(() => Player.Grounded, 3f);
        Assert.False(Player.JumpReady);
        Do("press Player Jump");
        Assert.Equal(2, Jumps());
        Do("wait 0.1");
        Assert.False(Player.JumpReady);
        Do("wait 0.15");
        Assert.True(Player.JumpReady);
        Do("press Player Jump");
        Assert.Equal(3, Jumps());
        Assert.Equal(jumpSpeed, Player.Rb.velocity.y, 3);

        // That jump lands with its air jump unused; it does not carry over to the next jump.
        Do("wait 0.7");
        Assert.True(Player.AirJumpReady);
        Until(() => Player.JumpReady, 3f);
        Do("press Player Jump");
        Assert.Equal(4, Jumps());
        Do("wait 0.1");
        Do("press Player Jump");
        Assert.Equal(4, Jumps());
        Do("wait 0.5");
        Do("press Player Jump");
        Assert.Equal(5, Jumps());
        Assert.Equal(jumpSpeed, Player.Rb.velocity.y, 3);
    }

    [Fact]
    public void Job06_SwimDiveAndJumpOutOfTheWater()
    {
        // A new player: the tutorial holds the water.
        StartGame();
        Do("press Dialog TappedDialogMenu");
        Do("walk Checkpoint_Swim");
        Assert.StartsWith("You can swim", Show("DialogText", "Text.text"));
        Do("press Dialog TappedDialogMenu");
        Transform water = Object("Water").transform;
        float surface = water.GetComponent<MeshFilter>().sharedMesh.vertices.Max(v => water.TransformPoint(v).y);
        float plane = Object("WaterPlane").transform.position.y;

        // Off the bank into the water: the trigger splashes, swimming starts under the water plane.
        Do("stick 0 1");
        Until(() => Player.IsInWater);
        Assert.True(Logged("Enter Water"));
        Assert.Contains("FX_WaterSplash", OneShots());
        Assert.False(Player.Swimming);
        Until(() => Player.Swimming, 1f);
        Assert.True(Player.transform.position.y <= plane);
        Assert.False(Player.Grounded);
        Assert.False(Player.Rb.useGravity);
        Assert.True(Anim.GetBool("Swimming"));
        Assert.True(Object("SwimmingControls").activeSelf);
        Assert.False(Object("ActionControls").activeSelf);
        Do("stick 0 0");

        // Up to the surface taken from the water mesh's top vertex: the player stays 0.1 under it,
        // the jump button shows.
        Do("swim 1");
        Do("wait 3");
        Assert.InRange(Player.transform.position.y, surface - 0.12f, surface - 0.08f);
        Assert.False(Playing("BreathingBubbles"));
        Assert.True(Object("Ambience_Forest").activeSelf);
        Assert.True(Player.JumpReady);
        Assert.True(Object("SwimJumpButton").activeSelf);

        // Diving with the swim stick: bubbles and underwater ambience, no jump from down there.
        Do("swim -1");
        Do("wait 0.5");
        Assert.True(Player.transform.position.y < surface - 1f);
        Assert.True(Playing("BreathingBubbles"));
        Assert.True(Object("Ambience_Underwater").activeSelf);
        Assert.False(Object("Ambience_Forest").activeSelf);
        Assert.False(Object("SwimJumpButton").activeSelf);
        Do("press Player Jump");
        PlayerLoop.Step();
        Assert.True(Player.Swimming);
        Assert.Equal(0f, Player.Rb.velocity.y);

        // The bottom stops the dive.
        Do("wait 2");
        Assert.True(Player.GroundBelow);
        float bottom = Object("Ground_Basin").transform.position.y + 0.5f;
        Assert.True(Player.transform.position.y > bottom + 0.9f);

        // Back up: bubbles stop, forest ambience returns.
        Do("swim 1");
        Do("wait 3");
        Assert.False(Playing("BreathingBubbles"));
        Assert.True(Object("Ambience_Forest").activeSelf);
        Assert.False(Object("Ambience_Underwater").activeSelf);
        Assert.True(Object("SwimJumpButton").activeSelf);

        // Near the surface a jump takes the player out of the water.
        Do("swim 0");
        Do("press Player Jump");
        Assert.True(Player.Rb.useGravity);
        Do("wait 0.5");
        Assert.False(Player.Swimming);
        Assert.False(Player.IsInWater);
        Assert.True(Player.transform.position.y > surface + 1f);
    }

    [Fact]
    public void Job07_PickUpACrateInFrontDropItAndThrowItByPunching()
    {
        StartInQuietVillage();
        GameObject crate = Object("Crate");
        Rigidbody crateBody = crate.GetComponent<Rigidbody>();
        Transform hands = Player.CarryItemPosition;

        // Behind the player: nothing to pick up.
        Do("walk Crate");
        Player.transform.rotation = Quaternion.Euler(0, Player.transform.eulerAngles.y + 180f, 0);
        Do("press Player TryPickup");
        Assert.False(Player.Carrying);

        // In front: picked up, and a second later held in the hands.
        Do("walk Crate");
        Do("press Player TryPickup");
        Assert.True(Player.Carrying);
        Assert.True(Logged("Pick up Object"));
        Assert.True(Anim.GetBool("Carrying"));
        Assert.Contains("PickUp", Anim.triggers);
        Do("wait 1.1");
        Assert.Equal(hands, crate.transform.parent);
        Assert.Equal(Vector3.zero, crate.transform.localPosition);
        Assert.False(crate.GetComponent<BoxCollider>().enabled);
        Assert.True(crateBody.isKinematic);
        Assert.False(crateBody.useGravity);

        // No jumping with it; walking takes it along.
        Do("press Player Jump");
        Assert.Equal(0, Jumps());
        Do("stick 0 1");
        Do("wait 1");
        Do("stick 0 0");
        Assert.Equal(hands.position, crate.transform.position);

        // Dropped: it falls to the ground in front of the player.
        Do("press Player TryPickup");
        Assert.False(Player.Carrying);
        Assert.False(Anim.GetBool("Carrying"));
        Assert.Null(crate.transform.parent);
        Assert.True(crate.GetComponent<BoxCollider>().enabled);
        Assert.False(crateBody.isKinematic);
        Assert.True(crateBody.useGravity);
        Do("wait 1");
        Assert.Equal(0.3f, crate.transform.position.y, 2);
        Assert.True(Vector3.Dot(Flat(crate.transform.position - Player.transform.position), Player.transform.forward) > 0.5f);

        // Picked up again and thrown with a punch: it flies off well ahead.
        Do("walk Crate");
        Do("press Player TryPickup");
        Do("wait 1.1");
        Do("press Player TryPunch");
        Assert.False(Player.Carrying);
        Assert.Null(crate.transform.parent);
        Assert.Contains(Anim.triggers, t => t.StartsWith("Punch_"));
        Assert.True(Vector3.Dot(crateBody.velocity, Player.transform.forward) > 1f);
        Do("wait 2");
        Assert.Equal(0.3f, crate.transform.position.y, 2);
        Assert.True(Vector3.Dot(Flat(crate.transform.position - Player.transform.position), Player.transform.forward) > 2.5f);

        // Dying with it and restarting in town lets it go, so it can be picked up again.
        Do("walk Crate");
        Do("press Player TryPickup");
        Do("wait 1.1");
        Do("press Player Damage -9");
        Do("press Dialog DialogNo");
        Do("press Dialog TappedDialogMenu");
        Do("wait 4");
        Assert.False(Player.Carrying);
        Assert.Null(crate.transform.parent);
        Assert.True(crate.GetComponent<BoxCollider>().enabled);
        Assert.False(crateBody.isKinematic);
        Do("walk Crate");
        Do("press Player TryPickup");
        Do("wait 1.1");
        Assert.Equal(hands, crate.transform.parent);
    }

    [Fact]
    public void Job08_PunchAnEnemyInFrontAndStompOnIt()
    {
        StartInBoarsArea();
        AiController boar = Get<AiController>("Boar1");
        Transform camera = Object("MainCamera").transform;
        Vector3 rest = camera.localPosition;

        // A boar behind the player is not hit.
        Do("walk Boar1");
        Player.transform.rotation = Quaternion.Euler(0, Player.transform.eulerAngles.y + 180f, 0);
        Do("press Player TryPunch");
        Do("wait 0.4");
        Assert.Equal(4, boar.Health);

        // In front: after 0.3 s it takes PunchDamage, is pushed away, the hit particles play at
        // the damage point and the camera shakes.
        Do("walk Boar1");
        Do("press Player TryPunch");
        Assert.Contains(Anim.triggers, t => t.StartsWith("Punch_"));
        Assert.Contains("FX_PlayerAttack", OneShots());
        Do("wait 0.2");
        Assert.Equal(4, boar.Health);
        Do("wait 0.12");
        Assert.Equal(4 - Player.PunchDamage, boar.Health);
        Assert.True(Vector3.Dot(Flat(boar.GetComponent<Rigidbody>().velocity), Player.transform.forward) > 1f);
        Assert.True(PlayingAt("Hits", Player.DamagePoint.position));
        float shaken = 0f;
        for (int i = 0; i < 25; i++)
        {
            PlayerLoop.Step();
            shaken = Mathf.Max(shaken, Vector3.Distance(camera.localPosition, rest));
        }
        Assert.True(shaken > 0.02f, "the camera moved " + shaken);

        // Landing on a boar slowly only thuds; landing fast (over 6) stomps it.
        AiController other = Get<AiController>("Boar2");
        Vector3 top = other.transform.position + new Vector3(0, 0.5f, 0);
        Player.transform.position = top + new Vector3(0, 1.3f, 0);
        Player.Rb.velocity = new Vector3(0, -4f, 0);
        int thuds = OneShots().Count(c => c == "FX_GroundImpact");
        Do("wait 0.3");
        Assert.Equal(4, other.Health);
        Assert.Equal(thuds + 1, OneShots().Count(c => c == "FX_GroundImpact"));
        Player.transform.position = top + new Vector3(0, 1.5f, 0);
        Player.Rb.velocity = new Vector3(0, -8f, 0);
        Do("wait 0.1");
        Assert.Equal(4 - Player.PunchDamage, other.Health);
        Assert.True(PlayingAt("JumpAndLand", Player.LowestPoint.position));
        Assert.True(PlayingAt("Hits", Player.DamagePoint.position));
    }

    [Fact]
    public void Rule_SlidingStartsAboveSlideAngleAndStopsOnlyBelowSixtyPercentOfIt()
    {
        StartInQuietVillage();
        Assert.Equal(40f, Player.SlideAngle);

        GameObject slope = Slope(41f);
        Assert.True(Player.Sliding);
        Turn(slope, 25f);
        Assert.True(Player.Sliding);
        Turn(slope, 23f);
        Assert.False(Player.Sliding);
        Turn(slope, 39f);
        Assert.False(Player.Sliding);
        Turn(slope, 41f);
        Assert.True(Player.Sliding);
        Assert.True(Anim.GetBool("Sliding"));
    }

    [Fact]
    public void Rule_ThreeShardsMakeAHeartAndHeartsStopAtMaxHearts()
    {
        StartInBoarsArea();
        Assert.Equal(3, Player.CurrentHearts);
        Do("walk Shard_Boars1");
        Assert.Equal(1, GameManager.Instance.HeartShards);
        Assert.True(Object("Heart4_EmptyShard1").activeSelf);
        Assert.False(Object("Heart4_Empty").activeSelf);
        Do("walk Shard_Boars2");
        Assert.Equal(2, GameManager.Instance.HeartShards);
        Assert.True(Object("Heart4_EmptyShard2").activeSelf);
        Do("walk Shard_Boars3");
        Assert.Equal(0, GameManager.Instance.HeartShards);
        Assert.Equal(4, Player.CurrentHearts);
        Assert.True(Object("Heart4_Empty").activeSelf);
        Assert.Equal(4, PlayerPrefs.GetInt("CurrentHearts"));
        Assert.Equal(0, PlayerPrefs.GetInt("HeartShards"));

        // At MaxHearts a third shard is used up without another heart.
        PlayerLoop.Reset();
        PlayerPrefs.DeleteAll();
        Scenes.Register();
        PlayerPrefs.SetInt("CurrentHearts", 9);
        PlayerPrefs.SetInt("HeartShards", 2);
        StartInBoarsArea();
        Assert.Equal(Player.MaxHearts, Player.CurrentHearts);
        Do("walk Shard_Boars1");
        Assert.Equal(0, GameManager.Instance.HeartShards);
        Assert.Equal(Player.MaxHearts, Player.CurrentHearts);
        Assert.Equal(Player.MaxHearts, PlayerPrefs.GetInt("CurrentHearts"));
    }

    [Fact]
    public void Rule_CollectOnceItemsAreKeyedByQuestParentAndNameAndStayHiddenAfterAReload()
    {
        PlayerPrefs.SetString("CurrentQuest", "TheBoars");
        StartInTown();
        // Without a "Quest" parent the key is only "_" and the name.
        Do("walk Coin_Town");
        Assert.Equal(1, PlayerPrefs.GetInt("_Coin_Town"));
        Do("key L");
        Do("wait 5");
        Do("walk Shard_Boars1");
        Do("walk Coin_Boars1");
        Assert.Equal(1, PlayerPrefs.GetInt("Quest_TheBoars_Shard_Boars1"));
        Assert.False(Object("Shard_Boars1").activeSelf);
        // A coin that can be collected again is not saved.
        Assert.False(Object("Coin_Boars1").activeSelf);
        Assert.False(PlayerPrefs.HasKey("Quest_TheBoars_Coin_Boars1"));

        LoadGame();
        Assert.True(Get<Collectable>("Coin_Town").Collected);
        Assert.False(Object("Coin_Town").activeSelf);
        Assert.True(Get<Collectable>("Shard_Boars1").Collected);
        Assert.False(Object("Shard_Boars1").activeSelf);
        Do("press Managers StartGame");
        Do("wait 3");
        Do("key L");
        Do("wait 5");
        Assert.True(QuestHandler.Instance.InQuestArea);
        Assert.False(Object("Shard_Boars1").activeSelf);
        Assert.True(Object("Shard_Boars2").activeSelf);
        Assert.True(Object("Coin_Boars1").activeSelf);
    }
}
