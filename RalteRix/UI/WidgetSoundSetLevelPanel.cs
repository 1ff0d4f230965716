/*
 * Drives the pause and settings panel inside a level. Start gathers the shared managers, binds
 * both sliders and all six buttons, then calls SetUp, which freezes play and loads the saved
 * volumes into the sliders. The slider listeners are the one path that pushes volume to
 * AudioManager, and the mute buttons only move a slider between 0 and 1 so that path runs.
 * ClosePanel writes both slider values to SaveManager before resuming. Return and restart report
 * to TalkingDataManager and then load a scene, and OnDestroy detaches every listener Start added.
 */
namespace RalteRix.UI
{
    using RalteRix.Managers;
    using RalteRix.SDKs;
    using System;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;

    /// <summary>
    /// In-level settings and pause panel. Showing it freezes the timer, enemies and hero, and
    /// ClosePanel resumes all three. A slider at exactly zero counts as muted.
    /// </summary>
    public class WidgetSoundSetLevelPanel : BaseUI
    {
        private UserManager m_UserManager;
        private TalkingDataManager m_TalkingData;
        private Animator m_Animator;
        private Slider m_SliderVolume;
        private Slider m_SliderSoundEffect;
        /// <summary>
        /// Hidden with HideJoystick(false) while the panel is up and shown again with
        /// HideJoystick(true) in ClosePanel.
        /// </summary>
        private Joystick.MyJoystickControl m_Joystick;
        private Image m_MuteSound;
        private Image m_MuteSoundEffect;
        /// <summary>
        /// Backdrop behind the panel, enabled by OpenPanel and ShowAnimaton and disabled by
        /// ClosePanel. SetUp does not touch it.
        /// </summary>
        private Image m_KeepOutBg;
        private AudioManager m_AudioManager;
        private UIResourceManager m_UiResMgr;
        private SaveManager m_SaveManager;
        private EnemyManager m_EnemyManager;
        private TimerManager m_TimerManager;
        private HeroManager m_HeroManager;
        private Button m_MuteBtn;
        private Button m_EffectBtn;
        private Button m_CloseBtn;
        private Button m_ReturnBtn;
        private Button m_AnewBtn;
        private Button m_CloseBtn2;
        /// <summary>
        /// These starting values are replaced in SetUp by the saved volumes.
        /// </summary>
        private bool m_IsMuteSound = true;
        /// <summary>
        /// Read by MuteSoundEffect to pick the toggle direction; the effect slider listener keeps
        /// it matched to the slider.
        /// </summary>
        private bool m_IsMuteSoundEffect = true;

        void Start()
        {
            this.m_SaveManager = SaveManager.GetInstance();
            this.m_AudioManager = AudioManager.GetInstance();
            this.m_UiResMgr = UIResourceManager.GetInstance();
            this.m_EnemyManager = EnemyManager.GetInstance();
            this.m_TimerManager = TimerManager.GetInstance();
            this.m_HeroManager = HeroManager.GetInstance();
            this.m_TalkingData = TalkingDataManager.GetInstance();
            this.m_UserManager = UserManager.GetInstance();
            this.m_Joystick = UnityEngine.Object.FindObjectOfType(typeof(Joystick.MyJoystickControl)) as Joystick.MyJoystickControl;
            this.m_Animator = base.GetComponent<Animator>();
            // Taken by position, so the backdrop must stay the first child of this object in the
            // hierarchy.
            this.m_KeepOutBg = base.transform.GetChild(0).GetComponent<Image>();
            this.m_SliderVolume = base.transform.FindChild("SetPanel/ButtonGroup/SliderVolume").GetComponent<Slider>();
            this.m_SliderVolume.onValueChanged.AddListener(new UnityAction<float>(this.OnSliderValueChanged));
            this.m_SliderSoundEffect = base.transform.FindChild("SetPanel/ButtonGroup/SliderSoundEffect").GetComponent<Slider>();
            this.m_SliderSoundEffect.onValueChanged.AddListener(new UnityAction<float>(this.OnSliderSoundEffectChanged));
            this.m_MuteBtn = base.transform.FindChild("SetPanel/ButtonGroup/MuteSoundButton/MuteSound").GetComponent<Button>();
            this.m_MuteBtn.onClick.AddListener(new UnityAction(this.MuteSound));
            this.m_EffectBtn = base.transform.FindChild("SetPanel/ButtonGroup/MuteSoundEffectButton/MuteSoundEffect").GetComponent<Button>();
            this.m_EffectBtn.onClick.AddListener(new UnityAction(this.MuteSoundEffect));
            this.m_MuteSound = base.transform.FindChild("SetPanel/ButtonGroup/MuteSoundButton/MuteSound/Image").GetComponent<Image>();
            this.m_MuteSoundEffect = base.transform.FindChild("SetPanel/ButtonGroup/MuteSoundEffectButton/MuteSoundEffect/Image").GetComponent<Image>();
            this.m_CloseBtn = base.transform.FindChild("SetPanel/ButtonGroup/ClosePanelButton/CloseBtn").GetComponent<Button>();
            this.m_CloseBtn.onClick.AddListener(new UnityAction(this.ClosePanel));
            this.m_ReturnBtn = base.transform.FindChild("SetPanel/ButtonGroup/ReturnMainButton/ExitBtn").GetComponent<Button>();
            this.m_ReturnBtn.onClick.AddListener(new UnityAction(this.ReturnMainScene));
            this.m_AnewBtn = base.transform.FindChild("SetPanel/ButtonGroup/ResetGameButton/ResetBtn").GetComponent<Button>();
            this.m_AnewBtn.onClick.AddListener(new UnityAction(this.AnewStarGame));
            this.m_CloseBtn2 = base.transform.FindChild("SetPanel/ButtonGroup/ContinueButton/ContinueBtn").GetComponent<Button>();
            this.m_CloseBtn2.onClick.AddListener(new UnityAction(this.ClosePanel));
            // The first show happens here through SetUp, and later shows go through OpenPanel.
            // Both must freeze the same three systems.
            this.SetUp();
        }

        private void SetUp()
        {
            this.m_Joystick.HideJoystick(false);
            this.m_Animator.SetTrigger("Show");
            // StopTimer here is undone only by AgainStartTimer in ClosePanel, so every show path
            // has to be paired with a close.
            this.m_TimerManager.StopTimer();
            this.m_EnemyManager.IsStopEnemyMove(true);
            this.m_HeroManager.StopPlayerMove(true);
            // The listeners are attached above, so loading the saved values also pushes them to
            // AudioManager whenever they differ from the slider's current value.
            this.SetMusicMute();
            this.SetSoundEffectMute();
        }

        public override void OpenPanel()
        {
            base.OpenPanel();
            this.m_Joystick.HideJoystick(false);
            // Unlike SetUp, reopening also re-enables the backdrop that ClosePanel turned off.
            this.m_KeepOutBg.enabled = true;
            this.m_TimerManager.StopTimer();
            this.m_EnemyManager.IsStopEnemyMove(true);
            this.m_HeroManager.StopPlayerMove(true);
            // The trigger is set after the three systems are frozen, so nothing moves while the
            // show animation plays.
            this.m_Animator.SetTrigger("Show");
        }

        /// <summary>
        /// Bound to both the close and continue buttons, so either one resumes play and plays the
        /// click.
        /// </summary>
        public override void ClosePanel()
        {
            base.ClosePanel();
            this.m_Joystick.HideJoystick(true);
            this.m_AudioManager.PlaySource("OnClick");
            // Volumes persist only here. ReturnMainScene and AnewStarGame load a scene without
            // saving, so slider changes made before leaving that way are not stored.
            this.m_SaveManager.SaveVolume(this.m_SliderVolume.value);
            this.m_SaveManager.SaveSoundEffect(this.m_SliderSoundEffect.value);
            // Counterpart of StopTimer in SetUp and OpenPanel; the enemy and hero flags below are
            // set back to false for the same reason.
            this.m_TimerManager.AgainStartTimer();
            this.m_EnemyManager.IsStopEnemyMove(false);
            this.m_HeroManager.StopPlayerMove(false);
            this.m_KeepOutBg.enabled = false;
            this.m_Animator.SetTrigger("Close");
        }

        /// <summary>
        /// The mute flag and icon follow the slider, so dragging to zero mutes and any other value
        /// unmutes.
        /// </summary>
        private void OnSliderValueChanged(float f)
        {
            // The check below reads the slider rather than f. They hold the same value when the
            // slider itself raises the event.
            this.m_AudioManager.SetGameMusic(f);
            if (this.m_SliderVolume.value == 0f)
            {
                this.m_UiResMgr.SetMuteSoundImg(this.m_MuteSound, "MusicMute");
                this.m_IsMuteSound = true;
            }
            else
            {
                this.m_UiResMgr.SetMuteSoundImg(this.m_MuteSound, "Music");
                this.m_IsMuteSound = false;
            }
        }

        private void OnSliderSoundEffectChanged(float f)
        {
            this.m_AudioManager.SetGameSoundEffect(f);
            if (this.m_SliderSoundEffect.value == 0f)
            {
                this.m_UiResMgr.SetMuteSoundImg(this.m_MuteSoundEffect, "SoundEfectMute");
                this.m_IsMuteSoundEffect = true;
            }
            else
            {
                this.m_UiResMgr.SetMuteSoundImg(this.m_MuteSoundEffect, "SoundEfect");
                this.m_IsMuteSoundEffect = false;
            }
        }

        private void SetMusicMute()
        {
            // If the saved value differs from the slider's current one, this assignment already
            // runs OnSliderValueChanged. The branch below repeats its work so the flag and icon
            // are also right when the values match and no event fires, for example a saved 0 on a
            // slider already at 0.
            this.m_SliderVolume.value = this.m_SaveManager.GetVolume();
            if (this.m_SliderVolume.value == 0f)
            {
                this.m_IsMuteSound = true;
                this.m_UiResMgr.SetMuteSoundImg(this.m_MuteSound, "MusicMute");
            }
            else
            {
                this.m_IsMuteSound = false;
                this.m_UiResMgr.SetMuteSoundImg(this.m_MuteSound, "Music");
            }
        }

        private void SetSoundEffectMute()
        {
            // Same pattern as SetMusicMute for the effect slider: the assignment may fire
            // OnSliderSoundEffectChanged, and the branch covers the case where it does not.
            this.m_SliderSoundEffect.value = this.m_SaveManager.GetSoundEffect();
            if (this.m_SliderSoundEffect.value == 0f)
            {
                this.m_IsMuteSoundEffect = true;
                this.m_UiResMgr.SetMuteSoundImg(this.m_MuteSoundEffect, "SoundEfectMute");
            }
            else
            {
                this.m_IsMuteSoundEffect = false;
                this.m_UiResMgr.SetMuteSoundImg(this.m_MuteSoundEffect, "SoundEfect");
            }
        }

        /// <summary>
        /// Shows the panel and plays the click but, unlike OpenPanel, stops neither the timer, the
        /// enemies nor the hero.
        /// </summary>
        private void ShowAnimaton()
        {
            this.m_AudioManager.PlaySource("OnClick");
            this.m_KeepOutBg.enabled = true;
            this.m_Animator.SetTrigger("Show");
        }

        /// <summary>
        /// Unmuting sets full volume 1 rather than the earlier level. The slider change also
        /// reaches AudioManager through OnSliderValueChanged.
        /// </summary>
        private void MuteSound()
        {
            this.m_AudioManager.PlaySource("OnClick");
            if (this.m_IsMuteSound)
            {
                // Moving the slider from 0 to 1 fires OnSliderValueChanged, which sends 1 to
                // AudioManager and already sets this icon and flag. The two lines below give the
                // same result.
                this.m_SliderVolume.value = 1f;
                this.m_UiResMgr.SetMuteSoundImg(this.m_MuteSound, "Music");
                this.m_IsMuteSound = false;
            }
            else
            {
                // Muting likewise goes through the slider listener, which sends 0 to AudioManager.
                // The earlier slider level is not kept, so the next unmute returns to 1.
                this.m_SliderVolume.value = 0f;
                this.m_UiResMgr.SetMuteSoundImg(this.m_MuteSound, "MusicMute");
                this.m_IsMuteSound = true;
            }
        }

        private void MuteSoundEffect()
        {
            this.m_AudioManager.PlaySource("OnClick");
            if (this.m_IsMuteSoundEffect)
            {
                // Same flow as MuteSound for effects: the slider change reaches SetGameSoundEffect
                // through OnSliderSoundEffectChanged.
                this.m_SliderSoundEffect.value = 1f;
                this.m_UiResMgr.SetMuteSoundImg(this.m_MuteSoundEffect, "SoundEfect");
                this.m_IsMuteSoundEffect = false;
            }
            else
            {
                this.m_SliderSoundEffect.value = 0f;
                this.m_UiResMgr.SetMuteSoundImg(this.m_MuteSoundEffect, "SoundEfectMute");
                this.m_IsMuteSoundEffect = true;
            }
        }

        /// <summary>
        /// Leaving from this panel is reported as a loss of the current level.
        /// </summary>
        private void ReturnMainScene()
        {
            Debug.Log("返回主界面");
            // The level label is the fixed prefix followed by the current level number, so level
            // 12 reports the prefix plus "12". The second argument names the exit path.
            this.m_TalkingData.OnLevelLose("关卡" + this.m_UserManager.m_CurLevel, "声音界面返回关卡选择界面");
            SceneManager.LoadScene("MainScene");
        }

        /// <summary>
        /// Reports a loss and a new start of the same level, then reloads LevelScene.
        /// </summary>
        private void AnewStarGame()
        {
            Debug.Log("重新开始游戏");
            this.m_TalkingData.OnLevelLose("关卡" + this.m_UserManager.m_CurLevel, "重新开始游戏声音设置界面");
            // A restart is also logged as a level click, through the same OnClickLecel call that
            // LoadNextLevel in the settlement panel uses.
            this.m_TalkingData.OnClickLecel("关卡" + this.m_UserManager.m_CurLevel);
            // LevelScene is loaded directly, without going through the Loading scene.
            SceneManager.LoadScene("LevelScene");
        }

        /// <summary>
        /// The listeners are removed with new delegate instances. This works because delegates that
        /// have the same target and method compare equal.
        /// </summary>
        public void OnDestroy()
        {
            this.m_SliderVolume.onValueChanged.RemoveListener(new UnityAction<float>(this.OnSliderValueChanged));
            this.m_SliderSoundEffect.onValueChanged.RemoveListener(new UnityAction<float>(this.OnSliderSoundEffectChanged));
            this.m_MuteBtn.onClick.RemoveListener(new UnityAction(this.MuteSound));
            this.m_EffectBtn.onClick.RemoveListener(new UnityAction(this.MuteSoundEffect));
            this.m_CloseBtn.onClick.RemoveListener(new UnityAction(this.ClosePanel));
            this.m_ReturnBtn.onClick.RemoveListener(new UnityAction(this.ReturnMainScene));
            this.m_AnewBtn.onClick.RemoveListener(new UnityAction(this.AnewStarGame));
            this.m_CloseBtn2.onClick.RemoveListener(new UnityAction(this.ClosePanel));
        }
    }
}
