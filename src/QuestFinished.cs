/*
 * Drives the quest-finished summary screen. ShowFinishMenu freezes the player, opens the menu,
 * closes any dialog and starts SetValues. SetValues fills in the last finished quest's name and
 * images, then counts the coin, reward and shard totals up from zero, one step every 0.2 seconds,
 * pulsing the matching icon and playing a coin sound on each step.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class QuestFinished : MonoBehaviour 
{

	public static QuestFinished Instance;
	public UIScaler CoinImage;
	public UIScaler QuestRewardImage;
	public UIScaler ShardImage;
	public Text Coins;
	public Text QuestRewards;
	public Text HeartShards;
	public Text QuestName;
	public Image QuestRewardsImage;
	public RawImage Raw;
	Quest FinishedQuest;
	void Awake()
	{
		Instance = this;
	}


	public void ShowFinishMenu()
	{
		PlayerController.Instance.CanMove = false;
		UIHandler.Instance.ShowUI(UIHandler.Instance.UI_QuestFinishedMenu);
		DialogHandler.Instance.CloseDialog();
		// Started on GameManager, so the coroutine belongs to that object rather than to this one.
		GameManager.Instance.StartCoroutine(SetValues());
	}

	public IEnumerator SetValues()
	{
		// With no finished quest recorded nothing is filled in.
		if(QuestHandler.Instance.LastQuest != QuestHandler.QuestNames.None)
		{
			FinishedQuest = QuestHandler.Instance.GetCurrentQuest(QuestHandler.Instance.LastQuest);
			// FinishQuest clears SetupFinished, so this rereads the saved totals.
			FinishedQuest.QuestSetup();
			Debug.Log(FinishedQuest.TotalCollected_Coins);
			Coins.text = GetFormatedString(0) + "/" + GetFormatedString(FinishedQuest.CollectableCoins.Length);
			QuestRewards.text = GetFormatedString(0) + "/" + GetFormatedString(FinishedQuest.CollectableQuestRewards.Length);
			HeartShards.text = GetFormatedString(0) + "/" + GetFormatedString(FinishedQuest.CollectableHeartShards.Length);
			QuestName.text = FinishedQuest.QuestName.ToString();
			
			QuestRewardsImage.sprite = FinishedQuest.QuestRewardImage;
			Raw.texture = FinishedQuest.QuestImage;
			

			// Example: 3 of 12 coins shows "00/12", then "01/12", "02/12", "03/12", taking 0.6
			// seconds before the reward count starts.
			for(int i = 1;i < FinishedQuest.TotalCollected_Coins+1;i++)
			{
				Coins.text = GetFormatedString(i) + "/" + GetFormatedString(FinishedQuest.CollectableCoins.Length);
				CoinImage.SinglePulse();
				AudioManager.Instance.Play_FX_Coin();
				yield return new WaitForSeconds(0.2f);
			}

			for(int i = 1;i < FinishedQuest.TotalCollected_QuestRewards+1;i++)
			{
				QuestRewards.text = GetFormatedString(i) + "/" + GetFormatedString(FinishedQuest.CollectableQuestRewards.Length);
				QuestRewardImage.SinglePulse();
				AudioManager.Instance.Play_FX_Coin();
				yield return new WaitForSeconds(0.2f);
			}

			for(int i = 1;i < FinishedQuest.TotalCollected_HeartShards+1;i++)
			{
				HeartShards.text = GetFormatedString(i) + "/" + GetFormatedString(FinishedQuest.CollectableHeartShards.Length);
				ShardImage.SinglePulse();
				AudioManager.Instance.Play_FX_Coin();
				yield return new WaitForSeconds(0.2f);
			}
		}
		yield return null;
	}

	/// <summary>
	/// Zero-pads single digits: 7 gives "07", 12 gives "12".
	/// </summary>
	string GetFormatedString(int Num)
	{
		string s = string.Empty;
		
		if(Num < 10)
		{
			s = "0" + Num.ToString();
		}else
		{
			s = Num.ToString();
		}
		
		return s;
	}
}
