/*
 * Plays a scripted conversation, made of Step entries, through the shared DialogHandler. Each Step
 * can open a dialog, name the action its Yes runs along with that action's argument, and add an
 * answer dialog that is shown on the next Interact. Interact is passed as the Yes callback of
 * plain dialogs, so each Yes moves InteractionStep forward. When the steps run out,
 * StopInteraction frees the player and closes the dialog. The speaker's RenderCam and the player
 * render camera are switched so the portrait matches who is talking.
 */
using UnityEngine;

[System.Serializable]
public class Step
{
    public bool OpenDialog;
    public string DialogTitle;
    [TextArea]
    public string DialogText;
    /// <summary>
    /// Picks the DialogHandler action that Yes runs. Depending on this value, TappedYesVariable
    /// (scene name), TappedYesTransform (target) or QuestName is passed as the dialog's variable.
    /// </summary>
    public DialogHandler.actions TappedYes;
    public string TappedYesVariable;
    public Transform TappedYesTransform;
    public bool ShowButtons;
    public QuestHandler.QuestNames QuestName;
    public Texture DialogImage;
    /// <summary>
    /// When set, Interact shows DialogAnswerTitle and DialogAnswerText as a second dialog, with the
    /// player render camera on, before the step counts as done.
    /// </summary>
    public bool OpenDialogAnswer;
    public string DialogAnswerTitle;
    [TextArea]
    public string DialogAnswerText;
}

public class Interaction : MonoBehaviour
{
    public int InteractionStep;
    public bool InteractionActive;

    public Transform CameraView;
    public Camera RenderCam;

    public Step[] Steps;
    public Step[] AlternativeSteps;

    public QuestHandler.QuestNames QuestToGive;

    [HideInInspector]
    public Step[] CurrentSteps;
    int TotalSteps;
    bool FirstDialogFinished;
    Camera PlayerRenderCam;

    private void Start()
    {
        PlayerRenderCam = GameObject.FindGameObjectWithTag("PlayerRenderCam").GetComponent<Camera>();

        // A quest giver uses its quest's dialog steps from QuestHandler in place of its own Steps.
        if (QuestToGive != QuestHandler.QuestNames.None)
        {
            CurrentSteps = QuestHandler.Instance.GetCurrentQuest(QuestToGive).DialogSteps;
        }
        else
        {
            CurrentSteps = Steps;
        }
    }

    public void StartInteraction()
    {
        // Ignored until DialogHandler marks the menu ready, 0.5 s after the last CloseDialog.
        if (DialogHandler.Instance.DialogMenuReady)
        {            
            AudioManager.Instance.Play_FX_OpenMenu();
            TotalSteps = 0;
            InteractionStep = 0;
            InteractionActive = true;
            FirstDialogFinished = false;
            DialogHandler.Instance.CurrentInteraction = this;
            // Movement is frozen only if the first step shows a dialog. Steps that only run an
            // action leave movement to that action.
            if (CurrentSteps[GetCurrentStep()].OpenDialog)
            {
                PlayerController.Instance.CanMove = false;

            }
            Interact();
        }
    }

    public void Interact()
    {
        // Past the last step the conversation ends. A Yes on the final plain dialog reaches this
        // point.
        if (InteractionStep >= CurrentSteps.Length)
        {
            StopInteraction();
            return;
        }
        // This is the second half of a step with an answer. The answer dialog's Yes calls Interact
        // again, which then shows the next step.
        if (FirstDialogFinished)
        {
            if (RenderCam != null)
            {
                RenderCam.enabled = false;
            }
            PlayerRenderCam.enabled = true;
            if (CurrentSteps[GetCurrentStep()].OpenDialogAnswer)
            {
                DialogHandler.Instance.OpenDialog(CurrentSteps[GetCurrentStep()].DialogAnswerTitle, CurrentSteps[GetCurrentStep()].DialogAnswerText, Interact);
                InteractionStep++;
            }
            FirstDialogFinished = false;
        }
        else
        {
            // The cameras switch before OpenDialog because OpenDialog's portrait placement reads
            // whether the player camera is enabled.
            if (RenderCam != null)
            {
                RenderCam.enabled = true;
            }
            if (PlayerRenderCam != null)
            {
                PlayerRenderCam.enabled = false;
            }
            if (CurrentSteps[GetCurrentStep()].OpenDialog)
            {
                if (CurrentSteps[GetCurrentStep()].TappedYes == DialogHandler.actions.ChangeScene)
                {
                    DialogHandler.Instance.OpenDialog(CurrentSteps[GetCurrentStep()].DialogTitle, CurrentSteps[GetCurrentStep()].DialogText, DialogHandler.Instance.ChangeScene, StopInteraction, CurrentSteps[GetCurrentStep()].ShowButtons, CurrentSteps[GetCurrentStep()].TappedYesVariable, CurrentSteps[GetCurrentStep()].DialogImage);
                }
                else if (CurrentSteps[GetCurrentStep()].TappedYes == DialogHandler.actions.GoToQuestArea)
                {
                    DialogHandler.Instance.OpenDialog(CurrentSteps[GetCurrentStep()].DialogTitle, CurrentSteps[GetCurrentStep()].DialogText, DialogHandler.Instance.GoToQuestArea, StopInteraction, CurrentSteps[GetCurrentStep()].ShowButtons, CurrentSteps[GetCurrentStep()].TappedYesTransform, CurrentSteps[GetCurrentStep()].DialogImage);
                }
                else if (CurrentSteps[GetCurrentStep()].TappedYes == DialogHandler.actions.GotoTownArea)
                {
                    DialogHandler.Instance.OpenDialog(CurrentSteps[GetCurrentStep()].DialogTitle, CurrentSteps[GetCurrentStep()].DialogText, DialogHandler.Instance.GotoTownArea, StopInteraction, CurrentSteps[GetCurrentStep()].ShowButtons, CurrentSteps[GetCurrentStep()].TappedYesTransform, CurrentSteps[GetCurrentStep()].DialogImage);
                }
                else if (CurrentSteps[GetCurrentStep()].TappedYes == DialogHandler.actions.Teleport)
                {
                    DialogHandler.Instance.OpenDialog(CurrentSteps[GetCurrentStep()].DialogTitle, CurrentSteps[GetCurrentStep()].DialogText, DialogHandler.Instance.Teleport, StopInteraction, CurrentSteps[GetCurrentStep()].ShowButtons, CurrentSteps[GetCurrentStep()].TappedYesTransform, CurrentSteps[GetCurrentStep()].DialogImage);
                }
                else if (CurrentSteps[GetCurrentStep()].TappedYes == DialogHandler.actions.AcceptQuest)
                {
                    DialogHandler.Instance.OpenDialog(CurrentSteps[GetCurrentStep()].DialogTitle, CurrentSteps[GetCurrentStep()].DialogText, DialogHandler.Instance.AcceptQuest, StopInteraction, CurrentSteps[GetCurrentStep()].ShowButtons, CurrentSteps[GetCurrentStep()].QuestName, CurrentSteps[GetCurrentStep()].DialogImage);
                }
                else
                {
                    DialogHandler.Instance.OpenDialog(CurrentSteps[GetCurrentStep()].DialogTitle, CurrentSteps[GetCurrentStep()].DialogText, Interact);
                }
            }
            else
            {
                // Without a dialog, the action runs at once. ChangeScene, AcceptQuest and Teleport
                // then read whatever YesVariable the last OpenDialog call left.
                if (CurrentSteps[GetCurrentStep()].TappedYes == DialogHandler.actions.ChangeScene)
                {
                    DialogHandler.Instance.ChangeScene();
                }
                if (CurrentSteps[GetCurrentStep()].TappedYes == DialogHandler.actions.AcceptQuest)
                {
                    DialogHandler.Instance.AcceptQuest();
                }
                if (CurrentSteps[GetCurrentStep()].TappedYes == DialogHandler.actions.GoToQuestArea)
                {
                    DialogHandler.Instance.GoToQuestArea();
                }                
                if (CurrentSteps[GetCurrentStep()].TappedYes == DialogHandler.actions.GotoTownArea)
                {
                    DialogHandler.Instance.GotoTownArea();
                }
                if (CurrentSteps[GetCurrentStep()].TappedYes == DialogHandler.actions.Teleport)
                {
                    DialogHandler.Instance.Teleport();
                }
            }
            // With an answer, the step index waits; otherwise it advances. Three steps without
            // answers take three Interact calls, and the fourth call ends the conversation.
            if (CurrentSteps[GetCurrentStep()].OpenDialogAnswer)
            {
                FirstDialogFinished = true;
            }
            else
            {
                InteractionStep++;
            }
        }
    }

    int GetCurrentStep()
    {
        // Clamps to the last index. With 3 steps, InteractionStep values 0, 1 and 2 map to
        // themselves, and anything higher maps to 2.
        if (InteractionStep >= CurrentSteps.Length - 1)
            return CurrentSteps.Length - 1;
        else
            return InteractionStep;
    }

    /// <summary>
    /// Resets the step, gives back movement and closes the dialog, but leaves the player render
    /// camera as it was.
    /// </summary>
    public void StopInteraction()
    {
        Debug.Log("StopInteraction");
        if (RenderCam != null)
        {
            RenderCam.enabled = false;
        }
        InteractionStep = 0;
        InteractionActive = false;
        PlayerController.Instance.CanMove = true;
        DialogHandler.Instance.CloseDialog();
    }
}
