using System.Collections;
using System.Collections.Generic;
using RalteRix.State;
using UnityEngine;
using UnityEngine.UI;

namespace RalteRix.UI
{
    /// <summary>
    /// 提示面板
    /// </summary>
    public class ErrorInfo : BaseUI
    {
        /// <summary>
        /// 当前需要提示的信息
        /// </summary>
        public EErrorInfoType m_CurMassage;

        private Text m_Log;

        private bool m_IsHidden = true;

        // Use this for initialization
        void Start()
        {
            // Expects the message Text on the second child; with fewer than two children GetChild
            // throws.
            m_Log = transform.GetChild(1).GetComponent<Text>();
            gameObject.SetActive(false);
        }

        public void ChangeNameErrCallBack(string str)
        {
            // A null message keeps the previous text on the panel.
            if (str != null)
            {
                m_Log.text = str;
            }
        }

        public override void OpenPanel()
        {
            base.OpenPanel();
            // m_IsHidden blocks reopening while the panel is showing, so calls made during the 1.5
            // seconds are ignored and the hide timer is not restarted.
            if (m_IsHidden)
            {
                m_IsHidden = false;
                gameObject.SetActive(true);
                StartCoroutine("Hidepanel");
            }
        }

        IEnumerator Hidepanel()
        {
            yield return new WaitForSeconds(1.5f);
            // The flag is reset before deactivating, so the next OpenPanel can show the panel
            // again.
            m_IsHidden = true;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Deactivating the panel or a parent stops Hidepanel, so the flag is reset here too.
        /// </summary>
        void OnDisable()
        {
            m_IsHidden = true;
        }
    }
}
