/*
 * Keeps this object's rotation matched to the joystick's current direction. On Start it finds the
 * scene's MyJoystickControl, subscribes to its direction-change event and applies the current
 * direction once, then reapplies it on every change and unsubscribes when destroyed.
 */
using UnityEngine;
using RalteRix.Joystick;
using RalteRix.State;

namespace RalteRix.Effects
{
    public class AddSpeedEffect : MonoBehaviour
    {
        private MyJoystickControl m_JoyStickControl;
        private void Start()
        {
            m_JoyStickControl = FindObjectOfType<MyJoystickControl>();
            m_JoyStickControl.OnCurDirectionChange += OnCurDirectionChange;
            // Applied once here so the rotation is right before the first change event arrives.
            StartSet();
        }
        private void StartSet()
        {
            // Origin and unlisted values keep the last rotation; the four directions set only the
            // z angle, with Left at 0, Right opposite at 180, and Up and Down at 270 and 90.
            switch (m_JoyStickControl.CurDirection)
            {
                case EDirection.Origin:
                    break;
                case EDirection.Up:
                    transform.eulerAngles = new Vector3(0, 0, 270);
                    break;
                case EDirection.Down:
                    transform.eulerAngles = new Vector3(0, 0, 90);
                    break;
                case EDirection.Left:
                    transform.eulerAngles = new Vector3(0, 0, 0);
                    break;
                case EDirection.Right:
                    transform.eulerAngles = new Vector3(0, 0, 180);
                    break;
                default:
                    break;
            }
        }
        private void OnCurDirectionChange()
        {
            StartSet();
        }
        private void OnDestroy()
        {
            m_JoyStickControl.OnCurDirectionChange -= OnCurDirectionChange;
        }
    }
}
