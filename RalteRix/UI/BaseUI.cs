/*
 * Base for panels whose open and close hooks do nothing unless overridden.
 */
using UnityEngine;

namespace RalteRix.UI
{
    public class BaseUI : MonoBehaviour
    {
        public virtual void OpenPanel() { }

        public virtual void ClosePanel() { }
    }
}
