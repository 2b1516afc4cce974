// Stand-in for Unity's Standard Assets cross-platform input (the on-screen joysticks): not on
// this machine. A Joystick sets its virtual axes; GetAxis reads them.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>The value a joystick set on this axis, 0 for an axis nobody set.</summary>
        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0f;

        internal static void SetAxis(string name, float value)
        {
            if (!string.IsNullOrEmpty(name))
            {
                axes[name] = value;
            }
        }
    }

    /// <summary>The on-screen stick; the host drags it and lets it go.</summary>
    public class Joystick : MonoBehaviour
    {
        public string horizontalAxisName = "Horizontal";
        public string verticalAxisName = "Vertical";

        /// <summary>How far the stick is pushed, 0..1.</summary>
        public float Power;

        /// <summary>Host: drags the stick to (h, v), each -1..1.</summary>
        public void Drag(float h, float v)
        {
            var d = new Vector2(h, v);
            float m = d.magnitude;
            if (m > 1f)
            {
                h /= m;
                v /= m;
            }
            CrossPlatformInputManager.SetAxis(horizontalAxisName, h);
            CrossPlatformInputManager.SetAxis(verticalAxisName, v);
            Power = Mathf.Min(1f, m);
        }

        /// <summary>Host: lets the stick go.</summary>
        public void Release() => Drag(0f, 0f);
    }
}
