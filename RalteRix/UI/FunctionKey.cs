/*
 * Drives the on-screen function button that previews where the current prop can act around the
 * player. Pressing it plays a "Down" animation, marks which of the four cells next to the player's
 * grid position suit the selected prop, and shows the marker sprites. Releasing it sets every
 * marker to its "False" sprite and hides them again. The button icon follows PropManager's change
 * callback, and a hit from an object tagged "PropEffect" flashes a highlight effect for one
 * second. The player and its four marker renderers are looked up one frame after Start, and both
 * pointer handlers do nothing until that lookup has found a player.
 */
using RalteRix.Joystick;
using RalteRix.Managers;
using RalteRix.Players;
using RalteRix.SceneElements;
using RalteRix.Singletons;
using RalteRix.State;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RalteRix.UI
{
    public class FunctionKey : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
    {
        private ResourcePathManager m_RPM;
        private LevelManager m_LevelManager;
        private PropManager m_PropManager;
        private HeroManager m_HeroManager;
        private MyJoystickControl m_MyJoystickControl;

        /// <summary>
        /// The inspector value is replaced in SetShowIcon by the player's first child whenever a
        /// player is found; that child's first four children hold the marker renderers.
        /// </summary>
        [SerializeField]
        private Transform m_PlayChild;
        private Animator m_Animator;
        private Image m_Image;
        private PlayerControl m_PlayerControl;
        /// <summary>
        /// Marker slots by direction: 0 is the cell at x - 1 (commented as up), 1 at x + 1 (down),
        /// 2 at y - 1 (left), 3 at y + 1 (right); slot i is set with the sprite names "True"+i and
        /// "False"+i.
        /// </summary>
        private SpriteRenderer[] m_SpriteRenderers = new SpriteRenderer[4];
        /// <summary>
        /// Public, and refreshed every frame in Update while m_IsPos is true.
        /// </summary>
        public Vector3 m_Pos;
        private GameObject m_Effect;
        private UIResourceManager m_UIRM;
        private PoolManager m_PM;
        /// <summary>
        /// Set by each prop change and cleared by a PropEffect hit, so after a hit m_Pos keeps its
        /// last value until the next prop change.
        /// </summary>
        private bool m_IsPos;

        private void Start()
        {
            m_RPM = ResourcePathManager.GetInstance();
            m_UIRM = UIResourceManager.GetInstance();
            m_PM = PoolManager.GetInstance();
            m_LevelManager = LevelManager.GetInstance();
            m_HeroManager = HeroManager.GetInstance();
            m_PropManager = PropManager.GetInstance();
            // Paired with the removal in OnDestroy, so the PropManager singleton does not keep
            // calling OnPropChange on a destroyed key.
            m_PropManager.OnCurPropChangeCallback += OnPropChange;

            m_Image = transform.GetChild(0).GetComponent<Image>();
            m_MyJoystickControl = FindObjectOfType<MyJoystickControl>();
            m_Animator = GetComponent<Animator>();
            // Started by name so it can be stopped or found by name; it runs its body one frame
            // later, see SetShowIcon.
            StartCoroutine("SetShowIcon");

        }


        public void OnPropChange()
        {
            // String concatenation turns the enum value into its name, e.g. EPropType.Bomb becomes
            // "Bomb", which selects the icon sprite.
            m_UIRM.SetMinerProp(m_Image, "" + m_PropManager.CurProp);
            m_IsPos = true;
        }

        private void Update()
        {
            if (m_IsPos)
            {
                // Round-trips the key's position through the main camera's screen-to-world and
                // world-to-screen conversions, so Camera.main must exist while tracking is on.
                m_Pos = Camera.main.WorldToScreenPoint(Camera.main.ScreenToWorldPoint(transform.position));
            }
        }

        private void OnTriggerEnter2D(Collider2D col)
        {
            if (col.CompareTag("PropEffect"))
            {
                // Stops the per-frame update of m_Pos, freezing it at its last value.
                m_IsPos = false;
                // The effect is loaded and parented once, then only reactivated on later hits.
                if (null == m_Effect)
                {
                    m_Effect = Instantiate(Resources.Load(m_RPM.GetEffectPath("PropHeight"))) as GameObject;
                    // worldPositionStays is false, so the prefab keeps its own local transform
                    // relative to the key.
                    m_Effect.transform.SetParent(transform, false);
                }
                else
                {
                    m_Effect.SetActive(true);
                }
                // Returns the colliding object to its pool rather than destroying it.
                m_PM.Recycle(col.gameObject, "PropEffectPool");

                // Restarted per hit, so the effect hides one second after the latest hit.
                StopCoroutine("ClosePropEffect");
                StartCoroutine("ClosePropEffect");
            }
        }

        /// <summary>
        /// Only hides the effect, so the instance is kept for reuse by the next hit.
        /// </summary>
        private IEnumerator ClosePropEffect()
        {
            yield return new WaitForSeconds(1);
            m_Effect.SetActive(false);
        }

        private void OnDestroy()
        {
            m_PropManager.OnCurPropChangeCallback -= OnPropChange;
        }


        /// <summary>
        /// Waits one frame so the hero's PlayerControl is read after the first frame's Start calls
        /// have run. If it is still null, m_PlayerControl stays null for the key's lifetime, since
        /// nothing else assigns it, and both pointer handlers return early.
        /// </summary>
        private IEnumerator SetShowIcon()
        {
            yield return null;
            if (m_HeroManager.m_PlayerControl != null)
            {
                m_PlayerControl = m_HeroManager.m_PlayerControl;
                m_PlayChild = m_PlayerControl.transform.GetChild(0);

                for (int i = 0; i < m_SpriteRenderers.Length; i++)
                {
                    // Child i of the player's first child fills slot i, so that child needs at
                    // least four children, each with a SpriteRenderer.
                    m_SpriteRenderers[i] = m_PlayChild.GetChild(i).GetComponent<SpriteRenderer>();
                }
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Requires SetShowIcon to have found a player; until then a press does nothing at all.
            if (null == m_PlayerControl)
            {
                return;
            }
            // The press animation and the tongue icon play even while the joystick is moving; only
            // the preview below is skipped then.
            m_Animator.SetTrigger("Down");

            //如果是舌头技能，点击时显示 Tongue1
            if (m_PropManager.CurProp == EPropType.BasicSkill)
            {
                m_UIRM.SetTonguePointerDown(m_Image, "Tongue1");
            }


            // While the joystick is moving, no markers are shown and m_FunctionDown is left
            // unchanged.
            if (m_MyJoystickControl.m_JoystickMove)
            {
                return;
            }
            // Tells the joystick that the function key is held; OnPointerUp clears it again.
            m_MyJoystickControl.m_FunctionDown = true;
            m_PlayChild.gameObject.SetActive(true);

            // Each Use method reads the cells at x±1 and y±1 of m_Maps directly, so the player's
            // cell must have a valid neighbour index on every side. A prop type not listed here
            // marks nothing.
            switch (m_PropManager.CurProp)
            {
                case EPropType.Bomb:
                    UseBomb(m_PlayerControl.m_X, m_PlayerControl.m_Y);
                    break;
                case EPropType.Bullet:
                    UseBullet(m_PlayerControl.m_X, m_PlayerControl.m_Y);
                    break;
                case EPropType.Fireball:
                    UseFireball(m_PlayerControl.m_X, m_PlayerControl.m_Y);
                    break;
                case EPropType.MagicBall:
                    UseMagicBall(m_PlayerControl.m_X, m_PlayerControl.m_Y);
                    break;
                case EPropType.BasicSkill:
                    UseTongue(m_PlayerControl.m_X, m_PlayerControl.m_Y);
                    break;
                default: break;
            }
        }



        /// <summary>
        /// Marks soil or diamond in any direction. Stones count only to the left or right, and only
        /// when KickStoneLeft or KickStoneRight returns true; those calls are made during this
        /// preview itself. Stones above or below never add a mark.
        /// </summary>
        private void UseTongue(int x, int y)
        {
            //Tongue上
            if (m_LevelManager.m_Maps[x - 1, y] != null)
            {
                if (m_LevelManager.m_Maps[x - 1, y].CompareTag("Soil") || m_LevelManager.m_Maps[x - 1, y].CompareTag("Diamond"))
                {
                    m_UIRM.SetPlayerPropTag(m_SpriteRenderers[0], "True0");
                    
                }
            }
            //Tongue下
            if (m_LevelManager.m_Maps[x + 1, y] != null)
            {             
                if (m_LevelManager.m_Maps[x + 1, y].CompareTag("Soil")|| m_LevelManager.m_Maps[x + 1, y].CompareTag("Diamond"))
                {
                    m_UIRM.SetPlayerPropTag(m_SpriteRenderers[1], "True1");
                }
            }
            //Tongue左
            if (m_LevelManager.m_Maps[x, y - 1] != null)
            {
                if (m_LevelManager.m_Maps[x, y - 1].CompareTag("Soil") || m_LevelManager.m_Maps[x, y - 1].CompareTag("Diamond"))
                {
                    m_UIRM.SetPlayerPropTag(m_SpriteRenderers[2],"True2");
                }
                else if (m_LevelManager.m_Maps[x, y - 1].CompareTag("Stone"))
                {
                    if (m_LevelManager.m_Maps[x, y - 1].GetComponent<Stone>().KickStoneLeft())
                    {
                        m_UIRM.SetPlayerPropTag(m_SpriteRenderers[2],"True2");
                    }
                }
            }
            //Tongue右
            if (m_LevelManager.m_Maps[x, y + 1] != null)
            {
                if (m_LevelManager.m_Maps[x, y + 1].CompareTag("Soil") || m_LevelManager.m_Maps[x, y + 1].CompareTag("Diamond"))
                {
                    m_UIRM.SetPlayerPropTag(m_SpriteRenderers[3],"True3");
                }
                else if (m_LevelManager.m_Maps[x, y + 1].CompareTag("Stone"))
                {
                    if (m_LevelManager.m_Maps[x, y + 1].GetComponent<Stone>().KickStoneRight())
                    {
                        m_UIRM.SetPlayerPropTag(m_SpriteRenderers[3],"True3");
                    }
                }
            }
        }

        /// <summary>
        /// Marks only the neighbours tagged Stone; empty cells and every other tag leave the slot
        /// unmarked.
        /// </summary>
        private void UseBomb(int x, int y)
        {
            //Bomb上
            if (m_LevelManager.m_Maps[x - 1, y] != null)
            {
                if (m_LevelManager.m_Maps[x - 1, y].CompareTag("Stone"))
                {
                    m_UIRM.SetPlayerPropTag(m_SpriteRenderers[0],"True0");
                }
                
            }
            //Bomb下
            if (m_LevelManager.m_Maps[x + 1, y] != null)
            {
                
                if (m_LevelManager.m_Maps[x + 1, y].CompareTag("Stone"))
                {
                    m_UIRM.SetPlayerPropTag(m_SpriteRenderers[1],"True1");
                }
            }
            //Bomb左
            if (m_LevelManager.m_Maps[x, y - 1] != null)
            {
                
                if (m_LevelManager.m_Maps[x, y - 1].CompareTag("Stone"))
                {
                    m_UIRM.SetPlayerPropTag(m_SpriteRenderers[2],"True2");
                }
            }
            //Bomb右
            if (m_LevelManager.m_Maps[x, y + 1] != null)
            {
                if (m_LevelManager.m_Maps[x, y + 1].CompareTag("Stone"))
                {
                    m_UIRM.SetPlayerPropTag(m_SpriteRenderers[3],"True3");
                   
                }
            }
        }

        /// <summary>
        /// Marks the neighbours tagged Stone or Diamond; empty cells stay unmarked.
        /// </summary>
        private void UseMagicBall(int x, int y)
        {
            //MagicBall上
            if (m_LevelManager.m_Maps[x - 1, y] != null)
            {
                if (m_LevelManager.m_Maps[x - 1, y].CompareTag("Stone") || m_LevelManager.m_Maps[x - 1, y].CompareTag("Diamond"))
                {
                    m_UIRM.SetPlayerPropTag(m_SpriteRenderers[0],"True0");
                }
            }
            //MagicBall下
            if (m_LevelManager.m_Maps[x + 1, y] != null)
            {
                if (m_LevelManager.m_Maps[x + 1, y].CompareTag("Stone") || m_LevelManager.m_Maps[x + 1, y].CompareTag("Diamond"))
                {
                    m_UIRM.SetPlayerPropTag(m_SpriteRenderers[1],"True1");
                }
            }
            //MagicBall左
            if (m_LevelManager.m_Maps[x, y - 1] != null)
            {
                if (m_LevelManager.m_Maps[x, y - 1].CompareTag("Stone") || m_LevelManager.m_Maps[x, y - 1].CompareTag("Diamond"))
                {
                    m_UIRM.SetPlayerPropTag(m_SpriteRenderers[2],"True2");
                }
            }
            //MagicBall右
            if (m_LevelManager.m_Maps[x , y + 1] != null)
            {
                if (m_LevelManager.m_Maps[x, y + 1].CompareTag("Stone") || m_LevelManager.m_Maps[x, y + 1].CompareTag("Diamond"))
                {
                    m_UIRM.SetPlayerPropTag(m_SpriteRenderers[3],"True3");
                }
            }
        }

        /// <summary>
        /// Marks a direction when the cell is empty or holds an object with a BaseEnemy component,
        /// and leaves it unmarked for any other occupant. Example: an empty cell above and a soil
        /// cell below marks slot 0 but not slot 1.
        /// </summary>
        private void UseBullet(int x, int y)
        {
            //Bullet上
            if (m_LevelManager.m_Maps[x - 1, y] == null)
            {
                m_UIRM.SetPlayerPropTag(m_SpriteRenderers[0], "True0");
            }
            else if (m_LevelManager.m_Maps[x - 1, y].GetComponent<Enemys.BaseEnemy>() != null)
            {
                m_UIRM.SetPlayerPropTag(m_SpriteRenderers[0],"True0");
            }
            //Bullet下
            if (m_LevelManager.m_Maps[x + 1, y] == null)
            {
                m_UIRM.SetPlayerPropTag(m_SpriteRenderers[1],"True1");
            }
            else if (m_LevelManager.m_Maps[x + 1, y].GetComponent<Enemys.BaseEnemy>() != null)
            {
                m_UIRM.SetPlayerPropTag(m_SpriteRenderers[1],"True1");
                
            }
            //Bullet左
            if (m_LevelManager.m_Maps[x, y - 1] == null)
            {
                m_UIRM.SetPlayerPropTag(m_SpriteRenderers[2],"True2");
            }
            else if (m_LevelManager.m_Maps[x, y - 1].GetComponent<Enemys.BaseEnemy>() != null)
            {
                m_UIRM.SetPlayerPropTag(m_SpriteRenderers[2],"True2");
            }
            //Bullet右
            if (m_LevelManager.m_Maps[x, y + 1] == null)
            {
                m_UIRM.SetPlayerPropTag(m_SpriteRenderers[3],"True3");
               
            }
            else if (m_LevelManager.m_Maps[x, y + 1].GetComponent<Enemys.BaseEnemy>() != null)
            {
                m_UIRM.SetPlayerPropTag(m_SpriteRenderers[3],"True3");
            }
        }

        /// <summary>
        /// Marks a direction when the cell is empty or holds an Element whose isDestroyByFireball
        /// is true; occupants with no Element component stay unmarked.
        /// </summary>
        private void UseFireball(int x, int y)
        {
            //Fireball上
            if (m_LevelManager.m_Maps[x - 1, y] == null)
            {
                m_UIRM.SetPlayerPropTag(m_SpriteRenderers[0], "True0");
            }
            else if (m_LevelManager.m_Maps[x - 1, y].GetComponent<Element>() != null)
            {
                if (m_LevelManager.m_Maps[x - 1, y].GetComponent<Element>().isDestroyByFireball)
                {
                    m_UIRM.SetPlayerPropTag(m_SpriteRenderers[0],"True0");
                }
            }
            //Fireball下
            if (m_LevelManager.m_Maps[x + 1, y] == null)
            {
                m_UIRM.SetPlayerPropTag(m_SpriteRenderers[1],"True1");
            }
            else if (m_LevelManager.m_Maps[x + 1, y].GetComponent<Element>() != null)
            {
                if (m_LevelManager.m_Maps[x + 1, y].GetComponent<Element>().isDestroyByFireball)
                {
                    m_UIRM.SetPlayerPropTag(m_SpriteRenderers[1],"True1");
                }
            }
            //Fireball左
            if (m_LevelManager.m_Maps[x, y - 1] == null)
            {
                m_UIRM.SetPlayerPropTag(m_SpriteRenderers[2],"True2");
            }
            else if (m_LevelManager.m_Maps[x, y - 1].GetComponent<Element>() != null)
            {
                if (m_LevelManager.m_Maps[x, y - 1].GetComponent<Element>().isDestroyByFireball)
                {
                    m_UIRM.SetPlayerPropTag(m_SpriteRenderers[2],"True2");
                }
            }
            //Fireball右
            if (m_LevelManager.m_Maps[x, y + 1] == null)
            {
                m_UIRM.SetPlayerPropTag(m_SpriteRenderers[3],"True3");
            }
            else if (m_LevelManager.m_Maps[x, y + 1].GetComponent<Element>() != null)
            {
                if (m_LevelManager.m_Maps[x, y + 1].GetComponent<Element>().isDestroyByFireball)
                {
                    m_UIRM.SetPlayerPropTag(m_SpriteRenderers[3],"True3");
                }
            }
        }


        /// <summary>
        /// Unlike OnPointerDown, it does not check the joystick, so a release always clears the
        /// flag and resets the markers, even after a press that showed none.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            if (null == m_PlayerControl)
            {
                return;
            }
            m_Animator.SetTrigger("Up");

            m_MyJoystickControl.m_FunctionDown = false;
            
            for (int i = 0; i < m_SpriteRenderers.Length; i++)
            {
                // Resets slot i with the sprite "False"+i; for example, slot 2 gets "False2",
                // undoing any "True2" set by the press.
                m_UIRM.SetPlayerPropTag(m_SpriteRenderers[i], "False"+i);
            }
            m_PlayChild.gameObject.SetActive(false);

            //如果是舌头技能，抬起时显示 Tongue
            if (m_PropManager.CurProp == EPropType.BasicSkill)
            {
                m_UIRM.SetTonguePointerDown(m_Image, "Tongue");
            }
        }
    }
}
