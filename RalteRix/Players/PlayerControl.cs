/*
 * Moves the player one grid cell at a time and keeps the level's occupancy grid in step with it.
 * The public PlayerMove* calls are ignored while m_StartMove is set; otherwise the matching Move*
 * method looks at the neighbouring cell in m_LevelManager.m_Maps, picks an animation trigger, may
 * push a stone, and hands off to MoveMethod. MoveMethod updates m_X/m_Y, claims the new cell, and
 * raises m_StartMove plus one direction flag. Update then slides the transform to m_TargetPos,
 * frees the old cell on arrival, and sets m_SelectIdel so that the same frame picks an idle pose.
 * Trigger contacts collect diamonds, soil and props.
 */
using MainCamera;
using RalteRix.Interface;
using RalteRix.Joystick;
using RalteRix.Managers;
using RalteRix.Props;
using RalteRix.SceneElements;
using RalteRix.Singletons;
using RalteRix.State;
using RalteRix.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RalteRix.Players
{
    public class PlayerControl : MonoBehaviour, IGameElement
    {
        /// <summary>
        /// Grid indices into m_LevelManager.m_Maps and v3: m_X is the row (up subtracts 1, down
        /// adds 1) and m_Y is the column (left subtracts 1, right adds 1).
        /// </summary>
        public int m_X, m_Y;
        public MyJoystickControl m_MyJoystickControl;
        private AudioManager m_AudioManager;
        private HeroManager m_HeroManager;

        private PropManager m_PropManager;
        public LevelManager m_LevelManager;
        private CameraFollow m_camera;
        private Animator m_Animator;

        /// <summary>
        /// World units per second for ordinary steps, applied through Vector3.MoveTowards; for
        /// example, 3 units/s at a 0.02 s frame moves 0.06 units per frame.
        /// </summary>
        public float m_Speed = 3.0f;
        /// <summary>
        /// Used both for the player's own slide while pushing and as the speed handed to the
        /// stone's DriveLeft/DriveRight, so player and stone advance at the same rate.
        /// </summary>
        public float m_MoveStoneSpeed = 1.0f;
        private PoolManager m_PM;
        /// <summary>
        /// World position of the destination cell, read from m_LevelManager.v3 in MoveMethod; Start
        /// seeds it with the current position.
        /// </summary>
        private Vector3 m_TargetPos;
        /// <summary>
        /// True while a step is in progress and at spawn: the PlayerMove* entry points return
        /// early, and Update runs the slide code only while it is set.
        /// </summary>
        public bool m_StartMove;
        /// <summary>
        /// Direction flags: MoveMethod sets exactly one per step (this one, the three below, or one
        /// of the stone-push flags), and Update clears it on arrival along with m_StartMove.
        /// </summary>
        public bool m_IsMoveUp;
        public bool m_IsMoveDown;
        public bool m_IsMoveLeft;
        public bool m_IsMoveRight;
        /// <summary>
        /// The cell occupied before the latest step, written by MoveMethod and read when a diamond
        /// is collected.
        /// </summary>
        public int m_LastX, m_LastY;
        public bool m_OpenPropEnd;
        /// <summary>
        /// Raised on arrival; the check at the end of Update then stops the move sound and calls
        /// SelectAnimatorStateIdel, which always lowers it again.
        /// </summary>
        public bool m_SelectIdel;
        /// <summary>
        /// Set by MoveMethod for a stone push; Update moves those steps at m_MoveStoneSpeed instead
        /// of m_Speed.
        /// </summary>
        public bool m_PlayerMoveStoneLeft;
        public bool m_PlayerMoveStoneRight;
        /// <summary>
        /// Only overwrites the grid indices; the transform, m_TargetPos and the map are left
        /// unchanged.
        /// </summary>
        public void SetPosition(int x, int y)
        {
            this.m_X = x;
            this.m_Y = y;
        }

        // Use this for initialization
        void Start()
        {
            m_PM = SingletonTemplate<PoolManager>.GetInstance();
            m_Animator = GetComponent<Animator>();
            m_MyJoystickControl = FindObjectOfType<MyJoystickControl>();
            m_HeroManager = SingletonTemplate<HeroManager>.GetInstance();
            m_AudioManager = SingletonTemplate<AudioManager>.GetInstance();
            m_LevelManager = SingletonTemplate<LevelManager>.GetInstance();
            m_PropManager = SingletonTemplate<PropManager>.GetInstance();
            // Seeding the target with the current position means no slide happens before the first
            // MoveMethod call.
            m_TargetPos = transform.position;
            m_camera = FindObjectOfType<CameraFollow>();
            // Registers this instance with the camera and HeroManager and shares its Animator with
            // PropManager, so those objects can reach the player directly.
            m_camera.m_player = this;
            m_HeroManager.m_PlayerControl = this;
            m_PropManager.m_Animator = m_Animator;
            // Starts true, so input is ignored while the camera makes its opening move;
            // CameraFollow clears it when that move ends.
            m_StartMove = true;
        }

        /// <summary>
        /// 创建一个钻石
        /// </summary>
        /// <param name="v3"></param>
        private void CreateAddDiamond(Vector3 v3)
        {
            // Takes an instance from the pool named AddDiamonedPool and places it at the collected
            // diamond's x and y, with z fixed at 5.
            GameObject diamond = m_PM.Request("AddDiamonedPool");
            diamond.transform.position = new Vector3(v3.x, v3.y, 5);
        }
       private  void CreatePropEffect(Vector3 v3)
        {
            // Same pattern as CreateAddDiamond, drawing from PropEffectPool; used for props other
            // than PropBullet.
            GameObject prop = m_PM.Request("PropEffectPool");
            prop.transform.position = new Vector3(v3.x, v3.y, 5);
        }

        private void OnTriggerEnter2D(Collider2D col)
        {
            // Dispatches on the other collider's tag; tags not listed here are ignored.
            switch (col.tag)
            {
                case "Diamond":
                    // Releases the cell the player came from if the map still points at the player
                    // there, so the old cell is free as soon as the diamond is taken rather than
                    // only when Update finishes the step.
                    if (m_LevelManager.m_Maps[m_LastX, m_LastY] != null && m_LevelManager.m_Maps[m_LastX, m_LastY] == this.gameObject)
                    {
                        m_LevelManager.m_Maps[m_LastX, m_LastY] = null;
                    }
                    // The effect is spawned at the diamond's position before the diamond is
                    // destroyed, because its transform is read here.
                    CreateAddDiamond(col.transform.position);
                    m_AudioManager.PlaySource("EatDiamond");
                    Destroy(col.gameObject);
                    break;
                case "Soil":
                    m_AudioManager.PlaySource("Bubble");
                    Destroy(col.gameObject);
                    break;
                case "Prop":
                    m_AudioManager.PlaySource("Bubble");
                    // Props with a PropBullet component vanish with only the sound; every other
                    // prop also spawns the pooled prop effect.
                    if (col.GetComponent<PropBullet>() != null)
                    {
                        Destroy(col.gameObject);
                    }
                    else
                    {
                        CreatePropEffect(col.transform.position);
                        Destroy(col.gameObject);
                    }
                    break;
            }
        }

        /// <summary>
        /// Row m_X - 1 decides the outcome. An empty cell or any unlisted object is stepped into
        /// with the walk animation. MagicStone, Marble or Stone stops the step and only shows the
        /// idle pose for the joystick direction. A Diamond is stepped into with the eat animation,
        /// or with the walk animation if that diamond's m_IsMove is true. Stones cannot be pushed
        /// vertically.
        /// </summary>
        private void MoveUp()
        {
            if (m_LevelManager.m_Maps[m_X - 1, m_Y] == null)
            {
                SetPlayAnimator("PlayerMoveUp", "MoveUp");
                MoveMethod(0);
            }
            else
            {
                if (m_LevelManager.m_Maps[m_X - 1, m_Y].CompareTag("MagicStone")|| m_LevelManager.m_Maps[m_X - 1, m_Y].CompareTag("Marble") || m_LevelManager.m_Maps[m_X - 1, m_Y].CompareTag("Stone"))
                {
                    SelectState(m_MyJoystickControl.CurDirection);
                }
                else if (m_LevelManager.m_Maps[m_X - 1, m_Y].CompareTag("Diamond"))
                {
                    if (m_LevelManager.m_Maps[m_X - 1, m_Y].GetComponent<Diamond>().m_IsMove)
                    {
                        SetPlayAnimator("PlayerMoveUp", "MoveUp");
                    }
                    else
                    {
                        SetPlayAnimator("PlayerEatUp", "EatUp");
                    }


                    MoveMethod(0);

                }
                else
                {
                    SetPlayAnimator("PlayerMoveUp", "MoveUp");
                    MoveMethod(0);
                }
            }
        }
        /// <summary>
        /// Mirror of MoveUp for row m_X + 1, using direction index 1 and the down animations.
        /// </summary>
        private void MoveDown()
        {
            if (m_LevelManager.m_Maps[m_X + 1, m_Y] == null)
            {
                SetPlayAnimator("PlayerMoveDown", "MoveDown");
                MoveMethod(1);
            }
            else
            {
                if (m_LevelManager.m_Maps[m_X + 1, m_Y].CompareTag("MagicStone")  || m_LevelManager.m_Maps[m_X + 1, m_Y].CompareTag("Marble") || m_LevelManager.m_Maps[m_X + 1, m_Y].CompareTag("Stone"))
                {
                    SelectState(m_MyJoystickControl.CurDirection);

                }
                else if (m_LevelManager.m_Maps[m_X + 1, m_Y].CompareTag("Diamond"))
                {
                    if (m_LevelManager.m_Maps[m_X + 1, m_Y].GetComponent<Diamond>().m_IsMove)
                    {
                        SetPlayAnimator("PlayerMoveDown", "MoveDown");
                    }
                    else
                    {
                        SetPlayAnimator("PlayerEatDown", "EatDown");
                    }


                    MoveMethod(1);

                }
                else
                {
                    SetPlayAnimator("PlayerMoveDown", "MoveDown");
                    MoveMethod(1);
                }
            }
        }
        /// <summary>
        /// Column m_Y - 1 decides the outcome, with the same rules as MoveUp except that a Stone
        /// may be pushed. If the stone's PlayerMoveStone(true) check passes, the stone is driven
        /// left and the player follows as a push step (index 4); otherwise the idle pose is shown.
        /// </summary>
        private void MoveLeft()
        {
            if (m_LevelManager.m_Maps[m_X, m_Y - 1] == null)
            {
                SetPlayAnimator("PlayerMoveLeft", "MoveLeft");
                MoveMethod(2);
            }
            else
            {
                if (m_LevelManager.m_Maps[m_X, m_Y - 1].CompareTag("MagicStone") || m_LevelManager.m_Maps[m_X, m_Y - 1].CompareTag("Marble"))
                {
                    SelectState(m_MyJoystickControl.CurDirection);
                   
                }
                else if (m_LevelManager.m_Maps[m_X, m_Y - 1].CompareTag("Stone"))
                {
                    if ( m_LevelManager.m_Maps[m_X, m_Y - 1].GetComponent<Stone>().PlayerMoveStone(true))
                    {
                        SetPlayAnimator("PlayerMoveStoneLeft", "StoneMoveLeft");
                        // The stone is fetched and driven before MoveMethod runs, because
                        // MoveMethod overwrites this map cell with the player, and the Stone
                        // lookup would then find the player instead.
                        m_LevelManager.m_Maps[m_X, m_Y - 1].GetComponent<Stone>().DriveLeft(m_MoveStoneSpeed);
                        MoveMethod(4);
                    }
                    else
                    {
                        SelectState(m_MyJoystickControl.CurDirection);
                    }

                }
                else if (m_LevelManager.m_Maps[m_X, m_Y - 1].CompareTag("Diamond"))
                {
                    if (m_LevelManager.m_Maps[m_X, m_Y - 1].GetComponent<Diamond>().m_IsMove)
                    {
                        SetPlayAnimator("PlayerMoveLeft", "MoveLeft");
                    }
                    else
                    {
                        SetPlayAnimator("PlayerEatLeft", "EatLeft");
                    }
                  

                    MoveMethod(2);

                }
                else
                {
                    SetPlayAnimator("PlayerMoveLeft", "MoveLeft");
                    MoveMethod(2);
                }
            }
        }
        /// <summary>
        /// Mirror of MoveLeft for column m_Y + 1, using PlayerMoveStone(false), DriveRight and push
        /// index 5.
        /// </summary>
        private void MoveRight()
        {
            if (m_LevelManager.m_Maps[m_X, m_Y + 1] == null)
            {
                SetPlayAnimator("PlayerMoveRight", "MoveRight");
                MoveMethod(3);
            }
            else
            {
                if (m_LevelManager.m_Maps[m_X, m_Y + 1].CompareTag("MagicStone") || m_LevelManager.m_Maps[m_X, m_Y + 1].CompareTag("Marble"))
                {
                    SelectState(m_MyJoystickControl.CurDirection);
                   
                }
                else if (m_LevelManager.m_Maps[m_X, m_Y + 1].CompareTag("Stone"))
                {
                    if ( m_LevelManager.m_Maps[m_X, m_Y + 1].GetComponent<Stone>().PlayerMoveStone(false))
                    {
                        SetPlayAnimator("PlayerMoveStoneRight", "StoneMoveRight");
                        m_LevelManager.m_Maps[m_X, m_Y + 1].GetComponent<Stone>().DriveRight(m_MoveStoneSpeed);
                        MoveMethod(5);
                    }
                    else
                    {
                        SelectState(m_MyJoystickControl.CurDirection);
                    }
                }
                else if (m_LevelManager.m_Maps[m_X, m_Y + 1].CompareTag("Diamond"))
                {
                    if(m_LevelManager.m_Maps[m_X,m_Y +1].GetComponent<Diamond>().m_IsMove)
                    {
                        SetPlayAnimator("PlayerMoveRight", "MoveRight");
                    }
                    else
                    {
                        SetPlayAnimator("PlayerEatRight", "EatRight");
                    }
                   

                    MoveMethod(3);

                }
                else
                {
                    SetPlayAnimator("PlayerMoveRight", "MoveRight");
                    MoveMethod(3);
                }
            }
        }
        /// <summary>
        /// 0上移动
        /// 1下移动
        /// 2左移动
        /// 3右移动
        /// </summary>
        /// <param name="index"></param>
        private void MoveMethod(int index)
        {
            // Indices 4 and 5 are the stone pushes left and right: they move like 2 and 3 but play
            // the push sound and set the push flags. The old cell is stored first so Update can
            // free it on arrival. Example: at (3,4), index 2 stores (3,4), sets m_Y to 3, targets
            // v3[3,3] and writes the player into m_Maps[3,3].
            m_LastX = m_X;
            m_LastY = m_Y;
            switch (index)
            {
                case 0:
                    m_AudioManager.PlayPlayerMoveSounds(true);
                    m_X -= 1;
                    m_IsMoveUp = true;
                    break;
                case 1:
                    m_AudioManager.PlayPlayerMoveSounds(true);
                    m_X += 1;
                    m_IsMoveDown = true;
                    break;
                case 2:
                    m_AudioManager.PlayPlayerMoveSounds(true);
                    m_Y -= 1;
                    m_IsMoveLeft = true;
                    break;
                case 3:
                    m_AudioManager.PlayPlayerMoveSounds(true);
                    m_Y += 1;
                    m_IsMoveRight = true;
                    break;
                case 4:
                    m_AudioManager.PlayerMoveStone();
                    m_Y -= 1;
                    m_PlayerMoveStoneLeft = true;
                    break;
                case 5:
                    m_AudioManager.PlayerMoveStone();
                    m_Y += 1;
                    m_PlayerMoveStoneRight = true;
                    break;
            }
            m_TargetPos = m_LevelManager.v3[m_X, m_Y];
            // The new cell is claimed at the start of the step, so for the whole slide the player
            // occupies both the old and the new cell in the map.
            m_LevelManager.m_Maps[m_X, m_Y] = this.gameObject;
            // Raising m_StartMove last locks further input until Update reports arrival.
            m_StartMove = true;
        }


        private void SetPlayAnimator(string AnimationName,string openAnimation)
        {
            // Reads the clip playing on layer 0 and fires the trigger only if that clip's name
            // differs from AnimationName, so repeated calls while the clip already plays do
            // nothing. AnimationName is a clip name; openAnimation is a trigger name.
            AnimatorClipInfo[] info = m_Animator.GetCurrentAnimatorClipInfo(0);
            if (info[0].clip.name == AnimationName)
            {
                return;
            }
            m_Animator.SetTrigger(openAnimation);
        }

        /// <summary>
        /// Public input entry points; a call made during a step is dropped, not queued.
        /// </summary>
        public void PlayerMoveUp()
        {
            if (m_StartMove)
                return;
            MoveUp();
        }
        public void PlayerMoveDown()
        {
            if (m_StartMove)
                return;
            MoveDown();
        }
        public void PlayerMoveLeft()
        {
            if (m_StartMove)
                return;
            MoveLeft();
        }
        public void PlayerMoveRight()
        {
            if (m_StartMove)
                return;
            MoveRight();
        }

        void Update()
        {
            if (m_StartMove)
            {
                if (m_IsMoveUp)
                {
                    // MoveTowards never passes the target, so the distance reaches exactly 0 and
                    // the arrival test below succeeds on the frame the cell is reached.
                    transform.position = Vector3.MoveTowards(transform.position, m_TargetPos, Time.deltaTime * m_Speed);
                    if (Vector3.Distance(transform.position, m_TargetPos) <= 0)
                    {
                        transform.position = m_TargetPos;
                        // m_X was already decremented, so the vacated cell is m_X + 1. It is
                        // cleared only if it still holds the player, which leaves alone any object
                        // that has moved in since, and a cell the diamond case in OnTriggerEnter2D
                        // already emptied.
                        if (m_LevelManager.m_Maps[m_X + 1, m_Y] != null)
                        {
                            if (m_LevelManager.m_Maps[m_X + 1, m_Y] == this.gameObject)
                            {
                                m_LevelManager.m_Maps[m_X + 1, m_Y] = null;
                            }
                        }
                        // Clearing m_StartMove reopens input, and m_SelectIdel asks for an idle
                        // pose further down in this Update.
                        m_IsMoveUp = false;
                        m_StartMove = false;
                        m_SelectIdel = true;
                    }
                }
                if (m_IsMoveDown)
                {
                    transform.position = Vector3.MoveTowards(transform.position, m_TargetPos, Time.deltaTime * m_Speed);
                    if (Vector3.Distance(transform.position, m_TargetPos) <= 0)
                    {
                        transform.position = m_TargetPos;
                        // Down step: the vacated cell is m_X - 1.
                        if (m_LevelManager.m_Maps[m_X - 1, m_Y] != null)
                        {
                            if (m_LevelManager.m_Maps[m_X - 1, m_Y] == this.gameObject)
                            {
                                m_LevelManager.m_Maps[m_X - 1, m_Y] = null;
                            }
                        }
                        m_IsMoveDown = false;
                        m_StartMove = false;
                        m_SelectIdel = true;
                    }
                }
                if (m_IsMoveLeft)
                {
                    transform.position = Vector3.MoveTowards(transform.position, m_TargetPos, Time.deltaTime * m_Speed);
                    if (Vector3.Distance(transform.position, m_TargetPos) <= 0)
                    {
                        transform.position = m_TargetPos;
                        // Left step: the vacated cell is m_Y + 1.
                        if (m_LevelManager.m_Maps[m_X, m_Y + 1] != null)
                        {
                            if (m_LevelManager.m_Maps[m_X, m_Y + 1] == this.gameObject)
                            {
                                m_LevelManager.m_Maps[m_X, m_Y + 1] = null;
                            }
                        }
                        m_StartMove = false;
                        m_SelectIdel = true;
                        m_IsMoveLeft = false;
                    }
                }
                if (m_IsMoveRight)
                {
                    transform.position = Vector3.MoveTowards(transform.position, m_TargetPos, Time.deltaTime * m_Speed);
                    if (Vector3.Distance(transform.position, m_TargetPos) <= 0)
                    {
                        transform.position = m_TargetPos;
                        // Right step: the vacated cell is m_Y - 1.
                        if (m_LevelManager.m_Maps[m_X, m_Y - 1] != null)
                        {
                            if (m_LevelManager.m_Maps[m_X, m_Y - 1] == this.gameObject)
                            {
                                m_LevelManager.m_Maps[m_X, m_Y - 1] = null;
                            }
                        }
                        m_StartMove = false;
                        m_SelectIdel = true;
                        m_IsMoveRight = false;
                    }
                }
                if (m_PlayerMoveStoneLeft)
                {
                    // Push steps slide at m_MoveStoneSpeed, matching the stone, and free the cell
                    // behind the player just like the plain left and right steps.
                    transform.position = Vector3.MoveTowards(transform.position, m_TargetPos, Time.deltaTime * m_MoveStoneSpeed);
                    if (Vector3.Distance(transform.position, m_TargetPos) <= 0)
                    {
                        transform.position = m_TargetPos;
                        if (m_LevelManager.m_Maps[m_X, m_Y + 1] != null)
                        {
                            if (m_LevelManager.m_Maps[m_X, m_Y + 1] == this.gameObject)
                            {
                                m_LevelManager.m_Maps[m_X, m_Y + 1] = null;
                            }
                        }
                        m_StartMove = false;
                        m_SelectIdel = true;
                        m_PlayerMoveStoneLeft = false;
                    }
                }
                if (m_PlayerMoveStoneRight)
                {
                    transform.position = Vector3.MoveTowards(transform.position, m_TargetPos, Time.deltaTime * m_MoveStoneSpeed);
                    if (Vector3.Distance(transform.position, m_TargetPos) <= 0)
                    {
                        transform.position = m_TargetPos;
                        if (m_LevelManager.m_Maps[m_X, m_Y - 1] != null)
                        {
                            if (m_LevelManager.m_Maps[m_X, m_Y - 1] == this.gameObject)
                            {
                                m_LevelManager.m_Maps[m_X, m_Y - 1] = null;
                            }
                        }
                        m_StartMove = false;
                        m_SelectIdel = true;
                        m_PlayerMoveStoneRight = false;
                    }
                }
            }

            // Placed after the movement block so the idle choice happens in the same frame as
            // arrival.
            if (m_SelectIdel)
            {
                m_AudioManager.PlayPlayerMoveSounds(false);
                SelectAnimatorStateIdel();
            }
        }



        /// <summary>
        /// Public hook that returns the player to the idle pose for the joystick's last direction.
        /// </summary>
        public void SetPropEnd()
        {

            SelectState(m_MyJoystickControl.m_LastCurDirection);

        }
        private void SelectState(EDirection edirection)
        {
            // Origin leaves the animation untouched; Up falls through to Down, so both use the
            // front-facing idle, while Left and Right have their own.
            switch (edirection)
            {
                case EDirection.Origin:
                    break;
                case EDirection.Up:

                case EDirection.Down:

                    SetPlayAnimator("PlayIdel", "Idel");
                    break;
                case EDirection.Left:

                    SetPlayAnimator("PlayIdelLeft", "IdelLeft");
                    break;
                case EDirection.Right:

                    SetPlayAnimator("PlayIdelRight", "IdelRight");
                    break;
               
            }
        }
        private static Dictionary<string, int> bg;
        /// <summary>
        /// Picks the idle pose only when the joystick is released and no new step has started;
        /// otherwise it just lowers m_SelectIdel, so a held joystick runs into the next step
        /// without an idle frame.
        /// </summary>
        private void SelectAnimatorStateIdel()
        {
            
            if (!m_MyJoystickControl.m_JoystickMove && !m_StartMove)
            {

                AnimatorClipInfo[] info = m_Animator.GetCurrentAnimatorClipInfo(0);
                
                // After a push, the facing follows the push clip rather than the joystick: the
                // right or left idle trigger is set directly and the joystick direction is not
                // consulted.
                if (info[0].clip.name == "PlayerMoveStoneRight")
                {

                    m_Animator.SetTrigger("IdelRight");


                    m_SelectIdel = false;

               

                    return;
                }

                if (info[0].clip.name == "PlayerMoveStoneLeft")
                {

                    m_Animator.SetTrigger("IdelLeft");


                    m_SelectIdel = false;

                    return ;
                }
               
                // Any other clip falls back to the idle pose for the joystick's last direction.
                SelectState(m_MyJoystickControl.m_LastCurDirection);

                m_SelectIdel = false;
               
                

            }
            m_SelectIdel = false;

        }
        public void EnemyByRagePlayer()
        {
            // Writes the player back into its current cell of the map, replacing whatever was
            // stored there.
            m_LevelManager.m_Maps[m_X, m_Y] = this.gameObject;
        }
    }
}
