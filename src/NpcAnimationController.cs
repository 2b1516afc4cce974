/*
 * Drives an NPC's Animator. Sitting NPCs get a Sit trigger 0.25 s after each enable, and the
 * others fire a random idle trigger about every 8 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NpcAnimationController : MonoBehaviour
{
    public bool IsSitting;
    Animator Ani;
    float tim;

    void OnEnable()
    {
        Ani = GetComponent<Animator>();
        StartCoroutine(DelayedStart());
    }

    IEnumerator DelayedStart()
    {
        yield return new WaitForSeconds(0.25f);
        if (IsSitting)
        {
            Ani.SetTrigger("Sit");
        }
    }

    void Update()
    {
        if (!IsSitting)
        {
            tim += Time.deltaTime;
            if (tim > 8)
            {
                tim = 0;
                // Integer Random.Range excludes its upper bound, so the trigger is Idle_1, Idle_2
                // or Idle_3.
                Ani.SetTrigger("Idle_" + UnityEngine.Random.Range(1, 4));
            }
        }
    }
}
