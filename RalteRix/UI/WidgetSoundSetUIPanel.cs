/*
 * Settings panel for music and effect volume and a one-time nickname change. Start finds the
 * controls and wires their listeners, then SetUp loads saved volumes into the sliders and locks
 * the name field if a name change is already stored. Moving a slider sets the audio volume and
 * swaps the mute icon, the mute buttons toggle a slider between 0 and 1, and the close button
 * saves both values. A name edit goes to the web manager, whose callback either locks the field or
 * restores the saved name and shows the error.
 */
using RalteRix.Managers;
using RalteRix.SDKs;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace RalteRix.UI
{
	public class WidgetSoundSetUIPanel : BaseUI
	{
		private Animator m_Animator;

		private Slider m_SliderVolume;

		private Slider m_SliderSoundEffect;

		private InputField m_InputField;

		//声音管理
		private UIManager m_UiManager;	
		private AudioManager m_AudioManager;
		private UIResourceManager m_UIRM;
		private SaveManager m_SaveManager;
		private WWWManager m_WWWManager;
		private TalkingDataManager m_TalkingData;

		private Image m_MuteSound;
		private Image m_MuteSoundEffect;
		private Image m_KeepOutBg;

		private Transform m_Hint;

		//声音静音提示
		private bool m_IsMuteSound = true;
		private bool m_IsMuteSoundEffect = true;

		/// <summary>
		/// Alpha of the black backdrop set by ShowAnimaton, so 0.314 gives about 31% opacity.
		/// </summary>
		public float m_Transparency = 0.314f;

		private Button m_MuteBtn;
		private Button m_EffectBtn;
		private Button m_CloseBtn;

		private void Start()
		{
			m_AudioManager = Singletons.SingletonTemplate<AudioManager>.GetInstance();
			m_UIRM = Singletons.SingletonTemplate<UIResourceManager>.GetInstance();
			m_SaveManager = Singletons.SingletonTemplate<SaveManager>.GetInstance();
			m_UiManager = Singletons.SingletonTemplate<UIManager>.GetInstance();
			m_WWWManager = Singletons.SingletonTemplate<WWWManager>.GetInstance();
			m_TalkingData = Singletons.SingletonTemplate<TalkingDataManager>.GetInstance();

			m_WWWManager.OnChangeUserNameSucceed +=OnChangeUserEndCallBack;
			//黑色背景
			m_KeepOutBg = transform.GetChild(0).GetComponent<Image>();
			//输入框提示文字
			m_Hint=transform.FindChild("SetPanel/BackGround/Hint");

			//音效组件
			m_SliderVolume = transform.FindChild("SetPanel/ButtonGroup/SliderVolume").GetComponent<Slider>();
			m_SliderVolume.onValueChanged.AddListener(OnSliderValueChanged);
			m_SliderSoundEffect = transform.FindChild("SetPanel/ButtonGroup/SliderSoundEffect").GetComponent<Slider>();
			m_SliderSoundEffect.onValueChanged.AddListener(OnSliderSoundEffectChanged);

			//音乐闭音按钮
			m_MuteBtn = transform.FindChild("SetPanel/ButtonGroup/MuteSoundButton/MuteSound").GetComponent<Button>();
			m_MuteBtn.onClick.AddListener(MuteSound);
			m_EffectBtn = transform.FindChild("SetPanel/ButtonGroup/MuteSoundEffectButton/MuteSoundEffect").GetComponent<Button>();
			m_EffectBtn.onClick.AddListener(MuteSoundEffect);

			//输入框按钮
			m_InputField=transform.FindChild("SetPanel/ButtonGroup/InputField").GetComponent<InputField>();
			m_InputField.onEndEdit.AddListener(OnInputEnd);

			//声音开关打开图片
			m_MuteSound = transform.FindChild("SetPanel/ButtonGroup/MuteSoundButton/MuteSound/Image").GetComponent<Image>();
			m_MuteSoundEffect = transform.FindChild("SetPanel/ButtonGroup/MuteSoundEffectButton/MuteSoundEffect/Image").GetComponent<Image>();

			//关闭按钮
			m_CloseBtn=transform.FindChild("SetPanel/ButtonGroup/ClosePanelButton/CloseBtn").GetComponent<Button>();
			m_CloseBtn.onClick.AddListener(CloseUIPanel);
			// Runs after all lookups because it uses the field, sliders and images found above.
			SetUp();
		}

		private void SetUp()
		{
			// A non-empty stored change name locks the field and hides its hint, so the name can
			// be changed at most once.
			if(!string.IsNullOrEmpty(m_SaveManager.GetChangeName()))
			{
				m_Hint.gameObject.SetActive(false);
				m_InputField.interactable=false;
			}
			m_InputField.text = m_SaveManager.GetUserName();
			//过场动画
			m_Animator = GetComponent<Animator>();
			m_Animator.SetTrigger("Show");
			// Setting a slider's value fires onValueChanged when it differs from the current
			// value, so the audio manager also receives the saved volumes.
			SetMusicMute();
			SetSoundEffectMute();
		}
		void OnChangeUserEndCallBack(string str)
		{
			// A null message means success; any other string is the error text shown in the
			// ErrorInfo panel.
			if(str==null)
			{
				m_InputField.interactable=false;
				m_Hint.gameObject.SetActive(false);
				m_TalkingData.SetUserName(m_SaveManager.GetUserName());
				m_TalkingData.OnRegisterEvent("ChangeNameWin","修改姓名","成功");
			}
			else
			{
				m_InputField.interactable=true;
				m_InputField.text=m_SaveManager.GetUserName();
				m_UiManager.OpenPanelMainScene("ErrorInfo",str,null);
				m_TalkingData.OnRegisterEvent("ChangeNameLose","修改姓名","失败");
			}
		}
		public override void OpenPanel()
		{
			base.OpenPanel();
			m_KeepOutBg.enabled = true;
			m_Animator.SetTrigger("Show");
		}

		public override void ClosePanel()
		{
			base.ClosePanel();
			m_Animator.SetTrigger("Close");
		}

		void OnInputEnd(string Newname)
		{
			// Offline or empty input only restores the saved name, without sending a request.
			if (Application.internetReachability == NetworkReachability.NotReachable || Newname.Length == 0)
			{
				m_InputField.text = m_SaveManager.GetUserName();
				return;
			}
			if(!string.IsNullOrEmpty(m_SaveManager.GetChangeName()))
			{
				m_InputField.text = m_SaveManager.GetUserName();
				m_InputField.interactable=false;
				return;
			}
			// Saved names carry a leading '#', so the new name is prefixed before comparing:
			// typing Bob matches a saved #Bob and sends nothing.
			string str = "#" + Newname;
			if (str.Equals(m_SaveManager.GetUserName()))
			{
				return;
			}

			// The name is sent without the '#' prefix.
			m_WWWManager.RequestChangeUserNameData(Newname);

			m_TalkingData.OnRegisterEvent("ChangeName","姓名","请求修改");

			//请求是否能修改成功...
			m_InputField.interactable = false;
		}

		void OnSliderValueChanged(float f)
		{
			m_AudioManager.SetGameMusic(f);
			// Only exactly 0 counts as muted; any other value, even 0.01, shows the music icon.
			if (m_SliderVolume.value == 0)
			{
				m_UIRM.SetMuteSoundImg(m_MuteSound, "MusicMute");
				m_IsMuteSound = true;
				return;
			}
			m_UIRM.SetMuteSoundImg(m_MuteSound, "Music");
			m_IsMuteSound = false;
		}

		void OnSliderSoundEffectChanged(float f)
		{
			m_AudioManager.SetGameSoundEffect(f);
			if(m_SliderSoundEffect.value==0)
			{
				m_UIRM.SetMuteSoundImg(m_MuteSoundEffect,"SoundEfectMute");
				m_IsMuteSoundEffect = true;
				return;
			}
			m_UIRM.SetMuteSoundImg(m_MuteSoundEffect, "SoundEfect");
			m_IsMuteSoundEffect = false;
		}

		void SetMusicMute()
		{
			m_SliderVolume.value=m_SaveManager.GetVolume();
			if (m_SliderVolume.value == 0)
			{
				m_IsMuteSound = true;
				m_UIRM.SetMuteSoundImg(m_MuteSound, "MusicMute");
				return;
			}
			m_IsMuteSound = false;
			m_UIRM.SetMuteSoundImg(m_MuteSound, "Music");
		}

		void SetSoundEffectMute()
		{
			m_SliderSoundEffect.value=m_SaveManager.GetSoundEffect();
			if (m_SliderSoundEffect.value == 0)
			{
				m_IsMuteSoundEffect = true;
				m_UIRM.SetMuteSoundImg(m_MuteSoundEffect, "SoundEfectMute");
				return;
			}
			m_IsMuteSoundEffect = false;
			m_UIRM.SetMuteSoundImg(m_MuteSoundEffect, "SoundEfect");

		}

		public void ShowAnimaton()
		{
			m_KeepOutBg.enabled = true;
			m_KeepOutBg.color = new Color(0, 0, 0, m_Transparency);
			m_Animator.SetTrigger("Show");
		}

		void CloseUIPanel()
		{
			m_AudioManager.PlaySource("OnClick");
			// Volumes are saved only on this close path; ClosePanel does not save them.
			m_SaveManager.SaveVolume(m_SliderVolume.value);
			m_SaveManager.SaveSoundEffect(m_SliderSoundEffect.value);
			// Turns off the backdrop that OpenPanel and ShowAnimaton turn on.
			m_KeepOutBg.enabled = false;
			m_Animator.SetTrigger("Close");
		}

		void MuteSound()
		{
			m_AudioManager.PlaySource("OnClick");
			if (m_IsMuteSound)
			{
				// Unmuting restores full volume 1 rather than the level before muting. Setting the
				// value also fires OnSliderValueChanged.
				m_SliderVolume.value = 1;
				m_UIRM.SetMuteSoundImg(m_MuteSound, "Music");
				m_IsMuteSound = false;
				return;
			}

			m_SliderVolume.value = 0;
			m_UIRM.SetMuteSoundImg(m_MuteSound, "MusicMute");
			m_IsMuteSound = true;
		}

		void MuteSoundEffect()
		{
			m_AudioManager.PlaySource("OnClick");
			if (m_IsMuteSoundEffect)
			{
				// Same toggle as MuteSound, applied to the effects slider.
				m_SliderSoundEffect.value = 1;
				m_UIRM.SetMuteSoundImg(m_MuteSoundEffect,"SoundEfect");
				m_IsMuteSoundEffect = false;
				return;
			}

			m_SliderSoundEffect.value = 0;
			m_UIRM.SetMuteSoundImg(m_MuteSoundEffect, "SoundEfectMute");
			m_IsMuteSoundEffect = true;
		}

		public void OnDestroy()
		{
			m_WWWManager.OnChangeUserNameSucceed -= OnChangeUserEndCallBack;
			m_SliderVolume.onValueChanged.RemoveListener(OnSliderValueChanged);
			m_SliderSoundEffect.onValueChanged.RemoveListener(OnSliderSoundEffectChanged);
			m_MuteBtn.onClick.RemoveListener(MuteSound);
			m_EffectBtn.onClick.RemoveListener(MuteSoundEffect);
			m_InputField.onEndEdit.RemoveListener(OnInputEnd);
			m_CloseBtn.onClick.RemoveListener(CloseUIPanel);
		}
	}
}
