/*
 * Highlights the joystick arrow that matches the joystick's current direction. Start takes the
 * first four children as arrow images, in the order Up, Down, Left, Right, and records their
 * starting local positions; child 4 is kept as the central piece. On each direction change the
 * other arrows get their normal sprite, scale and position back. The chosen arrow then gets its
 * highlight sprite, is scaled to 1.2 and moves to its configured spot.
 */
using UnityEngine;
using RalteRix.Joystick;
using UnityEngine.UI;
using RalteRix.Singletons;
using RalteRix.Managers;

namespace RalteRix.UI
{
    public class UIJoystickShow : MonoBehaviour
    {
        private MyJoystickControl m_MyJoystickControl;
        private UIResourceManager m_UIRM;

        [SerializeField]
        private Image[] DistanceImgs = new Image[4];
        [SerializeField]
        private Vector3[] m_pos = new Vector3[4];

        /// <summary>
        /// Rest positions captured in Start so ResetImage can put the arrows back.
        /// </summary>
        private Vector3[] m_Restore = new Vector3[4];

        public GameObject m_Central;

        private void Start()
        {
            m_UIRM = SingletonTemplate<UIResourceManager>.GetInstance();
            m_MyJoystickControl = FindObjectOfType<MyJoystickControl>();
            m_MyJoystickControl.OnCurDirectionChange += OnCurDirectionChangeCallBack;
            for (int i = 0; i < DistanceImgs.Length; i++)
            {
                DistanceImgs[i] = transform.GetChild(i).GetComponent<Image>();
                m_Restore[i] = transform.GetChild(i).localPosition;
            }
            m_Central = transform.GetChild(4).gameObject;
        }

        private void OnCurDirectionChangeCallBack()
        {
            switch (m_MyJoystickControl.CurDirection)
            {
                case State.EDirection.Origin:
                    // Null matches no arrow, so all four are reset.
                    ResetImage(null, "Direction_");
                    break;
                case State.EDirection.Up:
                    ResetImage(DistanceImgs[0], "Direction_");
                    // Arrow i uses sprite "Direction1_" plus i when highlighted and "Direction_"
                    // plus i at rest, so Up uses "Direction1_0" and "Direction_0".
                    m_UIRM.SetUIJoyStickImg(DistanceImgs[0], "Direction1_0");
                    DistanceImgs[0].transform.localScale = new Vector3(1.2f,1.2f,1);
                    DistanceImgs[0].transform.localPosition = m_pos[0];
                    break;
                case State.EDirection.Down:
                    ResetImage(DistanceImgs[1], "Direction_");
                    m_UIRM.SetUIJoyStickImg(DistanceImgs[1], "Direction1_1");
                    DistanceImgs[1].transform.localScale = new Vector3(1.2f, 1.2f, 1);
                    DistanceImgs[1].transform.localPosition = m_pos[1];
                    break;
                case State.EDirection.Left:
                    ResetImage(DistanceImgs[2], "Direction_");
                    m_UIRM.SetUIJoyStickImg(DistanceImgs[2], "Direction1_2");
                    DistanceImgs[2].transform.localScale = new Vector3(1.2f, 1.2f, 1);
                    DistanceImgs[2].transform.localPosition = m_pos[2];
                    break;
                case State.EDirection.Right:
                    ResetImage(DistanceImgs[3], "Direction_");
                    m_UIRM.SetUIJoyStickImg(DistanceImgs[3], "Direction1_3");
                    DistanceImgs[3].transform.localScale = new Vector3(1.2f, 1.2f, 1);
                    DistanceImgs[3].transform.localPosition = m_pos[3];break; 
            }
        }

        private void OnDestroy()
        {
            m_MyJoystickControl.OnCurDirectionChange -= OnCurDirectionChangeCallBack;
        }

        /// <summary>
        /// The arrow passed in is skipped so it can be highlighted next. Every other arrow goes
        /// back to its rest sprite, a scale of one and its recorded position.
        /// </summary>
        private void ResetImage(Image img,string name)
        {
            for (int i = 0; i < DistanceImgs.Length; i++)
            {
                if(DistanceImgs[i]!=img)
                {
                    m_UIRM.SetUIJoyStickImg(DistanceImgs[i], name + i);
                    DistanceImgs[i].transform.localScale = Vector3.one;
                    DistanceImgs[i].transform.localPosition = m_Restore[i];
                }
            }
        }
    }
}
