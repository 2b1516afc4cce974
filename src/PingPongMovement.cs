/*
 * Slides the object between its start position and start plus TargetPosition, in local or world
 * space, without stopping.
 */
using UnityEngine;

public class PingPongMovement : MonoBehaviour 
{
	public Vector3 TargetPosition;
	private Transform Tr;
	private Vector3 StartPosition;
	public float Speed = 1f;
	public bool UseLocal = true;

	// Use this for initialization
	void Start () 
	{
		Tr = transform;
		if(UseLocal)
		{
			StartPosition = Tr.localPosition;
		}
		else
		{
			StartPosition = Tr.position;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Z goes 0→1→0, so a round trip takes 2 / Speed seconds, which is 2 seconds at the default
		// Speed of 1.
		float Z = Mathf.PingPong(Time.time * Speed, 1);
		
		if(UseLocal)
		{
			transform.localPosition = Vector3.Lerp(StartPosition,StartPosition + TargetPosition, Z);     
		}
		else
		{
			transform.position = Vector3.Lerp(StartPosition,StartPosition + TargetPosition, Z);     
		}
	}
}
