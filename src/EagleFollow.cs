using UnityEngine;

public class EagleFollow : MonoBehaviour
{
    Transform Tr;
    public Transform Target;
    public float FollowSpeed = 2f;
    // Start is called before the first frame update
    void Start()
    {
        Tr = transform;
    }

    // Update is called once per frame
    void Update()
    {
        // Lerp by FollowSpeed * deltaTime closes that fraction of the gap each frame, e.g. 2 *
        // 0.016 ≈ 3% at 60 fps, so the eagle eases in and never quite arrives.
        Tr.position = Vector3.Lerp(Tr.position, Target.position, FollowSpeed * Time.deltaTime);
        // LerpAngle wraps across 0/360, so a turn from 350 to 10 goes 20 degrees instead of 340.
        Tr.eulerAngles = new Vector3(Mathf.LerpAngle(Tr.eulerAngles.x, Target.eulerAngles.x, Time.deltaTime * 2), Mathf.LerpAngle(Tr.eulerAngles.y, Target.eulerAngles.y, Time.deltaTime * 2), Mathf.LerpAngle(Tr.eulerAngles.z, Target.eulerAngles.z, Time.deltaTime * 2));
        
    }
}
