/*
 * Hides its object once Start runs, after its components' Awake and OnEnable.
 */
using UnityEngine;

public class DeactivateOnStart : MonoBehaviour {

	void Start () {
		gameObject.SetActive (false);
	}

}
