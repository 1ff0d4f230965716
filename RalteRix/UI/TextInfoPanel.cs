/*
 * Shows the panel's first child for 1.5 seconds when opened. Opening again while it is showing
 * neither restarts the timer nor starts a second coroutine.
 */
using UnityEngine;
using System.Collections;

namespace RalteRix.UI
{
    public class TextInfoPanel : BaseUI
    {
        private Transform m_Transfrom;
        bool m_IsHidden = true;

        private void Start()
        {
            m_Transfrom = transform.GetChild(0);
            m_Transfrom.gameObject.SetActive(false);
        }

        public override void OpenPanel()
        {
            base.OpenPanel();
            // m_IsHidden is cleared here and set again only when the coroutine ends.
            if (m_IsHidden)
            {
                m_IsHidden = false;
                m_Transfrom.gameObject.SetActive(true);
                StartCoroutine("Hidepanel");
            }           
        }

        /// <summary>
        /// After the wait, the child is hidden and the next OpenPanel may show it again.
        /// </summary>
        IEnumerator Hidepanel()
        {
            yield return new WaitForSeconds(1.5f);
            m_IsHidden = true;
            m_Transfrom.gameObject.SetActive(false);

        }
    }

}
