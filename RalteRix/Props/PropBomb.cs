/*
 * Prop that destroys itself when a physics collision, not a trigger contact, involves any object
 * carrying a Stone component; collisions with anything else are ignored.
 */
using UnityEngine;
using RalteRix.State;
using RalteRix.Managers;
using RalteRix.Singletons;
using RalteRix.SceneElements;

namespace RalteRix.Props
{
    public class PropBomb : BaseProp
    {

        // Use this for initialization
        void Start()
        {

            m_PropManager = SingletonTemplate<PropManager>.GetInstance();

        }

        private void OnCollisionEnter2D(Collision2D col)
        {
            if (col.gameObject.GetComponent<Stone>()!= null)
            {
                Destroy(this.gameObject);

            }
        }
    }
}
