/*
 * Keeps a pointer hidden until EnableArrow gives it a target and shows it, then eases its rotation
 * toward that target each frame.
 */
using UnityEngine;

public class ArrowLookat : MonoBehaviour {

	public Transform Target;

	Transform Tr;
	
	void Start(){

		Tr = transform;

		HideArrow ();

	}
	
	void Update(){

		if(Target != null){
			
			Quaternion TargetRotation = Quaternion.LookRotation(Target.transform.position - Tr.transform.position);
			// A Slerp factor of deltaTime*4 closes part of the gap each frame, so turning eases
			// rather than snaps.
			Tr.transform.rotation = Quaternion.Slerp(Tr.transform.rotation, TargetRotation, Time.deltaTime * 4.0f);
		}

	}

	public void EnableArrow(Transform Tar){

		Target = Tar;

		gameObject.SetActive (true);

	}

	public void HideArrow(){

		gameObject.SetActive (false);
	}
}
