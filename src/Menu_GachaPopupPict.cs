/*
 * Fills one gacha popup panel for a single unit looked up by ID. Setup loads its picture, name
 * plate, class, feature and cost icons, message texts and feature diagram, then either shows a
 * still image or prepares a walk animation. Update then advances that animation each frame from
 * fields Setup has filled, so Setup must run first. The component's enabled flag decides whether
 * Update runs: it is set false for items, for units without animation data and for units with a
 * single walk sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_GachaPopupPict : MonoBehaviour
{
	[SerializeField]
	private Image m_Pict;
	[SerializeField]
	private GameObject m_Node_NamePlate;
	[SerializeField]
	private GameObject m_Class;
	[SerializeField]
	private GameObject m_Feature;
	[SerializeField]
	private GameObject m_Cost;
	[SerializeField]
	private Text m_Text_Pop;
	[SerializeField]
	private Text m_Skill_Pop;
	[SerializeField]
	private GameObject m_Node_UnitAnim;
	[SerializeField]
	private Image m_Node_UnitAnimImage;
	[SerializeField]
	private Image m_Node_UnitShadow;
	[SerializeField] private GameObject m_Node_Diagram;

	/// <summary>
	/// Kept so GetUnitID can report which unit this panel was last set up with.
	/// </summary>
	private int m_UnitID;//!<指揮官のユニットID
	private M_UNIT_ANIM m_UnitAnim;
	/// <summary>
	/// Walk sprites loaded in Setup; Update picks from them by index modulo their length.
	/// </summary>
	private Sprite[] m_Sprites_Walk;
	/// <summary>
	/// Seconds into the current walk cycle; Update subtracts the cycle length when it runs past the
	/// end.
	/// </summary>
	private float m_AnimTimer;
	/// <summary>
	/// Length of one full walk cycle in seconds, used as the period of the floating sine wave.
	/// </summary>
	private float m_AnimTimerMax;

	public int GetUnitID()
	{
		return m_UnitID;
	}

	public void Setup(int unit_id)
	{
		m_UnitID = unit_id;
		const string MES_NAME_KEY = "mesGacha_{0:D5}";
		const string SKILL_MES_NAME_KEY = "mesGacha_{0:D5}_skill";

		M_UNIT_PARAM commander = M_UNIT_PARAM_DICT.Instance.Find(unit_id);

		//指揮官アイコン
		Image_LoadAsync.AddRequestBandle(m_Pict.gameObject,
			AssetBundleSystem.eCacheType.None,
			"unit",
			string.Format("unit_{0:D6}_pict_{1:D2}", commander.m_UnitID, 0));

		//指揮官ネームプレート
		AppManager.Resource.SetResAtlasSpr(m_Node_NamePlate, eAtlas.UNIT_PLATE_CLASS, commander.m_ClassID);
		Util.GetComponentFirst<Text>(m_Node_NamePlate).text = commander.GetName();

		//指揮官アイコン（クラス）
		AppManager.Resource.SetResAtlasSpr(m_Class, eAtlas.UNIT_ICON_CLASS, commander.m_ClassID);

		//指揮官アイコン（特徴）
		AppManager.Resource.SetResAtlasSpr(m_Feature, eAtlas.UNIT_ICON_FEATURE, (int)commander.m_Feature);
		AppManager.Resource.SetResAtlasSpr(m_Cost, eAtlas.NUMBER_G, commander.m_Cost);

		//セリフ
		m_Text_Pop.text = M_MESSAGE_MULTI_DICT.GetText(string.Format(MES_NAME_KEY, commander.m_UnitID));
		m_Skill_Pop.text = M_MESSAGE_MULTI_DICT.GetText(string.Format(SKILL_MES_NAME_KEY, commander.m_UnitID));

		//ダイアグラム
		int feature_id = (int)commander.m_Feature - 1;
		for (int i = 0; i < m_Node_Diagram.transform.childCount; i++)
		{
			m_Node_Diagram.transform.GetChild(i).gameObject.SetActive(i == feature_id);
		}

		//ユニットがアイテムの場合は表示を微調整
		if (commander.m_Feature == FeatureType.ITEM)
		{
			var userUnitIcon = AppManager.Resource.LoadUnitIcon(commander.m_UnitID);
			m_Node_UnitAnimImage.sprite = userUnitIcon;
			m_Node_UnitAnimImage.rectTransform.sizeDelta = new Vector2(userUnitIcon.rect.width, userUnitIcon.rect.height);
			// Items use their static unit icon at three-quarter scale, with no shadow and no
			// animation.
			m_Node_UnitAnimImage.transform.localScale = new Vector3(0.75f, 0.75f, 1);

			m_Node_UnitShadow.gameObject.SetActive(false);
			{
				// 位置補正
				Vector3 pos = m_Node_UnitAnimImage.transform.parent.localPosition;
				// The image takes its parent's local position with y mirrored, e.g. parent y 40
				// gives image y -40.
				pos.y = -pos.y;
				m_Node_UnitAnimImage.rectTransform.localPosition = pos;
			}

			// アニメなし
			enabled = false;
		}
		else
		{
			//ユニットアニメ
			m_UnitAnim = AppManager.GameData.GetUnitAnim(commander.m_UnitID);
			if (m_UnitAnim != null)
			{
				m_Node_UnitAnim.SetActive(true);

				// 一周の時間を計算
				int maxframe = 0;
				for (int i = 0; i < m_UnitAnim.m_Walk.Length; i++)
				{
					maxframe += m_UnitAnim.m_Walk[i];
				}
				// Walk entries are in hundredths of a second, e.g. {10, 20, 10} gives a 0.4 second
				// cycle.
				m_AnimTimerMax = maxframe * 0.01f;

				m_Sprites_Walk = AppManager.Resource.LoadUnitAnims(commander.m_UnitID, "anim_walk");
				Sprite sprite = m_Sprites_Walk[0];
				m_Node_UnitAnimImage.sprite = sprite;

				float restore = 1.0f;
				if (!AppPlayerPrefs.Data.m_Option_UnitBandle)
				{
					// レガシー対応
					restore = 2;
				}
				m_Node_UnitAnimImage.rectTransform.sizeDelta = new Vector2(sprite.rect.width * restore, sprite.rect.height * restore);
				m_Node_UnitAnimImage.transform.localScale = new Vector3(commander.m_Size, commander.m_Size, 1.0f);

				// 影は割合で指定
				m_Node_UnitShadow.transform.localScale = new Vector3(m_UnitAnim.m_ShadowScale.x * commander.m_Size, m_UnitAnim.m_ShadowScale.y * commander.m_Size, 1);
				m_Node_UnitShadow.gameObject.SetActive(true);

				if (m_Sprites_Walk.Length > 1)
				{
					// Called directly so the first walk frame and its position are applied before
					// the next frame tick.
					Update();

					// アニメあり
					enabled = true;
				}
				else
				{
					// 位置補正
					Vector3 pos = m_Node_UnitAnimImage.transform.parent.localPosition;
					pos.y = -pos.y;
					m_Node_UnitAnimImage.rectTransform.localPosition = pos;
					// Clearing the animation makes any later Update return at once.
					m_UnitAnim = null;

					// アニメなし
					enabled = false;
				}
			}
			else
			{
				m_Node_UnitAnim.SetActive(false);

				// アニメなし
				enabled = false;
			}
		}
	}

	/// <summary>
	/// 歩きアニメの更新
	/// </summary>
	private void Update()
	{
		if (m_UnitAnim == null)
		{
			return;
		}
		if (m_Node_UnitAnim.GetActive())
		{
			// 歩きアニメ更新
			m_AnimTimer += Time.deltaTime * m_UnitAnim.m_AnimSpeed_Move;

			// スプライト算出
			float nowTime = 0;
			int spriteIndex = 0;
			// Adds up frame durations until the timer falls within one, e.g. walk {10, 20} with
			// timer 0.25 stops at frame 1; a timer of 0.35 passes the last frame, wraps to 0.05
			// and restarts at frame 0.
			for (int i = 0; ; ++i)
			{
				nowTime += m_UnitAnim.m_Walk[i] * 0.01f;

				if (m_AnimTimer <= nowTime)
				{
					spriteIndex = i;
					break;
				}
				else
				{
					if (i >= m_UnitAnim.m_Walk.Length - 1)
					{
						// ループ
						m_AnimTimer -= nowTime;
						nowTime = 0;
						// Set to -1 so the loop's ++i resumes at frame 0.
						i = -1;
					}
				}
			}
			int index = 1 * 8 + spriteIndex;
			// Shifted by eight and wrapped to the array, e.g. 10 sprites with frame 3 gives 11 %
			// 10 = 1.
			index %= m_Sprites_Walk.Length;

			// スプライト切替
			Sprite sprite = m_Sprites_Walk[index];
			m_Node_UnitAnimImage.sprite = sprite;

			// 足元を0にする
			Vector3 trans = m_Node_UnitAnimImage.rectTransform.localPosition;

			// y
			{
				// The walk anchor is a percentage of sprite height measured from its centre, e.g.
				// height 200 with anchor 20 gives 200 * (0.2 - 0.5) = -60.
				trans.y = sprite.rect.height * (m_UnitAnim.m_Anchor_Walk * 0.01f - 0.5f);
				if (!AppPlayerPrefs.Data.m_Option_UnitBandle)
				{
					// レガシー対応
					trans.y *= 2.0f;
				}
			}

			// オフセット
			float offset = 0;
			if (m_UnitAnim.m_FloatingHeight > 0)
			{
				// サイン波
				offset = m_UnitAnim.m_FloatingHeight +
				  Mathf.Sin(2 * Mathf.PI * m_AnimTimer / m_AnimTimerMax) * m_UnitAnim.m_FloatingRange;
				offset *= 100;
			}
			else if (m_UnitAnim.m_WalkOffset.Length != 0)
			{
				// 上下オフセット入力
				offset = m_UnitAnim.m_WalkOffset[spriteIndex % m_UnitAnim.m_WalkOffset.Length];
			}

			trans.y += offset;

			// 適用
			m_Node_UnitAnimImage.rectTransform.localPosition = trans;
		}
	}
}
