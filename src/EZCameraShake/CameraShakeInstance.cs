using UnityEngine;

namespace EZCameraShake
{
    /// <summary>
    /// One shake: smooth noise scaled by Magnitude, whose speed is set by Roughness, faded in over
    /// the fade-in time and out over the fade-out time.
    /// </summary>
    public class CameraShakeInstance
    {
        public float Magnitude;
        public float Roughness;
        public Vector3 PositionInfluence;
        public Vector3 RotationInfluence;

        float fadeInDuration;
        float fadeOutDuration;
        float age;
        float tick;

        public CameraShakeInstance(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            Magnitude = magnitude;
            Roughness = roughness;
            fadeInDuration = fadeInTime;
            fadeOutDuration = fadeOutTime;
            tick = Random.Range(-100f, 100f);
        }

        public bool IsShaking
        {
            get { return age < fadeInDuration + fadeOutDuration; }
        }

        /// <summary>
        /// Advances the shake by one frame and returns its offset, each axis in -Magnitude/2 to
        /// Magnitude/2 at full strength.
        /// </summary>
        public Vector3 UpdateShake()
        {
            float fade = age < fadeInDuration ? age / fadeInDuration : 1f - (age - fadeInDuration) / fadeOutDuration;
            fade = Mathf.Clamp01(fade);
            Vector3 noise = new Vector3(Mathf.PerlinNoise(tick, 0f) - 0.5f, Mathf.PerlinNoise(0f, tick) - 0.5f, Mathf.PerlinNoise(tick, tick) - 0.5f);
            tick += Time.deltaTime * Roughness * fade;
            age += Time.deltaTime;
            return noise * Magnitude * fade;
        }
    }
}
