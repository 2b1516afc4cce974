/*
 * Decides on enable whether this quest giver is offered. After a short delay it reads the quest
 * from the last step of the attached Interaction and waits a further stagger based on that quest's
 * index. It then switches the giver off and turns its trigger, interaction, pointer and particles
 * back on only if the quest isn't finished and any required quest is. Finished state comes from
 * PlayerPrefs keys named Quest_<name>_Finished, where 1 means finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class QuestEnabler : MonoBehaviour
{
    [Tooltip("Selected required quest has to be finished before this quest can be accepted.")]
    public QuestHandler.QuestNames RequiredQuest;
    private QuestHandler.QuestNames QuestToGive;
    public GameObject QuestPointer;
    public GameObject QuestParticles;
    public MeshRenderer QuestMarkerRenderer;

    public Transform NpcQuickShowTarget;

    void OnEnable()
    {
        StartCoroutine(Delay());
    }

    public IEnumerator Delay()
    {
        yield return new WaitForSeconds(0.1f);
        //Get Target QuestName
        var interaction = GetComponent<Interaction>();
        // The last step's quest is the one this giver hands out.
        QuestToGive = interaction.CurrentSteps[interaction.CurrentSteps.Length - 1].QuestName;

        var QuestIndex = QuestHandler.Instance.GetQuestIndex(QuestToGive);
        // Stagger by quest index: index 5 waits an extra 0.5 s.
        yield return new WaitForSeconds(QuestIndex / 10f);
        GetComponent<EnterTrigger>().enabled = false;
        GetComponent<Interaction>().enabled = false;
        QuestPointer.SetActive(false);
        QuestParticles.SetActive(false);
        SetQuestMarker();

        if (RequiredQuest != QuestHandler.QuestNames.None)
        {
            var q = QuestHandler.Instance.GetCurrentQuest(RequiredQuest);
            // A missing key reads as 0, so a quest never recorded counts as unfinished.
            if (PlayerPrefs.GetInt("Quest_" + q.QuestName.ToString() + "_Finished") == 1 && PlayerPrefs.GetInt("Quest_" + QuestToGive.ToString() + "_Finished") == 0)
            {
                GetComponent<EnterTrigger>().enabled = true;
                GetComponent<Interaction>().enabled = true;
                QuestPointer.SetActive(true);
                QuestParticles.SetActive(true);
            }
        }
        else
        {
            if (PlayerPrefs.GetInt("Quest_" + QuestToGive.ToString() + "_Finished") == 0)
            {
                GetComponent<EnterTrigger>().enabled = true;
                GetComponent<Interaction>().enabled = true;
                QuestPointer.SetActive(true);
                QuestParticles.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Tints the marker gray when this giver's quest is the active one, and yellow otherwise,
    /// including when no quest is active.
    /// </summary>
    public void SetQuestMarker()
    {
        if (QuestMarkerRenderer != null)
        {
            Color c = QuestMarkerRenderer.material.color;
            if (QuestHandler.Instance.CurrentQuest != null)
            {
                if (QuestHandler.Instance.CurrentQuest.QuestName == QuestToGive)
                {
                    c = Color.gray;
                }
                else
                {
                    c = Color.yellow;
                }
            }
            else
            {
                c = Color.yellow;
            }
            QuestMarkerRenderer.material.color = c;
        }
    }
}
