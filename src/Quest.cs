/*
 * Serializable quest data set in the inspector: area, items, collectables, objectives and saved
 * totals. QuestSetup runs once per SetupFinished cycle, loading the per-quest totals from
 * PlayerPrefs and setting UIHandler's quest-type and reward sprites, and every check method calls
 * it first. CheckCollected and CheckAllCollected count Collectables, and AllFinished counts
 * QuestObjects and reveals the first reward once all are done.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[System.Serializable]
public class Quest
{

	public QuestHandler.QuestNames QuestName;
	public GameObject QuestArea;
	public GameObject QuestItems;
	public Transform QuestSpawn;
	public bool QuestFinished;
	public string QuestHelper = "Collect or destroy something: ";
	public QuestHandler.QuestType QuestType;
	public Collectable[] CollectableCoins;
	public Collectable[] CollectableHeartShards;
	public Collectable[] CollectableQuestRewards;
	public Sprite QuestRewardImage;
	public QuestObject[] QuestObjects;

	public Transform[] CameraStartAnimation;
    public RenderTexture QuestImage;
    public int TotalCollected_Coins = 0;
    public int TotalCollected_QuestRewards = 0;
    public int TotalCollected_HeartShards = 0;

    /// <summary>
    /// QuestHandler sets this back to false on accepting or finishing a quest, so the next setup
    /// rereads the saved totals.
    /// </summary>
    [HideInInspector]
    public bool SetupFinished = false;


    public Step[] DialogSteps;


    public void QuestSetup()
    {
        if(SetupFinished)
        {
            return;
        }

        SetupFinished = true;

        // Keys take the form "Quest_" plus the enum name plus a suffix, e.g.
        // "Quest_Flowers_TotalCollected_Coins"; a missing key reads as 0.
        TotalCollected_Coins = PlayerPrefs.GetInt("Quest_" + QuestName.ToString() + "_TotalCollected_Coins");
        TotalCollected_QuestRewards = PlayerPrefs.GetInt("Quest_" + QuestName.ToString() + "_TotalCollected_QuestRewards");
        TotalCollected_HeartShards = PlayerPrefs.GetInt("Quest_" + QuestName.ToString() + "_TotalCollected_HeartShards");


        if (QuestType == QuestHandler.QuestType.Collect)
        {
            UIHandler.Instance.QuestTypeImage.sprite = UIHandler.Instance.Img_QuestTypeCollect;
        }
        if (QuestType == QuestHandler.QuestType.Destroy)
        {
            UIHandler.Instance.QuestTypeImage.sprite = UIHandler.Instance.Img_QuestTypeDestroy;
        }
        if (QuestType == QuestHandler.QuestType.Boss)
        {
            UIHandler.Instance.QuestTypeImage.sprite = UIHandler.Instance.Img_QuestTypeBoss;
        }

        UIHandler.Instance.QuestRewardImage.sprite = QuestRewardImage;
    }

    public int CheckCollected(Collectable[] col)
	{
		QuestSetup ();
		int totalCollected = 0;
		for(int i = 0;i < col.Length;i++)
		{
			// Collectables not yet initialised get FirstSetup before their Collected flag is read.
			if(!col[i].FirstSetupFinished)
			{
				col[i].FirstSetup();
			}
			if(col[i].Collected)
			{
				totalCollected ++;
			}
		}
		
		return totalCollected;
	}

	public bool CheckAllCollected(Collectable[] col)
	{
		QuestSetup ();
		int finished = CheckCollected (col);
		// An empty array counts 0 of 0 and so reports true.
		if (finished == col.Length)
		{
			return true;
		}
		return false;
	}

	public int CheckQuestObjectsFinished(QuestObject[] col)
	{
		QuestSetup ();
		int totalFinished = 0;
		for (int i = 0; i < col.Length;i++)
		{
			if(col[i].Finished)
			{
				totalFinished ++;
			}
		}
		return totalFinished;
	}

	public bool AllFinished(QuestObject[] col)
	{
		QuestSetup ();
		int totalFinished = CheckQuestObjectsFinished (col);
		// An empty objective list also counts as all finished, and true is returned whether or not
		// a reward gets shown.
		if (totalFinished == col.Length)
		{
			if(CollectableQuestRewards.Length > 0)
			{
				// While the first reward is uncollected, each call has the camera briefly show its
				// look target, activates it and points the guide arrow at it.
				if(!CollectableQuestRewards[0].Collected)
				{
					if(CollectableQuestRewards[0].LookAtTransform != null)
					{
						CameraMovement.Instance.QuickShow(CollectableQuestRewards[0].LookAtTransform);
					}

					CollectableQuestRewards[0].gameObject.SetActive(true);
					QuestHandler.Instance.Arrow.EnableArrow(CollectableQuestRewards[0].transform);
				}
			}

			return true;
		}
		return false;
	}

} 
