/*
 * Shows one unit's profile window: header data, a status grid, profile texts and design icons. It
 * also runs the level-up, skill-up and class-up (limit-up) step screens, and plays a tap-skill
 * movie that is downloaded once and cached. SetUnitData fills the header and prepares the profile
 * server task. Start reads m_UnitInfo, so SetUnitData has to run before the first frame. Update
 * waits while the task is busy, then StepLoadData builds the status grid and button states. Step
 * buttons call SetType, which fades to STEP mode and builds the preview list. ClickStepup sends
 * the command, UpdateDemoStep walks m_DemoStep through the animation stages, and UnitStepup_Call
 * copies the server's values into the unit and the user data. A separate eSkill state, driven by
 * coroutines and UpdateSkillMovie, handles the movie.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using SimpleSync;
using UnityEngine.Video;
using UnityEngine.EventSystems;

/// <summary>
/// The popup is driven by UI button callbacks (the Click methods) and by Update, which polls the
/// server task, the step demo, the mode fade and the movie download every frame.
/// </summary>
public class Menu_Profile_UnitWindow : Menu_PopupWindowBase
{
	/// <summary>
	/// Target of a canvas-group fade; NONE means no fade is running, and UpdateDemoStep sets it
	/// back to NONE when a fade completes.
	/// </summary>
	public enum eMode
	{
		NONE = 0,
		MAIN,
		STEP,
		TEXT,
	}
	/// <summary>
	/// Non-NONE only while a 0.3 second fade toward this mode is in progress.
	/// </summary>
	private eMode m_Mode;
	/// <summary>
	/// Mode whose fade last completed; ChangeMode(MAIN) checks it to decide whether the step groups
	/// must fade out.
	/// </summary>
	private eMode m_ModeBack = eMode.MAIN;
	/// <summary>
	/// Time the current fade started; the fade rate is (Time.time - m_ModeTime) / 0.3.
	/// </summary>
	private float m_ModeTime;

	[SerializeField]
	private GameObject m_BgImage = null;

	[SerializeField] CanvasGroup m_GroupBtn_0 = null;       // LIMITUP
	[SerializeField] CanvasGroup m_GroupBtn_1 = null;       // STEPUP
	[SerializeField] CanvasGroup m_GroupUnit = null;        // ユニットデータ
	[SerializeField] CanvasGroup m_GroupStatus = null;      // ステータス
	[SerializeField] CanvasGroup m_GroupStep = null;        // 完了ステップ
	/// <summary>
	/// Set back to full alpha whenever the step view is shown or a step demo finishes.
	/// </summary>
	[SerializeField] CanvasGroup m_GroupStepAlpha = null;

	[SerializeField] GameObject m_Info_Skill = null;
	[SerializeField] Text m_Skill_Text = null;
	[SerializeField] GameObject m_Skill_Status_01 = null;
	[SerializeField] GameObject m_Skill_Status_02 = null;

	[SerializeField] GameObject m_SubUnit_Info = null;
	[SerializeField] GameObject m_SubUnit_Status = null;
	[SerializeField] GameObject m_SubUnit_SkillInfo = null;
	[SerializeField] GameObject m_SubUnit_SkillStatus = null;

	[SerializeField] GameObject m_Extra_Info = null;
	[SerializeField] Text m_Extra_Text = null;
	[SerializeField] GameObject m_Status_Group_02 = null;
	[SerializeField] GameObject m_Extra_Status_01 = null;
	[SerializeField] GameObject m_Extra_Status_02 = null;

	[SerializeField] GameObject m_Node_Status = null;
	[SerializeField] GameObject m_Node_Stepup = null;

	[SerializeField] GameObject m_StatusTabNormal = null;
	[SerializeField] GameObject m_StatusTabAbility = null;

	[SerializeField] private GameObject m_UnitName = null;
	[SerializeField] private GameObject m_PhotoPict = null;
	[SerializeField] private GameObject m_Icon = null;
	[SerializeField] private GameObject m_Unit_Level = null;
	[SerializeField] private GameObject m_Skill_Level = null;

	[SerializeField] GameObject m_ClassPlate = null;
	[SerializeField] GameObject m_SkillInfo = null;
	[SerializeField] GameObject m_Class = null;
	[SerializeField] GameObject m_CalssGage = null;

	[SerializeField] GameObject m_Cost = null;
	[SerializeField] GameObject m_Feature = null;

	[SerializeField] GameObject m_Btn_LevelUp = null;
	[SerializeField] GameObject m_Btn_SkillUp = null;
	[SerializeField] GameObject m_Btn_LimitUp = null;
	[SerializeField] private GameObject m_Btn_Ok;
	[SerializeField] private GameObject m_Btn_Demo;
	[SerializeField] private GameObject m_Btn_Anim_Attack;

	[SerializeField] GameObject m_ItemBoxNode = null;
	[SerializeField] GameObject m_ItemNode = null;
	[SerializeField] GameObject m_CoinBox = null;

	[SerializeField] GameObject m_TextStepPlate = null;
	[SerializeField] GameObject m_TextTitle = null;

	[SerializeField] private Text m_MVPText;

	[SerializeField] private GameObject m_UI_Mask = null;

	[SerializeField] private Menu_Profile_UnitWindow_SkillPic m_SkillPic = null;
	[SerializeField] private GameObject m_SkillVideo = null;

	/// <summary>
	/// Badge objects; all are hidden on each load, and only index 1 is shown again when any step-up
	/// is possible.
	/// </summary>
	[SerializeField] List<GameObject> m_TapAreaBatchs = new List<GameObject>();

	/// <summary>
	/// Start builds a Menu_IconCommon on this object and makes its image fully transparent.
	/// </summary>
	[SerializeField] GameObject menuIconCommonCache = null;

	/// <summary>
	/// Rarity effect shown on the profile camera; SetClassData replaces it when the class changes.
	/// </summary>
	private GameObject m_popClassEffect = null;

	UNIT_INFO m_UnitInfo = null;
	/// <summary>
	/// When true, the next Update calls StepLoadData, which clears it; step ends and
	/// RefreshParameters set it.
	/// </summary>
	bool m_StepLoad = false;
	/// <summary>
	/// Set by RefreshParameters so that StepLoadData also rebuilds an open step screen.
	/// </summary>
	bool m_IsRefresh = false;
	/// <summary>
	/// Guards the first SetStatusSetup call in StepLoadData; UnitStepup_Call rebuilds the status
	/// separately.
	/// </summary>
	bool m_StatusSetup = false;
	/// <summary>
	/// Set when this window sends its own step-up, so the following load does not rebuild the step
	/// screen as if refreshed from outside.
	/// </summary>
	bool m_IsStepUpEnable = false;
	/// <summary>
	/// These three hold what SetLvUpTabData returns for each level-up tab.
	/// </summary>
	bool m_IsRankUpEnable = false;
	bool m_IsLevelUpEnable = false;
	bool m_IsSkillUpEnable = false;
	[SerializeField]
	private Color m_ViewModeTabColor;
	/// <summary>
	/// Created on the first SetUnitData and reused afterwards for the LevelUp, ClassUp and SkillUp
	/// commands.
	/// </summary>
	SERVER_TASK_UNIT_PROFILE m_TaskProfile = null;
	/// <summary>
	/// Base parameters found in Start; a class ID above zero is what allows the limit-up step.
	/// </summary>
	M_UNIT_PARAM m_UnitParam = null;
	M_UNIT_PROFILE m_UnitProfile = null;
	/// <summary>
	/// Pattern of the step screen now shown; null means no further step, and ClickStepup then just
	/// goes back.
	/// </summary>
	M_STEP_PTN m_StepPtn = null;

	/// <summary>
	/// These three positions are captured in Start and restored each time SetType builds a step
	/// screen.
	/// </summary>
	Vector3 m_OrgOkButtonPosition;
	Vector3 m_OrgCoinBoxPosition;
	Vector3 m_OrgStepupPosition;

	/// <summary>
	/// Demo objects, destroyed and replaced by a new list in UnitStepup_End.
	/// </summary>
	List<GameObject> m_DemoList = new List<GameObject>();
	GameObject m_UI_Direction = null;
	/// <summary>
	/// Step demo stage: 0 idle, 1 to 4 advanced by UpdateDemoStep, 5 waiting for the player to
	/// continue or go back.
	/// </summary>
	int m_DemoStep = 0;
	public int GetCurrentDemo() { return m_DemoStep; }
	float m_DemoTime = 0;

	GameObject menuGachaResultIcon = null;

	public eMode GetCurrentMode() { return m_Mode; }
	/// <summary>
	/// The numeric values double as indexes into m_Jingle and into the level, skill and class
	/// pattern array in StepLoadData, so their order must match those arrays.
	/// </summary>
	public enum eStepType
	{
		NON = -1,
		LEVEL_UP,
		SKILL_UP,
		LIMIT_UP,
	}
	eStepType m_StepType = eStepType.NON;

    GameObject menuIconCommonCopy = null;
	/// <summary>
	/// Levels applied by one step: 1 normally, or the count GetStepPtnMax* returns when the max
	/// checkbox is on; it is sent with the server command and added to the shown "after" level.
	/// </summary>
	int m_UpLevel = 1;


	GameObject messageObj = null;
	/// <summary>
	/// True on a limit-up screen when the unit's overlap is below the required count; passed to
	/// m_UnitWindowStep.Setup.
	/// </summary>
	bool notEnoughOverlap = false;
    [SerializeField]
    private Menu_Profile_UnitWindow_Step m_UnitWindowStep = null;
	[SerializeField] private AudioClip[] m_Jingle = null;
	[SerializeField] private Jingle_OneShot m_JingleOneShot = null;
	[SerializeField] private GameObject m_MaxCheckBox = null;

    /// <summary>
    /// Groups that fade out and in during a mode change; ChangeMode refills both lists.
    /// </summary>
    List<CanvasGroup> m_CanvasFrom = new List<CanvasGroup>();
	List<CanvasGroup> m_CanvasTo = new List<CanvasGroup>();

	[SerializeField]
	private List<GameObject> m_TabList = new List<GameObject>();
	[SerializeField]
	private List<CanvasGroup> m_CanvasGroup = new List<CanvasGroup>();
	/// <summary>
	/// Static, so the chosen tab survives closing the window and applies to the next one opened.
	/// </summary>
	static int s_CurrentTab = 2;

	// Tab numbers named by other menus (tab 0 is the skill tab).
	public enum eTAB
	{
		STEP_UP	= 1,	// 進化 (the class-up tutorial opens this one)
		INFO	= 2,	// 能力 (the default tab)
	}

    /// <summary>
    /// Portrait loaded in SetUnitData and reused for the step animation.
    /// </summary>
    Sprite m_CharacterSprite = null;

    [SerializeField] private List<GameObject> m_TextProfile = new List<GameObject>();
	[SerializeField] private List<Menu_Profile_UnitWindow_LvUp> m_MenuLvUpWindow = new List<Menu_Profile_UnitWindow_LvUp>();

	/// <summary>
	/// Static; once the window has finished opening, Update closes this menu's selection and clears
	/// it.
	/// </summary>
	static Menu_Team s_MenuTeam = null;

	/// <summary>
	/// Help markers for gallery pictures 2 and 3, hidden once the unit reaches their unlock level.
	/// </summary>
	[SerializeField] private GameObject[] m_GalleryIconHelp = new GameObject[2];

	public enum eDemo : int
	{
		NONE = 0,
		MAIN,
		STEP,
		TEXT,
	}

	private string m_SkillUrlName;
	private string m_SkillPicName;
	/// <summary>
	/// Cache file name: MD5 of m_SkillPicName followed by ".mp4".
	/// </summary>
	private string m_SkillPicNameMD5;
	/// <summary>
	/// Size in bytes from the HEAD request, -1 on failure; divided down to megabytes before the
	/// download prompt.
	/// </summary>
	private float m_SkillFileSize;

	private eSkill m_SkillPicState;
	private AssetBundleFileDownloader m_SkillPicDownLoad;
	private bool m_SkillPicPause;

	private GameObject m_SkillPicYesNo;

	/// <summary>
	/// Movie states: NON idle; GET_FILE_SIZE while the HEAD request runs; FILE_DOWN_LOAD once the
	/// size is known; FILE_LOADING while downloading or asking; DATA_SET ready to play; ERROR to
	/// show the failure popup.
	/// </summary>
	private enum eSkill : int
	{
		NON,
		GET_FILE_SIZE,
		FILE_DOWN_LOAD,
		FILE_LOADING,
		DATA_SET,
		ERROR,
	}

	[SerializeField] GameObject m_SkillFrame = null;
	[SerializeField] GameObject m_SkillPlay = null;
	[SerializeField] GameObject m_SkillLoad = null;
	[SerializeField] GameObject m_CharaDiagramIcon = null;
	[SerializeField] private GameObject m_SlideArrow = null;
	/// <summary>
	/// Callback invoked by the left and right arrows or a flick with this window and a direction of
	/// +1 or -1.
	/// </summary>
	private System.Action<Menu_Profile_UnitWindow, int> m_SlideAction;

	[SerializeField] Text m_AppealText = null;
	[SerializeField] GameObject m_StatusScrollView = null;

	/// <summary>
	/// Browse-only mode: the step buttons are not set up and tabs 1 and 3 are greyed out.
	/// </summary>
	private bool m_IsViewMode = false;

	public static int GetCurrentTab() { return s_CurrentTab; }

	public static void SetCurrentTab(int tab) { s_CurrentTab = tab; }

	public static void SetMenuTeam(Menu_Team menuTeam) { s_MenuTeam = menuTeam; }

	/// <summary>
	/// 閲覧モード(簡易表示)
	/// </summary>
	/// <param name="unitData"></param>
	public void SetUnitDataViewMode(T_UNIT_DATA unitData)
	{
		// Same as SetUnitData, but in browse mode.
		SetUnitData( unitData, true );
	}

	/// <summary>
	/// Fills everything that does not need the unit's profile record right away; the status grid,
	/// profile texts and step buttons wait for StepLoadData on a later Update.
	/// </summary>
	public void SetUnitData( T_UNIT_DATA unitData, bool isViewMode = false )
	{
		m_SlideArrow.SetActive(false);
		m_IsViewMode = isViewMode;
		if( m_IsViewMode )
		{
			// Browse mode always opens on tab 2, because tabs 1 and 3 cannot be used there.
			s_CurrentTab = 2;
		}
		AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
		// ユニットデータセットアップ
		m_UnitInfo = new UNIT_INFO();
		m_UnitInfo.SetDataParam(unitData, null);

		// 非アイテムキャラであれば攻撃モーションボタンを出す
		if (m_UnitInfo.ParamCalc.m_Feature != FeatureType.ITEM)
		{
			m_Btn_Anim_Attack.SetActive(true);
		}
		else
		{
			m_Btn_Anim_Attack.SetActive(false);
		}

		// Pushes the profile camera and shows its render texture as the background; each close
		// path pops it again.
		if (SingletonSceneBase<Scene_MenuCube>.IsInstance())
		{
            // 演出用カメラを射してレンダリングキャッシュ用テクスチャを設定
            GameObject cameraProfile = SingletonSceneBase<Scene_MenuCube>.Instance.PushCameraProfile();
			m_BgImage.GetComponent<RawImage>().texture = cameraProfile.GetComponent<Camera>().targetTexture;
		}

        // 専用処理
        m_UnitProfile = M_UNIT_PROFILE_DICT.Instance.Find(m_UnitInfo.ID);

		// プロフィール情報要求
		m_StepLoad = true;
		// The server task is built only once per window; the request is sent only when the profile
		// is not already in M_UNIT_PROFILE_DICT.
		if (m_TaskProfile == null)
		{
			m_TaskProfile = new SERVER_TASK_UNIT_PROFILE(m_UnitInfo.ID);
			if (m_UnitProfile == null)
			{
				m_TaskProfile.Request();
			}
			TaskBlock(true);
		}

		// All step buttons start disabled until StepLoadData decides which ones apply.
		SetBtnEnable(m_Btn_LevelUp, false, false);
		SetBtnEnable(m_Btn_SkillUp, false, false);
		SetBtnEnable(m_Btn_LimitUp, false, false);

		base.name = m_UnitInfo.ParamCalc.GetName();
		m_UnitName.GetComponent<Text>().text = m_UnitInfo.ParamCalc.GetName();

		// 画像
		m_CharacterSprite = AppManager.Resource.LoadUnitPict( m_UnitInfo.ParamCalc.m_UnitID, 0 );
		m_PhotoPict.GetComponent<Image>().sprite = m_CharacterSprite;
		m_PhotoPict.GetComponent<Image>().raycastTarget = true;

		// 画像ファイル読み込み
		GameObject main;
		// Three design icons use design indexes 1, 2 and 3, with their badges hidden.
		main = m_Icon.transform.Find(("Icon_00")).gameObject;
		main.GetComponent<Image>().sprite = AppManager.Resource.LoadUnitDesign(m_UnitInfo.ParamCalc.m_UnitID, 1);
		main.transform.Find("batch").gameObject.SetActive(false);
		main = m_Icon.transform.Find(("Icon_01")).gameObject;
		main.GetComponent<Image>().sprite = AppManager.Resource.LoadUnitDesign(m_UnitInfo.ParamCalc.m_UnitID, 2);
		main.transform.Find("batch").gameObject.SetActive(false);
		main = m_Icon.transform.Find(("Icon_02")).gameObject;
		main.GetComponent<Image>().sprite = AppManager.Resource.LoadUnitDesign(m_UnitInfo.ParamCalc.m_UnitID, 3);
		main.transform.Find("batch").gameObject.SetActive(false);

		// ロック
		SetIconUnLock(0, -1);
		SetIconUnLock(1, -1);
		SetIconUnLock(2, -1);

		// テキスト情報
		for (int i = 0; i < m_TextProfile.Count; i++)
		{
			// Placeholder text until SetProfileText runs.
			m_TextProfile[i].GetComponent<Text>().text = "...";
		}

		// ユニット情報
		m_Unit_Level.GetComponent<Text>().text = m_UnitInfo.Data.m_Level.ToString();
		m_Skill_Level.GetComponent<Text>().text = m_UnitInfo.Data.m_Skill.ToString();

		SetClassData(m_UnitInfo.Data.m_ClassID);

		AppManager.Resource.SetResAtlasSpr(m_Cost, eAtlas.NUMBER_G, m_UnitInfo.ParamCalc.m_Cost);
		// Units with three roles show no single feature icon.
		if (m_UnitInfo.ParamCalc.Is3Roles())
		{
			m_Feature.SetActive(false);
		}
		else
		{
			AppManager.Resource.SetResAtlasSpr(m_Feature, eAtlas.UNIT_ICON_FEATURE, (int)m_UnitInfo.ParamCalc.m_Feature);
			m_Feature.GetComponent<PresetHelpWindow>().SetFeatureMessage((int)m_UnitInfo.ParamCalc.m_Feature);
		}
	}

	public M_UNIT_PARAM GetUnitParamCalc()
	{
		return m_UnitInfo.ParamCalc;
	}

	/// <summary>
	/// Updates the rarity effect, the class-up gauge and the class plate and icon for class_id.
	/// </summary>
	public void SetClassData(int class_id)
	{
		// プレゼンステージ用にレアリティ毎のエフェクトを獲得する
		if (SingletonSceneBase<Scene_MenuCube>.IsInstance())
		{
			string effectName = "";
			// Classes 3 and 4 share one effect and class 5 has another; any other class leaves
			// effectName empty and no effect is created.
			switch (class_id)
			{
				case 3:
				case 4:
					effectName = "profile_s01a";
					break;
				case 5:
					effectName = "profile_z01a";
					break;
			}

			// An existing effect is destroyed only when its name differs from the new one.
			if (m_popClassEffect != null && m_popClassEffect.name != effectName)
			{
				Destroy(m_popClassEffect);
			}

			if (!string.IsNullOrEmpty(effectName))
			{
				GameObject obj = SingletonSceneBase<Scene_MenuCube>.Instance.GetCameraProfileEffectNode();
				m_popClassEffect = SingletonSceneBase<Scene_MenuCube>.Instance.PopupEffect(effectName, obj);
				Util.SetLayerRecursively(m_popClassEffect, obj.layer);
				m_popClassEffect.name = effectName;
			}
		}

		M_STEP_PTN m = m_UnitInfo.GetStepPtnClass();
		var image = m_CalssGage.GetComponent<UnityEngine.UI.Image>();
		var text = Util.GetComponentFirst<UnityEngine.UI.Text>(m_CalssGage);
		// A null class pattern means no further class-up, so the gauge is drawn full with the max
		// message.
		if (m != null)
		{
			int[] itemNum = JsonHelper.ArryFromJson<int>(m.m_Material_ItemNumJson);

			float need = itemNum[1];
			float overlap = m_UnitInfo.Data.m_Overlap;
			// Fill is overlap divided by the required count itemNum[1]; for example overlap 3 and
			// need 10 give 0.3 and the text "3/10". An overlap of zero gives 0 without dividing.
			image.fillAmount = (m_UnitInfo.Data.m_Overlap == 0) ? 0f : overlap / need;
			text.text = m_UnitInfo.Data.m_Overlap.ToString() + "/" + itemNum[1].ToString();
		}
		else
		{
			image.fillAmount = 1f;
			text.text = M_MESSAGE_MULTI_DICT.GetText("mesCstatus_Max");
		}
		AppManager.Resource.SetResAtlasSpr(m_ClassPlate, eAtlas.UNIT_PLATE_CLASS, class_id);
		AppManager.Resource.SetResAtlasSpr(m_Class, eAtlas.UNIT_ICON_CLASS, class_id);
	}

	/// <summary>
	/// Greys out a design icon until the unit's level reaches unlock_level, and shows that level on
	/// its label.
	/// </summary>
	private void SetIconUnLock( int no, int unlock_level )
	{
		// Builds the two-digit child name, for example no 1 becomes "Icon_01".
		GameObject icon = m_Icon.transform.Find(("Icon_" + no.ToString().PadLeft(2, '0'))).gameObject;
		bool isUnlock = false;
		
		// A negative level always counts as locked; otherwise, for example, unlock level 20 with
		// unit level 15 stays locked and reads "Lv 20".
		if( unlock_level >= 0 )
		{
			isUnlock = ( (unlock_level > m_UnitInfo.Level) ) ? false : true;
		}
		icon.GetComponent<Image>().raycastTarget = isUnlock;
		if( isUnlock )
		{
			icon.GetComponent<Image>().color = Color.white;
		}
		else
		{
			icon.GetComponent<Image>().color = Color.gray;
		}
		if(icon.transform.Find("Text") != null)
		{
			GameObject text = icon.transform.Find("Text").gameObject;
			if( isUnlock )
			{
				text.SetActive( false );
			}
			else
			{
				text.SetActive( true );
				if( unlock_level >= 0 )
				{
					text.GetComponent<Text>().text = "Lv "+ unlock_level.ToString();
				}
				else
				{
					text.GetComponent<Text>().text = "Lv --";
				}
			}
		}
	}

	// プロフィールテキスト
	private void SetProfileText()
	{
		// Each of the three texts shows either the unlock-level message or the text itself, chosen
		// by comparing the unit's level with that text's open level.
		string openFormat = M_MESSAGE_MULTI_DICT.GetText("mesCstatus_OpenText");
		m_AppealText.text = m_UnitProfile.GetAppealText();

		if (m_UnitInfo.Level < m_UnitProfile.m_OpenText_0_Level)
		{
			m_TextProfile[0].GetComponent<Text>().text = string.Format(openFormat, m_UnitProfile.m_OpenText_0_Level);
		}
		else
		{
			m_TextProfile[0].GetComponent<Text>().text = m_UnitProfile.GetOpenText_0();
		}
		// The blank lines after the first two texts separate them from the next one.
		m_TextProfile[0].GetComponent<Text>().text += "\n\n";

		if (m_UnitInfo.Level < m_UnitProfile.m_OpenText_1_Level)
		{
			m_TextProfile[1].GetComponent<Text>().text = string.Format(openFormat, m_UnitProfile.m_OpenText_1_Level);
		}
		else
		{
			m_TextProfile[1].GetComponent<Text>().text = m_UnitProfile.GetOpenText_1();
		}
		m_TextProfile[1].GetComponent<Text>().text += "\n\n";

		if (m_UnitInfo.Level < m_UnitProfile.m_OpenText_2_Level)
		{
			m_TextProfile[2].GetComponent<Text>().text = string.Format(openFormat, m_UnitProfile.m_OpenText_2_Level);
		}
		else
		{
			m_TextProfile[2].GetComponent<Text>().text = m_UnitProfile.GetOpenText_2();
		}

		// ギャラリー解放レベルのヘルプ
		int[] openPictLevel = new int[] { m_UnitProfile.m_OpenPict_2_Level, m_UnitProfile.m_OpenPict_3_Level };
		// Only the two gallery pictures with index 2 and 3 have help markers.
		for (int i = 0; i < 2; i++)
		{
			string helpText = string.Format(M_MESSAGE_MULTI_DICT.GetText("mesCstatus_OpenPict"), openPictLevel[i]);
			m_GalleryIconHelp[i].GetComponent<PresetHelpWindow>().SetDirectMessage("", helpText);
			if (m_UnitInfo.Data.m_Level >= openPictLevel[i])
			{
				m_GalleryIconHelp[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Hides every badge; StepLoadData shows index 1 again when a step-up is possible.
	/// </summary>
	private void SetTapAreaEnableBatch()
	{
		for (int i = 0; i < m_TapAreaBatchs.Count; i++)
		{
			m_TapAreaBatchs[i].SetActive(false);
		}
	}

	private void SetMVPText()
	{
		m_MVPText.text = m_UnitInfo.Data.m_MVP.ToString();
	}

	/// <summary>
	/// Resets the groups to the main view, captures the positions SetType later restores, sets the
	/// tab labels and derives the skill movie's file name.
	/// </summary>
	void Start()
	{
		m_GroupBtn_0.gameObject.SetActive(true);
		m_GroupBtn_0.alpha = 1f;
		m_GroupBtn_1.gameObject.SetActive(false);
		m_GroupBtn_1.alpha = 0f;
		GroupUnit_SetActive(true);
		GroupUnit_Alpha(1);
		m_GroupStatus.gameObject.SetActive(true);
		m_GroupStatus.alpha = 1f;
		m_GroupStep.gameObject.SetActive(false);
		m_GroupStep.GetComponent<CanvasGroup>().alpha = 0f;

		m_OrgOkButtonPosition = m_Btn_Ok.transform.localPosition;
		m_OrgCoinBoxPosition = m_CoinBox.transform.localPosition;
		m_OrgStepupPosition = m_Node_Stepup.transform.localPosition;

		Menu_IconCommon iconCommon = Menu_IconCommon.Create(menuIconCommonCache);
		iconCommon.m_UnitInfo = m_UnitInfo;
		menuIconCommonCache.GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, 0f);

		// Base parameters, as opposed to the calculated ones on m_UnitInfo.
		m_UnitParam = M_UNIT_PARAM_DICT.Instance.Find(m_UnitInfo.ID);

		m_TabList[0].transform.GetChild(0).GetComponent<Text>().text = M_MESSAGE_MULTI_DICT.UI.FindText("mesCstatus_Tab_00");
		m_TabList[1].transform.GetChild(0).GetComponent<Text>().text = M_MESSAGE_MULTI_DICT.UI.FindText("mesCstatus_Tab_01");
		m_TabList[2].transform.GetChild(0).GetComponent<Text>().text = M_MESSAGE_MULTI_DICT.UI.FindText("mesCstatus_Tab_02");
		m_TabList[2].transform.GetChild(1).GetComponent<Text>().text = M_MESSAGE_MULTI_DICT.UI.FindText("mesCstatus_Tab_03");
		m_TabList[3].transform.GetChild(0).GetComponent<Text>().text = M_MESSAGE_MULTI_DICT.UI.FindText("mesCstatus_Tab_04");

		// Places the window at z -2 in its parent.
		transform.localPosition = new Vector3(0f, 0f, -2f);

		// For example ID 123 gives "unit_000123_skill"; the cache file uses its MD5.
		m_SkillPicName = string.Format("unit_{0:D6}_skill", m_UnitInfo.ID);
		m_SkillPicNameMD5 = GetSkillPicNameMD5(m_SkillPicName);

		// If the movie is already cached, its first frame is shown as a still.
		VideoPlayFirstFrame();
	}

	public void ChangeAlpha(List<CanvasGroup> canvasGroup, float alpha)
	{
	}

	void Update()
	{
		// While the profile task is in use and not yet OK, everything below waits, including the
		// step demo, so stage 1 only runs after the server has answered.
		if (m_TaskProfile != null && m_TaskProfile.IsUsed() && !m_TaskProfile.IsStateOK())
		{
			return;
		}

		if (IsOpenEnd())
		{
			// The one-shot tutorial is created once per window and never in browse mode.
			if (!m_IsViewMode && !m_CheckOneshotTutorial)
			{
				m_CheckOneshotTutorial = true;

				Menu_OneshotTutorial.Create(Menu_OneshotTutorial.EMessageType.eChara001);
			}

			if (s_MenuTeam != null)
			{
				s_MenuTeam.CloseSelectMenu();
				s_MenuTeam = null;
			}
		}

		// Order matters: load first, so the demo and movie updates see fresh data in the same
		// frame.
		if (m_StepLoad)
        {
            StepLoadData();
        }
        UpdateDemoStep();
		UpdateSkillMovie();
	}

    /// <summary>
    /// Applies the profile and unit data to the status grid, icons, texts and step buttons, then
    /// rebuilds an open step screen if the refresh came from outside.
    /// </summary>
    void StepLoadData()
    {
        // タスク結果データ有り
        if (m_TaskProfile.m_M_UNIT_PROFILE != null)
        {
            // The received profile is cached in the dictionary and then cleared from the task, so
            // it is added only once.
            M_UNIT_PROFILE_DICT.Instance.Add(m_TaskProfile.m_M_UNIT_PROFILE);
			m_UnitProfile = m_TaskProfile.m_M_UNIT_PROFILE;
            m_TaskProfile.m_M_UNIT_PROFILE = null;
        }
		// タスク確認済み
		SetTaskWait( false );

		if( m_StatusSetup == false )
		{
			SetStatusSetup();
			m_StatusSetup = true;
		}

		// Unlock levels come from the profile; an earlier SetUnitData locked all three icons.
		SetIconUnLock(0, m_UnitProfile.m_OpenPict_1_Level);
		SetIconUnLock(1, m_UnitProfile.m_OpenPict_2_Level);
		SetIconUnLock(2, m_UnitProfile.m_OpenPict_3_Level);
		SetProfileText();

		SetTapAreaEnableBatch();
		SetMVPText();
		if (!m_IsViewMode)
		{
			SetLvUpTabData();
		}

		bool up_ok0;
		bool up_ok1;
		bool up_ok2;

		up_ok0 = false;
		up_ok1 = false;
		up_ok2 = false;
		if( m_IsViewMode )
		{
			SetViewModeTab();
			m_StepLoad = false;
		}
		else
		{
			// Each up_ok flag turns true only when the pattern exists, the unit is below the
			// maximum and the pattern check passes; a button can be enabled while its badge stays
			// hidden.
			SetBtnEnable(m_Btn_LimitUp, false, false);
			if (m_UnitParam.m_ClassID > 0 && m_UnitInfo.GetStepPtnClass() != null)
			{
				up_ok0 = m_UnitInfo.CheckStepPtnClass();
				SetBtnEnable(m_Btn_LimitUp, true, up_ok0);
			}

			m_MenuLvUpWindow[0].SetStepupData(m_UnitInfo);
			SetBtnEnable(m_Btn_LevelUp, false, false);
			if (m_UnitInfo.ParamCalc.IsLevelUp())
			{
				up_ok1 = true;
				m_Unit_Level.GetComponent<Text>().text = m_UnitInfo.Data.m_Level.ToString();
				// For example, if the pattern's maximum step is 50, a unit at level 50 keeps the
				// level-up button grey and up_ok1 false.
				if (m_UnitInfo.GetStepPtnLevel() != null && m_UnitInfo.Data.m_Level < M_STEP_PTN_LIST.Instance.GetMaxStep_Level(GetUnitParamCalc().m_PTN_ID_Level))
				{
					up_ok1 = m_UnitInfo.CheckStepPtnLevel();
					SetBtnEnable(m_Btn_LevelUp, true, up_ok1);
				}
				else
				{
					up_ok1 = false;
				}
			}
			else
			{
				m_Unit_Level.GetComponent<Text>().text = "--";
			}
			m_MenuLvUpWindow[1].SetStepupData(m_UnitInfo);

			// The skill-up button exists only for units whose calculated parameters allow
			// skill-up.
			m_Btn_SkillUp.SetActive(false);
			if (m_UnitInfo.ParamCalc.IsSkillUp())
			{
				up_ok2 = true;
				m_Btn_SkillUp.SetActive(true);
				m_SkillInfo.SetActive(true);
				SetBtnEnable(m_Btn_SkillUp, false, false);
				m_Skill_Level.GetComponent<Text>().text = m_UnitInfo.Data.m_Skill.ToString();
				if (m_UnitInfo.GetStepPtnSkill() != null && m_UnitInfo.Data.m_Skill < M_STEP_PTN_LIST.Instance.GetMaxStep_Skill(GetUnitParamCalc().m_PTN_ID_Skill))
				{
					up_ok2 = m_UnitInfo.CheckStepPtnSkill();
					SetBtnEnable(m_Btn_SkillUp, true, up_ok2);
				}
				else
				{
					up_ok2 = false;
				}
			}
			else
			{
				m_Skill_Level.GetComponent<Text>().text = "--";
				m_SkillInfo.SetActive(false);
			}
			m_MenuLvUpWindow[2].SetStepupData(m_UnitInfo);
			
			m_StepLoad = false;
			// Any possible step shows badge 1 on the tab area.
			if (up_ok0 || up_ok1 || up_ok2)
			{
				m_TapAreaBatchs[1].SetActive(true);
			}
		}

		// 外部からの更新時はステップアップ画面を再構築
		if (!m_IsStepUpEnable && m_IsRefresh && m_StepType != eStepType.NON)
		{
			M_STEP_PTN[] stepPtns = new M_STEP_PTN[] { m_UnitInfo.GetStepPtnLevel(), m_UnitInfo.GetStepPtnSkill(), m_UnitInfo.GetStepPtnClass() };
			SetType(m_StepType, stepPtns[(int)m_StepType], true);
		}
		// Both flags last for one load only.
		m_IsRefresh = false;
		m_IsStepUpEnable = false;
	}

	/// <summary>
	/// Advances the step demo one stage at a time while m_DemoStep is above 0; otherwise it drives
	/// the 0.3 second fade that ChangeMode started.
	/// </summary>
	void UpdateDemoStep()
	{
		if (m_DemoStep > 0)
		{
			switch (m_DemoStep)
			{
				case 1:
					{
						// Stage 1 applies the server result, starts the step animation and picks
						// the jingle by step type.
						m_DemoTime = Time.time;
						m_DemoStep++;
						UnitStepup_Call();
						m_UnitWindowStep.StepupStart(m_Node_Stepup);
						m_JingleOneShot.SetAudioClip(m_Jingle[(int)m_StepType]);
					}
					break;

				case 2:
					{
						// Stage 2 waits for the apply loop, then starts each stepup row's
						// animation 0.6 seconds after the previous one; with three rows they start
						// at 0, 0.6 and 1.2 seconds.
						if (m_UnitWindowStep.IsApplyLoop() == true)
						{
							m_Btn_Ok.transform.Find("Title").gameObject.GetComponent<Text>().text = M_MESSAGE_MULTI_DICT.UI.FindText("btnCom_Next");

							m_DemoStep++;
							for (int i = 0; i < m_Node_Stepup.transform.childCount; i++)
							{
								m_Node_Stepup.transform.GetChild(i).GetComponent<Menu_Profile_UnitStepup>().PlayApplyAnim(0.6f * i);
							}
						}
					}
					break;

				case 3:
					{
						bool up = true;

						// Stage 3 waits until every row reports that its apply loop is done.
						for (int i = 0; i < m_Node_Stepup.transform.childCount; i++)
						{
							if (!m_Node_Stepup.transform.GetChild(i).GetComponent<Menu_Profile_UnitStepup>().UpdateApplyLoop())
							{
								up = false;
							}
						}

						if (up == false)
						{
							break;
						}

						// Rebuilds the rows without the plus preview using the new values; level
						// 11 gives up_count 10, and limit-up uses the class minus the base class.
						switch (m_StepType)
						{
							case eStepType.LEVEL_UP:		SetStepupSetup(m_StepType, m_UnitInfo.Data.m_Level - 1, false); break;
							case eStepType.LIMIT_UP:		SetStepupSetup(m_StepType, (m_UnitInfo.Data.m_ClassID - m_UnitInfo.ParamBase.m_ClassID), false); break;
							case eStepType.SKILL_UP:		SetStepupSetup(m_StepType, m_UnitInfo.Data.m_Skill - 1, false); break;
						}

                        m_UnitWindowStep.KingChipVisible();
                        m_DemoStep++;
						m_UnitWindowStep.SetApplyWait(false);
						// Only the two button groups come back, at full alpha and clickable.
						m_CanvasTo = new List<CanvasGroup>();
						m_CanvasTo.Add(m_GroupBtn_0);
						m_CanvasTo.Add(m_GroupBtn_1);

						foreach (CanvasGroup canvas in m_CanvasTo)
						{
							if (canvas != null)
							{
								if (canvas == m_GroupUnit)
								{
									GroupUnit_Alpha(1);
								}
								else
								{
									canvas.alpha = 1;
								}
								canvas.GetComponent<CanvasGroup>().blocksRaycasts = true;
							}
						}

						m_GroupStepAlpha.GetComponent<CanvasGroup>().alpha = 1;
						m_GroupBtn_0.gameObject.SetActive(true);
						m_GroupBtn_1.gameObject.SetActive(true);
					}
					break;

				case 4:
					{
						// Stage 4 plays the jingle, unmasks the UI and shows the OK button; stage
						// 5 idles until ClickStepup or ClickCloseOrBack.
						m_JingleOneShot.PlayJingle();
						m_UI_Mask.GetComponent<Image>().raycastTarget = false;
						m_Btn_Ok.SetActive(true);
						m_DemoTime = Time.time;
						m_DemoStep++;
					}
					break;

				case 5:
					{
						break;
					}
			}
		}
		else
		{
			if (m_Mode != eMode.NONE)
			{
				// For example, 0.15 seconds into the fade gives rate 0.5: outgoing groups at alpha
				// 0.5 and incoming groups at 0.5.
				float rate = (Time.time - m_ModeTime) / 0.3f;
				if (rate < 1f)
				{
					foreach (CanvasGroup canvas in m_CanvasFrom)
					{
						if (canvas != null)
						{
							if (canvas == m_GroupUnit)
							{
								GroupUnit_Alpha(1 - rate);
							}
							else
							{
								canvas.alpha = 1 - rate;
							}
						}
					}
					foreach (CanvasGroup canvas in m_CanvasTo)
					{
						if (canvas != null)
						{
							if (canvas == m_GroupUnit)
							{
								GroupUnit_Alpha(rate);
							}
							else
							{
								canvas.alpha = rate;
							}
						}
					}
				}
				else
				{
					// At the end of the fade, outgoing groups are hidden and deactivated, and
					// incoming groups are made fully visible and clickable again.
					foreach (CanvasGroup canvas in m_CanvasFrom)
					{
						if (canvas != null)
						{
							if (canvas == m_GroupUnit)
							{
								GroupUnit_Alpha(0);
								GroupUnit_SetActive(false);
							}
							else
							{
								canvas.alpha = 0;
								canvas.gameObject.SetActive(false);
							}
						}
					}
					foreach (CanvasGroup canvas in m_CanvasTo)
					{
						if (canvas != null)
						{
							if (canvas == m_GroupUnit)
							{
								GroupUnit_Alpha(1);
							}
							else
							{
								canvas.alpha = 1;
							}
							canvas.GetComponent<CanvasGroup>().blocksRaycasts = true;
						}
					}
					m_UI_Mask.GetComponent<Image>().raycastTarget = false;

					// Records the finished mode for the next ChangeMode and marks the fade as
					// done.
					m_ModeBack = m_Mode;
					m_Mode = eMode.NONE;

					m_IsContinuousLvUp = false;
				}
			}
		}
	}

	//ステータス部分のみを再構築
	void SetStatusSetup()
	{
        //	ステータス表示
		List<StatusData> statusData = StatusData.MakeStatusDataList(M_UNIT_PTN_STATUS_LIST.Instance.FindID(GetUnitParamCalc().m_StatusDispPtn).m_Data);

		// タップスキルがあればスキルタブを開け、なければスキルタブは開けない
		bool tapEnable = false;
		if (Menu_Profile_UnitStatus.CheckTapSkill(m_UnitProfile))
		{
			// The tap row goes first and the ability row right after it; both become panels
			// instead of grid cells.
			statusData.Insert(0, new StatusData(38, "tap", null));
			statusData[0].m_SkillGroupEnable = true;
			tapEnable = true;
		}

		if (Menu_Profile_UnitStatus.CheckAbility( m_UnitProfile ) )
		{
			int index = (( tapEnable ) ? 1 : 0);
			statusData.Insert( index, new StatusData( 13, "ability", null ) );
			statusData[index].m_SkillGroupEnable = true;
		}

		// Clears earlier clones and returns the hidden template cell.
		GameObject g = SetupChiledNode(m_Node_Status);

		// スキルタブが開けない場合
		if (!tapEnable)
		{
			// 開かれていた場合、能力タブに切り替え
			if (s_CurrentTab == 0)
			{
				s_CurrentTab = 2;
			}

			//スキルタブのカラー設定
			var image_skill = Util.GetComponentFirst<UnityEngine.UI.Image>(m_TabList[0]);
			image_skill.raycastTarget = false;
			image_skill.color = Color.gray;
			var text_skill = Util.GetComponentFirst<UnityEngine.UI.Text>(m_TabList[0]);
			text_skill.raycastTarget = false;
			text_skill.color = Color.gray;
		}

		for (int i = 0; i < m_TabList.Count; ++i)
		{
			GameObject main = m_TabList[i].gameObject;

			if (i == s_CurrentTab)
			{
				main.GetComponent<Image_Change>().ChangeIndex(0);
			}
			else
			{
				main.GetComponent<Image_Change>().ChangeIndex(1);
			}

			// Every tab page is hidden, then only the current one is shown.
			m_CanvasGroup[i].gameObject.SetActive(false);
		}

		m_CanvasGroup[s_CurrentTab].gameObject.SetActive(true);

		int i__ = 0;
		Vector3 v = new Vector3(0, 0, 0);
		Vector3 o = g.transform.localPosition;
		// Two-column grid with cells 314.5 apart across and 64.5 down.
		float ox = 314.5f;
		float oy = -64.5f;

		bool isSubUnit = false;
		string subUnitTag = "";

		LayoutElement parentLayoutElement = g.transform.parent.GetComponent<LayoutElement>();

		RectTransform parentRect = g.transform.parent.GetComponent<RectTransform>();
		// Height of the parent grows with the row count; 10 rows give 65*10/2 + 20 = 345.
		parentRect.sizeDelta = new Vector2(parentRect.sizeDelta.x, ((65f * statusData.Count) / 2f) + 20f);
        // GameObj初期化
        m_Extra_Info.SetActive(false);
        m_Extra_Text.gameObject.SetActive(false);
        m_Status_Group_02.SetActive(false);
        m_StatusTabNormal.SetActive(true);
        m_StatusTabAbility.SetActive(false);

		for (int i = 0; i < statusData.Count; ++i)
		{
			if (statusData[i].m_SkillGroupEnable)
			{
				if (statusData[i].m_StatsuStr == "ability")
				{
					SetStatusSetupAbility();
				}
				else
				{
					SetStatusSetupSkill();
				}
				continue;
			}

			// Rows 46 and 47 are not drawn as cells; the first one's name becomes the tag for the
			// sub-unit section.
			if (statusData[i].m_StatsuNo == 46 || statusData[i].m_StatsuNo == 47)
			{
				if (!isSubUnit)
				{
					isSubUnit = true;
					subUnitTag = statusData[i].m_StatsuStr;
				}
				continue;
			}

			// Position from the visible-cell counter; for i__ 3 the cell is one column right and y
			// = |o.y| - 64.5 - 64.5.
			v = new Vector3( o.x, Mathf.Abs(o.y), o.z );
			v.x += ox * (i__ % 2);
			v.y += oy * Mathf.Floor(i__ / 2f) - Mathf.Abs(oy);

			GameObject m = SetStatusSetupSub(g, v);

			float fAbsY = Mathf.Abs(oy);
			// Float division here, so i__ 3 gives 64.5 + 1.5*64.5 + 35 = 196.25.
			parentLayoutElement.minHeight = (fAbsY + ((i__ / 2f) * fAbsY)) + 35;

			m.SetActive(true);
			i__ += 1;
			m.name = statusData[i].m_StatsuStr;
			m.GetComponent<Menu_Profile_UnitStatus>().Setup(m_UnitInfo, m_UnitProfile, statusData[i]);
		}

		SetStatusSetupSubUnit( isSubUnit, subUnitTag, m_SubUnit_Info, m_SubUnit_Status, false );
		
		for( int i = 0; i < m_MenuLvUpWindow.Count; ++i )
		{
			m_MenuLvUpWindow[i].InitializeLvUpData();
		}

		m_CharaDiagramIcon.SetActive(IsDateCharaDiagram(m_UnitInfo.ID));
	}

	/// <summary>
	/// Clones a status cell template under m_Node_Status at pos_set, keeping the template's scale.
	/// </summary>
	GameObject SetStatusSetupSub(GameObject main, Vector3 pos_set)
	{
		GameObject main2;
		main2 = Util.CreateInstance(main);
		main2.transform.SetParent(m_Node_Status.transform);
		main2.transform.localPosition = pos_set;
		main2.transform.localScale = main.transform.localScale;
		return main2;
	}

	/// <summary>
	/// Fills the tap-skill panel: row 0 of the tap-skill table gives the icon, and the remaining
	/// rows are stacked 65 units apart below the template.
	/// </summary>
	void SetStatusSetupSkill()
	{
		GameObject main = m_Info_Skill.gameObject;
		main.SetActive(true);

		List<StatusData> statusData = StatusData.MakeStatusDataList(m_UnitProfile.m_TapSkill_StatusTable);

        GameObject main0 = m_Skill_Status_01.gameObject;
        main0.SetActive(false);
		Vector3 pos0 = main0.transform.localPosition;

		m_Info_Skill.transform.Find("Plate/Title").GetComponent<Text>().text = m_UnitProfile.GetTapSkill_Name();
		AppManager.Resource.SetResAtlasSpr(m_Info_Skill.transform.Find("Icon").gameObject, eAtlas.UNIT_ICON_STATUS, statusData[0].m_StatsuNo);

        m_Skill_Text.text = m_UnitProfile.GetTapSkill_Info();

        m_Skill_Status_02.SetActive(false);

		UNIT_INFO unitInfo = m_UnitInfo;
		int subStartIndex = 1;

		// A row numbered 99 switches the panel to the sub-unit's display pattern, starting from
		// row 0.
		if (null != statusData.Find(x => 99 == x.m_StatsuNo))
		{
			unitInfo = m_UnitInfo.CreateSubUnitInfo("m_TapSkillSubUnitID");

			statusData = StatusData.MakeStatusDataList(M_UNIT_PTN_STATUS_LIST.Instance.FindID(unitInfo.ParamCalc.m_StatusDispPtn).m_Data);

			subStartIndex = 0;
		}

		bool isSubUnit = false;

		for (int i = subStartIndex; i < statusData.Count; ++i)
		{
			// The first drawn row reuses the template; later rows are clones, for example row 3
			// with start 1 sits 130 below it.
			if (i > subStartIndex)
			{
				Vector3 pos = pos0;
				pos.y += -65 * (i - subStartIndex);
				
				main = Util.CreateInstance(main0);
				main.transform.SetParent(m_Skill_Status_01.transform.parent);
				main.transform.localPosition = pos;
				main.transform.localScale = main0.transform.localScale;

				if ((statusData[i].m_StatsuNo == 46 || statusData[i].m_StatsuNo == 47) && !isSubUnit)
				{
					isSubUnit = true;
				}
			}
			else
			{
				main = main0;
				main.SetActive(true);
			}
			main.name = statusData[i].m_StatsuStr;
			main.GetComponent<Menu_Profile_UnitStatus>().Setup(unitInfo, m_UnitProfile, statusData[i]);
		}

		SetStatusSetupSubUnit( isSubUnit, "m_TapSkillSubUnitID", m_SubUnit_SkillInfo, m_SubUnit_SkillStatus, true );
	}

	/// <summary>
	/// Shows or hides a sub-unit section and, when shown, fills a two-column grid with the
	/// sub-unit's status, titled with its name and level.
	/// </summary>
	private void SetStatusSetupSubUnit( bool isSubUnit, string tag, GameObject subUnitInfo, GameObject subUnitStatus, bool isSkillTab )
	{
		subUnitInfo.SetActive( isSubUnit );
		subUnitStatus.SetActive( isSubUnit );
		if( isSubUnit == false )
		{
			return;
		}
		m_StatusTabNormal.SetActive( false );
		m_StatusTabAbility.SetActive( true );

		// The tag names the field that holds the sub-unit's ID.
		UNIT_INFO unitInfo = m_UnitInfo.CreateSubUnitInfo( tag );

		List<StatusData> statusData = StatusData.MakeStatusDataList( M_UNIT_PTN_STATUS_LIST.Instance.FindID( unitInfo.ParamCalc.m_StatusDispPtn ).m_Data );

		string text = M_MESSAGE_MULTI_DICT.UI.FindText( "mesCstatus_200_46" ) + "  " + unitInfo.ParamCalc.GetName() + "  LV" + unitInfo.Data.m_Level.ToString();
		subUnitInfo.transform.Find( "Plate/Title" ).GetComponent<Text>().text = text;

		GameObject g = SetupChiledNode(subUnitStatus);

		int i__ = 0;
		Vector3 o = g.transform.localPosition;
		float ox = 314.5f;
		float oy = -64.5f;

		for (int i = 0; i < statusData.Count; ++i)
		{
			Vector3 v = new Vector3(o.x, Mathf.Abs(o.y), o.z);
			v.x += ox * (i__ % 2);
			v.y += oy * Mathf.Floor(i__ / 2f) - Mathf.Abs(oy);

			GameObject m = Util.CreateInstance(g);
			m.transform.SetParent(subUnitStatus.transform);
			m.transform.localPosition = v;
			m.transform.localScale = g.transform.localScale;

			m.SetActive(true);
			i__ += 1;
			m.name = statusData[i].m_StatsuStr;
			m.GetComponent<Menu_Profile_UnitStatus>().Setup( unitInfo, m_UnitProfile, statusData[i] );
		}
	}

	/// <summary>
	/// Shows the ability panel: row 0 of the ability table gives the title icon, and rows from 1
	/// become cells in a two-column grid.
	/// </summary>
	private void SetStatusSetupAbility()
	{
		m_StatusTabNormal.SetActive( false );
		m_StatusTabAbility.SetActive( true );

		// GameObj初期化
		m_Extra_Info.SetActive( true );
		m_Extra_Text.gameObject.SetActive( true );
		m_Status_Group_02.SetActive( true );
		// 追加ステータス
		{
			GameObject main = m_Extra_Info.gameObject;
			LayoutElement parentLayoutElement = m_Status_Group_02.transform.GetComponent<LayoutElement>();
			int count = 0;
			main.SetActive(true);
			m_Extra_Status_02.SetActive(false);

			List<StatusData> statusData = StatusData.MakeStatusDataList(m_UnitProfile.m_Ability01_StatusTable);

			GameObject main0 = m_Extra_Status_01.gameObject;
			main0.SetActive(false);
			Vector3 pos0 = main0.transform.localPosition;

			m_Extra_Info.transform.Find("Plate/Title").GetComponent<Text>().text = m_UnitProfile.GetAbility01_Name();
			AppManager.Resource.SetResAtlasSpr(m_Extra_Info.transform.Find("Icon").gameObject, eAtlas.UNIT_ICON_STATUS, statusData[0].m_StatsuNo);
			m_Extra_Text.text = m_UnitProfile.GetAbility01_Info();

			// 0番目はタイトルと説明に使用
			for (int i = 1; i < statusData.Count; ++i)
			{
				Vector3 pos = new Vector3(pos0.x, Mathf.Abs(pos0.y), pos0.z);
				pos.x += 314.5f * (count % 2);
				// count is an int, so count / 2 rounds down before Floor.
				pos.y += -64.5f * Mathf.Floor(count / 2) - Mathf.Abs(-64.5f);
				GameObject clone = Util.CreateInstance(main0);
				clone.transform.SetParent(m_Extra_Status_01.transform.parent);
				clone.transform.localPosition = pos;
				clone.transform.localScale = main0.transform.localScale;

				float offsetY = Mathf.Abs(-64.5f);

				// Integer division here, so count 3 gives 64.5 + 1*64.5 + 35 = 164.
				parentLayoutElement.minHeight = (offsetY + ((count / 2) * offsetY)) + 35;

				clone.SetActive(true);
				clone.name = statusData[i].m_StatsuStr;
				clone.GetComponent<Menu_Profile_UnitStatus>().Setup(m_UnitInfo, m_UnitProfile, statusData[i]);
				count += 1;
			}
		}
	}


	/// <summary>
	/// Rebuilds the rows of the step-up preview under m_Node_Stepup for the step type, with the
	/// current values shifted by up_count and plus values shown when plusValue is true.
	/// </summary>
	void SetStepupSetup( eStepType stepType, int up_count, bool plusValue )
	{
		// Child 0 is the template; every other child is destroyed.
		GameObject item_main = m_Node_Stepup.transform.GetChild(0).gameObject;
		item_main.SetActive(false);
		foreach (Transform childObj in m_Node_Stepup.transform)
		{
			if (childObj.gameObject != item_main)
			{
				Destroy(childObj.gameObject);
			}
		}

		string strTableFormat = null;
		string strStatusFromat = null;

		switch( stepType )
		{
			case eStepType.LIMIT_UP:
				{
					strTableFormat = GetClassUp_StatusTable( m_UnitInfo );
					strStatusFromat = M_UNIT_PTN_STATUS_LIST.Instance.FindID( m_UnitInfo.ParamBase.m_StatusDispPtn ).m_Data;
					break;
				}
			case eStepType.LEVEL_UP:
				{
					strTableFormat = GetLevelUp_StatusTable( m_UnitInfo );
					strStatusFromat = M_UNIT_PTN_STATUS_LIST.Instance.FindID( m_UnitInfo.ParamBase.m_StatusDispPtn ).m_Data;
					break;
				}
			case eStepType.SKILL_UP:
				{
					strTableFormat = GetSkillUp_StatusTable( m_UnitInfo );
					strStatusFromat = m_UnitProfile.m_TapSkill_StatusTable;
					break;
				}
		}
		// An empty step table leaves only the hidden template.
		if( string.IsNullOrEmpty(strTableFormat) == true )
		{
			return;
		}

		List<StepupData> stepupData = StepupData.MakeStepupDataList(strTableFormat);
		List<StatusData> statusData = StatusData.MakeStatusDataList(strStatusFromat);

		int count = 0;
		switch( stepType )
		{
			case eStepType.LIMIT_UP:
			case eStepType.LEVEL_UP:
				{
					// Level and limit steps list base status rows first, then ability rows under
					// the ability name, with count carrying the row position on.
					if (statusData.Count > 0)
					{
						count = Create_Profile_UnitStepupList(m_UnitInfo, item_main, count, null, statusData, stepupData, up_count, plusValue);
					}

					statusData = StatusData.MakeStatusDataList(m_UnitProfile.m_Ability01_StatusTable);
					if (statusData.Count > 0)
					{
						count = Create_Profile_UnitStepupList(m_UnitInfo, item_main, count, m_UnitProfile.GetAbility01_Name(), statusData, stepupData, up_count, plusValue);
					}
					break;
				}
			case eStepType.SKILL_UP:
				{
					
					// A tap skill with a row numbered 99 previews the sub-unit's class-up table at
					// its level minus one.
					if (null != statusData.Find(x => 99 == x.m_StatsuNo))
					{
						UNIT_INFO subUnitInfo = m_UnitInfo.CreateSubUnitInfo("m_TapSkillSubUnitID");
						strTableFormat = GetClassUp_StatusTable(subUnitInfo);
						strStatusFromat = M_UNIT_PTN_STATUS_LIST.Instance.FindID(subUnitInfo.ParamBase.m_StatusDispPtn).m_Data;
						stepupData = StepupData.MakeStepupDataList(strTableFormat);
						statusData = StatusData.MakeStatusDataList(strStatusFromat);
						up_count = subUnitInfo.Data.m_Level - 1;

						count = Create_Profile_UnitStepupList(subUnitInfo, item_main, count, m_UnitProfile.GetTapSkill_Name(), statusData, stepupData, up_count, plusValue);
					}
					else
					{
						count = Create_Profile_UnitStepupList(m_UnitInfo, item_main, count, m_UnitProfile.GetTapSkill_Name(), statusData, stepupData, up_count, plusValue);
					}
					break;
				}
		}
	}

	/// <summary>
	/// Adds one row per step-up entry whose status name appears in statusTable, preceded once by a
	/// title row when titleName is given; returns the next free row index.
	/// </summary>
	int Create_Profile_UnitStepupList(UNIT_INFO unitInfo, GameObject main, int count, string titleName, List<StatusData> statusTable, List<StepupData> stepupTable, int up_count, bool plusValue)
	{
		bool bStatusTitleMake = false;
		StatusData statusTitle = new StatusData(47, "生成ユニットレベル表記", null);
		foreach (var stepupData in stepupTable)
		{
			var status = statusTable.Find(x => x.m_StatsuStr == stepupData.m_StatsuStr);
			if (status == null)
			{
				continue;
			}
			// Row 46 is shown with the row-47 label while keeping its own status name.
			if (status.m_StatsuNo == 46)
			{
				statusTitle.m_StatsuStr = status.m_StatsuStr;
				status = statusTitle;
			}

			if (!string.IsNullOrEmpty( titleName ) && bStatusTitleMake == false )
			{
				// The title row borrows statusTable[0] and clears its value text.
				var titleData = Create_Profile_UnitStepup(unitInfo, main, count, bStatusTitleMake, statusTable[0], null, up_count, plusValue);
				titleData.GetComponent<Menu_Profile_UnitStepup>().SetTitle(titleName);
				titleData.GetComponent<Menu_Profile_UnitStepup>().SetValue("");
				count += 1;
				bStatusTitleMake = true;
			}

			Create_Profile_UnitStepup(unitInfo, main, count, bStatusTitleMake, status, stepupData, up_count, plusValue);
			count += 1;
		}

		return count;
	}

	/// <summary>
	/// Places row count: row 0 reuses the template with a 225-wide title, and later rows are clones
	/// moved 0.6 down per row, so row 3 sits 1.8 below.
	/// </summary>
	GameObject Create_Profile_UnitStepup(UNIT_INFO unitInfo, GameObject main, int count, bool sub, StatusData statusData, StepupData stepupData, int up_count, bool plusValue)
	{
		GameObject copyObj = main;
		if (count != 0)
		{
			Vector3 o = main.transform.localPosition;
			o.y += -0.59999996f * count;

			copyObj = Util.CreateInstance(main);
			copyObj.transform.SetParent(m_Node_Stepup.transform);
			copyObj.transform.localPosition = o;
			copyObj.transform.localScale = main.transform.localScale;
		}
		else
		{
			RectTransform textRectTransform = copyObj.transform.Find("Title").GetComponent<RectTransform>();
			Vector2 defaultSize = textRectTransform.sizeDelta;
			textRectTransform.sizeDelta = new Vector2(225f, defaultSize.y);
			textRectTransform.position = new Vector3(-0.5f, textRectTransform.position.y, textRectTransform.position.z);

			copyObj.SetActive(true);
		}

		copyObj.GetComponent<Menu_Profile_UnitStepup>().Setup(unitInfo, statusData, stepupData, up_count, plusValue, m_UpLevel);

		return copyObj;
	}

	/// <summary>
	/// Closes the window, pops the profile camera and sets the team select's level-up check.
	/// </summary>
	public void ClickCloseMain()
	{
		ClickClose();
		if (SingletonSceneBase<Scene_MenuCube>.IsInstance())
		{
			SingletonSceneBase<Scene_MenuCube>.Instance.PopCameraProfile();
        }
        Menu_Team_Unit_Select.m_CheckLevelUp = true;
    }

	public void ClickCloseOut()
	{
		// While the unit panel is visible, the window closes and pops the profile camera.
		if (m_GroupUnit.gameObject.GetActive())
		{
			ClickClose();
			if (SingletonSceneBase<Scene_MenuCube>.IsInstance())
			{
				SingletonSceneBase<Scene_MenuCube>.Instance.PopCameraProfile();
			}
			Menu_Team_Unit_Select.m_CheckLevelUp = true;
			return;
		}

		// Otherwise closing only works when no demo or fade is running.
		if (m_DemoStep == 0 && m_Mode == eMode.NONE )
		{
			ClickClose();

			if (SingletonSceneBase<Scene_MenuCube>.IsInstance())
			{
				SingletonSceneBase<Scene_MenuCube>.Instance.PopCameraProfile();
			}
            Menu_Team_Unit_Select.m_CheckLevelUp = true;
        }
	}

	/// <summary>
	/// On the main view this closes; on a step screen it goes back, from demo stage 5 after
	/// resetting it, or when fully idle; other stages are ignored.
	/// </summary>
	public void ClickCloseOrBack()
	{
		if (m_GroupUnit.gameObject.GetActive())
		{
			ClickClose();
			if (SingletonSceneBase<Scene_MenuCube>.IsInstance())
			{
				SingletonSceneBase<Scene_MenuCube>.Instance.PopCameraProfile();
			}
		}
		else
		{
			if (m_DemoStep == 5)
			{
				m_DemoStep = 0;
				m_Mode = eMode.NONE;
                m_UnitWindowStep.ResetData();
                m_UnitWindowStep.SetEndAnim();
                ClickStepBack();
			}
			else if ( m_DemoStep == 0 && m_Mode == eMode.NONE)
			{
				ClickStepBack();
			}
		}

        Menu_Team_Unit_Select.m_CheckLevelUp = true;
    }

	/// <summary>
	/// Ignored while a server task or a tab cross-fade is running; otherwise it fades to the tab's
	/// page and updates the tab images.
	/// </summary>
	public void ClickTab(int tab)
	{
		if (!AppManager.Server.IsTaskEnd())
		{
			return;
		}

		if (GetComponent<CanvasGroupChange>().IsExec())
		{
			return;
		}

		if (s_CurrentTab != tab)
		{
			AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);

			GetComponent<CanvasGroupChange>().ChangeStart(m_CanvasGroup[s_CurrentTab], m_CanvasGroup[tab]);
			s_CurrentTab = tab;
		}

		for (int i = 0; i < m_TabList.Count; ++i)
		{
			GameObject main = m_TabList[i].gameObject;

			if (i == s_CurrentTab)
			{
				main.GetComponent<Image_Change>().ChangeIndex(0);
			}
			else
			{
				main.GetComponent<Image_Change>().ChangeIndex(1);
			}
		}

		// Leaving or entering tabs rewinds the skill movie.
		TabChangeVideo();
	}

	public void ClickPhotoPict(int animNo)
	{
		AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);

		SingletonSceneBase<Scene_MenuCube>.Instance.PopupCreate("Menu_Profile_UnitPhotoPopup").GetComponent<Menu_Profile_UnitPhotoPopup>().Setup(m_UnitInfo.ParamCalc, animNo);
	}

	bool m_IsLevelMax = false;
	/// <summary>
	/// With a step pattern, stage 0 starts a step-up and stage 5 finishes it; the other stages
	/// ignore the tap. Without a pattern the tap goes back when no fade is running.
	/// </summary>
	public void ClickStepup()
	{
		if (m_StepPtn != null)
		{
			AppManager.Audio.PlaySE(eResSE.SE_CLICK);
			if (m_DemoStep == 0)
			{
				UnitStepup_Start();
			}
			else if (m_DemoStep == 5)
			{
				ClickStepupDemoEnd();
			}
		}
		else
		{
			if (m_Mode == eMode.NONE)
			{
				ClickStepBack();
			}
		}
    }

	/// <summary>
	/// Toggles the max option and rebuilds the step screen; for level and skill, GetStepPtnMax*
	/// writes the level count into m_UpLevel through ref.
	/// </summary>
	public void ClickLevelMax()
	{
		m_IsLevelMax = !m_IsLevelMax;

		m_UpLevel = 1;
		switch (m_StepType)
		{
			case eStepType.LEVEL_UP:
				SetType(eStepType.LEVEL_UP, (m_IsLevelMax) ? m_UnitInfo.GetStepPtnMaxLevel(ref m_UpLevel) : m_UnitInfo.GetStepPtnLevel(), false);
				break;
			case eStepType.SKILL_UP:
				SetType(eStepType.SKILL_UP, (m_IsLevelMax) ? m_UnitInfo.GetStepPtnMaxSkill(ref m_UpLevel) : m_UnitInfo.GetStepPtnSkill(), false);
				break;
		}

		// Turning max on asks for confirmation: OK runs the step-up and Cancel calls this method
		// again, which toggles max off.
		if (m_IsLevelMax)
		{
			GameObject obj = AppManager.Resource.Global_Prefab("Menu_MessagePopup");
			obj.name = "Menu_LevelMaxMessagePopup";
			obj.transform.SetParent(AppManager.GetPopupNode().transform);
			obj.transform.localPosition = Vector3.zero;
			obj.GetComponent<Menu_MessagePopup>().SetFunc(ClickLevelMaxOK, true);
			obj.GetComponent<Menu_MessagePopup>().SetCancelFunc(ClickLevelMaxCancel);
			obj.GetComponent<Menu_MessagePopup>().AddMessage((M_MESSAGE_MULTI_DICT.UI.FindText("messCstatus_StepupMax_Msg")));
			obj.GetComponent<Menu_MessagePopup>().SetMode(Menu_MessagePopup.eMode.OK_CANCEL);
		}
	}

	private void ClickLevelMaxOK()
	{
		ClickStepup();
	}

	private void ClickLevelMaxCancel()
	{
		ClickLevelMax();
	}

	/// <summary>
	/// Clears the overlap flag before starting the step-up.
	/// </summary>
	public void ClickStepupOverlap()
	{
		notEnoughOverlap = false;
		ClickStepup();
	}

	/// <summary>
	/// Ends stage 5: if the unit can step again it reopens the same step screen at once; otherwise
	/// it returns to the main view after a short delay.
	/// </summary>
	public void ClickStepupDemoEnd()
	{
		bool isContinuousLvUp = true;

		switch(m_StepType)
		{
			case eStepType.LEVEL_UP:
				// Chaining stops at the pattern's maximum level or skill, or at class 5 and above.
				if (m_UnitInfo.ParamCalc.IsLevelUp() && m_UnitInfo.Data.m_Level >= M_STEP_PTN_LIST.Instance.GetMaxStep_Level(GetUnitParamCalc().m_PTN_ID_Level))
				{
					isContinuousLvUp = false;
				}
				break;

			case eStepType.LIMIT_UP:
				if (m_UnitInfo.ParamCalc.m_ClassID >= 5)
				{
					isContinuousLvUp = false;
				}
				break;

			case eStepType.SKILL_UP:
				if (m_UnitInfo.ParamCalc.IsSkillUp() && m_UnitInfo.Data.m_Skill >= M_STEP_PTN_LIST.Instance.GetMaxStep_Skill(GetUnitParamCalc().m_PTN_ID_Skill))
				{
					isContinuousLvUp = false;
				}
				break;
		}

        m_UnitWindowStep.ResetData();
        m_UnitWindowStep.SetEndAnim();

        m_UpLevel = 1;
		m_IsLevelMax = false;
		m_MaxCheckBox.GetComponent<Image>().color = Color.white;
		m_MaxCheckBox.GetComponent<Image>().raycastTarget = true;

		// The continuous flag makes ChangeMode(STEP) skip its fades, so the new step screen
		// replaces the old one directly.
		if (isContinuousLvUp)
		{
			m_IsContinuousLvUp = true;

			UnitStepup_End(false);

			switch(m_StepType)
			{
				case eStepType.LEVEL_UP:
					ClickBtn_LevelUp(false);
					break;

				case eStepType.LIMIT_UP:
					ClickBtn_LimitUp(false);
					break;

				case eStepType.SKILL_UP:
					ClickBtn_SkillUp(false);
					break;
			}

			m_GroupUnit.gameObject.SetActive(false);
			m_GroupStatus.gameObject.SetActive(false);
			return;
		}

		m_IsContinuousLvUp = false;
		m_StepPtn = null;
		// The 0.1 second delay comes before the mode switch back to main.
		StartCoroutine(UnitStepup_EndSub(true));
		return;
	}

	IEnumerator UnitStepup_EndSub(bool stepBack)
	{
		yield return new WaitForSeconds(0.1f);

		UnitStepup_End(stepBack);
	}

	/// <summary>
	/// Clears the demo state and objects and schedules a reload; with stepBack it also fades back
	/// to main.
	/// </summary>
	void UnitStepup_End(bool stepBack = true)
	{
		m_UI_Mask.GetComponent<Image>().raycastTarget = false;
		if (m_UI_Direction != null)
		{
			Destroy(m_UI_Direction);
			m_UI_Direction = null;
		}
		m_DemoStep = 0;
		if (m_DemoList.Count > 0)
		{
			foreach (GameObject obj in m_DemoList)
			{
				Destroy(obj);
			}
			m_DemoList = new List<GameObject>();
		}

		if (stepBack)
		{
			ClickStepBack();
		}
		m_StepLoad = true;
	}

	/// <summary>
	/// Starts stage 1: sends the command for the step type with m_UpLevel, locks the buttons and
	/// max box, and plays the material down effects.
	/// </summary>
	void UnitStepup_Start()
	{
		m_UI_Mask.GetComponent<Image>().raycastTarget = false;

		m_DemoStep = 1;
		m_DemoTime = Time.time;
		m_IsStepUpEnable = true;
		m_GroupBtn_0.gameObject.SetActive(false);
		m_GroupBtn_1.gameObject.SetActive(false);
		m_MaxCheckBox.GetComponent<Image>().color = Color.gray;
		m_MaxCheckBox.GetComponent<Image>().raycastTarget = false;

		switch (m_StepType)
		{
			case eStepType.LEVEL_UP:
				// The reply is used in UnitStepup_Call once Update sees the task as finished.
				m_TaskProfile.SetCoomand("LevelUp", m_UpLevel);
				m_TaskProfile.Request();
				break;

			case eStepType.LIMIT_UP:
				m_TaskProfile.SetCoomand("ClassUp", m_UpLevel);
				m_TaskProfile.Request();
				break;

			case eStepType.SKILL_UP:
				m_TaskProfile.SetCoomand("SkillUp", m_UpLevel);
				m_TaskProfile.Request();
				break;
		}

		//ステップアップのボタンが押されたタイミングでフリッピングさせる
		foreach (Transform childObj in m_ItemNode.transform)
		{
			Menu_StepupItemBox ComponentFirst = Util.GetComponentFirst<Menu_StepupItemBox>(childObj.gameObject);
			if ((bool)ComponentFirst)
			{
				ComponentFirst.StartDownEffect(1f);
			}
		}
		if (m_CoinBox.GetActive())
		{
			m_CoinBox.GetComponent<Menu_StepupCoinBox>().StartDownEffect(1f);
		}

		AppManager.Audio.PlaySE(eResSE.SE_BAR);
	}

	/// <summary>
	/// Copies the server's reply into item counts, the unit and the user's unit data, logs
	/// analytics events, then rebuilds the status.
	/// </summary>
	void UnitStepup_Call()
	{
		//サーバーから返って来たデータで差し替え
		if (m_StepPtn != null)
		{
			T_USER_DATA user_data = AppManager.GameData.GetUserData();

			if (null != m_TaskProfile.m_T_ITEM_LIST)
			{
				foreach (T_ITEM item in m_TaskProfile.m_T_ITEM_LIST)
				{
					T_ITEM old = user_data.FindHaveItemID(item.m_ItemID);
					if (old != null)
					{
						M_ITEM mItem = M_ITEM_DICT.Instance.Find(old.m_ItemID);
						// The logged num is what was used, for example 12 owned and 9 left logs 3.
						if (item.m_Num > 0)
						{
							Firebase.Analytics.Parameter p_id = new Firebase.Analytics.Parameter("id", item.m_ItemID);
							Firebase.Analytics.Parameter p_num = new Firebase.Analytics.Parameter("num", old.m_Num - item.m_Num);
							Firebase.Analytics.Parameter p_name = new Firebase.Analytics.Parameter("name", mItem.m_Name_JP);
							Firebase.Analytics.Parameter p_route = new Firebase.Analytics.Parameter("route", "level_up");
							Firebase.Analytics.FirebaseAnalytics.LogEvent("item_use", p_id, p_num, p_route, p_name);
						}
						old.m_Num = item.m_Num;
					}
				}
			}

			//----
			// アナリティクス

			bool bClassUpChange = false;

			if (m_UnitInfo.Data.m_ClassID != m_TaskProfile.m_T_UNIT.m_ClassID)
			{
				// クラスアップしている場合は更新
				bClassUpChange = true;
			}

			// The level logged is the value before the server's level is copied in below.
			if (m_UnitInfo.Data.m_Level != m_TaskProfile.m_T_UNIT.m_Level)
			{
				M_UNIT_PARAM param = M_UNIT_PARAM_DICT.Instance.Find(m_UnitInfo.Data.m_UnitID);
				Firebase.Analytics.Parameter p_id = new Firebase.Analytics.Parameter( "id", m_UnitInfo.Data.m_UnitID );
				Firebase.Analytics.Parameter p_lv = new Firebase.Analytics.Parameter( "level", m_UnitInfo.Data.m_Level );
				Firebase.Analytics.Parameter p_name = new Firebase.Analytics.Parameter( "name", param.m_Name_JP );
				Firebase.Analytics.FirebaseAnalytics.LogEvent( "level_up", p_id, p_lv, p_name );
			}

			if (m_UnitInfo.Data.m_Skill != m_TaskProfile.m_T_UNIT.m_Skill)
			{
				//サーバーから返って来たスキル値とユーザーデータに格納されているスキル値、比べて違えば解析用の送信をする
				M_UNIT_PARAM param = M_UNIT_PARAM_DICT.Instance.Find(m_UnitInfo.Data.m_UnitID);
				Firebase.Analytics.Parameter p_id = new Firebase.Analytics.Parameter("id", m_UnitInfo.Data.m_UnitID);
				Firebase.Analytics.Parameter p_lv = new Firebase.Analytics.Parameter("level", m_UnitInfo.Data.m_Skill);
				Firebase.Analytics.Parameter p_name = new Firebase.Analytics.Parameter("name", param.m_Name_JP);
				Firebase.Analytics.FirebaseAnalytics.LogEvent("skill_up", p_id, p_lv, p_name);
			}

			//----

			// サーバーのデータで数値の差し替え
			{
				m_UnitInfo.Data.m_ClassID = m_TaskProfile.m_T_UNIT.m_ClassID;
				m_UnitInfo.Data.m_Level = m_TaskProfile.m_T_UNIT.m_Level;
				m_UnitInfo.Data.m_Skill = m_TaskProfile.m_T_UNIT.m_Skill;
				m_UnitInfo.Data.m_Overlap = m_TaskProfile.m_T_UNIT.m_Overlap;

				if (bClassUpChange)
				{
					// クラス表記更新
					SetClassData(m_UnitInfo.Data.m_ClassID);
				}

				//ユーザーデータ更新
				T_UNIT_DATA userD = AppManager.GameData.FindHaveUnitID(m_UnitInfo.Data.m_UnitID);
				if (userD != null)
				{
					//クラスアップを検知して解析用の送信をする
					if (userD.m_ClassID != m_UnitInfo.Data.m_ClassID)
					{
						M_UNIT_PARAM param = M_UNIT_PARAM_DICT.Instance.Find(m_UnitInfo.Data.m_UnitID);
						Firebase.Analytics.Parameter p_id = new Firebase.Analytics.Parameter("id", m_UnitInfo.Data.m_UnitID);
						Firebase.Analytics.Parameter p_lv = new Firebase.Analytics.Parameter("level", m_UnitInfo.Data.m_ClassID);
						Firebase.Analytics.Parameter p_name = new Firebase.Analytics.Parameter("name", param.m_Name_JP);
						Firebase.Analytics.FirebaseAnalytics.LogEvent("class_up", p_id, p_lv, p_name);
					}
					
					userD.m_ClassID = m_UnitInfo.Data.m_ClassID;
					userD.m_Level = m_UnitInfo.Data.m_Level;
					userD.m_Skill = m_UnitInfo.Data.m_Skill;
					userD.m_Overlap = m_UnitInfo.Data.m_Overlap;
				}

				// ユニット情報をもう一度構築
				m_UnitInfo.UnitParamCalc();

				// ステータスを再構築
				SetStatusSetup();

				// 演出オブジェクトを非表示にする
				foreach (GameObject s in m_DemoList)
				{
					s.SetActive( false );
				}

				// Tip(Partyにいる一部キャラが突然消えてしまう影響で ClassUpMateial用に、クラスアップ時に Refreshを呼ぶようにする)
				if (SingletonSceneBase<Scene_MenuCube>.IsInstance())
				{
					SingletonSceneBase<Scene_MenuCube>.Instance.RefreshAll(true);
				}
			}
		}
	}

	/// <summary>
	/// These three open the matching step screen with a fade; playSE false is used when chaining
	/// from a finished step.
	/// </summary>
	public void ClickBtn_LevelUp(bool playSE)
	{
		if (playSE)
		{
			AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
		}

		SetType(eStepType.LEVEL_UP, m_UnitInfo.GetStepPtnLevel(), true);
	}

	public void ClickBtn_SkillUp(bool playSE)
	{
		if (playSE)
		{
			AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
		}

		SetType(eStepType.SKILL_UP, m_UnitInfo.GetStepPtnSkill(), true);
	}

	public void ClickBtn_LimitUp(bool playSE)
	{
		// Units whose base class is 0 have no limit-up screen.
		if (m_UnitParam.m_ClassID > 0)
		{
			if (playSE)
			{
				AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
			}

			SetType(eStepType.LIMIT_UP, m_UnitInfo.GetStepPtnClass(), true);
		}
	}

	public void ClickInfoText()
	{
		if (m_Mode != eMode.TEXT)
		{
			AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);

			ChangeMode( eMode.TEXT );
		}
	}

	public void ClickStepBack()
	{
		AppManager.Audio.PlaySE(eResSE.SE_CLICK);

		ChangeMode( eMode.MAIN );
	}

	public void ClickPopupDesign( GameObject iconObject )
	{
		AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
		SingletonSceneBase<Scene_MenuCube>.Instance.PopupCreate("Menu_Profile_UnitDesignPopup")
		.GetComponent<Menu_Profile_UnitDesignPopup>()
		.Setup(m_UnitInfo.ParamCalc.m_UnitID, iconObject.GetComponent<Image>().sprite);
	}

	public void ClickItem()
	{
		SingletonSceneBase<Scene_MenuCube>.Instance.PopItemListWindow();
	}

	// 表示モード切り替え(フェードの開始)
	public void ChangeMode( eMode mode )
	{
		m_Mode = mode;
		m_ModeTime = Time.time;
		m_CanvasFrom = new List<CanvasGroup>();
		m_CanvasTo = new List<CanvasGroup>();
		m_SlideArrow.SetActive(false);

		switch (m_Mode)
		{
			case eMode.MAIN:
				{
					m_StepType = eStepType.NON;
					m_SlideArrow.SetActive(true);
					// Coming back from a step screen fades out the step groups; when chaining,
					// only the button group is listed.
					if (m_ModeBack == eMode.STEP)
					{
						if (m_IsContinuousLvUp)
						{
							m_CanvasFrom.Add(m_GroupBtn_1);
						}
						else
						{
							m_CanvasFrom.Add(m_GroupStep);
							m_CanvasFrom.Add(m_GroupBtn_1);
							m_CanvasTo.Add(m_GroupUnit);
							m_CanvasTo.Add(m_GroupStatus);
						}
					}
					else
					{
						m_CanvasTo.Add(m_GroupStatus);
					}
					m_UpLevel = 1;
					m_IsLevelMax = false;
					m_UnitWindowStep.ResetData();
				}
				break;

			case eMode.STEP:
				{
					// When chaining, no groups are listed, so the fade changes nothing on screen.
					if (!m_IsContinuousLvUp)
					{
						m_CanvasFrom.Add(m_GroupUnit);
						m_CanvasFrom.Add(m_GroupStatus);
						m_CanvasTo.Add(m_GroupStep);
						m_CanvasTo.Add(m_GroupBtn_1);
						m_Btn_Demo.SetActive(false);
						m_GroupStepAlpha.GetComponent<CanvasGroup>().alpha = 1;
						m_GroupBtn_0.gameObject.SetActive(true);
						m_GroupBtn_1.gameObject.SetActive(true);
					}
				}
				break;

			case eMode.TEXT:
				{
					m_CanvasFrom.Add(m_GroupStatus);
				}
				break;
		}

		// Both lists start non-clickable: outgoing groups at alpha 1 and incoming ones at 0, all
		// active.
		foreach (CanvasGroup canvas in m_CanvasFrom)
		{
			if (canvas != null)
			{
				canvas.blocksRaycasts = false;
				if (canvas == m_GroupUnit)
				{
					GroupUnit_Alpha(1);
					GroupUnit_SetActive(true);
				}
				else
				{
					canvas.alpha = 1;
					canvas.gameObject.SetActive(true);
				}
			}
		}
		foreach (CanvasGroup canvas in m_CanvasTo)
		{
			if (canvas != null)
			{
				canvas.blocksRaycasts = false;
				if (canvas == m_GroupUnit)
				{
					GroupUnit_Alpha(0);
					GroupUnit_SetActive(true);
				}
				else
				{
					canvas.alpha = 0;
					canvas.gameObject.SetActive(true);
				}
			}
		}
		m_UI_Mask.GetComponent<Image>().raycastTarget = false;
	}

	public void ClickFeatureDialogIcon()
	{
		AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
		Menu_PopupWindowBase.CreatePrefab(transform.parent.gameObject, "Menu_FeatureDiagramWindow");
	}

	public void ClickCharaDiagramIcon()
	{
		AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
		Menu_PopupWindowBase.CreatePrefab(transform.parent.gameObject, "Menu_CharaDiagramWindow").GetComponent<Menu_CharaDiagramWindow>().Setup(GetUnitParamCalc());
	}

	/// <summary>
	/// Opens the item search popup for item 30; without owned stock it uses a new T_ITEM carrying
	/// only the ID.
	/// </summary>
	public void ClickCoinHelp()
	{
		int itemId = 30;
		M_ITEM mItem = M_ITEM_DICT.Instance.Find(itemId);
		T_ITEM item = AppManager.UserData.FindHaveItemID(itemId);
		if (item == null)
		{
			item = new T_ITEM();
			item.m_ItemID = mItem.m_ItemID;
		}
		if (mItem != null)
		{
			AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);

			SingletonSceneBase<Scene_MenuCube>.Instance.PopupCreate("Menu_ItemSearchPopup").GetComponent<Menu_ItemSearchPopup>().SetupSearchItem(item);
		}
	}

	/// <summary>
	/// Returns the unit's level-up table, with one line "+:1:1:" plus the status name added when
	/// the display pattern has a row numbered 47.
	/// </summary>
	string GetLevelUp_StatusTable(UNIT_INFO unitInfo)
	{
		string text = unitInfo.ParamCalc.m_LevelUp_StatusTable;

		StatusData statusData = StatusData.MakeStatusDataList(M_UNIT_PTN_STATUS_LIST.Instance.FindID(unitInfo.ParamBase.m_StatusDispPtn).m_Data).Find(x => x.m_StatsuNo == 47);
		if (statusData != null)
		{
			text += "\n+:1:1:" + statusData.m_StatsuStr;
		}
		return text;
	}

	string GetClassUp_StatusTable(UNIT_INFO unitInfo)
	{
		return unitInfo.ParamCalc.m_ClassUp_StatusTable;
	}

	string GetSkillUp_StatusTable(UNIT_INFO unitInfo)
	{
		return unitInfo.ParamCalc.m_SkillUp_StatusTable;
	}

	/// <summary>
	/// Builds the step screen for type: preview rows, before and after labels, the material check
	/// and the max checkbox state; isChangeMode also starts the fade to STEP.
	/// </summary>
	public void SetType(eStepType type, M_STEP_PTN stepPtn, bool isChangeMode)
	{
		if (isChangeMode)
		{
			ChangeMode(eMode.STEP);
		}
		m_StepType = type;
		m_StepPtn = stepPtn;

		GameObject stepText = m_TextStepPlate.transform.Find(("text_step")).gameObject;
		GameObject stepIcon = m_TextStepPlate.transform.Find(("icon_step")).gameObject;

		int animRow = 0;
		switch (m_StepType)
		{
			case eStepType.LEVEL_UP:
				{
					// ステップアップ部分のキャラシルエットなどをセットアップする
					SetStepupSetup(m_StepType, m_UnitInfo.Data.m_Level - 1, true);

					m_Btn_Ok.transform.Find("Title").gameObject.GetComponent<Text>().text = (M_MESSAGE_MULTI_DICT.UI.FindText("btnCstatus_Levelup"));
					m_Btn_Ok.GetComponent<Image_Change>().ChangeIndex(0);
					m_TextTitle.GetComponent<Text>().text = (M_MESSAGE_MULTI_DICT.UI.FindText("messCstatus_StepupLevelUp"));
					stepText.SetActive(true);
					stepIcon.SetActive(false);

					// テキスト情報
					stepText.transform.Find(("text_befor")).GetComponent<Text>().text = ("LV" + m_UnitInfo.Data.m_Level.ToString());
					// For example level 10 with m_UpLevel 5 shows LV10 before and LV15 after.
					stepText.transform.Find(("text_after")).GetComponent<Text>().text = ("LV" + (m_UnitInfo.Data.m_Level + m_UpLevel).ToString());
					stepText.transform.Find(("text_new")).GetComponent<Text>().text = ("LV" + (m_UnitInfo.Data.m_Level + m_UpLevel).ToString());
					// 最大ボタン処理
					m_MaxCheckBox.transform.gameObject.SetActive(true);
					animRow = 2;
				}
				break;

			case eStepType.LIMIT_UP:
				{
					//ステップアップ部分のキャラシルエットなどをセットアップする
					SetStepupSetup(m_StepType, m_UnitInfo.Data.m_ClassID - m_UnitInfo.ParamBase.m_ClassID, true);

					m_TextTitle.GetComponent<Text>().text = (M_MESSAGE_MULTI_DICT.UI.FindText("messCstatus_StepupLimitUp"));
					m_Btn_Ok.transform.Find("Title").gameObject.GetComponent<Text>().text = (M_MESSAGE_MULTI_DICT.UI.FindText("btnCstatus_LimitUp"));
					m_Btn_Ok.GetComponent<Image_Change>().ChangeIndex(0);
					stepText.SetActive(false);
					stepIcon.SetActive(true);

					// Class-up always previews exactly one class, from the current class to class
					// + 1.
					AppManager.Resource.SetResAtlasSpr(stepIcon.transform.Find(("icon_befor")).gameObject, eAtlas.UNIT_ICON_CLASS, m_UnitInfo.Data.m_ClassID);
					AppManager.Resource.SetResAtlasSpr(stepIcon.transform.Find(("icon_after")).gameObject, eAtlas.UNIT_ICON_CLASS, m_UnitInfo.Data.m_ClassID + 1);
					AppManager.Resource.SetResAtlasSpr(stepIcon.transform.Find(("icon_new")).gameObject, eAtlas.UNIT_ICON_CLASS, m_UnitInfo.Data.m_ClassID + 1);
					AppManager.Resource.SetResAtlasSpr(stepIcon.transform.Find(("icon_add")).gameObject, eAtlas.UNIT_ICON_CLASS, m_UnitInfo.Data.m_ClassID + 1);

					// 最大ボタン処理
					m_MaxCheckBox.transform.gameObject.SetActive(false);
					animRow = 1;
				}
				break;

			case eStepType.SKILL_UP:
				{
					//ステップアップ部分のキャラシルエットなどをセットアップする
					SetStepupSetup(m_StepType, m_UnitInfo.Data.m_Skill - 1, true);

					m_Btn_Ok.transform.Find("Title").gameObject.GetComponent<Text>().text = (M_MESSAGE_MULTI_DICT.UI.FindText("btnCstatus_SkillUp"));
					m_Btn_Ok.GetComponent<Image_Change>().ChangeIndex(1);
					m_TextTitle.GetComponent<Text>().text = (M_MESSAGE_MULTI_DICT.UI.FindText("messCstatus_StepupSkillUp"));
					stepText.SetActive(true);
					stepIcon.SetActive(false);

					// テキスト情報
					stepText.transform.Find(("text_befor")).GetComponent<Text>().text = ("SLV" + m_UnitInfo.Data.m_Skill.ToString());
					stepText.transform.Find(("text_after")).GetComponent<Text>().text = ("SLV" + (m_UnitInfo.Data.m_Skill + m_UpLevel).ToString());
					stepText.transform.Find(("text_new")).GetComponent<Text>().text = ("SLV" + (m_UnitInfo.Data.m_Skill + m_UpLevel).ToString());
					// 最大ボタン処理
					m_MaxCheckBox.transform.gameObject.SetActive(true);
					animRow = 3;
				}
				break;
		}

		// Clears the material boxes, and the OK button and positions are reset before the new
		// pattern is checked.
		Util.GameObjectChildDestroy(m_ItemBoxNode);

		m_Btn_Ok.GetComponent<Image>().raycastTarget = true;
		m_Btn_Ok.GetComponent<Image>().color = Color.white;
		m_Btn_Ok.transform.Find("Title").gameObject.GetComponent<Text>().color = Color.white;
		m_Btn_Ok.transform.localPosition = m_OrgOkButtonPosition;
		m_Node_Stepup.transform.localPosition = m_OrgStepupPosition;

		notEnoughOverlap = false;
		if (m_StepPtn != null)
		{
			T_USER_DATA user_data = AppManager.GameData.GetUserData();
			int[] itemID = JsonHelper.ArryFromJson<int>(m_StepPtn.m_Material_ItemIDJson);
			int[] itemNum = JsonHelper.ArryFromJson<int>(m_StepPtn.m_Material_ItemNumJson);
			// itemNum[1] is the overlap count required, the same value the class gauge uses.
			if (m_StepType == eStepType.LIMIT_UP && m_UnitInfo.Data.m_Overlap < itemNum[1])
			{
				notEnoughOverlap = true;
			}
		}
		else
		{
			// Without a pattern, the coin box is hidden and the OK button greyed.
			m_CoinBox.SetActive(false);
			SetMessage(false, "制限がかかってます");
		}

        m_UnitWindowStep.Setup(m_CharacterSprite, m_StepPtn, m_UnitInfo, animRow, notEnoughOverlap);


        // The max checkbox follows whether the step animation allows an up.
        if (!m_UnitWindowStep.IsUpEnable)
		{
			m_MaxCheckBox.GetComponent<Image>().raycastTarget = false;
			m_MaxCheckBox.GetComponent<Image>().color = Color.gray;
			Util.GetComponentFirst<Text>(m_MaxCheckBox).color = Color.gray;
		}
		else
		{
			m_MaxCheckBox.GetComponent<Image>().raycastTarget = true;
			m_MaxCheckBox.GetComponent<Image>().color = Color.white;
			Util.GetComponentFirst<Text>(m_MaxCheckBox).color = Color.white;
		}
	}

	/// <summary>
	/// With button false, greys the OK button and makes it unclickable; with true nothing changes.
	/// </summary>
	void SetMessage(bool button, string message)
	{
		if (!button)
		{
			m_Btn_Ok.GetComponent<Image>().raycastTarget = false;
			m_Btn_Ok.GetComponent<Image>().color = Color.gray;
			m_Btn_Ok.transform.Find("Title").gameObject.GetComponent<Text>().color = Color.gray;
		}
	}

	/// <summary>
	/// Opens an OK/Cancel popup beside this window that calls callback on OK.
	/// </summary>
	void CreateStepUpYesNoWindow(string message, System.Action callback)
	{
		messageObj = AppManager.Resource.Global_Prefab("Menu_MessagePopup");
		messageObj.name = "Menu_MessagePopup";
		messageObj.transform.SetParent(transform.parent);
		messageObj.transform.localPosition = Vector3.zero;
		messageObj.GetComponent<Menu_MessagePopup>().SetFunc(callback, true);
		messageObj.GetComponent<Menu_MessagePopup>().AddMessage(message);
		messageObj.GetComponent<Menu_MessagePopup>().SetMode(Menu_MessagePopup.eMode.OK_CANCEL);
	}

	/// <summary>
	/// Treats the first child as the template: hides it, destroys every other child and returns it.
	/// </summary>
	GameObject SetupChiledNode(GameObject node)
	{
		GameObject main0 = node.transform.GetChild(0).gameObject;
		main0.SetActive(false);
		
		foreach(Transform child in node.transform)
		{
			if (child.gameObject != main0)
			{
				Destroy( child.gameObject );
			}
		}

		return main0;
	}

	/// <summary>
	/// Sets the unit group's alpha and tints the profile effects to half of it, so alpha 0.4 gives
	/// tint alpha 0.2.
	/// </summary>
	void GroupUnit_Alpha( float alpha )
	{
		m_GroupUnit.alpha = alpha;

		if (SingletonSceneBase<Scene_MenuCube>.IsInstance())
		{
			Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f * alpha);
			foreach (var psystem in SingletonSceneBase<Scene_MenuCube>.Instance.GetCameraProfileEffectNode().GetComponentsInChildren<ParticleSystem>())
			{
				psystem.GetComponent<Renderer>().material.SetColor("_TintColor", color);
			}
		}
	}

	/// <summary>
	/// Shows or hides the unit group together with the profile camera's effect node.
	/// </summary>
	void GroupUnit_SetActive( bool active )
	{
		m_GroupUnit.gameObject.SetActive( active );

		if (SingletonSceneBase<Scene_MenuCube>.IsInstance())
		{
			SingletonSceneBase<Scene_MenuCube>.Instance.GetCameraProfileEffectNode().SetActive(active);
		}
	}

	// 装飾のないビューモード(閲覧モード)
	void SetViewModeTab()
	{
		for( int i = 0; i < m_TabList.Count; ++i )
		{
			GameObject main = m_TabList[i].gameObject;

			if( i == s_CurrentTab )
			{
				main.GetComponent<Image_Change>().ChangeIndex( 0 );
			}
			else
			{
				main.GetComponent<Image_Change>().ChangeIndex( 1 );
			}

			m_CanvasGroup[i].gameObject.SetActive( false );
		}

		// 閲覧モードで使えないタブをグレーにする
		int[] viewModeIndex = new int[] { 1, 3 };
		
		for( int i = 0; i < viewModeIndex.Length; ++i )
		{
			UnityEngine.UI.Image image = m_TabList[viewModeIndex[i]].gameObject.GetComponent<UnityEngine.UI.Image>();
			image.raycastTarget = false;
			image.color = m_ViewModeTabColor;
			UnityEngine.UI.Text text = image.GetComponentInChildren<UnityEngine.UI.Text>();
			text.color = m_ViewModeTabColor;
			text.raycastTarget = false;
		}

		m_CanvasGroup[s_CurrentTab].gameObject.SetActive( true );
	}

	/// <summary>
	/// Greys and disables obj when enable is false; the "bikkuri" badge follows up_ok on its own.
	/// </summary>
	void SetBtnEnable( GameObject obj, bool enable, bool up_ok )
	{
		Color color = ( enable ) ? Color.white : Color.gray;
		obj.GetComponent<Image>().raycastTarget = enable;
		obj.GetComponent<Image>().color = color;
		obj.transform.Find("bikkuri").gameObject.SetActive(up_ok);
		obj.transform.Find("Title").GetComponent<Text>().color = color;

	}

	/// <summary>
	/// Gives each level-up tab its unit and pattern; rank and skill tabs get none when the unit
	/// cannot use them.
	/// </summary>
	void SetLvUpTabData()
	{
		for( int i = 0; i < m_MenuLvUpWindow.Count; ++i )
		{
			switch( m_MenuLvUpWindow[i].UpType )
			{
				// 限界突破
				case Menu_Profile_UnitWindow_LvUp.Type.Type_Rank:
				{
					m_IsRankUpEnable = false;
					if( m_UnitParam.m_ClassID > 0 )
					{
						m_IsRankUpEnable = m_MenuLvUpWindow[i].SetLvUpData( m_UnitInfo, m_UnitInfo.GetStepPtnClass() );
					}
					break;
				}
				// レベルアップ
				case Menu_Profile_UnitWindow_LvUp.Type.Type_Level:
				{
					m_IsLevelUpEnable = m_MenuLvUpWindow[i].SetLvUpData( m_UnitInfo, m_UnitInfo.GetStepPtnLevel() );
					break;
				}
				// スキルアップ
				case Menu_Profile_UnitWindow_LvUp.Type.Type_Skill:
				{
					m_IsSkillUpEnable = false;
					if( m_UnitInfo.ParamCalc.IsSkillUp() )
					{
						m_IsSkillUpEnable = m_MenuLvUpWindow[i].SetLvUpData( m_UnitInfo, m_UnitInfo.GetStepPtnSkill() );
					}
					break;
				}
			}
		}
	}

	// ドラッグ
	public void ClickDrag( BaseEventData data )
	{
		var pointerData = data as PointerEventData;
		pointerData.pointerDrag = m_StatusScrollView;
		ExecuteEvents.Execute<IBeginDragHandler>(pointerData.pointerDrag, pointerData, (handler, eventData) => handler.OnBeginDrag((PointerEventData)eventData));
	}

	/// <summary>
	/// Makes the next Update reload the data and rebuild an open step screen.
	/// </summary>
	public override void RefreshParameters()
	{
		m_StepLoad = true;
		m_IsRefresh = true;
	}

	private bool m_IsContinuousLvUp = false;

	public static void ResetCurrentTab()
	{
		SetCurrentTab( 2 );
	}

	/// <summary>
	/// Works only when no movie is shown and the state is idle; a cached file goes straight to
	/// playback, otherwise the size is fetched first.
	/// </summary>
	public void ClickVideoPlay()
	{
		if (!m_SkillVideo.GetActive() && m_SkillPicState == eSkill.NON)
		{
			AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
			m_SkillUrlName = AppConfig.cServerResource + "movie/" + m_SkillPicName + ".mp4";
			m_SkillFileSize = 0;
			if (AssetBundleSystemUtility.IsFileExists(AssetBundleSystemUtility.GetCachePath() + m_SkillPicNameMD5))
			{
				m_SkillPicState = eSkill.DATA_SET;
			}
			else {
				m_SkillPicState = eSkill.GET_FILE_SIZE;
				StartCoroutine(VideoFileSize());
			}
		}
	}

	/// <summary>
	/// Toggles between pause and play; a movie of zero length is replaced by the still picture.
	/// </summary>
	public void ClickVideoStop()
	{
		if (m_SkillVideo.GetActive())
		{
			AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);

			VideoPlayer player = m_SkillVideo.GetComponent<VideoPlayer>();
			if (player.isPaused || m_SkillPicPause)
			{
				m_SkillPicPause = false;
				player.Play();
				m_SkillPlay.SetActive(false);
				m_SkillLoad.SetActive(false);
			}
			else
			{
				if (0 < player.length)
				{
					m_SkillPicPause = true;
					player.Pause();
					m_SkillPlay.SetActive(true);
					m_SkillLoad.SetActive(true);
				}
				else
				{
					m_SkillPic.gameObject.SetActive(true);
					m_SkillVideo.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Rewinds the movie and marks it paused; the play and load overlays are shown only on tab 0.
	/// </summary>
	void TabChangeVideo()
	{
		if (m_SkillVideo.GetActive())
		{
			m_SkillVideo.GetComponent<VideoPlayer>().frame = 0;
			m_SkillPicPause = true;
			if (s_CurrentTab == 0)
			{
				m_SkillPlay.SetActive(true);
				m_SkillLoad.SetActive(true);
			}
		}
	}

	void VideoPlay(bool oneFrame)
	{
		m_SkillVideo.SetActive(true);
		StartCoroutine(VideoPlayStart(m_SkillUrlName, oneFrame));
	}

	/// <summary>
	/// Plays the cached file once prepared, keeping the image hidden until a frame has played;
	/// oneFrame pauses at once to leave a still.
	/// </summary>
	IEnumerator VideoPlayStart(string urlName, bool oneFrame)
	{
		RawImage image = m_SkillVideo.GetComponent<RawImage>();
		image.enabled = false;
		VideoPlayer player = m_SkillVideo.GetComponent<VideoPlayer>();
		player.url = AssetBundleSystemUtility.GetCachePath() + m_SkillPicNameMD5;
		player.Prepare();
		while (!player.isPrepared)
		{
			yield return null;
		}
		m_SkillPicPause = false;
		player.Play();
		yield return null;
		image.enabled = true;
		m_SkillPic.gameObject.SetActive(false);
		if (oneFrame)
		{
			player.Pause();
			m_SkillPicPause = true;
		}
		else {
			m_SkillPlay.SetActive(false);
			m_SkillLoad.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the first movie frame as a still with full-frame and full-load indicators, only when
	/// the file is cached.
	/// </summary>
	void VideoPlayFirstFrame()
	{
		if (AssetBundleSystemUtility.IsFileExists(AssetBundleSystemUtility.GetCachePath() + m_SkillPicNameMD5))
		{
			VideoPlay(true);
			m_SkillPic.gameObject.SetActive(false);
			Color color = m_SkillFrame.GetComponent<Image>().color;
			color.a = 1.0f;
			m_SkillFrame.GetComponent<Image>().color = color;
			m_SkillPlay.SetActive(true);
			Image skillLoad = m_SkillLoad.GetComponent<Image>();
			skillLoad.gameObject.SetActive(true);
			skillLoad.fillAmount = 1.0f;
		}
	}


	/// <summary>
	/// Fetches the movie size with a HEAD request; a failure stores -1, and the state moves on in
	/// both cases so UpdateSkillMovie can report the error.
	/// </summary>
	IEnumerator VideoFileSize()
	{
		UnityWebRequest uwr = UnityWebRequest.Head(m_SkillUrlName);
		yield return uwr.SendWebRequest();
		string size = uwr.GetResponseHeader("Content-Length");
		if (uwr.isNetworkError || uwr.isHttpError)
		{
			m_SkillFileSize = -1f;
		}
		else 
		{
			m_SkillFileSize = System.Convert.ToInt64(size);
		}
		m_SkillPicState = eSkill.FILE_DOWN_LOAD;
	}

	void VideoDownLoad()
	{
		StartCoroutine(VideoDonwLoadStart());
	}

	/// <summary>
	/// Downloads to a temporary file while filling the load gauge, then moves it into the cache
	/// under the MD5 name and requests playback.
	/// </summary>
	IEnumerator VideoDonwLoadStart()
	{
		m_SkillPicDownLoad = new AssetBundleFileDownloader();
		m_SkillPicDownLoad.RequestTemp(m_SkillUrlName);
		Image skillLoad = m_SkillLoad.GetComponent<Image>();
		skillLoad.gameObject.SetActive(true);
		while (!m_SkillPicDownLoad.www.isDone)
		{
			skillLoad.fillAmount = m_SkillPicDownLoad.www.downloadProgress;
			yield return null;
		}
		if (m_SkillPicDownLoad.www.isNetworkError || m_SkillPicDownLoad.www.isHttpError)
		{
			m_SkillPicState = eSkill.ERROR;
			yield break;
		}
		m_SkillPicDownLoad.FinishTemp(AssetBundleSystemUtility.GetCachePath() + m_SkillPicNameMD5);
		Color color = m_SkillFrame.GetComponent<Image>().color;
		color.a = 1.0f;
		m_SkillFrame.GetComponent<Image>().color = color;
		m_SkillPicState = eSkill.DATA_SET;
	}

	/// <summary>
	/// Drives the movie states each frame from Update.
	/// </summary>
	void UpdateSkillMovie()
	{
		switch (m_SkillPicState)
		{
			case eSkill.FILE_DOWN_LOAD:
				// A size of -1 or 0 is shown as a failed download.
				if (m_SkillFileSize <= 0.0f) {
					m_SkillPicState = eSkill.ERROR;
					break;
				}
				m_SkillPicState = eSkill.FILE_LOADING;
				// On a local area network the download starts without asking; otherwise the prompt
				// shows the size in MB, for example 5,242,880 bytes as 5.
				if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
				{
					VideoDownLoad();
				}
				else {
					m_SkillFileSize = m_SkillFileSize / 1024 / 1024;
					string text = string.Format(M_MESSAGE_MULTI_DICT.UI.FindText("messCstatus_TapSkillMovieDLYesNo"), m_SkillFileSize);
					m_SkillPicYesNo = AppManager.Instance.PopupMessage(Menu_MessagePopup.eMode.YES_NO,
						text, VideoDownLoad
					);
				}
				break;
			case eSkill.FILE_LOADING:
				// Goes idle once the prompt object is gone; a running download still moves the
				// state to DATA_SET when it completes.
				if (m_SkillPicYesNo == null)
				{
					m_SkillPicState = eSkill.NON;
				}
				break;
			case eSkill.DATA_SET:
				VideoPlay(false);
				m_SkillPicState = eSkill.NON;
				m_SkillPicYesNo = null;
				break;
			case eSkill.ERROR:
				AppManager.Instance.PopupMessage(Menu_MessagePopup.eMode.OK_TAP,
					M_MESSAGE_MULTI_DICT.UI.FindText("messCstatus_TapSkillMovieDLFail"), null
				);
				m_SkillPicState = eSkill.NON;
				m_SkillPicYesNo = null;
				break;
		}
	}

	/// <summary>
	/// Null stays null; otherwise returns the MD5 of the name with ".mp4" added.
	/// </summary>
	string GetSkillPicNameMD5(string name)
	{
		return (name == null) ? null : ssUtils.GetMd5Sum(name) + ".mp4" ; 
	}

	/// <summary>
	/// Returns true at the first partner above 1.0 whose parameters exist with dispose type COMMON
	/// or KING; partners missing from the table are logged and skipped.
	/// </summary>
	bool IsDateCharaDiagram(int unitId)
	{
		// 相性が 1.0 より大きい表示対象のキャラがいるかどうか
		foreach (var comp in M_COMPATIBILITY_DICT.Instance.GetUnitAttribute(unitId))
		{
			if (1.0f < comp.Value)
			{
				// ここで M_UNIT_PARAM_DICT を参照するのは、表から削除されたデータを skip するため
				var unitParam = M_UNIT_PARAM_DICT.Instance.Find(comp.Key);
				if (unitParam != null)
				{
					if (unitParam.m_DisposeType == DisposeType.COMMON || unitParam.m_DisposeType == DisposeType.KING)
					{
						return true;
					}
				}
				else
				{
					Debug.Log("IsDateCharaDiagram=" + unitId + " →　? " + comp.Key);
				}
			}
		}
		return false;
	}

	public System.Action<Menu_Profile_UnitWindow, int> GetSlideAction()
	{
		return m_SlideAction;
	}

	/// <summary>
	/// Setting an action also shows the slide arrows.
	/// </summary>
	public void SetSlideAction(System.Action<Menu_Profile_UnitWindow, int> slideAction)
	{
		m_SlideArrow.SetActive(true);
		// 矢印で移動するアクションを設定する
		m_SlideAction = slideAction;
	}
	
	private bool m_CheckOneshotTutorial = false;

	/// <summary>
	/// Calls the slide action, brings this window to the front, masks input and after two frames
	/// slides it out in the opposite direction.
	/// </summary>
	public void ClickCharaSelectButton(int move)
	{
		// スライドアクションが設定されているときのみ
		if (null != m_SlideAction && m_SlideArrow.GetActive())
		{
			// 左右の矢印タップで操作
			m_SlideAction(this, move);
			// スライド処理
			transform.SetAsLastSibling();
			MaskBlock(true);
			StartCoroutine(DelayMethod(2, () =>
			{
				SlideClose(-move);
			}));
		}
	}

	/// <summary>
	/// A left flick moves +1 and a right flick moves -1.
	/// </summary>
	public void CheckFlick()
	{
		// スライドアクションが設定されているときのみ
		if (null != m_SlideAction && m_SlideArrow.GetActive()) {
			// ウィンドウが開いているキャラページでのスライドのみを通知する
			AppManager.Input.Update();
			switch (AppManager.Input.GetFlick()) {
				case AppInput.eDirection.LEFT:
					ClickCharaSelectButton(1);
					break;
				case AppInput.eDirection.RIGHT:
					ClickCharaSelectButton(-1);
					break;
			}
		}
	}

	/// <summary>
	/// Runs action after the given number of frames.
	/// </summary>
	IEnumerator DelayMethod(int delayFrameCount, System.Action action)
	{
		for (int i = 0; i < delayFrameCount; ++i)
		{
			yield return null;
		}
		action();
	}
}
