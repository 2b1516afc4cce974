using UnityEngine;

namespace EZCameraShake
{
    public static class CameraShakePresets
    {
        /// <summary>
        /// A short, sharp bump: magnitude 2.5, roughness 4, in over 0.1 s and out over 0.75 s.
        /// </summary>
        public static CameraShakeInstance Bump
        {
            get
            {
                CameraShakeInstance c = new CameraShakeInstance(2.5f, 4, 0.1f, 0.75f);
                c.PositionInfluence = Vector3.one * 0.15f;
                c.RotationInfluence = Vector3.one;
                return c;
            }
        }
    }
}
