/*
 * Turns joystick input into hero movement and item use. Start subscribes to the joystick
 * component's events: a drag start sets the touch flag, each drag update maps the stick axes to
 * one of four directions held in CurDirection, and the drag end saves that direction as the last
 * one and resets to Origin. Update then calls the matching HeroManager move method every frame
 * while CurDirection is not Origin, unless the function flag is on or HideJoystick has turned
 * movement off. While the function flag is on, directional presses ask PropManager to use the item
 * at index 0 to 3 instead.
 */
using RalteRix.Managers;
using RalteRix.Players;
using RalteRix.Singletons;
using RalteRix.State;
using RalteRix.UI;
using System;
using UnityEngine;

namespace RalteRix.Joystick
{
    /// <summary>
    /// 人物移动控制 使用ETC摇杆插件控制人物的移动
    /// </summary>
    public class MyJoystickControl : MonoBehaviour
    {
        /// <summary>
        /// Singleton references filled in Start; handlers that use them must not run before Start.
        /// </summary>
        HeroManager m_HeroManager;
        PropManager m_PropManager;
        /// <summary>
        /// ETC摇杆插件
        /// </summary>
        public ETCJoystick m_ETCJoystick;
        /// <summary>
        /// 控制UI摇杆中心点的显示类
        /// </summary>
        public UIJoystickShow m_UIJoystickShow;
        /// <summary>
        /// 功能键按下与否的标识符
        /// </summary>
        public bool m_FunctionDown = false;
        /// <summary>
        /// 摇杆上一次的方向
        /// </summary>
        [SerializeField]
        public EDirection m_LastCurDirection;

        //人物当前所处的方向
        [SerializeField]
        private EDirection m_CurDirection;
        /// <summary>
        /// 人物当前所处的方向
        /// </summary>
        public EDirection CurDirection
        {
            get
            {
                return m_CurDirection;
            }

            // Raises OnCurDirectionChange on every assignment, even with an unchanged value;
            // SustainMove compares before assigning so listeners only hear real changes, while
            // MoveEnd and HideJoystick assign Origin without a check.
            set
            {
                m_CurDirection = value;
                if (OnCurDirectionChange != null)
                {
                    OnCurDirectionChange();
                }
            }
        }
        /// <summary>
        /// 人物当前方向改变的时候发生的事件
        /// </summary>
        public event Action OnCurDirectionChange;

        /// <summary>
        /// 摇杆是否被触摸 主要用在UI触发功能键时判断
        /// </summary>
        public bool m_JoystickMove = false;
        /// <summary>
        /// Movement gate read by the OnPressDirection methods; only HideJoystick changes it, so it
        /// starts true and the hero can move before any HideJoystick call.
        /// </summary>
        private bool m_IsMove = true;


        // Use this for initialization
        void Start()
        {
            // m_ETCJoystick must already be assigned in the Inspector, because its events are used
            // directly below.
            m_HeroManager = HeroManager.GetInstance();
            m_PropManager = PropManager.GetInstance();
            // Writing the backing fields skips the setter, so no direction change event is raised
            // at startup.
            m_CurDirection = EDirection.Origin;
            m_LastCurDirection = EDirection.Origin;
            // Searches the scene for a UIJoystickShow, replacing any value set in the Inspector;
            // HideJoystick depends on the object found here.
            m_UIJoystickShow = FindObjectOfType<UIJoystickShow>();
            m_ETCJoystick.onMoveStart.AddListener(StartMove);
            m_ETCJoystick.onMove.AddListener(SustainMove);
            m_ETCJoystick.onMoveEnd.AddListener(MoveEnd);
            m_ETCJoystick.onDownUp.AddListener(OnDownDirectionUp);
            m_ETCJoystick.onDownDown.AddListener(OnDownDirectionDown);
            m_ETCJoystick.onDownLeft.AddListener(OnDownDirectionLeft);
            m_ETCJoystick.onDownRight.AddListener(OnDownDirectionRight);
        }

        /// <summary>
        /// 开始移动的方法 主要是判断是否为功能键操控
        /// </summary>
        public void StartMove()
        {
            // Clearing the last direction at drag start means m_LastCurDirection stays Origin
            // during a drag and only gets a value from MoveEnd, HideJoystick or a function press.
            m_JoystickMove = true;
            m_LastCurDirection = EDirection.Origin;
        }

        /// <summary>
        /// 摇杆持续触摸方法，主要判断角色所处的八个方位
        /// </summary>
        public void SustainMove()
        {
            // The axis with the larger absolute value wins. Example: X -0.8, Y 0.3 gives Left; X
            // -0.3, Y 0.8 gives Up. On a tie such as X -0.5, Y 0.5 the strict comparison fails, so
            // the sign of Y decides and the result is Up. Because the sign of X is tested first,
            // the two Y branches below run only when X is exactly zero, and with both axes at zero
            // no branch runs and the direction stays as it was.
            if (m_ETCJoystick.axisX.axisValue < 0)
            {
                if ((Mathf.Abs(m_ETCJoystick.axisX.axisValue) > Mathf.Abs(m_ETCJoystick.axisY.axisValue)))
                {
                    //角色左边
                    if (CurDirection != EDirection.Left)
                    {
                        // Comparing first keeps the change event from firing on every drag frame.
                        CurDirection = EDirection.Left;
                    }
                }
                else
                {
                    if (m_ETCJoystick.axisY.axisValue > 0)
                    {
                        //角色上边
                        if (CurDirection != EDirection.Up)
                        {
                            CurDirection = EDirection.Up;
                        }

                    }
                    if (m_ETCJoystick.axisY.axisValue < 0)
                    {
                        //角色下边
                        if (CurDirection != EDirection.Down)
                        {
                            CurDirection = EDirection.Down;
                        }

                    }
                }
            }

            else if (m_ETCJoystick.axisX.axisValue > 0)
            {
                // Mirror of the left half: with X above zero a dominant X gives Right, otherwise
                // the sign of Y gives Up or Down.
                if ((Mathf.Abs(m_ETCJoystick.axisX.axisValue) > Mathf.Abs(m_ETCJoystick.axisY.axisValue)))
                {
                    //角色右边
                    if (CurDirection != EDirection.Right)
                    {
                        CurDirection = EDirection.Right;
                    }
                }
                else
                {
                    if (m_ETCJoystick.axisY.axisValue > 0)
                    {
                        //角色上边
                        if (CurDirection != EDirection.Up)
                        {
                            CurDirection = EDirection.Up;
                        }

                    }
                    if (m_ETCJoystick.axisY.axisValue < 0)
                    {
                        //角色下边
                        if (CurDirection != EDirection.Down)
                        {
                            CurDirection = EDirection.Down;
                        }

                    }

                }
            }

            else if (m_ETCJoystick.axisY.axisValue > 0)
            {
                // Reached only when X is zero, so the comparison holds for any positive Y and the
                // result is Up.
                if ((Mathf.Abs(m_ETCJoystick.axisX.axisValue) < Mathf.Abs(m_ETCJoystick.axisY.axisValue)))
                {
                    //角色上边
                    if (CurDirection != EDirection.Up)
                    {
                        CurDirection = EDirection.Up;
                    }
                }
                else
                {


                    if (m_ETCJoystick.axisX.axisValue > 0)
                    {
                        //角色右边
                        if (CurDirection != EDirection.Right)
                        {
                            CurDirection = EDirection.Right;
                        }

                    }
                    if (m_ETCJoystick.axisX.axisValue < 0)
                    {
                        //角色左边
                        if (CurDirection != EDirection.Left)
                        {
                            CurDirection = EDirection.Left;
                        }

                    }
                }
            }
            else if (m_ETCJoystick.axisY.axisValue < 0)
            {
                // Same as the branch above for negative Y, giving Down.
                if ((Mathf.Abs(m_ETCJoystick.axisX.axisValue) < Mathf.Abs(m_ETCJoystick.axisY.axisValue)))
                {
                    //角色下边
                    if (CurDirection != EDirection.Down)
                    {
                        CurDirection = EDirection.Down;
                    }
                }
                else
                {
                    if (m_ETCJoystick.axisX.axisValue > 0)
                    {
                        //角色右边
                        if (CurDirection != EDirection.Right)
                        {
                            CurDirection = EDirection.Right;
                        }

                    }
                    if (m_ETCJoystick.axisX.axisValue < 0)
                    {
                        //角色左边
                        if (CurDirection != EDirection.Left)
                        {
                            CurDirection = EDirection.Left;
                        }

                    }

                }
            }

        }

        /// <summary>
        /// 功能使用上键被按下的判断
        /// </summary>
        public void OnDownDirectionUp()
        {
            // A press counts as item use only while the function flag is on; the flag is public
            // and this class never sets it true. Up uses index 0 and is stored as the last
            // direction.
            if (m_FunctionDown)
            {
                m_PropManager.UseProp(0);
                m_LastCurDirection = EDirection.Up;

            }
        }

        /// <summary>
        /// 功能使用下键被按下的判断
        /// </summary>
        public void OnDownDirectionDown()
        {
            if (m_FunctionDown)
            {

                // Down uses index 1.
                m_PropManager.UseProp(1);
                m_LastCurDirection = EDirection.Down;

            }
        }

        /// <summary>
        /// 功能使用左键被按下的判断
        /// </summary>
        public void OnDownDirectionLeft()
        {
            if (m_FunctionDown)
            {
                // Left uses index 2.
                m_PropManager.UseProp(2);
                m_LastCurDirection = EDirection.Left;

            }
        }

        /// <summary>
        /// 功能使用右键被按下的判断
        /// </summary>
        public void OnDownDirectionRight()
        {
            if (m_FunctionDown)
            {

                // Right uses index 3.
                m_PropManager.UseProp(3);
                m_LastCurDirection = EDirection.Right;

            }
        }

        /// <summary>
        /// 功能使用上键按下持续时期判断
        /// </summary>
        private void OnPressDirectionUp()
        {
            // Runs every frame from Update while CurDirection is Up; the function flag takes
            // priority and suppresses movement, and m_IsMove blocks movement after
            // HideJoystick(false).
            if (m_FunctionDown)
            {

                return;
            }
            if (m_IsMove)
            {
                m_HeroManager.PlayerMoveUp();
            }
        }

        /// <summary>
        /// 功能使用下键按下持续时期判断
        /// </summary>
        private void OnPressDirectionDown()
        {
            // Same gating as the Up case, moving down.
            if (m_FunctionDown)
            {

                return;
            }
            if (m_IsMove)
            {
                m_HeroManager.PlayerMoveDown();
            }
        }

        /// <summary>
        /// 功能使用左键按下持续时期判断
        /// </summary>
        private void OnPressDirectionLeft()
        {
            if (m_FunctionDown)
            {

                return;
            }
            if (m_IsMove)
            {
                m_HeroManager.PlayerMoveLeft();
            }
        }

        /// <summary>
        /// 功能使用右键按下持续时期判断
        /// </summary>
        private void OnPressDirectionRight()
        {
            if (m_FunctionDown)
            {

                return;
            }

            if (m_IsMove)
            {
                m_HeroManager.PlayerMoveRight();
            }
        }

        /// <summary>
        /// 人物移动结束的方法
        /// </summary>
        public void MoveEnd()
        {
            // Saving the direction before the reset keeps where the stick pointed at release;
            // assigning Origin raises the change event and stops Update from moving the hero.
            m_LastCurDirection = CurDirection;
            m_JoystickMove = false;
            CurDirection = EDirection.Origin;
        }



        /// <summary>
        /// 更新
        /// </summary>
        private void Update()
        {
            // Movement is per frame: while CurDirection holds a direction the matching move method
            // runs on every Update, and Origin does nothing.
            switch (CurDirection)
            {
                case EDirection.Origin:
                    break;
                case EDirection.Up:
                    {
                        OnPressDirectionUp();
                        break;
                    }
                case EDirection.Down:
                    {
                        OnPressDirectionDown();
                        break;
                    }
                case EDirection.Left:
                    {
                        OnPressDirectionLeft();
                        break;
                    }
                case EDirection.Right:
                    {
                        OnPressDirectionRight();
                        break;
                    }
            }


        }

        /// <summary>
        /// 控制摇杆是否实体化
        /// </summary>
        /// <param name="isShow"></param>
        public void HideJoystick(bool isShow)
        {
            // Both branches set m_IsMove to the argument and show the central marker only while
            // the joystick object is inactive; true activates the joystick and allows movement.
            if (isShow)
            {
                m_IsMove = isShow;
                m_UIJoystickShow.m_Central.SetActive(!isShow);
                m_ETCJoystick.gameObject.SetActive(isShow);
            }
            else
            {
                // Hiding also repeats the reset from MoveEnd, so a direction held at that moment
                // is saved as the last one and Update stops driving the hero.
                m_IsMove = isShow;
                m_UIJoystickShow.m_Central.SetActive(!isShow);
                m_ETCJoystick.gameObject.SetActive(isShow);
                m_LastCurDirection = CurDirection;
                m_JoystickMove = false;
                CurDirection = EDirection.Origin;

            }

        }

    }

}
