// Stand-in for Unity Standard Assets' MouseLook as this game changed it: the mouse turns the body in yaw and the
// camera in pitch (clamped), at the speed the settings store in PlayerPrefs ("MouseSpeed").
using System;
using UnityEngine;

namespace UnityStandardAssets.Characters.FirstPerson
{
    [Serializable]
    public class MouseLook
    {
        public float XSensitivity = 2f;
        public float YSensitivity = 2f;
        public bool clampVerticalRotation = true;
        public float MinimumX = -90f;
        public float MaximumX = 90f;

        Quaternion m_CharacterTargetRot = Quaternion.identity;
        Quaternion m_CameraTargetRot = Quaternion.identity;

        public void Init(Transform character, Transform camera)
        {
            m_CharacterTargetRot = character.localRotation;
            m_CameraTargetRot = camera.localRotation;
        }

        /// <summary>Game addition: takes the rotations the code gave body and camera as the new look targets.</summary>
        public void UpdateLookRotation(Transform character, Transform camera)
        {
            Init(character, camera);
        }

        /// <summary>Game addition: the look speed chosen in the settings (the slider SettingScript saves).</summary>
        public void InitializeMouseSpeed()
        {
            float speed = PlayerPrefs.GetFloat("MouseSpeed", XSensitivity);
            XSensitivity = speed;
            YSensitivity = speed;
        }

        /// <summary>
        /// Unlike Standard Assets, there is no smoothing or cursor lock in this stub: the targets
        /// are set on the transforms at once.
        /// </summary>
        public void LookRotation(Transform character, Transform camera)
        {
            float yRot = Input.GetAxis("Mouse X") * XSensitivity;
            float xRot = Input.GetAxis("Mouse Y") * YSensitivity;
            m_CharacterTargetRot *= Quaternion.Euler(0f, yRot, 0f);
            m_CameraTargetRot *= Quaternion.Euler(-xRot, 0f, 0f);
            if (clampVerticalRotation)
            {
                m_CameraTargetRot = ClampRotationAroundXAxis(m_CameraTargetRot);
            }
            character.localRotation = m_CharacterTargetRot;
            camera.localRotation = m_CameraTargetRot;
        }

        Quaternion ClampRotationAroundXAxis(Quaternion q)
        {
            q.x /= q.w;
            q.y /= q.w;
            q.z /= q.w;
            q.w = 1f;
            float angleX = Mathf.Clamp(2f * Mathf.Rad2Deg * Mathf.Atan(q.x), MinimumX, MaximumX);
            q.x = Mathf.Tan(0.5f * Mathf.Deg2Rad * angleX);
            return q.normalized;
        }
    }
}
