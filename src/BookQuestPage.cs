/*
 * Fills one quest page of the book UI from the Quest that QuestHandler returns for QuestName. It
 * shows a locked overlay based on a finished flag in PlayerPrefs, the title, zero-padded
 * collected/total counts for coins, quest rewards and heart shards, and the quest image. A
 * finished marker appears when all three counts are complete. The page refreshes on Start and
 * whenever it is enabled. ActivateQuest offers a replay dialog, but only for quests already
 * finished.
 */
using UnityEngine;
using UnityEngine.UI;

public class BookQuestPage : MonoBehaviour {

	public QuestHandler.QuestNames QuestName;
	public string QuestNameOveride = string.Empty;

	public RawImage QuestImage;

	public GameObject QuestLocked;
	public GameObject QuestFinished;

	public Text Page_QuestTitle;
	public Text Page_CoinText;
	public Text Page_QuestRewardText;
	public Text Page_HeartShardText;

	public Image QuestRewardsImage;

	Quest PageQuest;

	void Start(){
	
		// PageQuest is looked up only here. The first OnEnable runs before Start, while PageQuest
		// is still null, so that SetPage call does nothing.
		PageQuest = QuestHandler.Instance.GetCurrentQuest (QuestName);

		SetPage ();
	}

	void OnEnable(){
		
		SetPage ();
	}

	public void SetPage(){
	
		if (PageQuest != null) {

			// The key is "Quest_" + quest name + "_Finished". The overlay is hidden only when the
			// stored value is 1, and a key that was never set reads as 0.
			if(PlayerPrefs.GetInt("Quest_" + PageQuest.QuestName.ToString() + "_Finished") == 1){
				QuestLocked.SetActive(false);
			}else{
				QuestLocked.SetActive(true);
			}

			// QuestSetup runs before any count is read, so the totals below come after it.
			PageQuest.QuestSetup ();

			QuestRewardsImage.sprite = PageQuest.QuestRewardImage;

			// A non-empty override replaces the enum name as the title.
			if(QuestNameOveride.Length > 0){
				Page_QuestTitle.text = QuestNameOveride;
			}else{
				Page_QuestTitle.text = PageQuest.QuestName.ToString();
			}
				
			// Each number under 10 gets a leading "0"; e.g. 3 of 12 coins shows "03/12", and 10 of
			// 5 shows "10/05". The reward and heart shard blocks below follow the same rule.
			if(PageQuest.TotalCollected_Coins < 10){
				if(PageQuest.CollectableCoins.Length < 10){
					Page_CoinText.text = "0" + PageQuest.TotalCollected_Coins + "/0" + PageQuest.CollectableCoins.Length;
				}else{
					Page_CoinText.text = "0" + PageQuest.TotalCollected_Coins + "/" + PageQuest.CollectableCoins.Length;
				}
			}else{
				if(PageQuest.CollectableCoins.Length < 10){
					Page_CoinText.text = "" + PageQuest.TotalCollected_Coins + "/0" + PageQuest.CollectableCoins.Length;
				}else{
					Page_CoinText.text = "" + PageQuest.TotalCollected_Coins + "/" + PageQuest.CollectableCoins.Length;
				}
			}

			if(PageQuest.TotalCollected_QuestRewards < 10){
				if(PageQuest.CollectableQuestRewards.Length < 10){
					Page_QuestRewardText.text = "0" + PageQuest.TotalCollected_QuestRewards + "/0" + PageQuest.CollectableQuestRewards.Length;
				}else{
					Page_QuestRewardText.text = "0" + PageQuest.TotalCollected_QuestRewards + "/" + PageQuest.CollectableQuestRewards.Length;
				}
			}else{
				if(PageQuest.CollectableQuestRewards.Length < 10){
					Page_QuestRewardText.text = "" + PageQuest.TotalCollected_QuestRewards + "/0" + PageQuest.CollectableQuestRewards.Length;
				}else{
					Page_QuestRewardText.text = "" + PageQuest.TotalCollected_QuestRewards + "/" + PageQuest.CollectableQuestRewards.Length;
				}
			}

			if(PageQuest.TotalCollected_HeartShards < 10){
				if(PageQuest.CollectableHeartShards.Length < 10){
					Page_HeartShardText.text = "0" + PageQuest.TotalCollected_HeartShards + "/0" + PageQuest.CollectableHeartShards.Length;
				}else{
					Page_HeartShardText.text = "0" + PageQuest.TotalCollected_HeartShards + "/" + PageQuest.CollectableHeartShards.Length;
				}
			}else{
				if(PageQuest.CollectableHeartShards.Length < 10){
					Page_HeartShardText.text = "" + PageQuest.TotalCollected_HeartShards + "/0" + PageQuest.CollectableHeartShards.Length;
				}else{
					Page_HeartShardText.text = "" + PageQuest.TotalCollected_HeartShards + "/" + PageQuest.CollectableHeartShards.Length;
				}
			}

			QuestImage.texture = PageQuest.QuestImage;

			// Requires all three collected totals to equal their array lengths; a kind with no
			// collectables counts as complete, since 0 equals 0.
			if (PageQuest.TotalCollected_Coins == PageQuest.CollectableCoins.Length
			    && PageQuest.TotalCollected_QuestRewards == PageQuest.CollectableQuestRewards.Length
			     && PageQuest.TotalCollected_HeartShards == PageQuest.CollectableHeartShards.Length) {

				QuestFinished.SetActive (true);

			} else {

				QuestFinished.SetActive (false);
			}


		}

	}

	public void ActivateQuest(){
		AudioManager.Instance.Play_FX_Click ();

		// Apart from the click sound, nothing happens unless the finished flag is 1. The dialog
		// passes AcceptQuest and CloseDialog as the two choices, along with the quest name.
		if (PlayerPrefs.GetInt ("Quest_" + PageQuest.QuestName.ToString () + "_Finished") == 1) {
			DialogHandler.Instance.OpenDialog ("Quest: " + PageQuest.QuestName.ToString (), "Would you like to\nreplay this quest?", DialogHandler.Instance.AcceptQuest, DialogHandler.Instance.CloseDialog, true, PageQuest.QuestName, UIHandler.Instance.Img_Alpha0);
		}
			 
	}

}
