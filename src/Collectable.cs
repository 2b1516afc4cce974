/*
 * A pickup that gives a reward based on its type and hides itself when collected. On Awake it
 * builds UniqueName from the nearest ancestor, within five steps, whose name contains "Quest",
 * joined to its own name. Reset then uses the PlayerPrefs flag stored under that name to restore
 * once-only items. Collect plays the type's sound and updates its counters, marks a QuestObject
 * finished during an active quest and may finish the quest, saves the flag, spawns particles and
 * deactivates the object.
 */
using UnityEngine;

public class Collectable : MonoBehaviour {

	public bool Collected;
	public bool CanBeCollectedOnce;

	public string UniqueName;

	public ParticleHandler.PS ParticlesOnDestroy;

	public bool HardResetCollectable;

	public enum CollectableTypes
	{
		Coin,
		Feather,
		HeartShards,
		QuestObject,
		Eagle,
	}

	public CollectableTypes CollectableType;

	[Tooltip("This is used for the quicklook function fo the camera")]
	public Transform LookAtTransform;

	Transform Tr;
	EnterTrigger ET;

	/// <summary>
	/// Guards FirstSetup so it can be called before Awake and still run only once.
	/// </summary>
	[HideInInspector]
	public bool FirstSetupFinished;

	void Awake(){
		FirstSetup ();
	}

	public void FirstSetup(){

		if (FirstSetupFinished)
			return;

		FirstSetupFinished = true;

		Tr = transform;

		ET = GetComponent<EnterTrigger> ();

		UniqueName = FindQuestName () + "_" + transform.name;

		Reset ();

	}


	string FindQuestName(){

		string QuestName = string.Empty;
		Transform Child = Tr;
		
		// Climbs at most five parents. Once a parent's name contains "Quest", Child stops
		// advancing, so later iterations keep that name; e.g. Quest_A/Group/Coin gives "Quest_A"
		// and UniqueName "Quest_A_Coin". With no match the result is empty, giving "_Coin".
		for (int i = 0; i < 5; i++) {
			if(Child.parent != null){
				if(Child.parent.name.IndexOf("Quest") >= 0){
					QuestName = Child.parent.name;
				}else{
					Child = Child.parent;
				}
			}else{
				break;
			}
			
			
		}

		return QuestName;
	}

	public void Reset(){
		
		// The object is activated first and deactivated again only if its saved flag is 1.
		gameObject.SetActive (true);

		Collected = false;

		if (CanBeCollectedOnce) {

			// A hard reset writes 0 to the saved flag before it is read, so the item shows again.
			if(HardResetCollectable){
				Debug.LogError("This collectable is doing a hard reset: " + UniqueName);

				PlayerPrefs.SetInt(UniqueName,0);
			}

			if(PlayerPrefs.GetInt(UniqueName) == 1){
				Collected = true;
			}

			if(Collected)
				gameObject.SetActive(false);
		}

		
	}

	public void Collect(){

		// After the first collection, further calls do nothing until Reset.
		if (Collected)
			return;

		Debug.Log ("Collected item");
		
		Collected = true;

		// Each type check is its own if, and only the one matching CollectableType runs.
		if (CollectableType == CollectableTypes.QuestObject) {
			AudioManager.Instance.Play_FX_PositiveTune ();
			QuestHandler.Instance.Arrow.HideArrow ();
		}

		if (CollectableType == CollectableTypes.Coin) {
			Debug.Log ("Collect Coin");

			AudioManager.Instance.Play_FX_Coin ();
			GameManager.Instance.AddCoins (1);
		}

		if (CollectableType == CollectableTypes.Feather) {
			Debug.Log ("Collect Feather");

			AudioManager.Instance.Play_FX_Feather ();
			GameManager.Instance.AddFeathers (1);
			QuestFinished.Instance.ShowFinishMenu();
			QuestHandler.Instance.Arrow.HideArrow ();

			if(!GameManager.Instance.TutorialFinished){
				TutorialHandler.Instance.FeatherHasBeenCollected = true;
				DialogHandler.Instance.OpenDialog("Quest","You have collected a feather!\nNow tap the home button.",DialogHandler.Instance.CloseDialog,null,false,null,UIHandler.Instance.Img_Alpha0);
				TutorialHandler.Instance.HomeButton.Pulse5();
			}
		}

		if (CollectableType == CollectableTypes.Eagle) {
			Debug.Log ("Collect Eagle");

			AudioManager.Instance.Play_FX_Eagle ();
			// An eagle also counts as a feather and unlocks the pet, saving that unlock to
			// PlayerPrefs.
			GameManager.Instance.AddFeathers (1);
			DialogHandler.Instance.OpenDialog("Quest","You have found your eagle!",DialogHandler.Instance.CloseDialog,null,false,null,UIHandler.Instance.Img_Alpha0);
			GameManager.Instance.PetUnlocked = true;
			PlayerPrefs.SetInt("PetUnlocked",1);
			QuestHandler.Instance.Arrow.HideArrow ();

			if(!GameManager.Instance.TutorialFinished){
				DialogHandler.Instance.GotoTownArea();
			}

		}

		if (CollectableType == CollectableTypes.HeartShards) {
			Debug.Log ("Collect Heart shard");

			AudioManager.Instance.Play_FX_HeartShard ();
			GameManager.Instance.AddHeartShard (1);
		}

		// Any collectable that carries a QuestObject counts toward the current quest; the quest
		// finishes once AllFinished reports the quest's QuestObjects done.
		if(QuestHandler.Instance.CurrentQuest != null && GetComponent<QuestObject>() != null){
			GetComponent<QuestObject>().Finished = true;
			UIHandler.Instance.Scaler_QuestObjects.SinglePulse();
			UIHandler.Instance.SetValuables();

			if(QuestHandler.Instance.CurrentQuest.AllFinished(QuestHandler.Instance.CurrentQuest.QuestObjects)){
				QuestHandler.Instance.FinishQuest();
			}
		}

		// The flag is saved only for once-only items, so other items come back on every Reset.
		if(CanBeCollectedOnce){
			PlayerPrefs.SetInt(UniqueName,1);
		}

		// The info text is cleared only when this item's EnterTrigger has text of its own.
		if (ET != null && ET.InfoText.Length > 0) {
			UIHandler.Instance.Infotext.text = string.Empty;
		}
		
		ParticleHandler.Instance.SpawnParticles (ParticlesOnDestroy, Tr.position);

		// Deactivation comes last, after the particles have taken Tr.position.
		gameObject.SetActive (false);
	}

}
