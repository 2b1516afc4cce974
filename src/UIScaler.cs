/*
 * Pulses a UI element's scale between its starting scale and that scale times Size. An Endless
 * scaler runs from the start. Other scalers are disabled in Awake, and Pulse5 or SinglePulse reset
 * the scale, choose a mode and enable the component. Update moves the scale each frame and
 * disables the component when its mode ends. OnDisable then restores the starting scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScaler : MonoBehaviour
{
    #region Variables
    private Image IMG;
    private Transform TR;
    /// <summary>
    /// The rest scale captured in Awake; every stop and every disable returns to it.
    /// </summary>
    private Vector3 StartScale;
    private bool S;
    public float Size = 0.1f;
    public float Speed = 2f;
    public bool Endless;
    private float tim;
    public bool SinglePulseBool;
    private bool Pulse_5;
    private bool Pulse_Single;
    public bool Shrink;
    private float DistanceToStart;
    private float DistanceToSized;
    #endregion

    #region Functions

    private void Awake()
    {
        TR = transform;
        IMG = GetComponent<Image>();
        StartScale = transform.localScale;
        Debug.Log(transform.localScale);
        // Non-endless scalers wait for Pulse5 or SinglePulse to enable them.
        if (!Endless)
            enabled = false;
    }
    void Update()
    {
        // Shrink true moves toward the rest scale and false toward StartScale * Size; the 0.1
        // thresholds below flip it at each end.
        if(Shrink)
        {
            TR.localScale = Vector3.MoveTowards(TR.localScale, StartScale, Time.deltaTime * Speed);
        }
        else
        {
            // With StartScale (1,1,1), Size 0.1 and Speed 2, the target is (0.1,0.1,0.1),
            // approached at 2 units of distance per second.
            TR.localScale = Vector3.MoveTowards(TR.localScale, StartScale * Size, Time.deltaTime * Speed); 
        }
        DistanceToStart = Vector3.Distance(TR.localScale, StartScale);
        DistanceToSized = Vector3.Distance(TR.localScale, StartScale * Size);

        if (DistanceToStart < 0.1f)
            Shrink = false;
        if (DistanceToSized < 0.1f)
            Shrink = true;

        if (Pulse_5)
        {
            tim = tim + Time.deltaTime;

            // Stops at the first return to the rest scale after 5 seconds, so the pulse can run
            // somewhat past 5 seconds.
            if(tim > 5 && DistanceToStart < 0.1f)
            {
                tim = 0f;
                TR.localScale = StartScale;
                enabled = false;
            }
        }

        if (Pulse_Single)
        {
            // The element must first reach the sized scale; only the return to the start after
            // that ends the single pulse.
            if (DistanceToSized < 0.1f)
                SinglePulseBool = true;

            if (SinglePulseBool && DistanceToStart < 0.1f)
            {
                TR.localScale = StartScale;
                Pulse_Single = false;
                SinglePulseBool = false;
                enabled = false;
            }
        }
    }

    /// <summary>
    /// Also restores the scale when other code disables the component in mid-pulse.
    /// </summary>
    private void OnDisable()
    {
        TR.localScale = StartScale;
    }

    public void Pulse5()
    {
        // TR is normally cached in Awake; this fills it if a pulse is requested before Awake has
        // run.
        if (TR == null)
            TR = transform;

        TR.localScale = StartScale;
        Pulse_5 = true;
        tim = 0f;
        enabled = true;
    }

    public void SinglePulse()
    {
        if (TR == null)
            TR = transform;

        TR.localScale = StartScale;
        Pulse_Single = true;
        tim = 0f;
        enabled = true;
    }

    #endregion
}
