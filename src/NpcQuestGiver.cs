/*
 * Walks an NPC toward Target and, once within 2 units, gives the Interaction component the dialog
 * of the quest QuestHandler returns next. Each enable moves it back to its spawn point and asks
 * for the quest again; if the answer is None, it only plays an idle animation.
 */
using UnityEngine;

public class NpcQuestGiver : MonoBehaviour 
{
	public Transform Target;
	private Transform Tr;
	private Rigidbody Rb;
	private Vector3 spawn;
	public QuestHandler.QuestNames QuestName;
	public Quest QuestToGive;
	public bool disabled;

	// Use this for initialization
	void Awake () 
	{
		Tr = transform;
		Rb = GetComponent<Rigidbody>();
		spawn = Tr.position;
	}
	void OnEnable()
	{
		disabled = false;
		Tr.position = spawn;
		QuestName = QuestHandler.Instance.GetNextQuest();
		if(QuestName == QuestHandler.QuestNames.None)
		{
			disabled = true;
		}
		QuestToGive = QuestHandler.Instance.GetCurrentQuest(QuestName);
		if(disabled)
		{
			// Random.Range with ints excludes the maximum, so this picks Idle_1, Idle_2 or Idle_3.
			GetComponent<Animator>().SetTrigger("Idle_" + Random.Range(1,4));
		}
	}
	void Update () 
	{
		if(disabled)
		{
			return;
		}
		if(Target != null && UIHandler.Instance.UI_InGame.activeSelf)
		{
			var targetRotation = Quaternion.LookRotation(Target.position - Tr.position);
			Tr.rotation = Quaternion.Slerp(Tr.rotation, targetRotation, Time.deltaTime * 4f);
			// Zeroing pitch and roll keeps the NPC upright, so it turns only around y.
			Tr.eulerAngles = new Vector3(0f,Tr.eulerAngles.y,0f);
			Rb.MovePosition(Rb.position + Tr.forward * 3f * Time.deltaTime);
			if(Vector3.Distance(Tr.position, Target.position)  < 2f)
			{
				GetComponent<Animator>().SetTrigger("Idle_" + Random.Range(1,4));
				GetComponent<Interaction>().CurrentSteps = QuestToGive.DialogSteps;
				GetComponent<Interaction>().StartInteraction();
				disabled = true;
			}
		}
	}
}
