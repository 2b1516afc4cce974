/*
 * During the tutorial, greys out the EnterTrigger's info object once the "Tutorial_OldMan" flag is
 * 1, then disables itself; disables at once when the tutorial is finished.
 */
using UnityEngine;

public class Tutorial_BigBird : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        if (!GameManager.Instance.TutorialFinished)
        {
            if (PlayerPrefs.GetInt("Tutorial_OldMan") == 1)
            {
                this.GetComponent<EnterTrigger>().InfoObject.GetComponent<MeshRenderer>().material.color = Color.gray;
                enabled = false;
            }
        }
        else
        {
            enabled = false;
        }
	}
}
