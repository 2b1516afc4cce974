/*
 * Keeps this object at Target's x and z, 0.1 units above the ground found by a downward raycast of
 * up to 30 units, or 1 unit below Target when nothing is hit.
 */
using UnityEngine;

public class Shadow : MonoBehaviour
{

	public Transform Target;
	Transform Tr;
	int FrameSkip;
	Vector3 LastPos;
	Transform Parent;
	void Start ()
	{
		Tr = transform;
		Parent = Tr.parent;
		LastPos = new Vector3(Target.position.x,Tr.position.y,Target.position.z);
	}
	void Update ()
	{
		if(Target != null)
		{
			FrameSkip ++;
			if(FrameSkip >= 1)
			{
				FrameSkip = 0;
				RaycastHit hit;
				if(Physics.Raycast(Target.position,-Vector3.up,out hit,30))
				{
					LastPos = new Vector3(Target.position.x,hit.point.y + 0.1f,Target.position.z);
				}else
				{
					LastPos = new Vector3(Target.position.x,Target.position.y - 1f,Target.position.z);
				}
			}
			Tr.position = LastPos;
		}
	}
}
