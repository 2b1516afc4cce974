/*
 * Runs the one shared dialog panel and the actions that a dialog's Yes can trigger. OpenDialog
 * fills the panel and stores a Yes callback, a No callback and an untyped YesVariable. DialogYes,
 * DialogNo or a tap then run those callbacks, and the action methods cast YesVariable to the type
 * they need. CloseDialog clears DialogMenuReady, and Update sets it again only after half a
 * second. The teleport actions freeze the player and hand off to Teleport_IE, which plays effects,
 * fades, switches area and moves the player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Common;

public class DialogHandler : MonoBehaviour
{
    public enum actions
    {
        Nothing,
        ChangeScene,
        Teleport,
        AcceptQuest,
        GoToQuestArea,
        GotoTownArea    }

    public static DialogHandler Instance;
    public bool DialogMenuReady;
    public bool DialogMenuActive;
    public GameObject DialogMenu, DialogButtons, DialogTapToContinue;
    public Text DialogText, DialogTitle;
    public RawImage RenderTarget;
    public RenderTexture RenderTex;

    public Action YesEvent;
    public Action NoEvent;
    public Interaction CurrentInteraction;
    /// <summary>
    /// Holds whatever OpenDialog was given: a string for ChangeScene, a Transform for the
    /// teleports, or a QuestHandler.QuestNames value for AcceptQuest. Each action casts it, so its
    /// type must match the chosen action.
    /// </summary>
    object YesVariable;
    float DialogTimer;
    Camera PlayerRenderCam;


    void Awake()
    {
        Instance = this;
        // This also sets DialogMenuReady to false, so nothing can start an interaction until
        // Update has counted the first 0.5 seconds.
        CloseDialog();
        PlayerRenderCam = GameObject.FindGameObjectWithTag("PlayerRenderCam").GetComponent<Camera>();
    }

    public void OpenDialog(string Title, string Txt, Action actionYes = null, Action actionNo = null, bool ShowButtons = false, object yesVariable = null, Texture CustomFaceImg = null)
    {
        DialogMenuActive = true;
        DialogTitle.text = Title;
        DialogText.text = Txt;
        YesEvent = actionYes;
        NoEvent = actionNo;
        YesVariable = yesVariable;

        if (ShowButtons == false)
        {
            DialogButtons.SetActive(false);
            DialogTapToContinue.SetActive(true);
        }
        else
        {
            DialogButtons.SetActive(true);
            DialogTapToContinue.SetActive(false);
        }

        if (CustomFaceImg == null)
        {
            RenderTarget.texture = RenderTex;
        }
        else
        {
            RenderTarget.texture = CustomFaceImg;
        }

        // Interaction turns the player render camera on for answer dialogs and off for speaker
        // dialogs before calling OpenDialog. This check therefore puts the portrait at x = 310 or
        // x = -310, and keeps y and z.
        if (PlayerRenderCam.enabled == true)
        {
            RenderTarget.rectTransform.localPosition = new Vector3(310, RenderTarget.rectTransform.localPosition.y, RenderTarget.rectTransform.localPosition.z);
        }
        else
        {
            RenderTarget.rectTransform.localPosition = new Vector3(-310, RenderTarget.rectTransform.localPosition.y, RenderTarget.rectTransform.localPosition.z);
        }

        DialogMenu.SetActive(true);
    }

    public void CloseDialog()
    {
        Debug.Log("Close Dialog");
        DialogMenuReady = false;
        DialogMenuActive = false;
        DialogMenu.SetActive(false);

        if(GameManager.Instance != null)
        {
            // During the tutorial, closing any dialog gives movement back. Closing one whose
            // interaction has a CameraView also stores the Tutorial_OldMan flag as 1.
            if (!GameManager.Instance.TutorialFinished)
            {
                PlayerController.Instance.CanMove = true;
                if (DialogHandler.Instance.CurrentInteraction != null && DialogHandler.Instance.CurrentInteraction.CameraView != null)
                {
                    PlayerPrefs.SetInt("Tutorial_OldMan", 1);
                }
            }
        }
    }

    public void DialogYes()
    {
        if (YesEvent != null)
        {
            YesEvent();
        }
        AudioManager.Instance.Play_FX_Click();
    }

    public void DialogNo()
    {
        if (NoEvent != null)
        {
            NoEvent();
        }
        AudioManager.Instance.Play_FX_Click();
    }

    /// <summary>
    /// A tap counts as Yes only in tap-to-continue mode, when the buttons are hidden. While the
    /// buttons are shown, the player must press one of them.
    /// </summary>
    public void TappedDialogMenu()
    {
        if (DialogButtons.activeSelf == false)
        {
            DialogYes();
        }
    }

    void Update()
    {
        //Delay dialog, so it doesn't accidentally popup twice
        if (DialogMenuReady == false)
        {
            // The timer counts only while the menu is not ready. After CloseDialog at time t,
            // DialogMenuReady turns true on the first frame past t + 0.5 s, and the timer restarts
            // from 0.
            DialogTimer += Time.deltaTime;
            if (DialogTimer > .5f)
            {
                DialogTimer = 0;
                DialogMenuReady = true;
            }
        }


        if(Input.GetKeyDown(KeyCode.L))
        {
            GoToQuestArea();
        }

    }
    

    //--------------------------------------------------------------------
    // Action functions
    //--------------------------------------------------------------------
    public void ChangeScene()
    {
        // An empty scene name skips the load and only ends the interaction.
        if(((string)YesVariable).Length > 0)
            GameManager.Instance.SwitchScene((string)YesVariable);

        if (CurrentInteraction != null)
        {
            CurrentInteraction.StopInteraction();
        }
    }

    public void GotoTownArea()
    {
        //Block teleport
        if (!GameManager.Instance.TutorialFinished && !TutorialHandler.Instance.FeatherHasBeenCollected)
        {
            // The blocking message's Yes only closes the dialog. It passes UIHandler's Img_Alpha0
            // as the face texture in place of the render texture.
            Instance.OpenDialog("Tutorial", "Finish the tutorial to unlock" + "\n" + "the village teleport.", Instance.CloseDialog, null, false, null, UIHandler.Instance.Img_Alpha0);
        }
        else
        {

            UIHandler.Instance.HideUI(UIHandler.Instance.UI_QuestFinishedMenu);


            // Set before the coroutine starts, because Teleport_IE takes YesVariable as its
            // destination when it starts.
            YesVariable = QuestHandler.Instance.TownSpawn;
            StartCoroutine(Teleport_IE(true));

            if (CurrentInteraction != null)
            {
                CurrentInteraction.StopInteraction();
            }
            // CloseDialog can set CanMove to true during the tutorial, so the freeze must come
            // after it to keep the player still for the teleport.
            CloseDialog();
            PlayerController.Instance.CanMove = false;
        }
    }

    public void GoToQuestArea()
    {
        if (PlayerController.Instance.Carrying)
        {
            PlayerController.Instance.DropCarriedObject(false);
        }

        if (!QuestHandler.Instance.HasQuest())
        {
            if (CurrentInteraction != null)
                Instance.OpenDialog("Leave area", "You do not have a quest!", CurrentInteraction.StopInteraction, null, false, null, UIHandler.Instance.Img_Alpha0);
        }
        else
        {
            YesVariable = QuestHandler.Instance.CurrentQuest.QuestSpawn;
            StartCoroutine(Teleport_IE(true, true));

            if (CurrentInteraction != null)
            {
                CurrentInteraction.StopInteraction();
            }
            PlayerController.Instance.CanMove = false;
        }
    }

    /// <summary>
    /// Moves the player within the current area, because NewArea is false. The target is the
    /// Transform that OpenDialog left in YesVariable.
    /// </summary>
    public void Teleport()
    {
        StartCoroutine(Teleport_IE(false));
        if (CurrentInteraction != null)
            CurrentInteraction.StopInteraction();
        PlayerController.Instance.CanMove = false;
    }

    public void AcceptQuest()
    {
        Debug.Log(YesVariable);
        // YesVariable arrives boxed as a QuestNames value. None skips accepting, but the dialog
        // still closes below, since StopInteraction also calls CloseDialog.
        if ((QuestHandler.QuestNames)YesVariable != QuestHandler.QuestNames.None)
            QuestHandler.Instance.AcceptQuest((QuestHandler.QuestNames)YesVariable);

        if (CurrentInteraction != null)
        {
            CurrentInteraction.StopInteraction();

        }
        else
        {
            CloseDialog();
        }

        UIHandler.Instance.HideUI(UIHandler.Instance.UI_QuestMenu);
    }

    /// <summary>
    /// Sequence: particles, plus a celebration unless the rigidbody is kinematic; 1 s; teleport
    /// sound; 1 s; then a fade that is waited on before the area switch and move. After that come
    /// the ad call, 0.5 s, music and the reverse fade.
    /// </summary>
    IEnumerator Teleport_IE(bool NewArea, bool ToQuestArea = false)
    {
        // Taken now, as a dialog opened during the waits sets YesVariable anew.
        Transform destination = (Transform)YesVariable;
        ParticleHandler.Instance.SpawnParticles(ParticleHandler.PS.Teleport, PlayerController.Instance.LowestPoint.position);
        if (PlayerController.Instance.Rb.isKinematic == false)
        {
            PlayerController.Instance.CharacterAnimator.SetTrigger("Celebration");
        }
        PlayerController.Instance.CanMove = false;
        yield return new WaitForSeconds(1);

        AudioManager.Instance.Play_FX_Teleport();
        yield return new WaitForSeconds(1);

        ScreenFader.Instance.StartFadeIn();
        while (!ScreenFader.Instance.FadingInDone)
        {
            yield return null;
        }

        // ToQuestArea picks the quest area, and otherwise NewArea means the home area. Without
        // NewArea the area stays as it is.
        if (NewArea)
        {
            if (ToQuestArea)
            {
                AreaHandler.Instance.ActivateQuestArea();
            }
            else
            {
                AreaHandler.Instance.ActivateHomeArea(false);
            }
        }

        // A null destination leaves the player where they stand.
        if (destination != null)
        {
            PlayerController.Instance.Tr.position = destination.position;
            PlayerController.Instance.Tr.eulerAngles = destination.eulerAngles;
            PlayerController.Instance.ResetPlayer();

        }

        GameManager.Instance.ShowAdvertisement();

        yield return new WaitForSeconds(0.5f);

        AudioManager.Instance.Play_Music(AudioManager.Music.Casual);
        ScreenFader.Instance.StartFadeOut();
    }
}
