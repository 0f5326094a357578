/*
 * Edits a unit filter bit mask for a Menu_Team. Setup takes the current mask. The toggle methods
 * change a local copy and redraw every button from it, and only ClickOk hands the mask back
 * through SetUnitFilter. Cancel closes without writing, so the team's filter is left as it was.
 */
using UnityEngine;
using UnityEngine.UI;


public class Menu_FilterWindow : Menu_PopupWindowBase
{
	private Menu_Team	m_MenuTeam;
	private uint		m_Filter;

	[SerializeField]
	private Color	m_OnTextColor;
	[SerializeField]
	private Color	m_OffTextColor;

	[SerializeField]
	private Image_Change[]	m_Btn_AttackType;
	[SerializeField]
	private Image_Change[]	m_Btn_Feature;
	/////////////////////////////////////////////////////////////////
	// メソッド.
	/////////////////////////////////////////////////////////////////
	public void Setup(Menu_Team menuTeam,uint filterFlag)
	{
		m_MenuTeam = menuTeam;
		m_Filter = filterFlag;

		this.SetupFilterButton();
	}

	private void SetupFilterButton()
	{
		// Attack type button i shows bit i. After the two shifts, feature button i shows bit 8
		// plus i, so a mask of 0x200 turns feature button 1 on. Feature index 0 is never redrawn.
		uint filter = m_Filter;
		for (int i = 0; i < m_Btn_AttackType.Length; ++i)
		{
			if ((filter & (1u << i)) == 0)
			{
				m_Btn_AttackType[i].ChangeIndex(0);
				m_Btn_AttackType[i].transform.GetChild(0).GetComponent<Text>().color = m_OffTextColor;
			}
			else
			{
				m_Btn_AttackType[i].ChangeIndex(1);
				m_Btn_AttackType[i].transform.GetChild(0).GetComponent<Text>().color = m_OnTextColor;
			}
		}

		filter = filter >> 4;
		filter = filter >> 4;

		for (int i = 1; i < m_Btn_Feature.Length; ++i)
		{
			if ((filter & (1u << i)) == 0)
			{
				m_Btn_Feature[i].ChangeIndex(0);
				m_Btn_Feature[i].transform.GetChild(0).GetComponent<Text>().color = m_OffTextColor;
			}
			else
			{
				m_Btn_Feature[i].ChangeIndex(1);
				m_Btn_Feature[i].transform.GetChild(0).GetComponent<Text>().color = m_OnTextColor;
			}
		}
	}

	/////////////////////////////////////////////////////////////////
	private void Start()
	{
	}
	
	/////////////////////////////////////////////////////////////////
	private void Update()
	{
	}

	/////////////////////////////////////////////////////////////////
	public void ClickOk()
	{
		if(IsOpenEnd() == true)
		{
			m_MenuTeam.SetUnitFilter(m_Filter);

			this.ClickClose();

			AppManager.Audio.PlaySE(eResSE.SE_OK);
		}
	}
	/////////////////////////////////////////////////////////////////
	public override void ClickCancel()
	{
		if (IsOpenEnd() == true)
		{
			this.ClickClose();

			AppManager.Audio.PlaySE(eResSE.SE_CANCEL);
		}
	}

	public void ChangeFilter(int index)
	{
		// Flips one bit: index 9 turns 0x200 on or off. C# uses only the low five bits of a uint
		// shift count, so index 32 would act as 0.
		uint selectFilterFlg = 1u << index;
		if ((m_Filter & selectFilterFlg) != 0)
		{
			m_Filter &= ~selectFilterFlg;
		}
		else
		{
			m_Filter |= selectFilterFlg;
		}

		this.SetupFilterButton();

		AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
	}

	/////////////////////////////////////////////////////////////////
	public void ChangeFilterAll()
	{
		// Sets all 32 bits, including bits that have no button.
		m_Filter = uint.MaxValue;

		this.SetupFilterButton();

		AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
	}

	/////////////////////////////////////////////////////////////////
	public void ChangeFilterNone()
	{
		m_Filter = 0;

		this.SetupFilterButton();

		AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
	}
}
