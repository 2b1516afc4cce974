/*
 * Singleton that runs the tutorial. TutorialSetup puts the player at the tutorial spawn,
 * re-enables the checkpoints, sets up the home area and UI and accepts the Tutorial quest through
 * QuestHandler. Each Checkpoint_ method shows a tutorial dialog, stops player movement and may
 * pulse a button; Update watches EnemiesDefeated and triggers the feather checkpoint once four are
 * defeated.
 */
using UnityEngine;

public class TutorialHandler : MonoBehaviour 
{

	public static TutorialHandler Instance;
    public Collectable TutorialFeather;
    [HideInInspector]
    public bool FeatherHasBeenCollected = false;
    /// <summary>
    /// Update acts once this reaches 4 and sets it back to 0.
    /// </summary>
    public int EnemiesDefeated = 0;
    public Transform TutorialSpawn;
    [HideInInspector]
    public bool FirstTeleport = false;
    public GameObject[] Checkpoints;
    public Transform[] CameraStartAnimation;
    public UIScaler AttackButton;
    public UIScaler JumpButton;
    public UIScaler DoubleJumpButton;
    public UIScaler HomeButton;

    void Awake()
    {
        Instance = this;
    }

    public void TutorialSetup()
    {
        for (int i = 0; i < Checkpoints.Length; i++)
        {
            Checkpoints[i].SetActive(true);
        }

        EnemiesDefeated = 0;

        // Position and rotation are copied from the spawn before ResetPlayer runs.
        PlayerController.Instance.Tr.position = TutorialSpawn.position;
        PlayerController.Instance.Tr.eulerAngles = TutorialSpawn.eulerAngles;
        PlayerController.Instance.ResetPlayer();

        DialogHandler.Instance.OpenDialog("Tutorial", "Welcome to the tutorial\nfollow the path.", DialogHandler.Instance.CloseDialog, null, false, null, UIHandler.Instance.Img_Alpha0);

        AreaHandler.Instance.ActivateHomeArea(true);

        // The feather is hidden here; Checkpoint_Feather later calls its Reset and points the
        // camera at it.
        TutorialFeather.gameObject.SetActive(false);

        UIHandler.Instance.UI_HomeBtn.SetActive(true);
        UIHandler.Instance.UI_QuestMenuBtn.SetActive(false);
        UIHandler.Instance.UI_CurrentQuest.SetActive(false);

        FeatherHasBeenCollected = false;

        // LastQuest is set to Tutorial here as well as in FinishQuest; QuestFinished.SetValues
        // reads it.
        QuestHandler.Instance.LastQuest = QuestHandler.QuestNames.Tutorial;
        QuestHandler.Instance.AcceptQuest(QuestHandler.QuestNames.Tutorial);

        // Marks the player as inside the quest area, which ActivateQuestItems requires before
        // showing the quest's items.
        QuestHandler.Instance.InQuestArea = true;


        AudioManager.Instance.Play_Music(AudioManager.Music.Casual);
        



    }

    public void Update()
    {
        // Uses >= so a count that jumps past 4 still triggers; the counter is reset first so the
        // checkpoint fires once per four defeats.
        if (EnemiesDefeated >= 4)
        {
            EnemiesDefeated = 0;
            Checkpoint_Feather();
        }


    }


    /// <summary>
    /// Turns off the pulse scalers on the attack, jump and double-jump buttons; the home button's
    /// scaler is left as is.
    /// </summary>
    public void DisableHighlights()
    {
        AttackButton.enabled = false;
        JumpButton.enabled = false;
        DoubleJumpButton.enabled = false;
    }

    /// <summary>
    /// Every checkpoint below opens a tutorial dialog closed by CloseDialog and sets CanMove false;
    /// movement is not restored in this class.
    /// </summary>
    public void Checkpoint_Dialog()
    {
        DialogHandler.Instance.OpenDialog("Tutorial", "Move towards the character\nand tap on him to start a conversation.", DialogHandler.Instance.CloseDialog, null, false, null, UIHandler.Instance.Img_Alpha0);
        PlayerController.Instance.CanMove = false;
    }
    public void Checkpoint_Coins()
    {
        DialogHandler.Instance.OpenDialog("Tutorial", "Coins can be collected\nto purchase items.", DialogHandler.Instance.CloseDialog, null, false, null, UIHandler.Instance.Img_Alpha0);
        PlayerController.Instance.CanMove = false;
    }
    public void Checkpoint_Swim()
    {
        DialogHandler.Instance.OpenDialog("Tutorial", "You can swim by moving the left joystick\nto dive you can move the right joystick.", DialogHandler.Instance.CloseDialog, null, false, null, UIHandler.Instance.Img_Alpha0);
        PlayerController.Instance.CanMove = false;
    }
    public void Checkpoint_Jump()
    {
        DialogHandler.Instance.OpenDialog("Tutorial", "You can jump by tapping the button.", DialogHandler.Instance.CloseDialog, null, false, null, UIHandler.Instance.Img_Alpha0);
        PlayerController.Instance.CanMove = false;
        DoubleJumpButton.Pulse5();
    }
    public void Checkpoint_SwimJump()
    {
        DialogHandler.Instance.OpenDialog("Tutorial", "To get out of the water swim to the edge\n The jump button will appear.", DialogHandler.Instance.CloseDialog, null, false, null, UIHandler.Instance.Img_Alpha0);
        PlayerController.Instance.CanMove = false;
        JumpButton.Pulse5();
    }

    public void Checkpoint_DoubleJump()
    {
        DialogHandler.Instance.OpenDialog("Tutorial", "To double jump\ntap the button again.", DialogHandler.Instance.CloseDialog, null, false, null, UIHandler.Instance.Img_Alpha0);
        PlayerController.Instance.CanMove = false;
        DoubleJumpButton.Pulse5();
    }
    public void Checkpoint_Attack()
    {
        DialogHandler.Instance.OpenDialog("Tutorial", "To attack your enemies\ntap the attack button.", DialogHandler.Instance.CloseDialog, null, false, null, UIHandler.Instance.Img_Alpha0);
        PlayerController.Instance.CanMove = false;
        AttackButton.Pulse5();
        // Also sets the on-screen info text for the chicken fight.
        UIHandler.Instance.Infotext.text = "Defeat the chickens";
    }
    public void Checkpoint_AttackQuest()
    {
        DialogHandler.Instance.OpenDialog("Tutorial", "To get your first feather\nyou must defeat 4 enemies.", DialogHandler.Instance.CloseDialog, null, false, null, UIHandler.Instance.Img_Alpha0);
        PlayerController.Instance.CanMove = false;
        AttackButton.Pulse5();
    }
    /// <summary>
    /// Called from Update after four defeats; resets the feather and has the camera briefly look at
    /// its LookAtTransform.
    /// </summary>
    public void Checkpoint_Feather()
    {
        DialogHandler.Instance.OpenDialog("Tutorial", "You can collect feathers.\nFeathers are needed to unlock the final quest.", DialogHandler.Instance.CloseDialog, null, false, null, UIHandler.Instance.Img_Alpha0);
        PlayerController.Instance.CanMove = false;
        TutorialFeather.Reset();
        CameraMovement.Instance.QuickShow(TutorialFeather.LookAtTransform);
        
    }
} 
