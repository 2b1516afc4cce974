/*
 * Moves the object back and forth along its x axis, reversing direction each time Timer passes
 * Distance seconds.
 */
using UnityEngine;

public class ObjectMoveNow : MonoBehaviour 
{
	private float Timer;
	private bool Move;
	public float Distance = 2;
	public float Speed = 2;
	public bool UseLocal = true;
	
	void Start()
	{}
	void Update()
	{
		Timer += Time.deltaTime;
		// Distance counts seconds, so each leg covers about Speed × Distance, which is 2 × 2 = 4
		// units by default.
		if (Timer > Distance)
		{
			Timer = 0;
			Move = !Move;
		}
		if (Move)
		{
			if (UseLocal)
			{
				transform.Translate( Speed * Time.deltaTime,0, 0, Space.Self);
			}
			else
			{
				transform.Translate( Speed * Time.deltaTime,0, 0, Space.World);
			}
		}
		else
		if (UseLocal)
		{
			transform.Translate(-Speed * Time.deltaTime,0, 0, Space.Self);
		}
		else
		{
			transform.Translate(-Speed * Time.deltaTime,0, 0, Space.World);
		}
	}
}
