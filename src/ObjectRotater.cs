/*
 * Turns the object in periodic steps about the chosen axes if Start found a Player-tagged object,
 * and can start it at a random orientation. Update counts frames and calls RotateNow, and
 * RandomRotation uses the same axis checks with random angles.
 */
using UnityEngine;

public class ObjectRotater : MonoBehaviour 
{
	public bool Xaxis;
	public bool Yaxis = true;
	public bool Zaxis;
	
	public float Speed = 350;
	public bool DeactivateOnStart = true;
	public bool WorldSpace;
	public bool RandomRotationAtStart;
	private Transform Tr;

	private Transform Player;
	private int tim;
	private int rantim;
	private bool CloseBy;
		
   void Start () 
    {
		Tr = transform;
        if (DeactivateOnStart)
        {
            // With DeactivateOnStart set, the component disables itself, so Update runs only if
            // something enables it again.
            this.enabled = false;
        }
		if(RandomRotationAtStart)
		{
			RandomRotation();
		}
		// Integer Random.Range excludes 50, so a step happens every 21 to 50 frames, counted in
		// frames rather than seconds.
		rantim = Random.Range(20, 50);
		GameObject Obj = GameObject.FindGameObjectWithTag("Player"); 
		if (Obj)
		{
			Player = Obj.transform;
		}
    }

    void Update () 
    {
		if(Player != null)
			{ 
				tim ++;
				if (tim > rantim)
				{
					tim = 0;
					Speed = 45; 
					RotateNow();
				}
			}
	}
	public void RandomRotation()
	{
		if (WorldSpace)
		{
			if (Yaxis)
			    Tr.Rotate(0, Random.Range(0,360), 0, Space.World);
			if (Xaxis)
			    Tr.Rotate(Random.Range(0,360), 0, 0, Space.World);
			if (Zaxis)
			    Tr.Rotate(0, 0, Random.Range(0,360), Space.World);
		}
		else
		{
			if (Yaxis)
			    Tr.Rotate(0, Random.Range(0,360), 0, Space.Self);
			if (Xaxis)
			    Tr.Rotate(Random.Range(0,360), 0, 0, Space.Self);
			if (Zaxis)
			    Tr.Rotate(0, 0 , Random.Range(0,360), Space.Self);
		}
	}
	public void RotateNow()
	{
		// World-space steps add Speed degrees at once, 45 per step, while local steps scale Speed
		// by Time.deltaTime.
		if (WorldSpace)
		{
			if (Yaxis)
			    Tr.Rotate(0, Speed, 0, Space.World);
			if (Xaxis)
			    Tr.Rotate(Speed, 0, 0, Space.World);
			if (Zaxis)
			    Tr.Rotate(0, 0, Speed, Space.World);
		}
		else
		{
			if (Yaxis)
			    Tr.Rotate(0, Speed * Time.deltaTime, 0, Space.Self);
			if (Xaxis)
			    Tr.Rotate(Speed * Time.deltaTime, 0, 0, Space.Self);
			if (Zaxis)
			    Tr.Rotate(0, 0 , Speed * Time.deltaTime, Space.Self);
		}
	}
}
