/*
 * Singleton that owns the list of quests and the player's active one. The active quest name is
 * saved in PlayerPrefs under "CurrentQuest", parsed back into QuestNames and looked up in Quests;
 * AcceptQuest, FinishQuest and QuitQuest change it, and SetQuestHomeArea updates the title text
 * and portal texture to match. ActivateQuestItems shows and resets only the active quest's items
 * while the player is in its area, and GetNextQuest walks QuestOrder for the first quest without a
 * saved finished flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestHandler : MonoBehaviour 
{

	public static QuestHandler Instance;
	public Quest CurrentQuest;
	public Quest[] Quests;
    public QuestNames[] QuestOrder;
    [HideInInspector]
	public int CollectedCoinsInQuest = 0;
    [HideInInspector]
	public int CollectedQuestRewardsInQuest = 0;
    [HideInInspector]
	public int CollectedHeartShardsInQuest = 0;
    
    [HideInInspector]
	public Transform ActiveQuestNpc;
	public bool InQuestArea;
	public Transform CurrentArea;
	public Transform TownSpawn;
	public Transform TownLeaveArea;
	public Text CurrentQuestTitle;
	public MeshRenderer PortalRenderer;
	public Texture PortalTexture;
	public ArrowLookat Arrow;
    public GameObject QuestBook_WildLands;
    public GameObject QuestBook_Mountains;
    public GameObject QuestBook_SkyLands;
    public GameObject QuestBook_DarkWoods;
	
	[HideInInspector]
	public QuestNames LastQuest;
    public GameObject Quest_Delivery_Npc;

	void Awake()
	{
		Instance = this;
		CurrentQuest = null;

		// On first run "None" is stored so the Enum.Parse below has a value to parse.
		if(!PlayerPrefs.HasKey ("CurrentQuest"))
		{
			PlayerPrefs.SetString("CurrentQuest", "None");
		}

		// GetCurrentQuest returns null when no entry matches, e.g. for "None", which HasQuest
		// treats as no quest.
		CurrentQuest = Instance.GetCurrentQuest ((QuestNames)System.Enum.Parse (typeof(QuestNames), PlayerPrefs.GetString ("CurrentQuest")));
		// A quest saved as current but already flagged finished is dropped on load.
		if (HasQuest () && PlayerPrefs.GetInt ("Quest_" + CurrentQuest.QuestName.ToString () + "_Finished") == 1) {
			QuitQuest();
		}
		SetQuestHomeArea ();

        // Always opens the first book on load.
        SwitchQuestBook((int)QuestBooks.WildLands);
	}

    public enum QuestBooks
    {
        WildLands,
        Mountains,
        SkyLand,
        DarkWoods
    }

    /// <summary>
    /// Hides all four books, then shows the one whose QuestBooks value equals qb; any other number
    /// leaves all hidden.
    /// </summary>
    public void SwitchQuestBook(int qb)
    {
        QuestBook_WildLands.SetActive(false);
        QuestBook_Mountains.SetActive(false);
        QuestBook_SkyLands.SetActive(false);
        QuestBook_DarkWoods.SetActive(false);

        if(qb == (int)QuestBooks.WildLands)
        {
            QuestBook_WildLands.SetActive(true);
        }
        if (qb == (int)QuestBooks.Mountains)
        {
            QuestBook_Mountains.SetActive(true);
        }
        if (qb == (int)QuestBooks.SkyLand)
        {
            QuestBook_SkyLands.SetActive(true);
        }
        if (qb == (int)QuestBooks.DarkWoods)
        {
            QuestBook_DarkWoods.SetActive(true);
        }
    }


	/// <summary>
	/// Returns the first matching index, or 0 when none matches, which cannot be told apart from a
	/// match at index 0.
	/// </summary>
	public int GetQuestIndex(QuestNames QuestName)
	{
		int index = 0;
		for(int i = 0;i < Quests.Length;i++)
		{
			if(Quests[i].QuestName == QuestName)
			{
				index = i;
				break;
			}
		}
		
		return index;
	}
	
	public Quest GetCurrentQuest(QuestNames QuestName)
	{
		Quest CQ = null;
		for(int i = 0;i < Quests.Length;i++)
		{
			if(Quests[i].QuestName == QuestName)
			{
				CQ = Quests[i];
				break;
			}
		}
		
		return CQ;
	}
	
	public void AcceptQuest(QuestNames QuestName)
	{
		Debug.Log ("Accepting Quest: " + QuestName.ToString());

		PlayerPrefs.SetString("CurrentQuest", QuestName.ToString());

		if(GameManager.Instance.TutorialFinished)
		{
			CameraMovement.Instance.QuickShow (TownLeaveArea);
		}
		// Round-trips the name through PlayerPrefs, then clears SetupFinished so the quest's next
		// QuestSetup rereads its totals and UI sprites.
		CurrentQuest = Instance.GetCurrentQuest ((QuestNames)System.Enum.Parse (typeof(QuestNames), PlayerPrefs.GetString ("CurrentQuest")));
		CurrentQuest.SetupFinished = false;
        
        // Only an interaction object carrying a QuestEnabler gets its marker updated.
        if (DialogHandler.Instance.CurrentInteraction != null && DialogHandler.Instance.CurrentInteraction.GetComponent<QuestEnabler>() != null)
        {
            DialogHandler.Instance.CurrentInteraction.GetComponent<QuestEnabler>().SetQuestMarker();
        }
        AudioManager.Instance.Play_FX_PositiveTune();

        

		SetQuestHomeArea ();
	}
	

	public void FinishQuest()
	{
		Debug.Log ("Finishing Quest: " + CurrentQuest.QuestName.ToString ());

		if(Strobotnik.GUA.Analytics.gua != null)
		{
			Strobotnik.GUA.Analytics.gua.sendEventHit("Quests",CurrentQuest.QuestName.ToString(),"Finished",1);
		}
		
		PlayerPrefs.SetInt("TutorialFinished", 1);
		GameManager.Instance.TutorialFinished = true;

        // The finished flag is saved per quest as "Quest_<name>_Finished" = 1, which Awake and
        // GetNextQuest read.
        CurrentQuest.QuestFinished = true;
		CurrentQuest.SetupFinished = false;
		LastQuest = CurrentQuest.QuestName;
		PlayerPrefs.SetInt ("Quest_" + CurrentQuest.QuestName.ToString () + "_Finished", 1);

		// If every quest reward was already collected the summary menu opens straight away;
		// otherwise the dialog tells the player to fetch the reward first.
		if(CurrentQuest.TotalCollected_QuestRewards == CurrentQuest.CollectableQuestRewards.Length)
		{
			DialogHandler.Instance.OpenDialog ("Quest", "You have finished the quest!\nThere is a new quest available!", DialogHandler.Instance.CloseDialog, null, false, null, UIHandler.Instance.Img_Alpha0);
		    QuestFinished.Instance.ShowFinishMenu ();
		}else
		{
			DialogHandler.Instance.OpenDialog ("Quest", "You have finished the quest!\nGo collect your reward!", DialogHandler.Instance.CloseDialog, null, false, null, UIHandler.Instance.Img_Alpha0);
		}

		AudioManager.Instance.Play_FX_PositiveTune ();
		GameManager.Instance.ShowRateme ();
		// CurrentQuest itself is not cleared here; Awake drops it on the next load because of the
		// saved finished flag.
		CurrentQuestTitle.text = "No quest";
	}
	
	public void QuitQuest()
	{
		Debug.Log ("QuitQuest");
		PlayerPrefs.SetString ("CurrentQuest", "None");

		CurrentQuest = null;
	}

	public void ActivateQuestItems()
	{
		for(int i = 0;i < Quests.Length;i++)
		{
			// Only the active quest's items are shown, and only while InQuestArea is set; other
			// quests' items are hidden when assigned.
			if(HasQuest () && CurrentQuest == Quests[i] && InQuestArea)
			{
				Quests[i].QuestItems.SetActive(true);
                
				for(int x = 0;x < Quests[i].CollectableCoins.Length;x ++)
				{
					Quests[i].CollectableCoins[x].Reset();
				}

				// Rewards are reset and hidden again; AllFinished in Quest reactivates the first
				// one once all objectives are done.
				for(int x = 0;x < Quests[i].CollectableQuestRewards.Length;x ++)
				{
					Quests[i].CollectableQuestRewards[x].Reset();
					Quests[i].CollectableQuestRewards[x].gameObject.SetActive(false);
				}

				for(int x = 0;x < Quests[i].QuestObjects.Length;x ++)
				{
					Quests[i].QuestObjects[x].Reset();
				}
            }
			else
			{
				if(Quests[i].QuestItems != null)
					Quests[i].QuestItems.SetActive(false);

			}
		}
	}

	public bool HasQuest()
	{
		bool has = false;
		if(CurrentQuest != null && CurrentQuest.QuestName != QuestNames.None)
		{
			has = true;
		}
		return has;
	}


    public void SetQuestHomeArea()
	{
		if(CurrentQuest != null && CurrentQuest.QuestName != QuestNames.None)
		{
			CurrentQuestTitle.text = CurrentQuest.QuestName.ToString();
			// Sets the portal material's "_Diffuse" texture to the quest's render texture, or back
			// to the default portal texture.
			PortalRenderer.material.SetTexture("_Diffuse", CurrentQuest.QuestImage);
            
		}else
		{
			CurrentQuestTitle.text = "No quest";
			PortalRenderer.material.SetTexture("_Diffuse", PortalTexture);
		}
	}
    public QuestNames GetNextQuest()
    {
        QuestNames qn = QuestNames.None;
        for(int i  = 0;i < QuestOrder.Length;i++)
        {
            // A missing key reads 0, so never-finished quests count as open; None is returned when
            // every quest in QuestOrder is finished.
            if(PlayerPrefs.GetInt("Quest_" + QuestOrder[i].ToString() + "_Finished") == 0)
            {
                qn = QuestOrder[i];
                break;
            }
        }

        return qn;
    }

	public enum QuestNames
	{
		None = 0,
		TheBoars = 1,
		Flowers = 2,
		CliffSide = 3,
		WaterWorld = 4,
		HillTop = 5,
		TheClimb = 6,
		WaterLilies = 7,
        BossEagle = 8,
		Tutorial = 9,
    }
	
	public enum QuestType
	{
		Collect = 0,
		Destroy = 1,
        Boss = 2
	}
	
} 
