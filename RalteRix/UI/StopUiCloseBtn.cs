/*
 * Swaps this object's Image sprite through the UIResourceManager singleton while the button is
 * pressed, passing one sprite name on pointer down and another on pointer up.
 */
using RalteRix.Managers;
using RalteRix.Singletons;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RalteRix.UI
{
    public class StopUiCloseBtn:MonoBehaviour,IPointerDownHandler,IPointerUpHandler
    {
        private Image m_Image;
        private UIResourceManager m_UIRM;
        // Start is called before the first frame update
        void Start()
        {
            // Fetched once here and reused by both pointer handlers.
            m_UIRM = SingletonTemplate<UIResourceManager>.GetInstance();
            m_Image=GetComponent<Image>();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            m_UIRM.SetCloseStopUiBtnImg(m_Image,"ButtonBg04_1");
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            m_UIRM.SetCloseStopUiBtnImg(m_Image,"ButtonBg04");
        }
    }
}
