/*
 * Switches which level area is active, moving the game between the home area and the current
 * quest's area. Awake publishes the instance; Start waits 0.1 seconds, then either hands off to
 * the tutorial setup or opens the home area. Each switch deactivates the other Areas entries,
 * resets or restores the per-quest collection counters on QuestHandler, swaps the home and quest
 * UI elements and rechecks the camera's water plane.
 */
using UnityEngine;
using System.Collections;

public class AreaHandler : MonoBehaviour
{
    public static AreaHandler Instance;

    public GameObject[] Areas;

    private void Awake()
    {
        Instance = this;
    }

    public void Start()
    {
        StartCoroutine(DelayedStart());
    }

    IEnumerator DelayedStart()
    {
        yield return new WaitForSeconds(0.1f);
        if (GameManager.Instance.TutorialFinished == false && GameManager.Instance.MainMenuActive == false)
        {
            TutorialHandler.Instance.TutorialSetup();
        }
        else
        {
            ActivateHomeArea();
        }
    }

    /// <summary>
    /// Areas[0] is the normal home area and Areas[1] the tutorial one, so the array needs at least
    /// two entries when the override is used.
    /// </summary>
    public void ActivateHomeArea(bool TutorialOveride = false)
    {
        for (int i = 0; i < Areas.Length; i++)
        {
            Areas[i].SetActive(false);
        }
        if (TutorialOveride == true)
        {
            Areas[1].SetActive(true);
        }
        else
        {
            Areas[0].SetActive(true);
        }

        // A quest whose PlayerPrefs key Quest_<name>_Finished holds 1 is dropped on returning
        // home.
        if (QuestHandler.Instance.HasQuest() && PlayerPrefs.GetInt("Quest_" + QuestHandler.Instance.CurrentQuest.QuestName.ToString() + "_Finished") == 1)
        {
            QuestHandler.Instance.QuitQuest();
        }
        QuestHandler.Instance.InQuestArea = false;
        QuestHandler.Instance.CollectedCoinsInQuest = 0;
        QuestHandler.Instance.CollectedQuestRewardsInQuest = 0;
        QuestHandler.Instance.CollectedHeartShardsInQuest = 0;
        UIHandler.Instance.HideUI(UIHandler.Instance.UI_HeartShards);
        UIHandler.Instance.HideUI(UIHandler.Instance.QuestRewardImage.gameObject);
        UIHandler.Instance.SetValuables();
        QuestHandler.Instance.ActivateQuestItems();
        UIHandler.Instance.ShowUI(UIHandler.Instance.UI_QuestMenuBtn);
        UIHandler.Instance.ShowUI(UIHandler.Instance.UI_CurrentQuest);
        UIHandler.Instance.HideUI(UIHandler.Instance.UI_HomeBtn);
        CameraEffects.Instance.CheckForWaterPlane();
        QuestHandler.Instance.SetQuestHomeArea();
        // The delivery NPC is only shown once the main menu is hidden.
        if (GameManager.Instance.MainMenu.activeSelf == false)
        {
            QuestHandler.Instance.Quest_Delivery_Npc.SetActive(true);
        }
    }

    public void ActivateQuestArea()
    {
        for (int i = 0; i < Areas.Length; i++)
        {
            // Areas are matched by reference, so the quest's QuestArea must be one of the Areas
            // entries or every area is switched off.
            if (Areas[i] == QuestHandler.Instance.CurrentQuest.QuestArea)
            {
                Areas[i].SetActive(true);
            }
            else
            {
                Areas[i].SetActive(false);
            }
        }
        QuestHandler.Instance.InQuestArea = true;
        QuestHandler.Instance.ActivateQuestItems();
        QuestHandler.Instance.CollectedCoinsInQuest = 0;
        // Rewards and heart shards resume from what was already collected, whereas coins restart
        // at 0 on each visit.
        QuestHandler.Instance.CollectedQuestRewardsInQuest = QuestHandler.Instance.CurrentQuest.CheckCollected(QuestHandler.Instance.CurrentQuest.CollectableQuestRewards);
        QuestHandler.Instance.CollectedHeartShardsInQuest = QuestHandler.Instance.CurrentQuest.CheckCollected(QuestHandler.Instance.CurrentQuest.CollectableHeartShards);
        UIHandler.Instance.ShowUI(UIHandler.Instance.UI_HeartShards);
        UIHandler.Instance.ShowUI(UIHandler.Instance.QuestRewardImage.gameObject);
        UIHandler.Instance.SetValuables();
        UIHandler.Instance.HideUI(UIHandler.Instance.UI_QuestMenuBtn);
        UIHandler.Instance.HideUI(UIHandler.Instance.UI_CurrentQuest);
        UIHandler.Instance.ShowUI(UIHandler.Instance.UI_HomeBtn);
        // A non-empty camera waypoint list plays an intro animation and offers a skip button.
        if (QuestHandler.Instance.CurrentQuest.CameraStartAnimation.Length > 0)
        {
            CameraMovement.Instance.StartAnimation = true;
            CameraMovement.Instance.CameraWaypoints = QuestHandler.Instance.CurrentQuest.CameraStartAnimation;
            UIHandler.Instance.ShowUI(UIHandler.Instance.UI_SkipCameraStartAnimation);
        }
        // Quest enemies are reset so any defeated on an earlier visit return active at their spawn
        // point.
        for (int i = 0; i < QuestHandler.Instance.CurrentQuest.QuestObjects.Length; i++)
        {
            if (QuestHandler.Instance.CurrentQuest.QuestObjects[i].GetComponent<AiController>() != null)
            {
                QuestHandler.Instance.CurrentQuest.QuestObjects[i].GetComponent<AiController>().Reset();
            }
        }
        CameraEffects.Instance.CheckForWaterPlane();
    }
}
