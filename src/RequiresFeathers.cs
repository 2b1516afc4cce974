/*
 * Each time the object is enabled, sets which dialog steps the Interaction uses, depending on
 * whether the player has enough feathers.
 */
using UnityEngine;
using System.Collections;

public class RequiresFeathers : MonoBehaviour 
{
	private Interaction In;
	public int RequiredFeathers = 8;
	public bool SwitchInteractionSteps;

	void OnEnable()
	{
		In = GetComponent<Interaction>();
		StartCoroutine(DelayedStart());
	}
	IEnumerator DelayedStart()
	{
		yield return new WaitForSeconds(0.1f);
		if(SwitchInteractionSteps)
		{
			// Having exactly RequiredFeathers counts as enough; with fewer, AlternativeSteps are
			// used.
			if(GameManager.Instance.Feathers >= RequiredFeathers)
			{
				if(In.QuestToGive != QuestHandler.QuestNames.None)
				{
					In.CurrentSteps = QuestHandler.Instance.GetCurrentQuest(In.QuestToGive).DialogSteps;
				}
				else
				{
					In.CurrentSteps = In.Steps;
				}
			}
			else
			{
				In.CurrentSteps = In.AlternativeSteps;
			}
		}
	}
}
