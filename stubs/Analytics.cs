// Stand-in for the Google Universal Analytics plug-in (Strobotnik.GUA): the analytics service is
// not rebuilt here; each hit is logged.
using UnityEngine;

namespace Strobotnik.GUA
{
    public class Analytics : MonoBehaviour
    {
        public static Analytics gua;

        void Awake()
        {
            gua = this;
        }

        public void sendEventHit(string eventCategory, string eventAction, string eventLabel = null, int eventValue = -1)
        {
            Debug.Log("Analytics event: " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + eventValue);
        }
    }
}
