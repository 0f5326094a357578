/*
 * Drives one unit card in a battle deck bar, from loading its sprites and building the drag
 * preview to the slot animations and the drag-and-drop hand-off to Battle_Player. SetUnitInfo must
 * run first, because it sets the player and unit that every later call reads. SetSlot and
 * ChangeState pick a state, and Update advances that state each frame through ExecState. Update
 * also recomputes m_Action as the player's action power divided by the unit's cost, and that ratio
 * drives the cooldown gauge, the grey tint and the ready flash. DragEnd only acts after DragStart
 * or DragOn set the drag flag. It passes the drop to the player, logs analytics events and may
 * spawn an entry effect.
 */
using Firebase.Analytics;
using SimpleSync;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Battle_DeckUnit : MonoBehaviour
{
	/// <summary>
	/// One preview figure shown while dragging. SetupUnitInfo creates one for each put position,
	/// and every figure keeps the first position's collision size.
	/// </summary>
	public class DRAG_UNIT
	{
		public Vector3 m_DefaultPos;

		public Vector3 m_Pos;

		public float m_CollisionSize;

		public GameObject m_UnitNode;
	}

	public enum eSlot
	{
		NO_1,
		NO_2,
		NO_3,
		NO_4,
		NO_5,
		NEXT,
		NUM,
		KING = 6
	}

	public enum eState
	{
		NONE,
		SLOT_NEXT,
		SLOT_MOVE,
		SLOT_IN,
		DRAG_MOVE
	}

	private static Vector3 c_DragScale = new Vector3(0.5f, 0.5f, 1f);

	/// <summary>
	/// Tint for the icon while the card waits in the NEXT slot or cannot yet be afforded.
	/// </summary>
	private static Color c_glay_color = new Color(0.5f, 0.5f, 0.5f, 1f);

	/// <summary>
	/// Card scale in the NEXT slot; SLOT_MOVE grows it linearly from this to one.
	/// </summary>
	private static Vector3 c_next_scale = new Vector3(0.6f, 0.6f, 1f);

	[SerializeField]
	private GameObject m_SlotNode;

	[SerializeField]
	private GameObject m_DragNode;

	[SerializeField]
	private GameObject m_IconKing;

	[SerializeField]
	private GameObject m_IconMask;

	[SerializeField]
	private GameObject m_IconMain;

	[SerializeField]
	private GameObject m_PopNode;

	[SerializeField]
	private GameObject m_PopImage;

	[SerializeField]
	private GameObject m_IconMagic;

	[SerializeField]
	private GameObject m_IconWeapon;

	[SerializeField]
	private GameObject m_IconGauge;

	[SerializeField]
	private GameObject m_IconFeature;

	[SerializeField]
	private GameObject m_PutCount;

	[SerializeField]
	private GameObject m_GaugeRoot;

	[SerializeField]
	private GameObject m_NumCost;

	/// <summary>
	/// Local positions indexed by eSlot. The five slots sit 1.4 apart from -2.8 to 2.8, NEXT is at
	/// (2.5, -1), and index 6 (KING, the same value as NUM) repeats the first slot's position.
	/// </summary>
	private static Vector3[] c_postable = new Vector3[7]
	{
		new Vector3(-2.8f, 0f, 0f),
		new Vector3(-1.4f, 0f, 0f),
		new Vector3(0f, 0f, 0f),
		new Vector3(1.4f, 0f, 0f),
		new Vector3(2.8f, 0f, 0f),
		new Vector3(2.5f, -1f, 0f),
		new Vector3(-2.8f, 0f, 0f)
	};

	/// <summary>
	/// Entry frames are passed to Battle_EntryUnit on deployment; deck frames cycle in the pop
	/// image while the card is selected.
	/// </summary>
	private Sprite[] m_PhotoAnim_Entry;

	private Sprite[] m_PhotoAnim_Deck;

	/// <summary>
	/// When selection began; Update times the pop animation from this moment.
	/// </summary>
	private float m_PhotoAnim_Time;

	/// <summary>
	/// When SLOT_MOVE began; ExecState measures its 0.5 second slide from this moment.
	/// </summary>
	private float m_Move_Time;

	/// <summary>
	/// Ratio of action power to cost; 1 or more means the unit is affordable. It starts at 1, so
	/// the gauge counts as full before the first Update.
	/// </summary>
	private float m_Action = 1f;

	private Battle_Player m_Player;

	private UNIT_INFO m_UnitInfo;

	private eState m_State = eState.NONE;

	private eSlot m_Slot;

	/// <summary>
	/// Requests the ready sound once the slide into a slot ends; it is cleared after use.
	/// </summary>
	private bool m_SE;

	private bool m_Selected;

	/// <summary>
	/// DragEnd ignores calls unless this flag is set, and clears it through DragCancel.
	/// </summary>
	private bool m_DragFlag;

	private bool m_KingDispose;

	/// <summary>
	/// While true, clicking a selected card does not deselect it.
	/// </summary>
	private bool m_ForceSelected;

	private List<DRAG_UNIT> m_DragUnit = new List<DRAG_UNIT>();

	public eSlot GetSlot()
	{
		return m_Slot;
	}

	private void Awake()
	{
	}

	private void Start()
	{
	}

	public GameObject GetSwipeObject()
	{
		return m_SlotNode;
	}

	public bool IsSelected()
	{
		return m_Selected;
	}

	/// <summary>
	/// Acts only on a change. Selecting restarts the pop animation at frame 0 and hides the main
	/// icon; deselecting reverses both.
	/// </summary>
	public void SetSelected(bool value)
	{
		if (m_Selected != value)
		{
			m_Selected = value;
			if (m_Selected)
			{
				m_PopImage.GetComponent<Image>().sprite = m_PhotoAnim_Deck[0];
				m_PhotoAnim_Time = Time.time;
				m_PopNode.SetActive(true);
				m_IconMain.SetActive(false);
			}
			else
			{
				m_IconMain.SetActive(true);
				m_PopNode.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The drag preview and the slot card are never shown together.
	/// </summary>
	public void SetSwitchDragNode(bool value)
	{
		m_DragNode.SetActive(value);
		m_SlotNode.SetActive(!value);
	}

	public eState GetState()
	{
		return m_State;
	}

	/// <summary>
	/// Starts hidden; ChangeState reactivates the card when a slot is assigned. The player must be
	/// stored before SetupUnitInfo, which calls into it.
	/// </summary>
	public void SetUnitInfo(Battle_Player player, UNIT_INFO unitInfo)
	{
		base.gameObject.SetActive(false);
		m_Player = player;
		m_UnitInfo = unitInfo;
		SetupUnitInfo(m_UnitInfo);
	}

	public UNIT_INFO GetUnitInfo()
	{
		return m_UnitInfo;
	}

	public Sprite[] GetPhotoAnimEntry()
	{
		return m_PhotoAnim_Entry;
	}

	public M_UNIT_PARAM GetUnitParamCalc()
	{
		return GetUnitInfo().ParamCalc;
	}

	/// <summary>
	/// Shows a fixed walk frame, scales the size node by the unit's sprite size (y also by the
	/// scene's looking-down factor), shifts the sprite vertically by its walk anchor and moves the
	/// optional status node up to head height.
	/// </summary>
	public void SetupDragSprite(M_UNIT_PARAM unitParam, GameObject unit_node, GameObject status_node)
	{
		GameObject gameObject = unit_node.transform.Find("chr_spr_unit_size").gameObject;
		GameObject walkObj = gameObject.transform.Find("chr_spr_unit").gameObject;
		M_UNIT_ANIM unitAnim;
		try
		{
			unitAnim = AppManager.GameData.GetUnitAnim(unitParam.m_UnitID);
		}
		catch
		{
			unitAnim = new M_UNIT_ANIM();
			unitAnim.m_UnitID = unitParam.m_UnitID;
		}
		int walkFrame = 48;
		Sprite[] walkSprites = AppManager.Resource.LoadUnitAnims(unitAnim.m_UnitID, "anim_walk");
		SpriteRenderer spriteRenderer = walkObj.GetComponent<SpriteRenderer>();
		// With 48 walk frames or fewer, frame 48 does not exist, so the first deck frame is shown
		// and no transform is changed. This is why the deck frames must be loaded before this
		// method runs.
		if (walkSprites.Length <= walkFrame)
		{
			spriteRenderer.sprite = m_PhotoAnim_Deck[0];
			return;
		}
		spriteRenderer.sprite = walkSprites[walkFrame];
		Vector3 scale = Vector3.one;
		Vector3 localPosition = walkObj.transform.localPosition;
		walkObj.transform.localScale = scale;
		float spriteSize = unitParam.GetSpriteSize();
		gameObject.transform.localScale = new Vector3(spriteSize, spriteSize * SingletonSceneBase<Scene_Battle>.Instance.ScaleLookingDown, 1f);
		float walkAnchor = unitAnim.m_Anchor_Walk;
		// Treats 100 sprite pixels as one unit.
		float pixelSize = 0.01f * scale.y;
		float scaledPixelSize = spriteSize * 0.01f * scale.y;
		// Example: a rect height of 200, sprite size 1.5, walk anchor 90 and head anchor 10 give
		// 200 × 0.015 × 80 × 0.01 = 2.4.
		float headHeight = spriteRenderer.sprite.rect.height * scaledPixelSize * (unitAnim.m_Anchor_Walk - unitAnim.m_Anchor_Head) * 0.01f;
		// Example: a height of 200 and a walk anchor of 90 give 200 × (0.9 − 0.5) = 80 pixels,
		// which becomes 0.8 units after the next line.
		localPosition.y = spriteRenderer.sprite.rect.height * (walkAnchor * 0.01f - 0.5f);
		localPosition.y *= pixelSize;
		// Floating units add their fixed height to both the sprite and the head; other units add
		// their first walk offset, in pixels, instead.
		if (unitAnim.m_FloatingHeight > 0f)
		{
			localPosition.y += unitAnim.m_FloatingHeight;
			headHeight += unitAnim.m_FloatingHeight;
		}
		else
		{
			localPosition.y += pixelSize * (float)unitAnim.m_WalkOffset[0];
		}
		walkObj.transform.localPosition = localPosition;
		if (status_node != null)
		{
			localPosition = status_node.transform.localPosition;
			localPosition.y = headHeight;
			status_node.transform.localPosition = localPosition;
		}
	}

	/// <summary>
	/// Fills the card's icons, counts and level display, then builds one drag preview figure for
	/// each formation position.
	/// </summary>
	private void SetupUnitInfo(UNIT_INFO unitInfo)
	{
		base.name = unitInfo.ParamCalc.GetName();
		Util.SetParentAndLayer(base.gameObject, m_Player.GetNode_Slot());
		// King units stay hidden and show the king icon; ChangeState also keeps them inactive.
		if (unitInfo.ParamCalc.m_KingUnit != 0)
		{
			base.gameObject.SetActive(false);
			m_IconKing.SetActive(true);
		}
		else
		{
			m_IconKing.SetActive(false);
		}
		// Normal-feature units hide the feature icon's parent. Other features use their enum value
		// as the atlas index for the feature, mask, gauge circle and gauge dot sprites.
		if (unitInfo.ParamCalc.m_Feature == eFeature.NORMAL)
		{
			m_IconFeature.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			m_IconFeature.transform.parent.gameObject.SetActive(true);
			AppManager.Resource.SetResAtlasSpr(m_IconFeature, eAtlas.UNIT_ICON_FEATURE, (int)unitInfo.ParamCalc.m_Feature);
			AppManager.Resource.SetResAtlasSpr(m_IconMask, eAtlas.DECK_ICON_MASK, (int)unitInfo.ParamCalc.m_Feature);
			AppManager.Resource.SetResAtlasSpr(m_IconGauge, eAtlas.DECK_ICON_CIRCLE, (int)unitInfo.ParamCalc.m_Feature);
			AppManager.Resource.SetResAtlasSpr(m_IconGauge.transform.Find("GaugeDotRoot/Icon_GaugeDot").gameObject, eAtlas.DECK_ICON_DOT, (int)unitInfo.ParamCalc.m_Feature);
		}
		// The count label appears only above one, for example "x3".
		if (unitInfo.ParamCalc.m_PutCount <= 1)
		{
			m_PutCount.SetActive(false);
		}
		else
		{
			m_PutCount.SetActive(true);
			m_PutCount.GetComponent<Text>().text = "x" + unitInfo.ParamCalc.m_PutCount.ToString();
		}
		// Turning off raycasts on the mask makes GetDragEnable false, so DragStart is refused
		// until DragEnable(true) or KingDispose(true).
		DragEnable(flag: false);
		m_IconMain.GetComponent<Image>().sprite = AppManager.Resource.LoadUnitIcon(unitInfo.ParamCalc.m_UnitID);
		m_PhotoAnim_Deck = AppManager.Resource.LoadUnitDeckAnim(unitInfo.ParamCalc.m_UnitID, 0);
		m_PhotoAnim_Entry = AppManager.Resource.LoadUnitEntryAnim(unitInfo.ParamCalc.m_UnitID, 0);
		// Frame 0 is read here, so the loaded deck animation needs at least one frame. The image
		// is only resized to the sprite when there are several frames.
		m_PopImage.GetComponent<Image>().sprite = m_PhotoAnim_Deck[0];
		if (m_PhotoAnim_Deck != null && m_PhotoAnim_Deck.Length > 1)
		{
			m_PopImage.GetComponent<RectTransform>().sizeDelta = Util.SpriteToSize(m_PopImage.GetComponent<Image>().sprite);
		}
		m_PopNode.SetActive(false);
		AppManager.Resource.SetResAtlasSpr(m_NumCost, eAtlas.NUMBER_G, unitInfo.ParamCalc.m_Cost);
		// Asking for put positions around zero gives formation offsets. The first reuses the
		// chr_unit node; later ones are clones named chr_unit1, chr_unit2 and so on, which
		// SetClone relies on.
		List<PutPosition> putPosition = m_Player.GetPutPosition(Vector3.zero, unitInfo);
		GameObject dragUnitNode = m_DragNode.transform.Find("chr_unit").gameObject;
		GameObject dragStatusNode = m_DragNode.transform.Find("status").gameObject;
		GameObject sourceObject = dragUnitNode;
		m_DragUnit.Clear();
		float num = 0f;
		for (int i = 0; i < putPosition.Count; i++)
		{
			M_UNIT_PARAM unitParam = M_UNIT_PARAM_DICT.Instance.Find(putPosition[i].m_UnitID);
			DRAG_UNIT dragUnit = new DRAG_UNIT();
			if (i == 0)
			{
				dragUnitNode.transform.localPosition = putPosition[i].m_Pos;
				SetupDragSprite(unitParam, dragUnitNode, dragStatusNode);
				dragUnit.m_DefaultPos = putPosition[i].m_Pos;
				dragUnit.m_Pos = putPosition[i].m_Pos;
				dragUnit.m_UnitNode = dragUnitNode;
				num = unitParam.m_CollisionSize;
				dragUnit.m_CollisionSize = num;
			}
			else
			{
				sourceObject = Util.CreateInstance(dragUnitNode);
				sourceObject.name = "chr_unit" + i.ToString();
				Util.SetParentAndLayer(sourceObject, m_DragNode);
				sourceObject.transform.localScale = Vector3.one;
				sourceObject.transform.localPosition = putPosition[i].m_Pos;
				SetupDragSprite(unitParam, sourceObject, null);
				dragUnit.m_DefaultPos = putPosition[i].m_Pos;
				dragUnit.m_Pos = putPosition[i].m_Pos;
				dragUnit.m_UnitNode = sourceObject;
				dragUnit.m_CollisionSize = num;
			}
			m_DragUnit.Add(dragUnit);
		}
		// Moves the status node last so it draws above the cloned figures.
		if (putPosition.Count > 1)
		{
			dragStatusNode.transform.SetAsLastSibling();
		}
		GameObject levelNode = m_DragNode.transform.Find("status/level").gameObject;
		GameObject lvOffset = levelNode.transform.Find("LV_offset").gameObject;
		GameObject lvLabel = lvOffset.transform.Find("LV").gameObject;
		GameObject levelNum = levelNode.transform.Find("level_num").gameObject;
		levelNode.transform.Find("name").GetComponent<Text>().text = unitInfo.ParamCalc.GetName();
		GameObject onesDigit = levelNum.transform.Find("01").gameObject;
		GameObject tensDigit = levelNum.transform.Find("10").gameObject;
		// Class IDs start at 1 and image indices start at 0.
		lvLabel.GetComponent<Image_Change>().ChangeIndex(GetUnitParamCalc().m_ClassID - 1);
		int level = unitInfo.Level;
		// Example: level 47 gives {7, 4}, so the tens digit shows and the number and LV label are
		// spread apart by their widths; level 5 gives {5, 0} and hides the tens digit. At 100 or
		// more, both digits use index 11 and the whole number and label are hidden below.
		int[] digits = new int[2]
		{
			level % 10,
			level / 10 % 10
		};
		if (level >= 100)
		{
			digits[0] = 11;
			digits[1] = 11;
		}
		AppManager.Resource.SetResAtlasSpr(onesDigit, eAtlas.NUMBER_LV, digits[0]);
		if (digits[1] > 0)
		{
			AppManager.Resource.SetResAtlasSpr(tensDigit, eAtlas.NUMBER_LV, digits[1]);
			tensDigit.SetActive(true);
			Vector3 localPosition = levelNum.transform.localPosition;
			localPosition.x += levelNum.GetComponent<RectTransform>().sizeDelta.x;
			levelNum.transform.localPosition = localPosition;
			localPosition = lvOffset.transform.localPosition;
			localPosition.x -= lvOffset.GetComponent<RectTransform>().sizeDelta.x;
			lvOffset.transform.localPosition = localPosition;
		}
		else
		{
			tensDigit.SetActive(false);
		}
		if (level >= 100)
		{
			lvOffset.SetActive(false);
			levelNum.SetActive(false);
		}
		SetSwitchDragNode(value: false);
	}

	/// <summary>
	/// True also enables dragging; false only stores the flag.
	/// </summary>
	public void KingDispose(bool flag)
	{
		m_KingDispose = flag;
		if (!flag)
		{
			return;
		}
		DragEnable(flag);
	}

	public void ForceSelected(bool _flg)
	{
		m_ForceSelected = _flg;
	}

	public void DragEnable(bool flag)
	{
		m_IconMask.GetComponent<Image>().raycastTarget = flag;
	}

	public bool GetDragEnable()
	{
		return m_IconMask.GetComponent<Image>().raycastTarget;
	}

	/// <summary>
	/// If the card is already sliding, ChangeState returns early, so the start time is kept but the
	/// tween aims at the new slot.
	/// </summary>
	public void SetSlot(eSlot slot, bool se)
	{
		m_Slot = slot;
		m_SE = se;
		ChangeState(eState.SLOT_MOVE);
	}

	/// <summary>
	/// Repeating the current state is ignored. The active flag is false for king units, so states
	/// that show the card keep kings hidden.
	/// </summary>
	public void ChangeState(eState state)
	{
		if (m_State == state)
		{
			return;
		}
		m_State = state;
		bool active = m_UnitInfo.ParamCalc.m_KingUnit == 0;
		switch (m_State)
		{
		case eState.NONE:
			SetSelected(value: false);
			base.gameObject.SetActive(value: false);
			break;
		// Parks the card at the NEXT position, drawn last, small, grey, with the gauge root hidden
		// and the circle full.
		case eState.SLOT_NEXT:
			base.gameObject.transform.SetAsLastSibling();
			base.gameObject.SetActive(active);
			SetSelected(value: false);
			base.transform.localPosition = c_postable[5];
			m_SlotNode.transform.localScale = c_next_scale;
			m_IconMain.GetComponent<Image>().color = c_glay_color;
			m_GaugeRoot.SetActive(value: false);
			m_IconGauge.SetActive(value: true);
			m_IconGauge.GetComponent<Image>().fillAmount = 1f;
			break;
		case eState.SLOT_MOVE:
			m_Move_Time = Time.time;
			base.gameObject.SetActive(active);
			break;
		// Snaps to the slot, forces a gauge refresh, then runs ExecState at once so the selection
		// lift applies in the same frame.
		case eState.SLOT_IN:
			base.gameObject.SetActive(active);
			base.transform.localPosition = c_postable[(int)m_Slot];
			m_SlotNode.transform.localScale = Vector3.one;
			m_IconGauge.SetActive(value: true);
			UpdateActionGauge(m_Action, force: true);
			ExecState();
			break;
		case eState.DRAG_MOVE:
			base.gameObject.SetActive(active);
			UpdateActionGauge(m_Action, force: true);
			break;
		}
	}

	/// <summary>
	/// Below 1, the first call (or a forced one) greys the icons and shows the gauge root; later
	/// calls clear the flash, and the root turns −360 × action degrees (0.25 gives −90). At 1 or
	/// more, when the root was showing or the call is forced, it restores white, hides the root
	/// and, for the local player, starts the flash and plays the ready sound unless forced. Class 4
	/// and above uses the second sound.
	/// </summary>
	private void UpdateActionGauge(float action, bool force)
	{
		if (action < 1f)
		{
			if (force || !m_GaugeRoot.GetActive())
			{
				m_IconMain.GetComponent<Image>().color = c_glay_color;
				m_PopImage.GetComponent<Image>().color = m_IconMain.GetComponent<Image>().color;
				m_GaugeRoot.SetActive(value: true);
			}
			else if (m_Player.IsMy() && m_SlotNode.GetActive())
			{
				m_SlotNode.GetComponent<Animator>().SetBool("flash", value: false);
			}
			m_GaugeRoot.transform.localEulerAngles = new Vector3(0f, 0f, -360f * action);
		}
		else if (force || m_GaugeRoot.GetActive())
		{
			m_IconMain.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
			m_PopImage.GetComponent<Image>().color = m_IconMain.GetComponent<Image>().color;
			m_GaugeRoot.SetActive(value: false);
			if (m_Player.IsMy())
			{
				if (!force)
				{
					if (m_UnitInfo.ParamCalc.m_ClassID >= 4)
					{
						m_Player.PlaySE_Once(Scene_Battle.eBM_SE.SE_BM_deck_ready_02);
					}
					else
					{
						m_Player.PlaySE_Once(Scene_Battle.eBM_SE.SE_BM_deck_ready_01);
					}
				}
				if (m_SlotNode.GetActive())
				{
					m_SlotNode.GetComponent<Animator>().SetBool("flash", value: true);
				}
			}
		}
		// Caps the fill at full, since the ratio can exceed 1.
		float num = action;
		if (num > 1f)
		{
			num = 1f;
		}
		m_IconGauge.GetComponent<Image>().fillAmount = num;
	}

	private void ExecState()
	{
		eState state = m_State;
		if (state != eState.SLOT_MOVE)
		{
			if (state == eState.SLOT_IN)
			{
				UpdateActionGauge(m_Action, force: false);
				Vector3 localPosition = new Vector3(c_postable[(int)m_Slot].x, c_postable[(int)m_Slot].y, c_postable[(int)m_Slot].z);
				Vector3 localScale = Vector3.one;
				// A selected card rises 0.1 and grows to 1.2 times its size.
				if (m_Selected)
				{
					localPosition.y += 0.1f;
					localScale.x *= 1.2f;
					localScale.y *= 1.2f;
				}
				base.transform.localPosition = localPosition;
				m_SlotNode.transform.localScale = localScale;
			}
			else if (state == eState.DRAG_MOVE)
			{
				UpdateActionGauge(m_Action, force: false);
				// While dragging, the card switches to the figure preview only while over the
				// stage.
				if (m_Player.OnStageWorldPos(base.transform.position))
				{
					if (!m_DragNode.GetActive())
					{
						SetSwitchDragNode(value: true);
					}
				}
				else if (m_DragNode.GetActive())
				{
					SetSwitchDragNode(value: false);
				}
			}
		}
		else
		{
			// Slides from the NEXT position to the slot over 0.5 seconds: position eases out, and
			// scale grows linearly. Example: after 0.25 seconds, num is 0.5 and the scale is 0.6 +
			// 0.4 × 0.5 = 0.8.
			Vector3 localPosition2 = c_postable[5];
			Vector3 vector = c_postable[(int)m_Slot] - localPosition2;
			float num = (Time.time - m_Move_Time) / 0.5f;
			if (num >= 1f)
			{
				if (m_SE)
				{
					m_SE = false;
					if (m_Player.IsMy())
					{
						m_Player.PlaySE_Once(Scene_Battle.eBM_SE.SE_BM_deck_ready);
					}
				}
				ChangeState(eState.SLOT_IN);
			}
			else
			{
				localPosition2 += vector * Util.easeOutQuad(num, 0f, 1f, 1f);
				base.transform.localPosition = localPosition2;
				vector = Vector3.one - c_next_scale;
				Vector3 localScale2 = c_next_scale + vector * num;
				m_SlotNode.transform.localScale = localScale2;
			}
		}
	}

	private void Update()
	{
		if ((bool)m_Player)
		{
			// Example: a power of 3 and a cost of 4 give 0.75. A cost of 0 gives infinity or NaN
			// by float division, not an exception.
			m_Action = m_Player.GetActionPower() / (float)m_UnitInfo.ParamCalc.m_Cost;
		}
		// Cycles every deck frame once per second. Example: with 4 frames, 0.6 seconds in gives
		// floor(0.6 / 0.25) = 2.
		if ((bool)m_PopNode && (bool)m_SlotNode && m_SlotNode.GetActive() && m_PopNode.GetActive() && m_PhotoAnim_Deck != null && m_PhotoAnim_Deck.Length > 1)
		{
			float num = Time.time - m_PhotoAnim_Time;
			float num2 = 1f / (float)m_PhotoAnim_Deck.Length;
			int num3 = Mathf.FloorToInt(num / num2);
			num3 %= m_PhotoAnim_Deck.Length;
			m_PopImage.GetComponent<Image>().sprite = m_PhotoAnim_Deck[num3];
		}
		ExecState();
	}

	/// <summary>
	/// Shares bdk's list object rather than copying it, then points each entry at this object's
	/// nodes found by the names SetupUnitInfo gave them. Because the entries are shared, bdk's
	/// entries now refer to these nodes too.
	/// </summary>
	public void SetClone(Battle_DeckUnit bdk)
	{
		m_DragUnit = bdk.m_DragUnit;
		for (int i = 0; i < m_DragUnit.Count; i++)
		{
			string name = "chr_unit";
			if (i > 0)
			{
				name = name + i.ToString();
			}
			m_DragUnit[i].m_UnitNode = m_DragNode.transform.Find(name).gameObject;
		}
	}

	/// <summary>
	/// Takes over the source card's parent, position, player, unit and action ratio, then enters
	/// DRAG_MOVE with its own dragging disabled. Replay playback and running dialogue block it.
	/// </summary>
	public void DragMove(Battle_DeckUnit bdk)
	{
		if (AppGlobalParam.m_ReplayMode != ReplayMode.LOAD_REPLAY && !SingletonSceneBase<Scene_Battle>.Instance.IsSerifExec())
		{
			Util.SetParentAndLayer(base.gameObject, bdk.transform.parent.gameObject);
			base.transform.localPosition = bdk.transform.localPosition;
			m_Player = bdk.m_Player;
			m_UnitInfo = bdk.m_UnitInfo;
			m_Action = bdk.m_Action;
			DragEnable(flag: false);
			SetSelected(value: false);
			ChangeState(eState.DRAG_MOVE);
			PointerDown();
		}
	}

	public void DragStart()
	{
		// Requires the local player's card, resting in a slot, with dragging enabled; replay
		// playback and running dialogue block it.
		if (AppGlobalParam.m_ReplayMode != ReplayMode.LOAD_REPLAY && !SingletonSceneBase<Scene_Battle>.Instance.IsSerifExec() && m_Player.GetPlayerNo() == SingletonSceneBase<Scene_Battle>.Instance.GetPlayerNo() && m_State == eState.SLOT_IN && (bool)m_Player && GetDragEnable())
		{
			m_Player.PlaySE(Scene_Battle.eBM_SE.SE_BM_deck_select_unit);
			m_DragFlag = true;
			m_Player.DeckDragStart(this);
			PointerUp();
		}
	}

	public void DragEnd(Vector3 pos)
	{
		if (m_Player.GetPlayerNo() != SingletonSceneBase<Scene_Battle>.Instance.GetPlayerNo() || !m_DragFlag)
		{
			return;
		}
		// Clears the flag first, so a second DragEnd for the same drag returns early.
		DragCancel();
		if (m_State != eState.SLOT_IN || !m_Player)
		{
			return;
		}
		bool onStage = false;
		// Only an affordable card checks the stage; otherwise the drop falls back to the card's
		// own position and counts as off-stage.
		if (m_Action >= 1f)
		{
			onStage = m_Player.OnStageWorldPos(pos);
			if (!SingletonSceneBase<Scene_Battle>.Instance.IsWatchGame() && AppGlobalParam.m_ReplayMode != ReplayMode.LOAD_REPLAY)
			{
				Parameter parameter = new Parameter("id", (long)m_UnitInfo.ParamBase.m_UnitID);
				Parameter parameter2 = new Parameter("name", m_UnitInfo.ParamBase.m_Name_JP);
				FirebaseAnalytics.LogEvent("character_use", parameter, parameter2);
				if (AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.STORY)
				{
					Parameter parameter3 = new Parameter("route", Scene_Battle.GetStoryChapter() + "_" + Scene_Battle.GetStoryEpisode());
					FirebaseAnalytics.LogEvent("character_use_story", parameter, parameter2, parameter3);
				}
			}
		}
		if (!onStage)
		{
			pos = base.transform.position;
		}
		// The card is moved to the drop point only while DeckDragEnd runs, then restored. The
		// original position becomes the start point of the entry effect.
		Vector3 position = base.transform.position;
		base.transform.position = pos;
		bool deployed = m_Player.DeckDragEnd(this, onStage);
		base.transform.position = position;
		// The entry effect is limited to the local player's own deployments of non-king, non-skill
		// units, and is skipped while watching a game.
		if (deployed && m_Player.IsMy() && !m_UnitInfo.IsKing && m_UnitInfo.ParamCalc.m_UnitType != UnitType.SKILL && !SingletonSceneBase<Scene_Battle>.Instance.IsWatchGame())
		{
			GameObject gameObject = AppManager.Resource.Scene_Prefab("Battle_EntryUnit");
			Util.SetParentAndLayer(gameObject, m_Player.GetScene().GetNode_UI());
			gameObject.GetComponent<Battle_EntryUnit>().Setup(m_Player, m_UnitInfo, position, pos, m_PhotoAnim_Entry);
		}
	}

	public void DragCancel()
	{
		if (m_DragFlag)
		{
			m_DragFlag = false;
		}
	}

	public void DragOn()
	{
		m_DragFlag = true;
	}

	/// <summary>
	/// Clicking an unselected card asks the player to select it; clicking a selected card deselects
	/// it directly unless selection is forced.
	/// </summary>
	public void Click()
	{
		if (AppGlobalParam.m_ReplayMode != ReplayMode.LOAD_REPLAY && !SingletonSceneBase<Scene_Battle>.Instance.IsSerifExec() && m_Player.GetPlayerNo() == SingletonSceneBase<Scene_Battle>.Instance.GetPlayerNo() && m_State == eState.SLOT_IN && (bool)m_Player)
		{
			if (!m_Selected)
			{
				m_Player.PlaySE(Scene_Battle.eBM_SE.SE_BM_deck_select_unit);
				m_Player.SetSelected(this);
			}
			else if (!m_ForceSelected)
			{
				m_Selected = false;
				m_IconMain.SetActive(true);
				m_PopNode.SetActive(false);
			}
		}
	}

	public void PointerDown()
	{
		if (m_State != eState.SLOT_IN)
		{
			return;
		}
	}

	public void PointerUp()
	{
	}
}
