/*
 * Drives the camera in three modes. Update runs the start fly-through over CameraWaypoints and the
 * QuickShow move toward a given transform, and tilts JumpRotation while the player is airborne.
 * FixedUpdate is skipped during those two moves; otherwise it either eases to the active dialog's
 * CameraView or follows Target at Height and Distance, orbiting on touch drags. Update also tracks
 * the finger that began in the upper part of the screen, and only that finger orbits. The
 * PlayerController, DialogHandler, QuestHandler, GameManager and UIHandler instances are read
 * every frame.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour {

	public static CameraMovement Instance;

	public Transform Target;
	public Transform JumpRotation;

	public float Height = 5.0f;
	public float FollowSpeed = 3.0f;
	public float OrbitSpeed = 30.0f; //used for orbiting the target when user controls the game
	public float MinDistance = 1.0f;
	public float Distance = 7.0f;

	public Vector3 LookAtOffSet;


	Transform Tr;
	Vector3 BehindTarget,WantedPosition;

	[HideInInspector]
	public Transform QuickShowTarget;

	[HideInInspector]
	public Transform[] CameraWaypoints;

	/// <summary>
	/// Carried between FixedUpdate calls: the previous frame's gap to the wanted position decides
	/// whether this frame aims at Distance or MinDistance.
	/// </summary>
	public float distanceToWanted;
	public float distanceToTarget;

	/// <summary>
	/// Becomes 3 when the camera is within 2.5 units of the target, which speeds the swing behind
	/// it.
	/// </summary>
	float CameraToCloseMultiplier = 1.0f;
	public bool MouseDown;
	public bool StartAnimation;
	float X,
	Y;

	float QuickShowTimer;

	int StartAnimationInt;

	void Awake(){
		Instance = this;

		Tr = transform;
	}


	Vector3 JumpTilt = new Vector3 (15, 0, 0);

	/// <summary>
	/// The finger allowed to orbit the camera, or -1 when there is none.
	/// </summary>
	int LastFingerId = -1;

	void Update(){

		if (Input.touchCount > 0) {
			for (int i = 0; i < Input.touchCount; i++) {

				// A release clears the orbit finger only if it is the tracked finger.
				if (Input.touches [i].fingerId == LastFingerId && Input.touches [i].phase == TouchPhase.Ended) {
		
					LastFingerId = -1;
				}

				if (Input.touches [i].phase == TouchPhase.Began) {
					// Only touches that begin above Screen.height/2.5, measured from the bottom,
					// become the orbit finger; e.g. on a 1000 px screen, above y=400. The break
					// keeps the first such touch this frame.
					if (Input.touches [i].position.y > Screen.height / 2.5f) {
						LastFingerId = Input.touches [i].fingerId;
						break;
					}
				}

			}
		}

		// The jump tilt runs only in normal play. While airborne and not swimming, JumpRotation
		// eases toward z=1 and a 15 degree pitch; otherwise it eases back to zero.
		if (QuickShowTarget == null && !StartAnimation) {
						
			if (!PlayerController.Instance.Grounded && !PlayerController.Instance.Swimming) {
				JumpRotation.localPosition = Vector3.Lerp (JumpRotation.localPosition, new Vector3 (0, 0, 1), Time.deltaTime * 2.0f);
				JumpRotation.localEulerAngles = new Vector3 (Mathf.LerpAngle (JumpRotation.localEulerAngles.x, JumpTilt.x, Time.deltaTime * 2), 0, 0);
		
			} else {
				
				JumpRotation.localPosition = Vector3.Lerp (JumpRotation.localPosition, new Vector3 (0, 0, 0), Time.deltaTime * 2.0f);
				JumpRotation.localEulerAngles = new Vector3 (Mathf.LerpAngle (JumpRotation.localEulerAngles.x, 0, Time.deltaTime * 2), 0, 0);
			}
		}

		if (QuickShowTarget != null) {

			// Moves toward the target transform at 6 units per second.
			Tr.position = Vector3.MoveTowards(Tr.position, QuickShowTarget.position,Time.deltaTime * 6);

			float TargetDis = Vector3.Distance(Tr.position,QuickShowTarget.position);

			// Farther than 10 units, the camera turns toward the point the target's forward ray
			// hits within 100 units, or toward the target itself if nothing is hit. Closer than
			// that, it eases to the target's own rotation.
			if(TargetDis > 10){

				RaycastHit theHit;
				Vector3 Hitpos = QuickShowTarget.position;

				if (Physics.Raycast(QuickShowTarget.position, QuickShowTarget.forward, out theHit, 100)) {
					Hitpos = theHit.point;
				}
		
				Quaternion TargetRotation = Quaternion.LookRotation(Hitpos - Tr.position);
				Tr.rotation = Quaternion.Slerp(Tr.rotation, TargetRotation, Time.deltaTime * 2.0f);

			}else{
				
				Tr.eulerAngles = new Vector3(Mathf.LerpAngle(Tr.eulerAngles.x,QuickShowTarget.eulerAngles.x,  Time.deltaTime * 1), 
				                             Mathf.LerpAngle(Tr.eulerAngles.y,QuickShowTarget.eulerAngles.y,  Time.deltaTime * 1), 
				                          Mathf.LerpAngle(Tr.eulerAngles.z,QuickShowTarget.eulerAngles.z,  Time.deltaTime * 1));

			}
									
			// The show ends only after 1.5 seconds spent within 0.75 units.
			if(TargetDis < 0.75f){
				
				QuickShowTimer += Time.deltaTime;

				if(QuickShowTimer > 1.5f){
					QuickShowTimer = 0;
					QuickShowTarget = null;
				}

			}


		}


		if (StartAnimation) {
						
			if(CameraWaypoints != null && CameraWaypoints.Length > 0){
				
				if(QuickShowTarget != null){
					QuickShowTarget = null;
					QuickShowTimer = 0;
				}

				// With no current quest and the tutorial done, the fly-through is skipped at once.
				if(QuestHandler.Instance.CurrentQuest == null && GameManager.Instance.TutorialFinished){
					SkipStartAnimation();
					return;
				}

				
				Vector3 LookAtPos = CameraWaypoints[StartAnimationInt].eulerAngles;
				Vector3 CamPos = CameraWaypoints[StartAnimationInt].position;
				
				// At index 0 the camera snaps onto the waypoint, so the distance is 0 and the next
				// waypoint is taken on this same frame.
				if(StartAnimationInt == 0){
					Tr.position = CamPos;
					Tr.eulerAngles = LookAtPos;
				}
				
				// Travels at 10 units per second. The 20 unit threshold below chooses between
				// facing along the waypoint's forward ray and matching its rotation, as QuickShow
				// does.
				Tr.position = Vector3.MoveTowards(Tr.position, CamPos, Time.deltaTime * 10);
				
				float CamDis = Vector3.Distance(Tr.position,CamPos);

				if(CamDis > 20){
					
					RaycastHit theHit;
					Vector3 Hitpos = CamPos;

					if (Physics.Raycast(CamPos, CameraWaypoints[StartAnimationInt].forward, out theHit, 100)) {
						Hitpos = theHit.point;
					}

					Quaternion TargetRotation = Quaternion.LookRotation(Hitpos - Tr.position);
					Tr.rotation = Quaternion.Slerp(Tr.rotation, TargetRotation, Time.deltaTime * 2.0f);

				}else{
					
					Tr.eulerAngles = new Vector3(Mathf.LerpAngle(Tr.eulerAngles.x,LookAtPos.x,  Time.deltaTime * 1), 
					                             Mathf.LerpAngle(Tr.eulerAngles.y,LookAtPos.y,  Time.deltaTime * 1), 
					                             Mathf.LerpAngle(Tr.eulerAngles.z,LookAtPos.z,  Time.deltaTime * 1));
				}


				// Within 0.75 units the next waypoint is taken; passing the last one ends the
				// animation and resets the index to 0.
				if(CamDis < 0.75f){

					StartAnimationInt += 1;

					if (StartAnimationInt >= CameraWaypoints.Length){
						SkipStartAnimation();
					}

					// The checks use the index after the increment. During the tutorial, reaching
					// waypoints 2, 4 and 6 opens the quest-giver hint, and reaching 8 opens the
					// big bird hint.
					if(!GameManager.Instance.TutorialFinished){


						if(StartAnimationInt == 2 || StartAnimationInt == 4 || StartAnimationInt == 6){
							DialogHandler.Instance.OpenDialog("Tutorial","These people have found your feathers.\nTalk to them to receive quests.",DialogHandler.Instance.CloseDialog,null,false,null,UIHandler.Instance.Img_Alpha0);
						}

						if(StartAnimationInt == 8){
							DialogHandler.Instance.OpenDialog("Tutorial","This is big bird.\nOnce you have all the feathers\nhe can give you your final quest.",DialogHandler.Instance.CloseDialog,null,false,null,UIHandler.Instance.Img_Alpha0);
						}

					}

				}

			}else{
				// With no waypoints, the start animation ends immediately.
				SkipStartAnimation();
			}

			return;
		}
	}

	void FixedUpdate () {

		// Following is skipped while a scripted move controls the camera.
		if (StartAnimation || QuickShowTarget != null)
			return;

		// Only when all four conditions hold does the camera move to the dialog view: position
		// lerps at FollowSpeed, and each Euler angle eases at rate 1.
		if (DialogHandler.Instance.CurrentInteraction != null 
		    && DialogHandler.Instance.CurrentInteraction.InteractionActive 
		        && DialogHandler.Instance.DialogMenuActive && DialogHandler.Instance.CurrentInteraction.CameraView != null) {
						
			Tr.position = Vector3.Lerp (Tr.position, DialogHandler.Instance.CurrentInteraction.CameraView.position, FollowSpeed * Time.deltaTime);
			Tr.eulerAngles = new Vector3(Mathf.LerpAngle(Tr.eulerAngles.x,DialogHandler.Instance.CurrentInteraction.CameraView.eulerAngles.x,  Time.deltaTime * 1), 
			                             Mathf.LerpAngle(Tr.eulerAngles.y,DialogHandler.Instance.CurrentInteraction.CameraView.eulerAngles.y,  Time.deltaTime * 1), 
			                             Mathf.LerpAngle(Tr.eulerAngles.z,DialogHandler.Instance.CurrentInteraction.CameraView.eulerAngles.z,  Time.deltaTime * 1));

		} else {

			distanceToTarget = Vector3.Distance (Tr.position, Target.position);

			WantedPosition = Tr.position;

			// Uses last frame's distanceToWanted. A gap above Distance-2 aims at Distance from the
			// target, otherwise at MinDistance, along the current target-to-camera direction; e.g.
			// with Distance 7, a gap over 5 aims 7 units away.
			if (distanceToWanted > Distance - 2) {
				WantedPosition = Target.position + ((Tr.position - Target.position).normalized * Distance);
			} else {
				WantedPosition = Target.position + ((Tr.position - Target.position).normalized * MinDistance);
			}

			distanceToWanted = Vector3.Distance (WantedPosition, Tr.position);

			if (distanceToTarget < 2.5f) {
				CameraToCloseMultiplier = 3.0f;
			} else {
				CameraToCloseMultiplier = 1.0f;
			}

			// Height is measured from the target's y, so the vertical offset is set apart from the
			// horizontal follow.
			Tr.position = Vector3.Lerp (Tr.position, new Vector3 (WantedPosition.x, Target.position.y + Height, WantedPosition.z), FollowSpeed * Time.deltaTime);

			// A second lerp pulls the camera toward a point Distance behind the target's facing,
			// keeping the height just set.
			BehindTarget = Target.position + -Target.forward * Distance;
			Tr.position = Vector3.Lerp (Tr.position, new Vector3 (BehindTarget.x, Tr.position.y, BehindTarget.z), Time.deltaTime * CameraToCloseMultiplier);

			// Orbiting is ignored while the quest menu is open.
			if (Input.touchCount > 0 && !UIHandler.Instance.UI_QuestMenu.activeSelf) {

				for (int i = 0; i < Input.touchCount; i++) {

					if (Input.touches [i].fingerId != LastFingerId)
						continue;
			
					if (Input.touches [i].position.y > Screen.height / 2.5f) {

						// A horizontal drag turns the camera around its up axis and a vertical
						// drag around its right axis, both scaled by OrbitSpeed and frame time.
						X = Input.touches [i].deltaPosition.x * (OrbitSpeed*1) * Time.deltaTime;
						Tr.RotateAround (Target.position, Tr.up, X);

						Y = -Input.touches [i].deltaPosition.y * (OrbitSpeed*1) * Time.deltaTime;
						Tr.RotateAround (Target.position, Tr.right, Y);

						// The player's yaw is set to the camera's, so orbiting also turns the
						// player.
						PlayerController.Instance.Tr.eulerAngles = new Vector3 (PlayerController.Instance.Tr.eulerAngles.x, Tr.eulerAngles.y, PlayerController.Instance.Tr.eulerAngles.z);
					}


				}
			}

			// Runs after all movement, so the camera ends the step aimed at the target plus
			// LookAtOffSet.
			Tr.LookAt (Target.position + LookAtOffSet);
		}

	}

	public void QuickShow(Transform Target){

		QuickShowTimer = 0;
		QuickShowTarget = Target;

	}

	/// <summary>
	/// Clears the waypoint list and index, so another fly-through needs CameraWaypoints set again
	/// and StartAnimation turned on.
	/// </summary>
	public void SkipStartAnimation(){

		Debug.Log ("SkipStartAnimation");

		StartAnimationInt = 0;
		StartAnimation = false;
		CameraWaypoints = null;
		UIHandler.Instance.HideUI (UIHandler.Instance.UI_SkipCameraStartAnimation);

	}

}
