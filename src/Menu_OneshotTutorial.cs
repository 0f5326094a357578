/*
 * Queues one-shot help messages for menu screens and plays them one after another in a single
 * popup. Create skips everything while the main tutorial flag is nonzero. It tests the profile's
 * one-shot bit for the type, and for some types a seen message forwards to the next type in its
 * chain. An unseen type is appended to the shared static queue, its flag is sent, and a popup is
 * opened only if the queue was empty. Start plays the head of the queue, SetMessage removes it,
 * and Update repeats this until the queue is empty, then destroys the popup.
 */
using UnityEngine;
using System;

public class Menu_OneshotTutorial : MonoBehaviour
{
	public enum EMessageType
	{
		eTeam001 = 0,
		eTeam002,
		eTeam003,
		eStory001,
		eGacha001,
		eShop001,
		eFriend001,
		eFriend002,
		eRanking001,
		eQuest001,
		eSpecial001,
		eChara001,
		eEmblem001,
		eProfile001,
		eProfile002,
		eProfile003,
		eCorrelation001,
		ePresentBox001,
		eOption001,
		eRankUp001,
		eRankUp002
	}

	/// <summary>
	/// Shared queue of pending messages, held across popups. It stays null until the first Create,
	/// and after the last message it is resized to length zero rather than reset to null.
	/// </summary>
	public static EMessageType[] m_MessageType = null;

	// 静的Create：型から初期化
	public static void Create(EMessageType type)
	{
		// チュートリアル中は表示しない
		if(AppManager.UserData.m_T_USER_PROFILE.m_TutorialFlag != 0)
		{
			return;
		}

		// すでに見ていた場合は次レイヤーを見る
		if((AppManager.UserData.m_T_USER_PROFILE.m_OneshotTutorialFlag & (1 << (int)type)) != 0)
		{
			// The enum value is the bit position, so eFriend001 (6) tests mask 64. A seen type
			// forwards down its chain: a seen eTeam001 calls Create(eTeam002), and if that is seen
			// too, Create(eTeam003). Types without a case here just return.
			switch(type)
			{
			case EMessageType.eTeam001:
				// チームＩ
				Create(EMessageType.eTeam002);
				break;

			case EMessageType.eTeam002:
				// チームＩＩ
				Create(EMessageType.eTeam003);
				break;

			case EMessageType.eFriend001:
				// なかよし
				Create(EMessageType.eFriend002);
				break;

			case EMessageType.eProfile001:
				// ユニットプロフィール
				Create(EMessageType.eProfile002);
				break;
			}
			return;
		}

		// 表示リストの追加
		if(m_MessageType == null)
		{
			// Each call grows the queue by one element and stores the new type in the last slot.
			m_MessageType = new EMessageType[1];
		}
		else
		{
			Array.Resize(ref m_MessageType, m_MessageType.Length + 1);
		}
		int LastElement = m_MessageType.Length - 1;
		m_MessageType[LastElement] = type;

		// チュートリアルフラグを立てる
		AppManager.UserData.SendOneshotTutorialFlag(m_MessageType[LastElement]);

		// チュートリアルを見ていない
		if(LastElement == 0 && AppManager.UserData.m_T_USER_PROFILE.m_TutorialFlag == 0)
		{
			// LastElement 0 means the queue was empty before this call, so no popup is running.
			// When a popup is already open, its Update loop reaches the newly added entry through
			// Start.
			Menu_OneshotTutorial tut = Scene_MenuCube.Instance.PopupCreate("Menu_Tutorial").GetComponent<Menu_OneshotTutorial>();
			if (tut != null )
			{
				// ここから表示
				tut.Setup();
			}
		}
	}

	// Use this for initialization
	void Awake()
	{
		if(AppManager.IsInstance() == true)
		{
			// Registers this object for the back-key stack; OnDestroy pops the same entry.
			AppManager.Instance.PushAndroidBackFunc(new AndroidBackFunc(gameObject));
		}
	}

	// Use this for terminalization
	void OnDestroy()
	{
		// m_CommonObject is assigned only in Setup, so it can still be null if the object is
		// destroyed before Setup runs.
		if(m_CommonObject != null )
		{
			m_CommonObject.EndCommon();
		}

		if(AppManager.IsInstance() == true)
		{
			AppManager.Instance.PopAndroidBackFunc(gameObject);
		}
	}

	void Setup()
	{
		// チュートリアル起動
		enabled = true;
		// Start dereferences m_CommonObject, so Setup has to run first. Create calls it right
		// after the popup is created.
		m_CommonObject = GetComponent<Menu_TutorialCommon>();

		// チュートリアル進行共通機能セットアップ
		m_CommonObject.Setup();
	}

	// Use this for initialization
	void Start ()
	{
		// 共通セットアップ（戻るテーブル登録）
		m_CommonObject.StartCommon();

		// テキストを消しておく
		m_CommonObject.m_Text.gameObject.SetActive(false);

		// 先頭から初期化
		SetMessage(0);
	}

	void SetMessage(int index)
	{
		// Start always passes 0, so this is the head of the queue.
		EMessageType type = m_MessageType[index];
		switch(type)
		{
		case EMessageType.eTeam001:
			// チーム登録説明Ｉ
			m_CommonObject.PlayMessage("mesTutorial_OneShot_Team_001");
			break;

		case EMessageType.eTeam002:
			// チーム登録説明ＩＩ
			m_CommonObject.PlayMessage("mesTutorial_OneShot_Team_002");
			break;

		case EMessageType.eTeam003:
			// チーム登録説明ＩＩＩ
			m_CommonObject.PlayMessage("mesTutorial_OneShot_Team_003");
			break;

		case EMessageType.eStory001:
			// ストーリーＩ
			m_CommonObject.PlayMessage("mesTutorial_OneShot_Story_001");
			break;

		case EMessageType.eGacha001:
			// ガチャＩ
			m_CommonObject.PlayMessage("mesTutorial_OneShot_Gacha_001");
			break;

		case EMessageType.eShop001:
			// ショップＩ
			m_CommonObject.PlayMessage("mesTutorial_OneShot_Shop_001");
			break;

		case EMessageType.eFriend001:
			// なかよしＩ
			m_CommonObject.PlayMessage("mesTutorial_OneShot_Friend_001");
			break;

		case EMessageType.eFriend002:
			// なかよしＩＩ
			m_CommonObject.PlayMessage("mesTutorial_OneShot_Friend_002");
			break;

		case EMessageType.eRanking001:
			// ランキングＩ
			m_CommonObject.PlayMessage("mesTutorial_OneShot_Ranking_001");
			break;

		case EMessageType.eQuest001:
			// クエストＩ
			m_CommonObject.PlayMessage("mesTutorial_OneShot_Quest_001");
			break;

		case EMessageType.eSpecial001:
			// スペシャル
			m_CommonObject.PlayMessage("mesTutorial_OneShot_Special_001");
			break;

		case EMessageType.eChara001:
			// ユニットレベル
			m_CommonObject.PlayMessage("mesTutorial_OneShot_Chara_001");
			break;

		case EMessageType.eEmblem001:
			// エンブレム
			m_CommonObject.PlayMessage("mesTutorial_OneShot_Emblem_001");
			break;

		case EMessageType.eProfile001:
			// ユニットプロフィールＩ
			m_CommonObject.PlayMessage("mesTutorial_OneShot_Profile_001");
			break;

		case EMessageType.eProfile002:
			// ユニットプロフィールＩＩ
			m_CommonObject.PlayMessage("mesTutorial_OneShot_Profile_002");
			break;

		case EMessageType.eProfile003:
			// ユニットプロフィールＩＩＩ
			m_CommonObject.PlayMessage("mesTutorial_OneShot_Profile_003");
			break;

		case EMessageType.eCorrelation001:
			// 相関図
			m_CommonObject.PlayMessage("mesTutorial_OneShot_Correlations_001");
			break;

		case EMessageType.ePresentBox001:
			// プレゼントボックス
			m_CommonObject.PlayMessage("mesTutorial_OneShot_Presentbox_001");
			break;

		case EMessageType.eOption001:
			// オプション
			m_CommonObject.PlayMessage("mesTutorial_OneShot_Options_001");
			break;

		case EMessageType.eRankUp001:
			// ランクアップＩ
			m_CommonObject.PlayMessage("mesTutorial_OneShot_RankUp_001");
			break;

		case EMessageType.eRankUp002:
			// ランクアップＩＩ
			m_CommonObject.PlayMessage("mesTutorial_OneShot_RankUp_002");
			break;
		}

		// 外枠を闇に沈める
		SetBlackMask(index);

		// 見終わったものは詰めて削る
		for(int i = 0;i < m_MessageType.Length - 1;i++)
		{
			// Runs after SetBlackMask, which still reads the entry at index. Shifting [eTeam002,
			// eTeam003] gives [eTeam003, eTeam003], and the resize below trims it to [eTeam003].
			m_MessageType[i] = m_MessageType[i + 1];
		}
		Array.Resize(ref m_MessageType, m_MessageType.Length - 1);
	}

	// 外枠を闇に沈める（特定の機能すごく分かりにくいので）
	void SetBlackMask(int index)
	{
		// Only eTeam002 and eTeam003 darken part of the screen; every other type leaves the mask
		// unchanged.
		EMessageType type = m_MessageType[index];
		switch(type)
		{
		case EMessageType.eTeam002:
			// キャラクタの配置
			m_CommonObject.SetBlackMask_Layer(0, 3, 0.09f, 0.21f, 1.46f);
			break;

		case EMessageType.eTeam003:
			// チームネーム入力
			m_CommonObject.SetBlackMask_Layer(0, 2, 0.055f, 0.14f, 0.4f);
			break;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		// When the current message has finished, the shared setup is torn down. The popup is
		// destroyed if the queue is empty; otherwise Start is called again to play the new head.
		if(m_CommonObject.IsDispMessage() == false)
		{
			m_CommonObject.EndCommon();
			m_CommonObject.Setback();
			if(m_MessageType.Length == 0)
			{
				Destroy(gameObject);
			}
			else
			{
				Start();
			}
		}
	}

	/// <summary>
	/// Assigned in Setup from a component on the same object.
	/// </summary>
	Menu_TutorialCommon m_CommonObject;
}
