/*
 * Shows one deck unit as an icon in child 0 and a feature sprite in child 1, and animates a unit
 * swap as a horizontal flip. Setup_Enemy builds unit data from enemy info and Setup_User looks up
 * an owned unit; both stop any running flip. Change stores the new unit and starts a delayed
 * timer. Update then narrows the x scale to zero over the first half of an eased one-third-second
 * run, swaps the icon, and widens it back.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_EpisodeDeckUnit : MonoBehaviour
{
	/// <summary>
	/// Full scale; the flip only multiplies x by a factor from 0 to 1.
	/// </summary>
	[SerializeField] private Vector3	m_DeckScaleDef = new Vector3( 60.0f, 60.0f, 1.0f );

	//--------------------------------
	private T_UNIT_DATA	m_UnitData;
	private int			m_DeckScaleDir;
	private float		m_DeckScaleTime;
	private bool		m_DeckChange;

	//--------------------------------
	public void Setup_Enemy( UnitInfo enemy )
	{
		T_UNIT_DATA	unitData = new T_UNIT_DATA();

		unitData.m_UnitID = enemy.ID;
		unitData.m_ClassID = enemy.CLASS_LV;
		unitData.m_Level = enemy.LV;
		unitData.m_Skill = enemy.SKILL_LV;

		Setup_T_UNIT_DATA( unitData );
	}

	//--------------------------------
	public void Setup_User( int unit_id )
	{
		T_UNIT_DATA	unitData = AppManager.GameData.FindHaveUnitID( unit_id );

		Setup_T_UNIT_DATA( unitData );
	}

	//--------------------------------
	private void Setup_T_UNIT_DATA( T_UNIT_DATA unitData )
	{
		// The icon is rebuilt only when there is no unit yet, the unit ID differs, or a Change is
		// still waiting to be applied.
		if ( (m_UnitData == null) ||
			 (m_UnitData.m_UnitID != unitData.m_UnitID) ||
			 (m_DeckChange != false) )
		{
			M_UNIT_PARAM	mUnitParam = transform.GetChild(0).GetComponent<Menu_IconCommon>().Setup_T_UNIT( unitData, false );

			AppManager.Resource.SetResAtlasSpr( transform.GetChild(1).gameObject, eAtlas.UNIT_ICON_FEATURE, (int)mUnitParam.m_Feature );
		}

		m_UnitData = unitData;
		// Setting up again cancels any running flip and restores full scale.
		m_DeckScaleDir = 0;
		m_DeckScaleTime = 0;
		m_DeckChange = false;

		transform.localScale = m_DeckScaleDef;
	}

	//--------------------------------
	public void Change( int dir, float delayTime, int unit_id )
	{
		// The icon is not redrawn here; Update swaps it at the midpoint of the flip.
		m_UnitData = AppManager.GameData.FindHaveUnitID( unit_id );

		m_DeckChange = true;

		m_DeckScaleDir = dir;
		// A negative start time makes the delay: while temp stays at or below 0 nothing is scaled.
		// For example, a delay of 0.2 starts the flip 0.2 seconds later.
		m_DeckScaleTime = -delayTime;
	}

	//--------------------------------
	public bool IsChange()
	{
		// Only zero or nonzero matters; the sign of dir is not used.
		return ( m_DeckScaleDir != 0 );
	}

	//--------------------------------
    private void Update()
    {
		//--------------------------------
		if ( m_DeckScaleDir != 0 )
		{
			m_DeckScaleTime += Time.deltaTime;
			float	temp = m_DeckScaleTime / 0.33333f;
			if ( temp > 0.0f )
			{
				float	t = 1.0f;
				if ( temp < 1.0f )
				{
					bool	deckChange = false;
					temp = Util.easeInOutCubic( temp, 0.0f, 1.0f, 1.0f );
					if ( temp < 0.5f )
					{
						// First half: t falls from 1 to 0; for example, an eased value of 0.25
						// gives t = 0.5.
						t = 1.0f - temp / 0.5f;
					}
					else
					{
						// Second half: t rises from 0 to 1, and the pending icon swap happens on
						// the first frame of this half.
						t = (temp - 0.5f) / 0.5f;
						if ( m_DeckChange != false )
						{
							m_DeckChange = false;
							deckChange = true;
						}
					}
					if ( deckChange != false )
					{
						M_UNIT_PARAM	mUnitParam = transform.GetChild(0).GetComponent<Menu_IconCommon>().Setup_T_UNIT( m_UnitData, false );

						AppManager.Resource.SetResAtlasSpr( transform.GetChild(1).gameObject, eAtlas.UNIT_ICON_FEATURE, (int)mUnitParam.m_Feature );
					}
				}
				else
				{
					// If one long frame jumps past the end, the swap still happens here so the new
					// unit is never skipped.
					if ( m_DeckChange != false )
					{
						m_DeckChange = false;
						M_UNIT_PARAM	mUnitParam = transform.GetChild(0).GetComponent<Menu_IconCommon>().Setup_T_UNIT( m_UnitData, false );

						AppManager.Resource.SetResAtlasSpr( transform.GetChild(1).gameObject, eAtlas.UNIT_ICON_FEATURE, (int)mUnitParam.m_Feature );
					}
					t = 1.0f;
					m_DeckScaleDir = 0;
					m_DeckScaleTime = 0;
				}
				transform.localScale = new Vector3( m_DeckScaleDef.x * t, m_DeckScaleDef.y, m_DeckScaleDef.z );
			}
		}
    }
}
