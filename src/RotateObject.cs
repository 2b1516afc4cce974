/*
 * Spins the object about the world up axis at 15 degrees per second.
 */
using UnityEngine;

public class RotateObject : MonoBehaviour 
{
	void Start () {
		
	}
	
	void Update () 
	{
		transform.Rotate(Vector3.up * Time.deltaTime * 15, Space.World);
	}
}
