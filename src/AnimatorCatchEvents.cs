/*
 * Forwards an animation event to the shared AudioManager so animations can trigger footstep
 * sounds.
 */
using UnityEngine;

public class AnimatorCatchEvents : MonoBehaviour
{
    public void Play_FX_FootSteps()
    {
        AudioManager.Instance.Play_FX_FootSteps();
    }
}
