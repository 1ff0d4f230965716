/*
 * Sets sprites on UI Images and SpriteRenderers by name. Each setter asks the ResourcePathManager
 * fetched in Init for a Resources path, loads the SpriteRenderer on the asset there and copies its
 * sprite. Images receive it as overrideSprite, which is drawn in place of their assigned sprite,
 * while SetPlayerPropTag sets SpriteRenderer.sprite directly. Most setters return without loading
 * anything when the target is null.
 */
using UnityEngine;
using RalteRix.Singletons;
using RalteRix.UI;
using UnityEngine.UI;

namespace RalteRix.Managers
{
    public class UIResourceManager : SingletonTemplate<UIResourceManager>
    {
        /// <summary>
        /// resources path manager
        /// </summary>
        private ResourcePathManager m_RPM; 

        // Use this for initialization
        public override void Init()
        {
            base.Init();
            OnInit();
        }

        public override void Release()
        {
            base.Release();
        }

        /// <summary>
        /// init everyting of resources etc.
        /// </summary>
        private void OnInit()
        {
            m_RPM = ResourcePathManager.GetInstance();
        }

        public void SetMinerProp(Image prop,string curProp)
        {
            // The name BasicSkill is shown with the Tongue icon, and any other name is used as the
            // icon name itself; this setter has no null check on prop, and curProp must not be
            // null since Equals is called on it.
            if(curProp.Equals("BasicSkill"))
            {
                // Resources.Load returns null when nothing at the path has a SpriteRenderer, and
                // reading sprite from null throws, so each named icon needs such an asset.
                var go = Resources.Load<SpriteRenderer>(m_RPM.GetIconsPath("Tongue"));
                prop.overrideSprite = go.sprite;
            }
            else
            {
                var go = Resources.Load<SpriteRenderer>(m_RPM.GetIconsPath(curProp));
                prop.overrideSprite = go.sprite;
            }
        }

        public void SetLevelStart(Image img)
        {
            if (img == null)
            {
                return;
            }

            // The icon name is fixed here, as in SetDiaPanelImg, so callers pass only the target
            // image.
            var go = Resources.Load<SpriteRenderer>(m_RPM.GetIconsPath("OpenLevel"));
            img.overrideSprite = go.sprite;
        }

        public void SetGuideCardImage(Image image,string index)
        {
            if (image == null)
            {
                return;
            }
            // Guide card images come from their own path lookup, keyed by the card index string.
            var go = Resources.Load<SpriteRenderer>(m_RPM.GetGuideCardImagePath(index));
            image.overrideSprite = go.sprite;
        }

        public void SetMuteSoundImg(Image img,string name)
        { 
            if(img == null)
            {
                return;
            }
            var go = Resources.Load<SpriteRenderer>(m_RPM.GetIconsPath(name));
            img.overrideSprite = go.sprite;
        }

        public void SetDiaPanelImg(Image img)
        {
            if(img == null)
            {
                return;
            }
            var go = Resources.Load<SpriteRenderer>(m_RPM.GetIconsPath("DieByTime"));
            img.overrideSprite = go.sprite;
        }

        public void SetPlayerPropTag(SpriteRenderer sr,string name)
        {
            if(sr == null)
            {
                return;
            }
            var go = Resources.Load<SpriteRenderer>(m_RPM.GetIconsPath(name));
            // A world SpriteRenderer has no overrideSprite, so its sprite is replaced outright.
            sr.sprite = go.sprite;
        }

        public void SetUIJoyStickImg(Image img, string name)
        {
            if (img == null)
            {
                return;
            }
            var go = Resources.Load<SpriteRenderer>(m_RPM.GetIconsPath(name));
            img.overrideSprite = go.sprite;
        }

        public void SetTonguePointerDown(Image img,string name)
        {
            if (img == null)
            {
                return;
            }
            var go = Resources.Load<SpriteRenderer>(m_RPM.GetIconsPath(name));
            img.overrideSprite = go.sprite;
        }

        public void SetCloseStopUiBtnImg(Image img,string name)
        {
            if(img == null)
            {
                return;
            }
            var go = Resources.Load<SpriteRenderer>(m_RPM.GetIconsPath(name));
            img.overrideSprite = go.sprite;
        }

        public void SetGetStarImg(Image img,string name)
        {
            if(img != null)
            {
                var go = Resources.Load<SpriteRenderer>(m_RPM.GetIconsPath(name));
                img.overrideSprite = go.sprite;
            }
        }

        public void SetErrorInfo(Image img,string name)
        {
            if(img != null)
            {
                // Error and prompt images use their own path lookups rather than the icon path.
                var go = Resources.Load<SpriteRenderer>(m_RPM.GetErrorInfoImgPath(name));
                img.overrideSprite = go.sprite;
            }
        }

        public void SetPromptInfo(Image img,string name)
        {
            if(img != null)
            {
                // The requested name is written to the Unity console before loading.
                Debug.Log(name);
                var go = Resources.Load<SpriteRenderer>(m_RPM.GetPromptImagePath(name));
                img.overrideSprite = go.sprite;
            }
        }
    }
}
