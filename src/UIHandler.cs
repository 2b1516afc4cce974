/*
 * Holds the game's UI panels, texts and images and switches them on and off. Awake publishes the
 * static Instance, and Start closes the main panels, shows the player controls and fills the
 * counters. Other scripts call ShowUI, HideUI, the control switchers and SetValuables through
 * Instance. SetValuables reads GameManager and QuestHandler and rewrites the coin, feather and
 * quest texts, so it must be called again whenever those values change. ShowQuestMenu toggles the
 * quest panel, but opening it is refused until the tutorial is finished.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIHandler : MonoBehaviour
{
    #region Variables
    /// <summary>
    /// Static singleton set in Awake; a second UIHandler in the scene would replace it.
    /// </summary>
    public static UIHandler Instance;

    [Header("GameObjects")]
    public GameObject UI_PlayerControls;
    public GameObject UI_SwimmingControls;
    public GameObject UI_SwimmingJump;
    public GameObject UI_ActionControls;
    public GameObject UI_Menu;
    public GameObject UI_QuestMenu;
    public GameObject UI_QuestFinishedMenu;
    public GameObject UI_InGame;
    public GameObject UI_MainMenu;
    public GameObject UI_HeartShards;
    public GameObject UI_QuestMenuBtn;
    public GameObject UI_HomeBtn;
    public GameObject UI_SkipCameraStartAnimation;
    public GameObject UI_CurrentQuest;

    [Header("UI Elements")]
    public Text Infotext;
    public Text CoinsText;
    public Text FeatherText;

    [Header("Quest Menu")]
    public Text QuestCoins;
    public Text QuestRewards;
    public Text QuestHeartShards;
    public Text QuestObjectsLeft;
    public Text QuestHelper;
    public UIScaler Scaler_QuestRewards;
    public UIScaler Scaler_QuestObjects;
    public UIScaler Scaler_HeartShards;
    public UIScaler Scaler_Coins;

    [Header("Textures")]
    public Texture Img_GameOver;
    public Texture Img_QuestCompleted;
    public Texture Img_Alpha0;

    [Header("Sprites")]
    public Sprite Img_QuestTypeDestroy;
    public Sprite Img_QuestTypeCollect;
    public Sprite Img_QuestTypeBoss;
    public Image QuestRewardImage;
    public Image QuestTypeImage;
    #endregion

    #region Functions

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // CloseAllUI first gives a known state, then only the player controls are shown and the
        // quest and home elements below start hidden.
        CloseAllUI();
        ShowUI(UI_PlayerControls);
        // Needs GameManager.Instance and QuestHandler.Instance to be set already, because it reads
        // both.
        SetValuables();
        HideUI(UI_HeartShards);
        HideUI(QuestRewardImage.gameObject);
        HideUI(UI_QuestMenuBtn);
        HideUI(UI_QuestFinishedMenu);
        HideUI(UI_CurrentQuest);
        HideUI(UI_HomeBtn);
    }

    /// <summary>
    /// Turns off only these five panels; UI_InGame, UI_MainMenu and the other objects keep their
    /// current state.
    /// </summary>
    public void CloseAllUI()
    {
        UI_Menu.SetActive(false);
        UI_ActionControls.SetActive(false);
        UI_SwimmingControls.SetActive(false);
        UI_PlayerControls.SetActive(false);
        UI_QuestMenu.SetActive(false);
    }

    public void ShowUI(GameObject UI)
    {
        UI.SetActive(true);
    }
    public void HideUI(GameObject UI)
    {
        UI.SetActive(false);
    }

    public void SetControls_Swimming()
    {
        Debug.Log("SetControls_Swimming");
        UI_ActionControls.SetActive(false);
        UI_SwimmingControls.SetActive(true);
        // The jump button is hidden on entering water; SetControls_Action does not change it
        // again.
        HideUI(UI_SwimmingJump);
    }

    public void SetControls_Action()
    {
        Debug.Log("SetControls_Action");
        UI_ActionControls.SetActive(true);
        UI_SwimmingControls.SetActive(false);
    }

    /// <summary>
    /// The click sound plays on every call, including when opening is refused.
    /// </summary>
    public void ShowQuestMenu()
    {
        AudioManager.Instance.Play_FX_Click();
        if(UI_QuestMenu.activeSelf)
        {
            HideUI(UI_QuestMenu);
        }
        else
        {
            // Opening is blocked until the tutorial is finished, but an open menu can still be
            // closed.
            if(GameManager.Instance.TutorialFinished == false)
            {
                return;
            }

            // An active dialog interaction is stopped first, so the dialog and the quest menu are
            // not shown together.
            if (DialogHandler.Instance.CurrentInteraction != null && DialogHandler.Instance.DialogMenuActive)
            {
                DialogHandler.Instance.CurrentInteraction.StopInteraction();
            }

            ShowUI(UI_QuestMenu);
        }
    }

    public void SetValuables()
    {
        // Pads to two digits: 7 shows as "07" and 12 shows as "12".
        if(GameManager.Instance.Coins < 10)
        {
            CoinsText.text = "0" + GameManager.Instance.Coins.ToString();
        }
        else
        {
            CoinsText.text = GameManager.Instance.Coins.ToString();
        }
        
        if(GameManager.Instance.Feathers < 10)
        {
            FeatherText.text = "0" + GameManager.Instance.Feathers.ToString();
        }
        else
        {
            FeatherText.text = GameManager.Instance.Feathers.ToString();
        }

        if(QuestHandler.Instance.InQuestArea)
        {
            // This value is shown over the total and compared with it below, so it works as the
            // count of finished quest objects; for example, 3 of 5 shows "3/5".
            int left = QuestHandler.Instance.CurrentQuest.CheckQuestObjectsFinished(QuestHandler.Instance.CurrentQuest.QuestObjects);
            QuestCoins.text = QuestHandler.Instance.CollectedCoinsInQuest + "/" + QuestHandler.Instance.CurrentQuest.CollectableCoins.Length;
            // A quest with no reward objects shows an empty reward text instead of "0/0".
            if (QuestHandler.Instance.CurrentQuest.CollectableQuestRewards.Length > 0)
            {
                QuestRewards.text = QuestHandler.Instance.CollectedQuestRewardsInQuest + "/" + QuestHandler.Instance.CurrentQuest.CollectableQuestRewards.Length;
            }
            else
            {
                QuestRewards.text = string.Empty;
            }
            QuestHeartShards.text = QuestHandler.Instance.CollectedHeartShardsInQuest + "/" + QuestHandler.Instance.CurrentQuest.CollectableHeartShards.Length;
            QuestObjectsLeft.text = left + "/" + QuestHandler.Instance.CurrentQuest.QuestObjects.Length;

            QuestHelper.text = QuestHandler.Instance.CurrentQuest.QuestHelper;

            // Once every quest object is counted, the quest's own hint is replaced.
            if (left >= QuestHandler.Instance.CurrentQuest.QuestObjects.Length)
            {
                QuestHelper.text = "Collect your reward";

                // Directs the player home only when the quest has at least one reward, the
                // collected count reaches the total and CheckAllCollected agrees; the home button
                // then gets a 5-second pulse.
                if(QuestHandler.Instance.CollectedQuestRewardsInQuest >= QuestHandler.Instance.CurrentQuest.CollectableQuestRewards.Length &&
                    QuestHandler.Instance.CurrentQuest.CollectableQuestRewards.Length > 0  &&
                    QuestHandler.Instance.CurrentQuest.CheckAllCollected(QuestHandler.Instance.CurrentQuest.CollectableQuestRewards))
                {
                    QuestHelper.text = "Go back to your village";
                    TutorialHandler.Instance.HomeButton.Pulse5();
                }
            }

            QuestTypeImage.enabled = true;
        }
        else
        {
            // Outside a quest area, all quest texts are cleared and the type image is hidden.
            QuestCoins.text = string.Empty;
            QuestRewards.text = string.Empty;
            QuestHeartShards.text = string.Empty;
            QuestObjectsLeft.text = string.Empty;
            QuestHelper.text = string.Empty;
            QuestTypeImage.enabled = false;
        }
    }
    #endregion
}
