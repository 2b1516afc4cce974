/*
 * Objective flag for a quest; ActivateQuestItems clears it via Reset.
 */
using UnityEngine;

public class QuestObject : MonoBehaviour 
{
	public bool Finished = false;
	public void Reset()
	{
		Finished = false;
	}
}
