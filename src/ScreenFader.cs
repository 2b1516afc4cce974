/*
 * Full-screen Image fader whose Update runs only while the component is enabled. StartFadeIn and
 * StartFadeOut set the direction and enable it; Update moves alpha until it reaches 1 or 0, sets
 * the matching Done flag and disables itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenFader : MonoBehaviour
{
    public static ScreenFader Instance;
    public bool StartWithFadeOut = true;
    Image Fader;
    public float FadeSpeed = 0.1f;
    public bool FadingIn, FadingOut;
    [HideInInspector]
    public bool FadingInDone, FadingOutDone;
    Color FC;
    void Awake()
    {
        Instance = this;
        Fader = GetComponent<Image>();
    }
    void Start()
    {
        // Disabled by default; with StartWithFadeOut the alpha starts at 0.99 and StartFadeOut
        // re-enables the component.
        enabled = false;
        FC = Fader.color;
        FC.a = 0;
        if (StartWithFadeOut)
        {
            FC.a = 0.99f;
            Fader.color = FC;
            StartFadeOut();
        }
        Fader.color = FC;
    }

    public void StartFadeIn()
    {
        FadingIn = true;
        FadingOut = false;
        FadingInDone = false;
        FadingOutDone = false;
        Fader.enabled = true;
        enabled = true;
    }
    public void StartFadeOut()
    {
        FadingIn = false;
        FadingOut = true;
        FadingInDone = false;
        FadingOutDone = false;
        Fader.enabled = true;
        enabled = true;
    }

    public void SetAlphaZero()
    {
        FC = Fader.color;
        FC.a = 0;
        Fader.color = FC;

        FadingOutDone = true;
        FadingIn = false;
        FadingOut = false;
        Fader.enabled = false;
        enabled = false;
    }

    void Update()
    {
        FC = Fader.color;
        if (FadingIn)
        {
            // With FadeSpeed 0.1 alpha changes by 1 per second, so a full fade takes about one
            // second.
            FC.a += FadeSpeed * (Time.deltaTime * 10);
        }
        if (FadingOut)
        {
            FC.a -= FadeSpeed * (Time.deltaTime * 10);
        }

        Fader.color = FC;

        if (FC.a <= 0 && FadingOut)
        {
            FadingOutDone = true;
            FadingIn = false;
            FadingOut = false;
            Fader.enabled = false;
            enabled = false;
        }
        // After fading in the Image stays enabled and opaque; only a fade-out or SetAlphaZero
        // hides it.
        if (FC.a >= 1 && FadingIn)
        {
            FadingInDone = true;
            FadingIn = false;
            FadingOut = false;
            enabled = false;
        }

    }

    public void ShowAdvertisement()
    {
    }
} 
