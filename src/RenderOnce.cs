/*
 * Renders the attached camera once on start, then deactivates its object.
 */
using UnityEngine;

public class RenderOnce : MonoBehaviour {
	void Start () 
	{
		GetComponent<Camera> ().Render ();
		gameObject.SetActive (false);
	}
}
