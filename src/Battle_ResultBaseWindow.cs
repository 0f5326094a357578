/*
 * Shows a result window that fades in over half a second, waits for the OK click, fades out over
 * half a second, then runs an optional close callback and by default destroys itself. A click mask
 * is pushed in Awake and popped when the fade-in ends, pushed again on close so input stays
 * blocked during the fade-out, and popped at the end. m_bPushMask tracks whether this window still
 * holds a mask, so OnDestroy pops only one that is still outstanding. The Android back handler is
 * registered in Awake and removed in OnDestroy. Subclasses overriding Awake, Start or Update must
 * call the base versions to keep this sequence.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Battle_ResultBaseWindow : MonoBehaviour
{
	/// <summary>
	/// Steps run strictly in declared order, and END is never left.
	/// </summary>
	private enum eStep
	{
		FADE_IN,
		BTN_WAIT,
		FADE_OUT,
		END
	}

	private Battle_ResultBaseWindow.eStep m_Step;

	private float m_Time;

	private bool m_bAutoClose = true;

	/// <summary>
	/// True while this window owns a pushed click mask, so each push is popped exactly once.
	/// </summary>
	private bool m_bPushMask;

	[SerializeField]
	private Image m_OkBtn;

	private Action m_CloseAction;

	public bool IsEnd()
	{
		return this.m_Step == Battle_ResultBaseWindow.eStep.END;
	}

	public bool IsFade()
	{
		return this.m_Step == Battle_ResultBaseWindow.eStep.FADE_IN;
	}

	public void SetAutoClose(bool enable)
	{
		this.m_bAutoClose = enable;
	}

	public void SetCloseAction(Action closeAct)
	{
		this.m_CloseAction = closeAct;
	}

	public void SetOkBtn_Raycast(bool enable)
	{
		Util.SetBtnEnable(this.m_OkBtn.gameObject, enable);
	}

	protected virtual void Awake()
	{
		// The window starts invisible and ignores input until the fade-in completes.
		base.GetComponent<CanvasGroup>().alpha = 0f;
		base.GetComponent<CanvasGroup>().blocksRaycasts = false;
		SingletonMonoBehaviour<AppManager>.Instance.PushClickMask();
		this.m_bPushMask = true;
		if (SingletonMonoBehaviour<AppManager>.IsInstance())
		{
			SingletonMonoBehaviour<AppManager>.Instance.PushAndroidBackFunc(new AndroidBackFunc(base.gameObject, null));
		}
	}

	private void OnDestroy()
	{
		if (SingletonMonoBehaviour<AppManager>.IsInstance())
		{
			SingletonMonoBehaviour<AppManager>.Instance.PopAndroidBackFunc(base.gameObject);
			if (this.m_bPushMask)
			{
				this.m_bPushMask = false;
				SingletonMonoBehaviour<AppManager>.Instance.PopClickMask();
			}
		}
	}

	protected virtual void Start()
	{
		// The fade-in is timed from Start.
		this.m_Time = Time.time;
	}

	protected virtual void Update()
	{
		Battle_ResultBaseWindow.eStep step = this.m_Step;
		if (step != Battle_ResultBaseWindow.eStep.FADE_IN)
		{
			if (step != Battle_ResultBaseWindow.eStep.FADE_OUT)
			{
				if (step != Battle_ResultBaseWindow.eStep.BTN_WAIT)
				{
					return;
				}
			}
			else
			{
				// t is elapsed time as a fraction of 0.5 s; after 0.25 s, t is 0.5 and alpha is
				// 0.5.
				float t = (Time.time - this.m_Time) / 0.5f;
				if (t >= 1f)
				{
					if (this.m_bPushMask)
					{
						this.m_bPushMask = false;
						SingletonMonoBehaviour<AppManager>.Instance.PopClickMask();
					}
					base.GetComponent<CanvasGroup>().alpha = 0f;
					this.m_Step = Battle_ResultBaseWindow.eStep.END;
					if (this.m_CloseAction != null)
					{
						// The callback runs once and is then cleared.
						this.m_CloseAction.Invoke();
						this.m_CloseAction = null;
					}
					// With auto close off, the object stays at END so callers can poll IsEnd and
					// remove it themselves.
					if (this.m_bAutoClose)
					{
						UnityEngine.Object.Destroy(base.gameObject);
					}
				}
				else
				{
					base.GetComponent<CanvasGroup>().alpha = 1f - t;
				}
				return;
			}
		}
		else
		{
			float t = (Time.time - this.m_Time) / 0.5f;
			if (t >= 1f)
			{
				base.GetComponent<CanvasGroup>().alpha = 1f;
				// The OK button is enabled through its animator's "tap_on" flag if it has an
				// Animator, and otherwise by turning on its raycast target.
				Animator component = this.m_OkBtn.GetComponent<Animator>();
				if (component != null)
				{
					component.SetBool("tap_on", true);
				}
				else
				{
					this.m_OkBtn.raycastTarget = true;
				}
				if (this.m_bPushMask)
				{
					this.m_bPushMask = false;
					SingletonMonoBehaviour<AppManager>.Instance.PopClickMask();
				}
				base.GetComponent<CanvasGroup>().blocksRaycasts = true;
				this.m_Step = Battle_ResultBaseWindow.eStep.BTN_WAIT;
			}
			else
			{
				base.GetComponent<CanvasGroup>().alpha = t;
			}
			return;
		}
	}

	public void ClickClose()
	{
		// Clicks outside BTN_WAIT are ignored, so repeated clicks cannot restart the fade-out.
		if (this.m_Step == Battle_ResultBaseWindow.eStep.BTN_WAIT)
		{
			if (!this.m_bPushMask)
			{
				SingletonMonoBehaviour<AppManager>.Instance.PushClickMask();
				this.m_bPushMask = true;
			}
			this.m_Time = Time.time;
			this.m_Step = Battle_ResultBaseWindow.eStep.FADE_OUT;
			base.GetComponent<CanvasGroup>().blocksRaycasts = false;
		}
	}
}
