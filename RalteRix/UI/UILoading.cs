/*
 * Shows a progress bar while the level scene loads in the background, then switches to that scene.
 * Start begins the async load. Update moves the bar toward the load's progress by one percent per
 * frame, and only allows scene activation once the bar reaches 100.
 */
namespace RalteRix.UI
{
    using System.Collections;
    using UnityEngine;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;

    public class UILoading : MonoBehaviour
    {
        public Transform m_animator;
        public Image m_Slider;
        private int m_progress;
        private AsyncOperation async;
        private string m_SceneName = "LevelScene";
        private int toProcess;

        void Start()
        {
            this.m_animator = GameObject.Find("Root/Mask/Animator").transform;
            base.StartCoroutine("loadScene");
        }

        private IEnumerator loadScene()
        {
            this.async = SceneManager.LoadSceneAsync(this.m_SceneName);
            // Holding activation keeps async.progress capped at 0.9, so the scene appears only
            // when Update releases it.
            this.async.allowSceneActivation = false;
            yield return this.async;
        }

        void Update()
        {
            if (this.async != null)
            {
                // A progress of 0.9 means loaded but waiting, so it counts as 100; for example,
                // 0.45 gives 45.
                if (this.async.progress < 0.9f)
                {
                    this.toProcess = (int) (this.async.progress * 100f);
                }
                else
                {
                    this.toProcess = 100;
                }
                if (this.m_progress < this.toProcess)
                {
                    this.m_progress++;
                }
                this.SetLoadingPercentage(this.m_progress / 100f);
                if (this.m_progress == 100)
                {
                    this.async.allowSceneActivation = true;
                }
            }
        }

        private void SetLoadingPercentage(float displayProgress)
        {
            this.m_Slider.fillAmount = displayProgress;
            // Moves the marker from x -560 at 0 to x 500 at 1.
            this.m_animator.localPosition = new Vector3(-560f + (displayProgress * 1060f), base.transform.position.y, base.transform.position.z);
        }
    }
}
