/*
 * Forwards clicks on this object's Button to its parent's Animator as a "Click" trigger, adding
 * the listener in Start and removing it in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonOnclickAnimator : MonoBehaviour
{
	private Button m_Button;
	private Animator m_Animator;

	void Start()
	{
		m_Animator = transform.parent.GetComponent<Animator>();
		m_Button = GetComponent<Button>();
		m_Button.onClick.AddListener(PlayAnimator);
	}

	void PlayAnimator()
	{
		m_Animator.SetTrigger("Click");
	}

	void OnDestroy()
	{
		m_Button.onClick.RemoveListener(PlayAnimator);
	}
}
