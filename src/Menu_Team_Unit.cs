/*
 * Drives one unit tile in the team formation menu, showing a unit's icon, class plate and frame,
 * level and skill plates, cost, feature icon and a sort-dependent info area, and routing its
 * clicks, drags, hovers and drops to the parent Menu_Team. SetUnitInfo or SetUnitData stores the
 * info, SetupUnitParam paints the fixed parts and RefreshCore repaints the parts that depend on
 * ownership, the new flag and the current sort. The display type decides which input reactions are
 * allowed. ChangeUnitInfo schedules a staggered card flip that Update plays by squashing the event
 * object's x scale, swapping in the new info at the midpoint.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using StepClassParam = M_STEP_PTN;

/// <summary>
/// 編成シーン　ユニット
/// </summary>
public class Menu_Team_Unit : MonoBehaviour
{
	//-----------------------------------------------.
	// ▼ 定義.
	//-----------------------------------------------.
	/// <summary>
	/// ユニットの表示形態.
	/// </summary>
	public enum eDispType : int
	{
		/// <summary>
		/// LIST and DECK tiles can be dragged, PROFILE and SELECT only open windows on press,
		/// DISABLED tiles are grayed and ignore drag, hover and drop, and KGH gets hover and drop
		/// but no drag.
		/// </summary>
		LIST = 0,       // リスト.
		DECK,           // 編成項目.
		KGH,            // 強化メニュー選択中のデッキ.
		PROFILE,		// プロフィールデッキ.
		SELECT,			// デッキ解放画面用.
		DISABLED,		// 選択不可.
	}
	
	/// <summary>
	/// Passed as the x and y of the scale handed to Menu_Team.OverUnit on hover, with z fixed at 1.
	/// </summary>
	float m_BaseScale = 1f;

	//-----------------------------------------------.
	// ▼ フィールド.
	//-----------------------------------------------.
	int m_IndexNo;                      // 共通 自身のインデックス.
	/// <summary>
	/// Null means an empty slot: SetUnitInfo hides m_IconMain and RefreshCore returns false at
	/// once.
	/// </summary>
	UNIT_INFO m_UnitInfo;               // 共通 ユニットパラメータ.
	/// <summary>
	/// When null, SetupUnitParam turns off raycasts and click, drag, hover and drop handling all do
	/// nothing.
	/// </summary>
	Menu_Team m_MenuTeam;               // 共通 親メニュー.
	[SerializeField]
	GameObject m_EventObject;           // 共通 イベント受け取り.
	[SerializeField]
	GameObject m_IconMain;              // 共通 ユニット用.
	[SerializeField]
	GameObject m_IconUnit;              // 共通 ユニット用.
	[SerializeField]
	GameObject m_IconFeature;           // 共通 特徴用.
	[SerializeField]
	GameObject m_ClassPlate;            // 共通 クラスプレート.
	[SerializeField]
	GameObject m_ClassFrame;            // 共通 クラスフレーム.
	[SerializeField]
	GameObject m_NumCost;               // 共通 コスト.
	[SerializeField]
	GameObject m_LevelText;             // 共通 レベル.
	[SerializeField]
	GameObject m_SLevelText;            // 共通 レベル.
	[SerializeField]
	GameObject m_IconNew;               // 共通 新アイコン表示.
	[SerializeField]
	GameObject m_LevelNode;             // 共通 ステータス表示位置.
	[SerializeField]
	GameObject m_ParamNode;             // 共通 ステータス表示位置.
	[SerializeField]
	GameObject m_NameNode;              // 共通 名前表示位置.
	[SerializeField]
	GameObject m_ClassNode;				// デッキ側クラス表示位置.

	/// <summary>
	/// Set on the first Update of a flip so the delay stored in m_ChangePageTime is converted to an
	/// absolute start time only once.
	/// </summary>
	bool m_IsStart = false;             // 共通 ページ変更開始時のフラグ.
	/// <summary>
	/// Set once the flip passes its midpoint so the info swap there runs a single time.
	/// </summary>
	bool m_IsFront = false;             // 共通 ページ変更開始時のフラグ.
	bool m_IsTemp = false;              // 共通 ドラッグ状態.
	bool m_IsFocus = false;             // 共通 フォーカス状態.
	PresetAnimButton m_PresetAnimButton;// 共通 プリセットアニメーター.
	eDispType m_DispType;   // 共通 表示タイプ.
	/// <summary>
	/// Holds a delay in seconds from ChangeUnitInfo until the first flip frame adds Time.time,
	/// after which it is the flip's start time.
	/// </summary>
	float m_ChangePageTime;             // 共通 ページめくりの時間.
	/// <summary>
	/// Nonzero while a flip is running; a negative value counts slot positions from the end of the
	/// deck in ChangeUnitInfo.
	/// </summary>
	int m_ChangePageDir;                // 共通 ページめくりの方向.
	eDispType m_NowChangeDispType;      // 共通 ページめくり前の表示タイプ.
	UNIT_INFO m_NowChangeUnitInfo;      // 共通 ページめくり前の情報.
	eDispType m_NextDispType;           // 共通 ページめくり後の表示タイプ.
	UNIT_INFO m_NextChangeUnitInfo;     // 共通 ページめくり後の情報.
	/// <summary>
	/// With the default eSORT_NUM and a class node, RefreshCore shows class progress instead of the
	/// level plates.
	/// </summary>
	Menu_Team.ESort m_Sort = Menu_Team.ESort.eSORT_NUM;  //並び順

	public bool IsTeamMenu00()
	{
		// Tiles built without a new-icon object use the UNIT_CLASS_00_FRAME atlas with a shifted
		// index in RefreshCore.
		return m_IconNew == null;
	}

	/// <summary>
	/// 自身のIndexNo取得.
	/// </summary>
	public int IndexNo
	{
		get { return m_IndexNo; }
		set { m_IndexNo = value; }
	}

	public Menu_Team MenuTeam
	{
		get { return m_MenuTeam; }
		set { m_MenuTeam = value; }
	}

	/// <summary>
	/// Static, so the count is shared by every tile; PointerHit increments it on each hover event
	/// of a LIST tile, whether entering or leaving.
	/// </summary>
	static int s_ListHitCount = 0;

	/// <summary>
	/// 表示形態取得.
	/// </summary>
	public eDispType DispType
	{
		get { return m_DispType; }
		set { m_DispType = value; }
	}

	/// <summary>
	/// 仮情報かどうかの取得.
	/// </summary>
	public bool TempFlag
	{
		get { return m_IsTemp; }
		set { m_IsTemp = value; }
	}

	/// <summary>
	/// フォーカス状態の取得.
	/// </summary>
	public bool FocusFlag
	{
		get { return m_IsFocus; }
		set { m_IsFocus = value; }
	}

	/// <summary>
	/// 基礎拡大率
	/// </summary>
	public float BaseScale
	{
		get { return m_BaseScale; }
		set { m_BaseScale = value; }
	}

	/// <summary>
	/// ユニット入れ替え中かどうか.
	/// </summary>
	public bool IsChangeUnit()
	{
		// Stays true until Update finishes the flip and clears m_ChangePageDir.
		return m_ChangePageDir != 0;
	}

	/// <summary>
	/// ユニット情報を取得.
	/// </summary>
	public UNIT_INFO GetUnitInfo()
	{
		return m_UnitInfo;
	}

	/// <summary>
	/// ユニットデータを取得.
	/// </summary>
	public T_UNIT_DATA GetUnitData()
	{
		return m_UnitInfo.Data;
	}

	/// <summary>
	/// ベースユニットパラメータを取得.
	/// </summary>
	public M_UNIT_PARAM GetUnitParamBase()
	{
		return m_UnitInfo.ParamBase;
	}

	/// <summary>
	/// 反映ユニットパラメータを取得.
	/// </summary>
	public M_UNIT_PARAM GetUnitParamCalc()
	{
		return m_UnitInfo.ParamCalc;
	}

	/// <summary>
	/// イベントオブジェクトを取得.
	/// </summary>
	public GameObject GetEventObject()
	{
		return m_EventObject;
	}

	/// <summary>
	/// イベントオブジェクトの無効・有効設定を行う呼び出し.
	/// </summary>
	public void SetRaycastTarget(bool enable)
	{
		// Relies on the event object carrying an Image; with raycastTarget false the tile gets no
		// pointer events.
		GetEventObject().GetComponent<Image>().raycastTarget = enable;
	}

	/// <summary>
	/// 灰色にするかどうか.
	/// </summary>
	public void SetDisabledColor(bool enable)
	{
		if (enable)
		{
			m_IconMain.GetComponent<Image>().color = Color.gray;
		}
		else
		{
			m_IconMain.GetComponent<Image>().color = Color.white;
		}
	}

	/// <summary>
	/// マウス入力を削除.
	/// </summary>
	public void ReleaseMouse()
	{
		// Null when the tile has no event object, since Start only looks the button up when one is
		// set.
		if (m_PresetAnimButton != null)
		{
			m_PresetAnimButton.ReleaseMouse();
		}
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	void Awake()
	{
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	void Start()
	{
		if (m_EventObject != null)
		{
			m_PresetAnimButton = GetEventObject().GetComponent<PresetAnimButton>();
		}
	}

	/// <summary>
	/// 更新.
	/// </summary>
	void Update()
	{
		// デッキドラッグ判定
		if (IsDragUnitCheck())
		{
			// Drag start through the button's pick-up state: the press is released first, then the
			// unit is pushed into the deck change and the returned object starts dragging from
			// this tile's position.
			if (m_PresetAnimButton != null)
			{
				if (m_PresetAnimButton.IsPickUp())
				{
					ReleaseMouse();
					// Clearing the new flag before the push lets RefreshCore(true) reload the
					// unit's info so the icon hides.
					if (m_IconNew && (m_IconNew.GetActive() == true))
					{
						AppManager.UserData.SendUnitNewsFlag_Off(m_UnitInfo.ParamCalc.m_UnitID);
						RefreshCore(true);
					}
					GameObject _obj = m_MenuTeam.DeckChanageUnit_Push(this);
					if (_obj != null)
					{
						_obj.transform.position = this.transform.position;
						m_MenuTeam.DragUnit(_obj);
					}
				}
			}
		}

		// 編成切り替わり時の巡回.
		if (m_ChangePageDir != 0)
		{
			// Example: a delay of 0.21333 seen first at Time.time 10 gives a start time of
			// 10.21333.
			if (!m_IsStart)
			{
				m_IsStart = true;
				m_ChangePageTime += Time.time;
			}

			// The flip lasts 0.33333 seconds; while the staggered delay is still running the rate
			// is negative and the tile is left untouched.
			float _rate = (Time.time - m_ChangePageTime) / 0.33333f;
			Vector3 _scale = m_IconMain.transform.localScale;
			if (0f < _rate)
			{
				if (_rate < 1f)
				{
					bool isFlip = false;
					_rate = Util.easeInOutCubic(_rate, 0f, 1f, 1f);
					// On the eased rate the width shrinks from 1 to 0 in the first half and grows
					// back in the second, so an eased 0.25 and an eased 0.75 both give a width of
					// 0.5.
					if (_rate < 0.5f)
					{
						_scale.x = 1f - _rate / 0.5f;
					}
					else
					{
						_scale.x = (_rate - 0.5f) / 0.5f;
						if (!m_IsFront)
						{
							m_IsFront = true;
							isFlip = true;
						}
					}
					if (isFlip)
					{
						// Swapping at the first frame past the midpoint, when the tile is near
						// zero width, hides the content change.
						SetUnitInfo(m_IndexNo, m_NextDispType, m_NextChangeUnitInfo);
					}
				}
				else
				{
					// At the end the width is restored, the flip is marked finished and the next
					// info is applied again as the current one.
					_scale.x = 1f;
					m_ChangePageDir = 0;
					m_NowChangeUnitInfo = m_NextChangeUnitInfo;
					m_NowChangeDispType = m_NextDispType;
					SetUnitInfo(m_IndexNo, m_NowChangeDispType, m_NowChangeUnitInfo);
				}
				// Only x animates; y and z are taken from m_IconMain's scale but written to the
				// event object.
				m_EventObject.transform.localScale = _scale;
			}
		}
	}

	/// <summary>
	/// ユニット入れ替え.
	/// </summary>
	public void ChangeUnitInfo(int changePageDir, eDispType dispType, UNIT_INFO unitInfo)
	{
		float time = 0f;
		int pageNo = m_IndexNo;
		bool isLeftDocume = (changePageDir < 0);
		// Tiles on one parity get an extra 0.13333 seconds: parity 1 for a positive direction,
		// parity 0 for a negative one.
		if (pageNo % 2 == (isLeftDocume ? 0 : 1))
		{
			time += 0.13333f;
		}

		if (isLeftDocume)
		{
			// For a negative direction slots are counted back from the deck size, so the wave runs
			// from the other end.
			pageNo = AppManager.GameData.GetDeckNum() - pageNo;
		}
		// Integer division staggers pairs of slots by 0.08333 seconds. Example with a positive
		// direction and index 3: 0.13333 + 1 × 0.08333 = 0.21666; with a negative direction, index
		// 4 and a deck size of 10: 0.13333 + 3 × 0.08333 = 0.38333.
		time += (pageNo / 2) * 0.08333f;

		m_ChangePageTime = time;
		m_IsFront = false;
		m_IsStart = false;
		m_ChangePageDir = changePageDir;
		m_NowChangeUnitInfo = m_UnitInfo;
		m_NowChangeDispType = m_DispType;
		m_NextDispType = dispType;
		m_NextChangeUnitInfo = unitInfo;

		// Input stays blocked during the flip until SetupUnitParam runs for the next info at the
		// midpoint swap.
		SetRaycastTarget(false);
	}

	/// <summary>
	/// ユニット情報を設定.
	/// </summary>
	public void SetUnitInfo(int index, eDispType dispType, UNIT_INFO unitInfo)
	{
		m_IndexNo = index;
		m_DispType = dispType;
		m_UnitInfo = unitInfo;
		if (m_UnitInfo != null)
		{
			m_IconMain.SetActive(true);
			SetupUnitParam();
		}
		else
		{
			m_IconMain.SetActive(false);
		}
	}

	/// <summary>
	/// ユニット情報を設定.
	/// </summary>
	public void SetUnitData(int index, eDispType dispType, T_UNIT_DATA unitData = null)
	{
		// A null unitData produces a null info and therefore an empty tile; otherwise the info
		// pairs the data with its master parameters found by unit ID.
		UNIT_INFO unitInfo = null;
		if (unitData != null)
		{
			unitInfo = new UNIT_INFO();
			unitInfo.SetDataParam(unitData,
				M_UNIT_PARAM_DICT.Instance.Find(unitData.m_UnitID));
		}
		SetUnitInfo(index, dispType, unitInfo);
	}

	/// <summary>
	/// A value of 0 is shown as "-" in gray, and a sibling named after the object plus "_title"
	/// gets the same color.
	/// </summary>
	void SetTextPlate(GameObject obj, int num)
	{
		Color color = Color.white;
		if (num == 0)
		{
			color = Color.gray;
			obj.GetComponent<Text>().text = "-";
		}
		else
		{
			obj.GetComponent<Text>().text = num.ToString();
		}
		obj.GetComponent<Text>().color = color;
		Transform title = obj.transform.parent.Find(obj.name + "_title");
		if (title != null)
		{
			title.GetComponent<Text>().color = color;
		}
	}

	/// <summary>
	/// ユニットパラメータ反映.
	/// </summary>
	void SetupUnitParam()
	{
		m_IconUnit.GetComponent<Image>().sprite = AppManager.Resource.LoadUnitIcon(m_UnitInfo.ParamCalc.m_UnitID);
		// Renames the GameObject after the unit.
		name = m_UnitInfo.ParamCalc.GetName();

		m_IconMain.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
		// Tiles with no parent menu never receive pointer input.
		if (m_MenuTeam == null)
		{
			SetRaycastTarget(false);
		}
		else
		{
			SetRaycastTarget(true);
		}

		Color col = Color.white;
		// DISABLED tiles are drawn gray; secret units there also show icon 0 and stay unclickable.
		if (m_DispType == eDispType.DISABLED)
		{
			col = Color.gray;
			if (m_UnitInfo.ParamBase.IsSecretUnit())
			{
				m_IconUnit.GetComponent<Image>().sprite = AppManager.Resource.LoadUnitIcon(0);
				SetRaycastTarget(false);
			}
		}
		m_IconMain.GetComponent<Image>().color = col;

		if (m_IconFeature)
		{
			if (m_UnitInfo.ParamCalc.m_Feature == eUnitPartsType.NONE)
			{
				m_IconFeature.transform.parent.gameObject.SetActive(false);
			}
			else
			{
				m_IconFeature.transform.parent.gameObject.SetActive(true);
				AppManager.Resource.SetResAtlasSpr(m_IconFeature, eAtlas.UNIT_ICON_FEATURE, (int)m_UnitInfo.ParamCalc.m_Feature);
				m_IconFeature.GetComponent<Image>().color = col;
			}
		}
		// The unit icon takes the main icon's final color, gray or white.
		m_IconUnit.GetComponent<Image>().color = m_IconMain.GetComponent<Image>().color;

		if (m_NumCost)
		{
			// A cost of 0 hides the cost number instead of showing it.
			if (m_UnitInfo.ParamCalc.m_Cost == 0)
			{
				m_NumCost.SetActive(false);
			}
			else
			{
				m_NumCost.SetActive(true);
				AppManager.Resource.SetResAtlasSpr(m_NumCost, eAtlas.NUMBER_G, m_UnitInfo.ParamCalc.m_Cost);
				m_NumCost.GetComponent<Image>().color = col;
			}
		}

		RefreshCore();
	}

	//ソート切り替え
	public void RefreshSort(Menu_Team.ESort sort)
	{
		// Only the info area changes with the sort; RefreshCore runs without a reload.
		m_Sort = sort;
		RefreshCore();
	}

	/// <summary>
	/// ユニット表示更新
	/// </summary>
	public bool RefreshCore(bool isReload = false)
	{
		bool is_Sort0_Plate = false;
		bool is_reload = false;
		if (m_UnitInfo == null)
		{
			return false;
		}
		// On reload, an owned unit's info is fetched again; a DISABLED tile is rebuilt as LIST
		// through SetUnitInfo, which itself runs RefreshCore once before this call continues.
		if (isReload)
		{
			int uID = m_UnitInfo.ParamCalc.m_UnitID;
			if (AppManager.GameData.IsHaveUnitID(uID))
			{
				if (this.m_DispType == eDispType.DISABLED)
				{
					this.SetUnitInfo(this.m_IndexNo, eDispType.LIST, AppManager.GameData.FindUnitInfo(uID));
					is_reload = true;
				}
				else
				{
					m_UnitInfo = AppManager.GameData.FindUnitInfo(uID);
				}
			}
		}

		//ユニットクラス評価
		if (m_DispType == eDispType.DISABLED || null == m_UnitInfo.Data)
		{
			if (null != m_ClassPlate)
			{
				AppManager.Resource.SetResAtlasSpr(m_ClassPlate, eAtlas.UNIT_CLASS_PLATE, m_UnitInfo.ParamBase.m_ClassID);
			}

			if (null != m_ClassFrame)
			{
				if (IsTeamMenu00())
				{
					// Example: class ID 5 selects frame index 2 in the 00 atlas.
					AppManager.Resource.SetResAtlasSpr(m_ClassFrame, eAtlas.UNIT_CLASS_00_FRAME, m_UnitInfo.ParamBase.m_ClassID - 3);	// 0-3補正
				}
				else
				{
					AppManager.Resource.SetResAtlasSpr(m_ClassFrame, eAtlas.UNIT_CLASS_FRAME, m_UnitInfo.ParamBase.m_ClassID);
				}
			}

			// ユニットクラス・スキルクラス数（プレート）
			SetTextPlate(m_LevelText, 0);
			SetTextPlate(m_SLevelText, 0);
		}
		else if (m_UnitInfo.Data != null)
		{
			// レベル＆スキルクラス（数値の横）
			SetTextPlate(m_LevelText, m_UnitInfo.Data.m_Level);
			if (!GetUnitParamCalc().IsSkillUp())
			{
				SetTextPlate(m_SLevelText, 0);
			}
			else
			{
				SetTextPlate(m_SLevelText, m_UnitInfo.Data.m_Skill);
			}

			// ユニットクラス数（プレート）
			if (null != m_ClassPlate)
			{
				AppManager.Resource.SetResAtlasSpr(m_ClassPlate, eAtlas.UNIT_CLASS_PLATE, m_UnitInfo.Data.m_ClassID);
			}

			if (null != m_ClassFrame)
			{
				if (IsTeamMenu00())
				{
					AppManager.Resource.SetResAtlasSpr(m_ClassFrame, eAtlas.UNIT_CLASS_00_FRAME, m_UnitInfo.Data.m_ClassID - 3);	// 0-3補正
				}
				else
				{
					AppManager.Resource.SetResAtlasSpr(m_ClassFrame, eAtlas.UNIT_CLASS_FRAME, m_UnitInfo.Data.m_ClassID);
				}
			}

			// A positive flag on the owned data is what turns the new icon on below.
			if (m_UnitInfo.Data.m_Flag > 0)
			{
				is_Sort0_Plate = true;
			}
		}

		// お知らせ表示切り替え
		if (m_IconNew)
		{
			//一回falseに戻してから再描画させる
			m_IconNew.SetActive(false);
			m_IconNew.SetActive(is_Sort0_Plate);
		}

		// ソート関係
		if (null != m_ParamNode)
		{
			StatusData sd = null;
			string str = "";
			// Only the name, HP and attack speed sorts fill the info area; any other sort leaves
			// both sd and str empty.
			switch (m_Sort)
			{
			case Menu_Team.ESort.eSORT_NAME:
				str = m_UnitInfo.ParamCalc.GetName();
				break;
			case Menu_Team.ESort.eSORT_HP:
				sd = new StatusData(1, "m_HPMaster");
				if (m_UnitInfo.ParamCalc.m_HPMaster > 0)
				{
					str = Menu_Profile_UnitStatus.GetValue_String(m_UnitInfo, sd);
				}
				else
				{
					// A base HP of 0 is shown as "----" rather than a computed value.
					str = "----";
				}
				break;
			case Menu_Team.ESort.eSORT_ATTACK_SEC:
				sd = new StatusData(53, "m_AttackSec");
				str = Menu_Profile_UnitStatus.GetValue_String(m_UnitInfo, sd);
				break;
			}

			// Exactly one layout is shown: the status plate when a status was picked, the name
			// plate when only text was, class progress for the default sort on tiles that have a
			// class node, and the level plates otherwise.
			if (sd != null)
			{
				if (null != m_LevelNode)
				{
					m_LevelNode.SetActive(false);
				}
				if (null != m_ClassNode)
				{
					m_ClassNode.SetActive(false);
				}
				m_ParamNode.SetActive(true);
				m_NameNode.SetActive(false);
				// The status number picks the icon sprite, 1 for HP and 53 for attack speed.
				AppManager.Resource.SetResAtlasSpr(m_ParamNode.transform.Find("param_plate/Icon").gameObject, eAtlas.UNIT_ICON_STATUS, sd.m_StatsuNo);
				m_ParamNode.transform.Find("param_plate/Text").gameObject.GetComponent<Text>().text = str;
			}
			else if (str != "")
			{
				if (null != m_LevelNode)
				{
					m_LevelNode.SetActive(false);
				}
				if (null != m_ClassNode)
				{
					m_ClassNode.SetActive(false);
				}
				m_ParamNode.SetActive(false);
				m_NameNode.SetActive(true);
				m_NameNode.transform.Find("name_plate/Mask/Text").gameObject.GetComponent<Text>().text = str;
				// The text is also handed to TextAutoScroll, so names longer than the mask can
				// scroll.
				m_NameNode.transform.Find("name_plate/Mask/Text").GetComponent<TextAutoScroll>().SetText(str);
			}
			else if (m_ClassNode != null && m_Sort == Menu_Team.ESort.eSORT_NUM)
			{
				if (null != m_LevelNode)
				{
					m_LevelNode.SetActive(false);
				}
				m_ClassNode.SetActive(true);
				m_ParamNode.SetActive(false);
				m_NameNode.SetActive(false);
			}
			else
			{
				if (null != m_LevelNode)
				{
					m_LevelNode.SetActive(true);
				}
				if (null != m_ClassNode)
				{
					m_ClassNode.SetActive(false);
				}
				m_ParamNode.SetActive(false);
				m_NameNode.SetActive(false);
			}
		}

		// レベル表示
		if (m_LevelNode != null)
		{
			GameObject _objLv = m_LevelNode.transform.Find("level_plate").gameObject;
			if ((_objLv != null) && (m_UnitInfo != null))
			{
				// Image index 1 is the max-level look, 0 the normal one.
				_objLv.GetComponent<Image_Change>().ChangeIndex(m_UnitInfo.IsLevelMax() ? 1 : 0);
			}
		
			GameObject _objSLv = m_LevelNode.transform.Find("skilllevel_plate").gameObject;
			if ((_objSLv != null) && (m_UnitInfo != null))
			{
				_objSLv.GetComponent<Image_Change>().ChangeIndex(m_UnitInfo.IsSkillMax() ? 1 : 0);
				//スキルアップしないキャラでレベル＆ランク最大の判定をしたら強制的に最大用画像
				if ((GetUnitParamCalc().IsSkillUp() == false) && (m_UnitInfo.IsLevelMax() == true) && (m_UnitInfo.IsRankMax() == true))
				{
					_objSLv.GetComponent<Image_Change>().ChangeIndex(1);
				}
			}
	
			//バッチ表示
			GameObject _obj = m_EventObject.transform.Find("bikkuri").gameObject;
			if (_obj != null)
			{
				_obj.SetActive(this.IsGrowthBatch());
			}
		}

		// クラス情報表示
		if (m_ClassNode != null)
		{
			AppManager.Resource.SetResAtlasSpr(m_ClassNode.transform.Find("class_icon/icon").gameObject, eAtlas.UNIT_ICON_CLASS, m_UnitInfo.Data.m_ClassID);
			float param = 1f;
			string strMax = "MAX";
			// Class IDs at or past the class list count show a full bar and "MAX".
			if (m_UnitInfo.Data.m_ClassID < M_CLASS_LIST.Instance.GetCount())
			{
				StepClassParam sd = M_STEP_PTN_LIST.Instance.FindStep_Class(m_UnitInfo.ParamBase.m_PTN_ID_Class, m_UnitInfo.Data.m_ClassID, 0);
				int[] matNum = JsonHelper.ArryFromJson<int>(sd.m_Material_ItemNumJson);
				// Element 1 of the material counts is the needed overlap. Example: overlap 3 of 5
				// gives a fill of 0.6 and "3/5"; overlap 7 of 5 is capped at a fill of 1 but still
				// reads "7/5".
				param = (float)m_UnitInfo.Data.m_Overlap / (float)matNum[1];
				if (param > 1f)
				{
					param = 1f;
				}
				strMax = m_UnitInfo.Data.m_Overlap.ToString() + "/" + matNum[1].ToString();
			}
			m_ClassNode.transform.Find("node_numBar/bar").GetComponent<Image>().fillAmount = param;
			m_ClassNode.transform.Find("node_numBar/num_text").GetComponent<Text>().text = strMax;
		}
		// True only when the reload turned a DISABLED tile into a LIST tile.
		return is_reload;
	}

	/// <summary>
	/// 育成バッチを光らせるべきかどうか.
	/// </summary>
	public bool IsGrowthBatch()
	{
		bool isSatus = false;
		if (m_UnitInfo == null)
		{
			return isSatus;
		}

		// PROFILE tiles skip the level and skill checks and look only at class growth.
		if (this.m_DispType != eDispType.PROFILE)
		{
			if (this.m_UnitInfo.CheckStepPtnLevel())
			{
				isSatus = true;
			}
		}

		if (this.m_DispType != eDispType.PROFILE)
		{
			if (this.m_UnitInfo.CheckStepPtnSkill())
			{
				isSatus = true;
			}
		}

		if (this.m_UnitInfo.CheckStepPtnClass())
		{
			isSatus = true;
		}

		// Even with a ready growth step, DISABLED tiles never show the badge.
		return (isSatus && (this.m_DispType != eDispType.DISABLED));
	}

	/// <summary>
	/// デッキのユニットパラメータを作っていく.
	/// </summary>
	public void SwapDeckUnitParam(M_UNIT_PARAM unitParam)
	{
		// Only DECK tiles react: a null parameter re-enables input, otherwise only units whose
		// DisposeType is DECK stay clickable.
		if (m_DispType == eDispType.DECK)
		{
			if (unitParam == null)
			{
				SetRaycastTarget(true);
				return;
			}

			bool isSwap = m_UnitInfo.ParamCalc.m_DisposeType == DisposeType.DECK;
			SetRaycastTarget(isSwap);
		}
	}

	/// <summary>
	/// クリック.
	/// </summary>
	public void ClickMode(int mode)
	{
		// Mode 0 is a press, 1 a press that stops menu dragging and 2 a release; PROFILE and
		// DISABLED tiles react only to the press, opening a view-only unit window.
		if (m_DispType == eDispType.PROFILE || m_DispType == eDispType.DISABLED)
		{
			// プロフィール・無効デッキのクリック.
			if (mode == 0)	// 押したとき
			{
				Menu_Profile_UnitWindow unitWindow = SingletonSceneBase<Scene_MenuCube>.Instance.PopupCreate(
					"Menu_Profile_UnitWindow").GetComponent<Menu_Profile_UnitWindow>();
				unitWindow.SetUnitDataViewMode(GetUnitData());
			}
			return;
		}

		if (m_DispType == eDispType.SELECT)
		{
			// 解放メニュー専用のクリック挙動.
			if (mode == 0)	// 押したとき
			{
				// SELECT tiles open the unit window through the menu and register the menu with
				// the window class.
				m_MenuTeam.PopupUnitWindow(this);
				Menu_Profile_UnitWindow.SetMenuTeam(m_MenuTeam);
			}
			return;
		}

		if (m_MenuTeam != null)
		{
			if (m_MenuTeam.GetSceneMenu().IsClickMode())
			{
				switch (mode)
				{
				case 0:	// 押したとき
					// In focus change mode a press only moves the focus, and only DECK tiles do
					// so.
					if (m_MenuTeam.Is_FocusUnitChangeMode())
					{
						if (m_DispType == eDispType.DECK)	//フォーカス付け替えのみ
						{
							m_MenuTeam.DeckSwapFocusUnit(this);
						}
						return;
					}
					if (m_IconNew && (m_IconNew.GetActive() == true))
					{
						AppManager.UserData.SendUnitNewsFlag_Off(m_UnitInfo.ParamCalc.m_UnitID);
						RefreshCore(true);
					}
					// An unfocused LIST or DECK tile opens the select menu; a focused tile, or any
					// other type, opens the unit window.
					if (this.FocusFlag == false)
					{
						if (m_DispType == eDispType.LIST || m_DispType == eDispType.DECK)	//新規デッキは中心か追加で反応させる
						{
							m_MenuTeam.OpenSelectMenu(this);
							return;
						}
					}
					m_MenuTeam.PopupUnitWindow(this);
					return;
				case 1:	// 押したときのドラッグ停止
					m_MenuTeam.GetSceneMenu().SetDragStop(true);
					return;
				case 2:	// 指を離したとき
					m_MenuTeam.GetSceneMenu().SetDragStop(false);
					return;
				}
			}
		}
		return;
	}

	/// <summary>
	/// デッキ入れ替え.
	/// </summary>
	bool IsDragUnitCheck()
	{
		// Any nonzero tutorial flag blocks dragging for every tile.
		if (AppManager.UserData.m_T_USER_PROFILE.m_TutorialFlag != 0)
		{
			return false;
		}
		// 通常編成画面
		if ((m_DispType == eDispType.DECK) || (m_DispType == eDispType.LIST))
		{
			if ((m_MenuTeam != null) && !m_MenuTeam.Is_FocusUnitChangeMode())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// ドラッグ開始.
	/// </summary>
	public void DragBegine(BaseEventData data)
	{
		if (IsDragUnitCheck())
		{
			Vector2 _vec = AppManager.Input.GetDragMove_UI();
			float _size = _vec.magnitude;
			if (this.FocusFlag)
			{  // フォーカス時
				// Dragging the focused tile is handed entirely to the menu.
				m_MenuTeam.FocusDragUnit();
				return;
			}
			m_MenuTeam.CloseSelectMenu();
			// DECK tiles always drag the unit; a LIST tile does so only for a short, mostly
			// sideways move. Example: (0.5, 0.8) passes because 0.5 > 0.32, while (0.2, 0.9) fails
			// because 0.2 < 0.36 and scrolls instead.
			if (m_DispType == eDispType.DECK
				|| (_size < 1f && Mathf.Abs(_vec.x) > Mathf.Abs(_vec.y * 0.4f)))
			{  // 通常デッキへのドラッグ
				if (m_IconNew && (m_IconNew.GetActive() == true))
				{
					AppManager.UserData.SendUnitNewsFlag_Off(m_UnitInfo.ParamCalc.m_UnitID);
					RefreshCore(true);
				}
				// ユニットを離したら
				GameObject _obj = m_MenuTeam.DeckChanageUnit_Push(this);
				if (_obj != null)
				{
					_obj.transform.position = this.transform.position;
					m_MenuTeam.DragUnit(_obj);
				}
			}
			else
			{	// スクロールビューへのドラッグ
				PointerEventData _data = data as PointerEventData;
				// Setting pointerDrag to the scroll view makes the rest of this gesture go to the
				// scroll view instead of this tile.
				_data.pointerDrag = m_MenuTeam.m_ScrollView; // テキストエリアで反応しないために追加
				ExecuteEvents.Execute<IBeginDragHandler>(_data.pointerDrag, _data, (x, y) => x.OnBeginDrag((PointerEventData)y));
			}
		}
	}

	/// <summary>
	/// ドロップ処理.
	/// </summary>
	public void PointerHit(int in_out)
	{
		if (m_DispType != eDispType.PROFILE && m_DispType != eDispType.SELECT)
		{
			if (m_DispType != eDispType.DISABLED)
			{
				if (m_MenuTeam != null)
				{
					if (m_DispType == eDispType.LIST)
					{
						s_ListHitCount = ++s_ListHitCount;
					}
					// in_out is passed through unchanged; only LIST, DECK and KGH tiles with a
					// parent menu report hovers.
					m_MenuTeam.OverUnit(this.gameObject, in_out, new Vector3(m_BaseScale, m_BaseScale, 1f));
				}
			}
		}
	}

	/// <summary>
	/// ドロップ処理.
	/// </summary>
	public void Drop()
	{
		if (m_DispType != eDispType.PROFILE && m_DispType != eDispType.SELECT)
		{
			if (m_DispType != eDispType.DISABLED)
			{
				if (m_MenuTeam != null)
				{
					// Only LIST, DECK and KGH tiles with a parent menu forward the drop.
					m_MenuTeam.DropUnit(this.gameObject);
				}
			}
		}
	}
}
