using UnityEngine;

public class EnterTrigger : MonoBehaviour
{
    public string InfoText;
    public GameObject InfoObject;
    Interaction interaction;
    [Tooltip("This will call the collect function on enter")]
    public Collectable CollectOnEnter;
    [Tooltip("This will call the interaction on enter")]
    public Interaction StartInteractionOnEnter;

    void Start()
    {
        interaction = GetComponent<Interaction>();
        if (InfoObject != null)
        {
            InfoObject.SetActive(false);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Checking enabled matters because Unity still sends trigger messages to disabled
        // components.
        if (other.CompareTag("Player") && enabled)
        {
            if (InfoObject != null)
            {
                InfoObject.SetActive(true);
            }
            if (InfoText.Length > 0)
            {
                UIHandler.Instance.Infotext.text = InfoText;
            }
            if (interaction != null)
            {
                DialogHandler.Instance.CurrentInteraction = interaction;
            }

            if (CollectOnEnter != null)
            {
                CollectOnEnter.Collect();
            }
            if (StartInteractionOnEnter != null)
            {
                //Fixed issue where intro questcharacter, started dialog twice. Especially when you hold down arrow down + space
                //Only start interaction if its the "Current Enterred Interaction"
                if (DialogHandler.Instance.CurrentInteraction == StartInteractionOnEnter
                    && DialogHandler.Instance.CurrentInteraction.InteractionActive == false)
                {
                    StartInteractionOnEnter.StartInteraction();
                }
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (InfoObject != null)
            {
                InfoObject.SetActive(false);
            }
            UIHandler.Instance.Infotext.text = string.Empty;

            //Delete current interaction after one leaves its trigger. 
            //Prevents the situation where one opens a quest, and were the quest had a found it earlier dialog, causes the questupdate to pop after ones leaving the treasure chist.
            if (DialogHandler.Instance.CurrentInteraction == interaction)
            {
                if (DialogHandler.Instance.CurrentInteraction != null)
                {
                    DialogHandler.Instance.CurrentInteraction.StopInteraction();
                }
                DialogHandler.Instance.CurrentInteraction = null;
            }
        }
    }
}
