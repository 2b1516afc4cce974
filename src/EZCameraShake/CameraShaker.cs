/*
 * Keeps a list of shakes added by Shake and, each frame, sums their offsets into position and
 * rotation offsets about the rest pose captured in Start. When the last shake ends, the transform
 * is put back exactly on the rest pose.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake
{
    /// <summary>
    /// Sits on the camera and moves and turns its local transform about the rest pose while shakes
    /// last, then puts it back.
    /// </summary>
    public class CameraShaker : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so with several shakers this refers to the last one to wake.
        /// </summary>
        public static CameraShaker Instance;

        Vector3 restPosition;
        Vector3 restRotation;
        List<CameraShakeInstance> shakes = new List<CameraShakeInstance>();

        void Awake()
        {
            Instance = this;
        }

        void Start()
        {
            restPosition = transform.localPosition;
            restRotation = transform.localEulerAngles;
        }

        public void Shake(CameraShakeInstance shake)
        {
            shakes.Add(shake);
        }

        void Update()
        {
            // With no shakes the transform is left alone, so other code may move the camera
            // between shakes.
            if (shakes.Count == 0)
            {
                return;
            }

            Vector3 position = Vector3.zero;
            Vector3 rotation = Vector3.zero;
            for (int i = 0; i < shakes.Count; i++)
            {
                // UpdateShake also advances the shake's age, so each instance must be updated once
                // per frame.
                Vector3 shake = shakes[i].UpdateShake();
                position += CameraUtilities.MultiplyVectors(shake, shakes[i].PositionInfluence);
                rotation += CameraUtilities.MultiplyVectors(shake, shakes[i].RotationInfluence);
            }
            // Finished shakes are dropped after this frame's sum. When none are left, that sum is
            // discarded and the rest pose is restored.
            shakes.RemoveAll(s => !s.IsShaking);

            if (shakes.Count == 0)
            {
                transform.localPosition = restPosition;
                transform.localEulerAngles = restRotation;
            }
            else
            {
                transform.localPosition = restPosition + position;
                transform.localEulerAngles = restRotation + rotation;
            }
        }
    }
}
