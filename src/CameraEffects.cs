/*
 * Switches the global fog between underwater and area settings depending on whether this object is
 * below the water plane found by tag. The two flags make each switch write RenderSettings once per
 * transition instead of every frame. CheckForWaterPlane looks up the plane again.
 */
using UnityEngine;

public class CameraEffects : MonoBehaviour {

	public static CameraEffects Instance;

	public Transform TargetWaterPlane;

	Transform Tr;

	public bool ActivateWaterEffect;

	public Color UnderwaterFogColor;
	public Vector2 UnderwaterFogDistance;

	public Color AreaFogColor;
	public Vector2 AreaFogDistance;

	bool WaterFogActivated;
	bool AreaFogActivated;

	void Awake(){
		Instance = this;
		Tr = transform;
	}
	
	void Update(){

		if (TargetWaterPlane != null) {

			// The 0.25 margin counts the camera as underwater slightly above the plane; e.g. a
			// plane at y=2 switches below y=2.25.
			if(Tr.position.y < TargetWaterPlane.position.y + 0.25f){
				ActivateWaterEffect = true;
			}else{
				ActivateWaterEffect = false;
			}

		} else {
			ActivateWaterEffect = false;
		}

		if (ActivateWaterEffect) {

			if(!WaterFogActivated){
				WaterFogActivated = true;
				AreaFogActivated = false;
				RenderSettings.fogColor = UnderwaterFogColor;
				RenderSettings.fogStartDistance = UnderwaterFogDistance.x;
				RenderSettings.fogEndDistance = UnderwaterFogDistance.y;
				RenderSettings.fog = true;
			}

		} else {
			
			if(!AreaFogActivated){
				AreaFogActivated = true;
				WaterFogActivated = false;
				RenderSettings.fogColor = AreaFogColor;
				RenderSettings.fogStartDistance = AreaFogDistance.x;
				RenderSettings.fogEndDistance = AreaFogDistance.y;
				RenderSettings.fog = true;
			}
			
			


		}

	}

	public void CheckForWaterPlane(){

		// Cleared first so that, with no "WaterPlane" tagged object, no old plane remains and
		// Update falls back to area fog.
		TargetWaterPlane = null;

		GameObject WaterPlane = GameObject.FindGameObjectWithTag("WaterPlane");

		if (WaterPlane != null) {
			TargetWaterPlane = WaterPlane.transform;
		}

	}
}
