/*
 * Shows one reward icon on the result screen; it is built from a global prefab and, after Setup,
 * stepped through Update. It waits one frame, then counts down the given delay, then sets "open".
 * Unit rewards then wait for the animator's "wait" flag before starting the icon push and for the
 * icon to end. Other rewards start the push at once. IsNext and CheckAlphaIn both report reaching
 * WAIT.
 */
using UnityEngine;
using UnityEngine.UI;

public class Battle_ResultRewardContent : MonoBehaviour
{
	private enum eState
	{
		FRAME,
		FADE_IN,
		WAIT,
		OPEN_WAIT,
		ICON_WAIT
	}

	[SerializeField]
	private GameObject m_TextNum;

	[SerializeField]
	private Text m_TextLimit;

	[SerializeField]
	private GameObject m_iconCommon;

	private Menu_IconReward m_iconReward;

	private Battle_ResultRewardContent.eState m_State;

	private float m_StartTime;

	/// <summary>
	/// Divisor for the displayed reward amount; it must be non-zero, or the integer division in
	/// SetupIcon throws.
	/// </summary>
	private int m_Scale;

	/// <summary>
	/// Set when the reward carries no data or a zero amount; it greys the icon and count.
	/// </summary>
	private bool m_Gray;

	public static Battle_ResultRewardContent Create(GameObject rootObject)
	{
		GameObject gameObject = AppManager.Resource.Global_Prefab("Battle_ResultRewardContent");
		Util.SetParentAndLayer(gameObject, rootObject);
		return gameObject.GetComponent<Battle_ResultRewardContent>();
	}

	public static Battle_ResultRewardContent CreateSetup(GameObject rootObject)
	{
		Battle_ResultRewardContent battle_ResultRewardContent = Battle_ResultRewardContent.Create(rootObject);
		// Creates the icon up front; SetupIcon reuses an existing Menu_IconCommon child or creates
		// one if none is present.
		Menu_IconCommon.CreateRep(battle_ResultRewardContent.m_iconCommon);
		return battle_ResultRewardContent;
	}

	public bool CheckAlphaIn()
	{
		return this.m_State == Battle_ResultRewardContent.eState.WAIT;
	}

	public bool IsNext()
	{
		return this.m_State == Battle_ResultRewardContent.eState.WAIT;
	}

	public void Setup(M_REWARD_APPLY _reward, float delayAlpha, int scale, bool dataFlag = true, bool isEnableHelp = true)
	{
		// delayAlpha is the number of seconds before opening, counted down in Update.
		this.m_StartTime = delayAlpha;
		this.m_Scale = scale;
		if (!dataFlag || _reward.m_ApplyNum == 0)
		{
			this.m_Gray = true;
		}
		this.Tap(false);
		base.GetComponent<Animator>().SetBool("get", true);
		this.SetupIcon(_reward, isEnableHelp);
		// Evaluates the animator once with a zero time step so the parameters just set take effect
		// right away.
		base.GetComponent<Animator>().Update(0f);
	}

	public void Out(int state = 1)
	{
		base.GetComponent<Animator>().SetInteger("end", state);
	}

	public void Tap(bool enable)
	{
		base.GetComponent<Animator>().SetBool("tap", enable);
	}

	public bool IsReady()
	{
		return base.GetComponent<Animator>().GetBool("ready");
	}

	public bool IsWait()
	{
		return base.GetComponent<Animator>().GetBool("wait");
	}

	public void SetReUse()
	{
		base.GetComponent<Animator>().SetBool("re_use", true);
	}

	public void ResetState()
	{
		this.m_State = Battle_ResultRewardContent.eState.FRAME;
	}

	public void SetTapImage(Image tapImage)
	{
		if (this.m_iconReward != null)
		{
			this.m_iconReward.SetTapImage(tapImage);
		}
	}

	private void SetupIcon(M_REWARD_APPLY _reward, bool isEnableHelp = true)
	{
		Menu_IconCommon iconCommon = this.m_iconCommon.GetComponentInChildren<Menu_IconCommon>();
		if (iconCommon == null)
		{
			iconCommon = Menu_IconCommon.CreateRep(this.m_iconCommon);
		}
		this.m_iconReward = iconCommon.gameObject.AddComponent<Menu_IconReward>();
		this.m_iconReward.Setup(iconCommon, _reward);
		iconCommon.m_IsEnableHelp = isEnableHelp;
		base.GetComponentInChildren<CanvasGroup>().blocksRaycasts = isEnableHelp;
		if (this.m_Gray)
		{
			iconCommon.SetColor_Gray();
			this.m_TextNum.GetComponent<Text>().color = Color.gray;
		}
		eApplyType applyType = _reward.m_ApplyType;
		if (applyType != eApplyType.ITEM)
		{
			if (applyType != eApplyType.UNIT)
			{
				if (applyType != eApplyType.EMBLEM)
				{
					// For non-item rewards, the shown count is amount divided by scale; 300 with a
					// scale of 100 shows "x3".
					this.m_TextNum.GetComponent<Text>().text = "x" + (_reward.m_ApplyNum / this.m_Scale).ToString();
				}
				else
				{
					this.m_TextNum.GetComponent<Text>().text = "x" + (_reward.m_ApplyNum / this.m_Scale).ToString();
				}
			}
			else
			{
				this.m_TextNum.GetComponent<Text>().text = "x" + (_reward.m_ApplyNum / this.m_Scale).ToString();
			}
		}
		else
		{
			int num = _reward.m_ApplyNum;
			// For item ID 100 with a positive remainStop, the shown count adds remainStop, and the
			// help text lists both parts under the names of items 110 and 120.
			if (_reward.m_ApplyID == 100 && _reward.remainStop > 0)
			{
				num += _reward.remainStop;
				string helpBody = "@DIRECT@";
				helpBody = string.Format("@DIRECT@{0}\n", M_ITEM_DICT.Instance.Find(_reward.m_ApplyID).GetInfo());
				helpBody += string.Format("{0}:x{1:D}\n", M_ITEM_DICT.Instance.Find(110).GetName(), _reward.m_ApplyNum);
				helpBody += string.Format("{0}:x{1:D}", M_ITEM_DICT.Instance.Find(120).GetName(), _reward.remainStop);
				iconCommon.SetHelpBodyLabel(helpBody);
			}
			this.m_TextNum.GetComponent<Text>().text = "x" + (num / this.m_Scale).ToString();
			// A zero-amount item shows a limit message, chosen by whether the item is a capsule,
			// and sets "limit_max".
			if (_reward.m_ApplyNum == 0)
			{
				if (M_ITEM_DICT.Instance.Find(_reward.m_ApplyID).GetItemType() == ITEM_TYPE.CAPSULE)
				{
					this.m_TextLimit.text = M_MESSAGE_MULTI_DICT.GetText("mesReward_MaxCapsule");
				}
				else
				{
					this.m_TextLimit.text = M_MESSAGE_MULTI_DICT.GetText("mesReward_MaxItem");
				}
				base.GetComponent<Animator>().SetBool("limit_max", true);
			}
		}
	}

	private void Update()
	{
		switch (this.m_State)
		{
		// FRAME lasts exactly one Update, and ResetState returns the content here.
		case Battle_ResultRewardContent.eState.FRAME:
			this.m_State = Battle_ResultRewardContent.eState.FADE_IN;
			break;
		case Battle_ResultRewardContent.eState.FADE_IN:
			// The countdown uses frame time, so a delay of 0.3 opens on the first frame after 0.3
			// s in total has passed.
			this.m_StartTime -= Time.deltaTime;
			if (this.m_StartTime < 0f)
			{
				if (this.m_iconReward.GetReward().IsUnit())
				{
					this.m_State = Battle_ResultRewardContent.eState.OPEN_WAIT;
				}
				else
				{
					this.m_iconReward.StartPush();
					this.m_State = Battle_ResultRewardContent.eState.WAIT;
				}
				base.GetComponent<Animator>().SetBool("open", true);
			}
			break;
		case Battle_ResultRewardContent.eState.OPEN_WAIT:
			// Unit rewards start the icon push only after the open animation raises "wait".
			if (this.IsWait())
			{
				this.m_iconReward.StartPush();
				this.m_State = Battle_ResultRewardContent.eState.ICON_WAIT;
			}
			break;
		case Battle_ResultRewardContent.eState.ICON_WAIT:
			if (this.m_iconReward.IsEnd())
			{
				this.m_State = Battle_ResultRewardContent.eState.WAIT;
			}
			break;
		}
	}
}
