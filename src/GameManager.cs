/*
 * Holds the player's saved totals and the game's start-up flow. Awake reads coins, feathers, heart
 * shards and the tutorial and pet flags from PlayerPrefs. Start shows the main menu with the
 * player controller and camera off, and StartGame fades into play. Each Add method updates a total
 * and saves it at once. While the player is in a quest area, it also tracks a per-quest best that
 * is kept on QuestHandler's current quest and in PlayerPrefs. The remaining methods open
 * end-of-run dialogs and count calls for the rate prompt and ads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using WelbeVel.Rateme;
using WelbeVel.MoreGames;
using WelbeVel.Common;
using Strobotnik.GUA;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    public bool MainMenuActive = true;
    public int Coins;
    public int Feathers;
    public int HeartShards;
    public bool PetUnlocked;
    public bool Paused;
    public bool TutorialFinished;

    public GameObject MainMenu;
    public GameObject playerCamera;
    public PlayerController PlayerC;

    void Awake()
    {
        Instance = this;
        // PlayerPrefs.GetInt returns 0 for missing keys, so a first launch starts with no coins,
        // feathers or shards and with both flags false.
        Coins = PlayerPrefs.GetInt("Coins");
        Feathers = PlayerPrefs.GetInt("Feathers");
        HeartShards = PlayerPrefs.GetInt("HeartShards");
        TutorialFinished = PlayerPrefs.GetInt("TutorialFinished") == 1;

        PetUnlocked = PlayerPrefs.GetInt("PetUnlocked") == 1;
    }

    void Start()
    {
        MainMenu.SetActive(true);
        QuestHandler.Instance.Quest_Delivery_Npc.SetActive(false);
        PlayerC.enabled = false;
        playerCamera.SetActive(false);
        UIHandler.Instance.HideUI(UIHandler.Instance.UI_InGame);
        UIHandler.Instance.ShowUI(UIHandler.Instance.UI_MainMenu);

        AudioManager.Instance.Play_Music(AudioManager.Music.Casual);
    }

    public void StartGame()
    {
        StartCoroutine(DelayedStartGame());
    }

    IEnumerator DelayedStartGame()
    {
        // Runs only from the main menu. Once MainMenuActive is false, a later StartGame does
        // nothing.
        if (MainMenuActive)
        {
            // The menu swap waits until the fader reports FadingInDone. The fade back starts 0.5 s
            // after AreaHandler.Start.
            ScreenFader.Instance.StartFadeIn();
            while (!ScreenFader.Instance.FadingInDone)
            {
                yield return null;
            }

            MainMenuActive = false;
            MainMenu.SetActive(false);
            PlayerC.enabled = true;
            playerCamera.SetActive(true);
            UIHandler.Instance.ShowUI(UIHandler.Instance.UI_InGame);
            UIHandler.Instance.HideUI(UIHandler.Instance.UI_MainMenu);

            AreaHandler.Instance.Start();
            yield return new WaitForSeconds(0.5f);
            ScreenFader.Instance.StartFadeOut();
        }

        yield return null;
    }

    //--------------------------
    // GENERAL FUNCTIONS
    //--------------------------

    public void AddFeathers(int Amount)
    {
        Debug.Log("Adding Feathers: " + Amount);
        Feathers += Amount;
        PlayerPrefs.SetInt("Feathers", Feathers);

        //Keep track of within-session collection progress
        if(QuestHandler.Instance.InQuestArea == true)
        {
            QuestHandler.Instance.CollectedQuestRewardsInQuest++;

            if (QuestHandler.Instance.CollectedQuestRewardsInQuest > QuestHandler.Instance.CurrentQuest.TotalCollected_QuestRewards)
            {
                QuestHandler.Instance.CurrentQuest.TotalCollected_QuestRewards = QuestHandler.Instance.CollectedQuestRewardsInQuest;
                PlayerPrefs.SetInt("Quest_" + QuestHandler.Instance.CurrentQuest.QuestName.ToString() + "_TotalCollected_QuestRewards", QuestHandler.Instance.CurrentQuest.TotalCollected_QuestRewards);
            }
        }

        UIHandler.Instance.SetValuables();
    }

    public void AddCoins(int Amount)
    {
        Debug.Log("Adding coins: " + Amount);
        Coins += Amount;
        PlayerPrefs.SetInt("Coins", Coins);
        UIHandler.Instance.Scaler_Coins.SinglePulse();

        //Keep track of within-session collection progress
        if (QuestHandler.Instance.InQuestArea == true)
        {
            // Keeps the same per-quest best as for feathers, saved under the _TotalCollected_Coins
            // key.
            QuestHandler.Instance.CollectedCoinsInQuest++;

            if (QuestHandler.Instance.CollectedCoinsInQuest > QuestHandler.Instance.CurrentQuest.TotalCollected_Coins)
            {
                QuestHandler.Instance.CurrentQuest.TotalCollected_Coins = QuestHandler.Instance.CollectedCoinsInQuest;
                PlayerPrefs.SetInt("Quest_" + QuestHandler.Instance.CurrentQuest.QuestName.ToString() + "_TotalCollected_Coins", QuestHandler.Instance.CurrentQuest.TotalCollected_Coins);
            }
        }
        UIHandler.Instance.SetValuables();
    }

    public void AddHeartShard(int Amount)
    {
        Debug.Log("Adding heartshard: " + Amount);
        HeartShards += Amount;
        UIHandler.Instance.Scaler_HeartShards.SinglePulse();

        if (QuestHandler.Instance.InQuestArea == true)
        {
            QuestHandler.Instance.CollectedHeartShardsInQuest++;
            if (QuestHandler.Instance.CollectedHeartShardsInQuest > QuestHandler.Instance.CurrentQuest.TotalCollected_HeartShards)
            {
                QuestHandler.Instance.CurrentQuest.TotalCollected_HeartShards = QuestHandler.Instance.CollectedHeartShardsInQuest;
                PlayerPrefs.SetInt("Quest_" + QuestHandler.Instance.CurrentQuest.QuestName.ToString() + "_TotalCollected_HeartShards", QuestHandler.Instance.CurrentQuest.TotalCollected_HeartShards);
            }
        }

        // Three shards make a heart. With 2 shards, adding 1 reaches 3, so shards go back to 0 and
        // CurrentHearts rises by one, capped at MaxHearts.
        if (HeartShards >= 3)
        {
            HeartShards = 0;
            PlayerController.Instance.CurrentHearts++;
            if (PlayerController.Instance.CurrentHearts > PlayerController.Instance.MaxHearts)
            {
                PlayerController.Instance.CurrentHearts = PlayerController.Instance.MaxHearts;
            }
            PlayerPrefs.GetInt("CurrentHearts", PlayerController.Instance.CurrentHearts);
        }
        // Both values are saved and the health display is refreshed whether or not a heart was
        // gained.
        PlayerPrefs.SetInt("HeartShards", HeartShards);
        PlayerPrefs.SetInt("CurrentHearts", PlayerController.Instance.CurrentHearts);
        PlayerController.Instance.SetHealth();

        UIHandler.Instance.SetValuables();
    }

    public void SwitchScene(string SceneName)
    {
        Debug.Log("Switching scene to: " + SceneName);
        SceneManager.LoadScene(SceneName);
    }

    public void Pop_TapToRestart()
    {
        // Yes goes through GotoTownArea, which sets YesVariable to TownSpawn itself before
        // teleporting. There is no No action.
        DialogHandler.Instance.OpenDialog("Game Over", "Tap to Restart", DialogHandler.Instance.GotoTownArea, null, false, QuestHandler.Instance.TownSpawn, UIHandler.Instance.Img_Alpha0);
    }

    public void Pop_WatchToContinue()
    {
        // Stores the RewardVideoReward flag as 1 before the video ad is requested.
        PlayerPrefs.SetInt("RewardVideoReward", 1);
        VideoAdHandler.instance.ShowAdvertisement();
    }

    

    public void ShowMoreGames()
    {
        MoreGamesManager.Instance.Show();
    }

    public void ShowRateme()
    {
        // The counter rises on each call, and the prompt comes on every third call: 1, 2, then 3.
        // At 3 the counter resets to 0 and SecureShowNow is called if a RatemeHandler exists.
        PlayerPrefs.SetInt("ShowRateme", PlayerPrefs.GetInt("ShowRateme") + 1);

        if (PlayerPrefs.GetInt("ShowRateme") > 2)
        {
            PlayerPrefs.SetInt("ShowRateme", 0);
            if (RatemeHandler.Instance != null)
            {
                RatemeHandler.Instance.SecureShowNow();
            }
        }
    }

    public void ShowAdvertisement()
    {
        // Nothing happens before the tutorial is finished, not even the analytics event.
        if(!TutorialFinished)
        {
            return;
        }
        
        Debug.Log("Show Advertisements");
        if (Analytics.gua != null)
        {            
            Analytics.gua.sendEventHit("Ads", "Interstitial", "Called", 1);
        }

        if (AdsHandler.Instance != null)
        {
            AdsHandler.Instance.LoadAd();
        }


        // This counter cycles 1, 2, then back to 0 on the third call.
        PlayerPrefs.SetInt("ShowAdvertisement", PlayerPrefs.GetInt("ShowAdvertisement") + 1);

        if (PlayerPrefs.GetInt("ShowAdvertisement") > 2)
        {
            PlayerPrefs.SetInt("ShowAdvertisement", 0);
        }
    }
}
