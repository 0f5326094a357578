/*
 * Builds the two battle-opening UI objects from global prefabs and keeps the spectator display and
 * heartbeat current while watching. Both builders read the battle room's type, the story stage's
 * boss list and any active chance system to pick a display pattern; a chance system of a listed
 * type overrides the type-based choice. Make_UI_battle_call also stores its choice in
 * m_EventPattern, so anything reading that field depends on this method having run first.
 * Make_UI_battle_start then fills in the team plates, deck icons, stage name and rental units,
 * using SetHelpUnit for each rental slot. LiveViewUpdate calls LiveViewSendUpdate on every tick,
 * then ages the viewer list and keeps only the entries still alive.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// シーン：対戦
/// </summary>
public partial class Scene_Battle : SingletonSceneBase<Scene_Battle> {

	/// <summary>
	/// UIのインスタンス生成して返す_バトル開始コール
	/// </summary>
	private GameObject Make_UI_battle_call() {

		// The call object is parented under m_Node_UI and centred, then created inactive, so the
		// caller decides when it appears.
		GameObject		obj = AppManager.Resource.Global_Prefab( "UI_battle_call" );
		Util.SetParentAndLayer( obj, m_Node_UI );
		obj.transform.localPosition = Vector3.zero;
		obj.SetActive( false );

		//--- パターン
		GameObject		content = obj.transform.Find( "battle_start" ).gameObject;

		// icon_ptn selects the sprite index on the "battle_start" child. It is decided apart from
		// m_EventPattern because the two switches map some types differently, e.g. ARENA gives 0
		// for both but STORY gives icon 2 or 3 against event pattern 4, 1 or 2.
		int		icon_ptn = 0;

		//--- アイコンパターン	
		switch( AppManager.GameData.GetBattleRoom().m_BattleType ){
		case eBattleType.ARENA:				icon_ptn = 0;	break;
		case eBattleType.STORY:
			// A boss stage gets its own icon (3) rather than the normal story icon (2).
			if( isBossStage() == true ){
				icon_ptn = 3;

			}else{
				icon_ptn = 2;
			}
			break;
		case eBattleType.FREE_MULTI:		icon_ptn = 1;	break;
		case eBattleType.FRIEND_SINGLE:		icon_ptn = 1;	break;
		case eBattleType.FRIEND_MULTI:		icon_ptn = 1;	break;
		case eBattleType.TOURNAMENT:		icon_ptn = 5;	break;
		case eBattleType.LIMITED_EVENT:		icon_ptn = 5;	break;
		case eBattleType.EVENT_SARA:		icon_ptn = 5;	break;
		case eBattleType.TUTORIAL:			icon_ptn = 5;	break;
		// Every type not listed, including TOURNAMENT and the other event types, lands on 5.
		default:							icon_ptn = 5;	break;
		}

		//--- パターン（通常時）
		switch( AppManager.GameData.GetBattleRoom().m_BattleType ){
		case eBattleType.ARENA:				m_EventPattern = 0;	break;
		case eBattleType.STORY:
			if( isBossStage() == true ){
				//--- 2体かどうかチェック
				bool		is_boss1 = true;
				// is_boss1 stays true only when every BOSS entry has the same ID as entry 0. For
				// example {10, 10} gives pattern 1 and {10, 11} gives pattern 2. A single entry,
				// or an empty array where the loop never runs, also leaves it true.
				for( int i = 0; i < m_StoryBattleStage.BOSS.Length; i++ ){
					if( m_StoryBattleStage.BOSS[0].ID != m_StoryBattleStage.BOSS[i].ID ){
						is_boss1 = false;
					}
				}

				if( is_boss1 == true )	m_EventPattern = 1;
				else					m_EventPattern = 2;

			}else{
				m_EventPattern = 4;
			}
			break;
		case eBattleType.FREE_MULTI:		m_EventPattern = 3;	break;
		case eBattleType.FRIEND_SINGLE:		m_EventPattern = 1;	break;
		case eBattleType.FRIEND_MULTI:		m_EventPattern = 3;	break;
		case eBattleType.TOURNAMENT:		m_EventPattern = 5;	break;
		case eBattleType.LIMITED_EVENT:		m_EventPattern = 5;	break;
		case eBattleType.EVENT_SARA:		m_EventPattern = 5;	break;
		case eBattleType.TUTORIAL:			m_EventPattern = 5;	break;
		default:							m_EventPattern = 5;	break;
		}
		
		//--- パターン（強化システム）
		if( m_Event_ChanceSystem != null ){
			// Only the six listed chance types override the two values: the three VS types set
			// both to 6 and the three TEAM types set both to 7. Any other chance type keeps the
			// battle-type result.
			switch( m_Event_ChanceSystem.GetChanceData().m_M_CHANCE_SYSTEM.m_ChanceType ){
			case M_CHANCE_SYSTEM.eType.DUPLI_VS:
			case M_CHANCE_SYSTEM.eType.DEVELOP_VS:
			case M_CHANCE_SYSTEM.eType.BONUS_VS:
				icon_ptn = 6;
				m_EventPattern = 6;
				break;

			case M_CHANCE_SYSTEM.eType.BONUS_TEAM:
			case M_CHANCE_SYSTEM.eType.SPREAD_TEAM:
			case M_CHANCE_SYSTEM.eType.SPREAD_DUPLI_TEAM:
				icon_ptn = 7;
				m_EventPattern = 7;
				break;
			}		
		}
		
		//--- アイコンセット
		content.GetComponent<Sprite_Change>().ChangeIndex( icon_ptn );

		return obj;
	}

	/// <summary>
	/// UIのインスタンス生成して返す_バトル開始
	/// </summary>
	private GameObject Make_UI_battle_start() {

		// Unlike the call object, this one is left active after it is parented and centred.
		GameObject		obj = AppManager.Resource.Global_Prefab( "UI_battle_start" );
		Util.SetParentAndLayer( obj, m_Node_UI );
		obj.transform.localPosition = Vector3.zero;

		//--- パターン
		int		pattern = 0;

		//--- アイコンパターン	
		switch( AppManager.GameData.GetBattleRoom().m_BattleType ){
		case eBattleType.ARENA:				pattern = 0;	break;
		case eBattleType.STORY:
			// On a boss stage the boss pictures are loaded into the mask images before the
			// Animator pattern is set, so the pattern 1 or 2 animation has its sprites ready.
			if( isBossStage() == true ){
				//--- BOSS1？
				bool		is_boss1 = true;
				for( int i = 0; i < m_StoryBattleStage.BOSS.Length; i++ ){
					if( m_StoryBattleStage.BOSS[0].ID != m_StoryBattleStage.BOSS[i].ID ){
						is_boss1 = false;
					}
				}

				GameObject		boss;
				GameObject		boss1;
				GameObject		boss2;

				GameObject		mask_root = obj.transform.Find("mask_root").gameObject;
				boss	= mask_root.transform.Find("img_boss_00").gameObject;
				boss1	= mask_root.transform.Find("img_boss_01").gameObject;
				boss2	= mask_root.transform.Find("img_boss_02").gameObject;

				if( is_boss1 == true ){
					pattern	= 1;
					// The picture is loaded by the boss ID modulo 100000, e.g. ID 1200345 loads
					// picture 345, with variant 0.
					boss.GetComponent<Image>().sprite = AppManager.Resource.LoadUnitPict( m_StoryBattleStage.BOSS[0].ID % 100000, 0  );

				}else{
					pattern	= 2;
					// The two-boss branch reads BOSS[0] and BOSS[1], so it relies on at least two
					// entries whenever the IDs differ.
					boss1.GetComponent<Image>().sprite = AppManager.Resource.LoadUnitPict( m_StoryBattleStage.BOSS[0].ID % 100000, 0  );
					boss2.GetComponent<Image>().sprite = AppManager.Resource.LoadUnitPict( m_StoryBattleStage.BOSS[1].ID % 100000, 0  );

					// Only x is changed, to -200 and 200, so the two bosses sit side by side while
					// keeping their prefab y and z.
					Vector3		loc = boss1.transform.localPosition;
					loc.x = -200.0f;
					boss1.transform.localPosition = loc;

					loc = boss2.transform.localPosition;
					loc.x = 200.0f;
					boss2.transform.localPosition = loc;
				}

			}else{
				pattern	= 4;
			}
			break;
		case eBattleType.FREE_MULTI:		pattern	= 3;	break;
		// This mapping differs from Make_UI_battle_call in places, e.g. FRIEND_SINGLE is 0 here,
		// not 1, and LIMITED_EVENT is 4 here, not 5. TOURNAMENT falls through to the default 5.
		case eBattleType.FRIEND_SINGLE:		pattern	= 0;	break;
		case eBattleType.FRIEND_MULTI:		pattern	= 3;	break;
		case eBattleType.LIMITED_EVENT:		pattern	= 4;	break;
		default:							pattern	= 5;	break;
		}
		
		//--- パターン（強化システム）
		if( m_Event_ChanceSystem != null ){
			// Same chance-system override as in Make_UI_battle_call; the later deck block tests
			// the result for 3 or 7.
			switch( m_Event_ChanceSystem.GetChanceData().m_M_CHANCE_SYSTEM.m_ChanceType ){
			case M_CHANCE_SYSTEM.eType.DUPLI_VS:
			case M_CHANCE_SYSTEM.eType.DEVELOP_VS:
			case M_CHANCE_SYSTEM.eType.BONUS_VS:
				pattern = 6;
				break;

			case M_CHANCE_SYSTEM.eType.BONUS_TEAM:
			case M_CHANCE_SYSTEM.eType.SPREAD_TEAM:
			case M_CHANCE_SYSTEM.eType.SPREAD_DUPLI_TEAM:
				pattern = 7;
				break;
			}		
		}
		
		//--- アイコンセット
		obj.GetComponent<Animator>().SetInteger( "pattern", pattern );

		//type
		GameObject		txt;
		// STORY, TUTORIAL and PRACTICE show only a fixed label here and skip every team, deck and
		// stage step in the else branch. The rental sections further down still run for them.
		txt = obj.transform.Find("battle_condition_plate/condition_name").gameObject;
		
		if( AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.STORY ){
			txt.GetComponent<Text>().text = "ストーリーバトル";

		}else if( AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.TUTORIAL ){
			txt.GetComponent<Text>().text = "チュートリアル";

		}else if( AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.PRACTICE ){
			txt.GetComponent<Text>().text = "練習";

		}else{
			// For all other types the label is the current battle rule text, and m_TeamFromSide[0]
			// and [1] supply the two sides, each assumed to have at least one player.
			txt.GetComponent<Text>().text = AppManager.GameData.GetBattleRule().GetRule();

			//---------------------------------------------------------------------------
			//--- 自チーム情報
			//---------------------------------------------------------------------------
			Battle_PlayerTeam		my_team = m_TeamFromSide[0];
		
			//--- 名前
			txt = obj.transform.Find("battle_vs_player_1/player1_name").gameObject;
			txt.GetComponent<Text>().text = my_team.GetPlayerList()[0].GetName();
			// A name matching the local player's number is drawn in the light colour
			// (157,255,224); a teammate is drawn in orange (236,146,10). Opponent names are never
			// recoloured.
			if( my_team.GetPlayerList()[0].GetPlayerNo() == Scene_Battle.Instance.m_MyPlayer.GetPlayerNo() ){
				txt.GetComponent<Text>().color = new Color32(157,255,224,255);
			}else{
				txt.GetComponent<Text>().color = new Color32(236,146,10,255);
			}

			//--- エンブレム
			GameObject		emblem;
			emblem = obj.transform.Find("battle_vs_player_1/player1_emblem/Menu_EmblemContent").gameObject;
			emblem.GetComponent<Menu_EmblemContent>().Setup( my_team.GetPlayerList()[0].GetEmblem(), my_team.GetPlayerList()[0].GetTwitterEmblemURL() );

			//--- 勝利ポイント
			txt = obj.transform.Find("battle_vs_player_1/player1_winpoint").gameObject;
			if( AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.TOURNAMENT || AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.LIMITED_EVENT ){
				// TOURNAMENT and LIMITED_EVENT show the battle point from m_TaskBattleStart
				// instead of the player's own win point, so a tag partner on the same side shows
				// that same value.
				txt.GetComponent<Text>().text = m_TaskBattleStart.m_BattlePoint.ToString();
			}else{
				txt.GetComponent<Text>().text = my_team.GetPlayerList()[0].GetWinPoint().ToString();
			}

			// This check runs after the value is written and blanks it for FREE_MULTI,
			// FRIEND_MULTI, or when the user's arena rank ID is 1. The same rule is repeated for
			// each of the four point fields.
			if( AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.FREE_MULTI ||
				AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.FRIEND_MULTI ||
				AppManager.UserData.m_T_ARENA_RANK.m_RankID == 1 ){

				txt.GetComponent<Text>().text = "";
			}

			//--- タッグマッチの場合
			if( my_team.GetPlayerList().Count > 1 ){
				//--- 名前
				txt = obj.transform.Find("battle_vs_player_1/partner1_name").gameObject;
				// Partner fields are filled only when a team has more than one player; otherwise
				// they keep the prefab's content.
				txt.GetComponent<Text>().text = my_team.GetPlayerList()[1].GetName();
				if( my_team.GetPlayerList()[1].GetPlayerNo() == Scene_Battle.Instance.m_MyPlayer.GetPlayerNo() ){
					txt.GetComponent<Text>().color = new Color32(157,255,224,255);
				}else{
					txt.GetComponent<Text>().color = new Color32(236,146,10,255);
				}

				//--- エンブレム
				emblem = obj.transform.Find("battle_vs_player_1/partner1_emblem/Menu_EmblemContent").gameObject;
				emblem.GetComponent<Menu_EmblemContent>().Setup( my_team.GetPlayerList()[1].GetEmblem(), my_team.GetPlayerList()[1].GetTwitterEmblemURL() );

				//--- 勝利ポイント
				txt = obj.transform.Find("battle_vs_player_1/partner1_winpoint").gameObject;
				if( AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.TOURNAMENT || AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.LIMITED_EVENT ){
					txt.GetComponent<Text>().text = m_TaskBattleStart.m_BattlePoint.ToString();
				}else{
					txt.GetComponent<Text>().text = my_team.GetPlayerList()[1].GetWinPoint().ToString();
				}

				if( AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.FREE_MULTI ||
					AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.FRIEND_MULTI ||
					AppManager.UserData.m_T_ARENA_RANK.m_RankID == 1 ){

					txt.GetComponent<Text>().text = "";
				}
			}

			//---------------------------------------------------------------------------
			//--- 相手チーム情報
			//---------------------------------------------------------------------------
			Battle_PlayerTeam		opp_team = m_TeamFromSide[1];

			//--- 名前
			txt = obj.transform.Find("battle_vs_player_2/player2_name").gameObject;
			txt.GetComponent<Text>().text = opp_team.GetPlayerList()[0].GetName();

			//--- エンブレム
			emblem = obj.transform.Find("battle_vs_player_2/player2_emblem/Menu_EmblemContent").gameObject;
			emblem.GetComponent<Menu_EmblemContent>().Setup( opp_team.GetPlayerList()[0].GetEmblem(), opp_team.GetPlayerList()[0].GetTwitterEmblemURL() );

			//--- 勝利ポイント
			txt = obj.transform.Find("battle_vs_player_2/player2_winpoint").gameObject;
			if( AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.TOURNAMENT || AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.LIMITED_EVENT ){
				txt.GetComponent<Text>().text = m_TaskBattleStart.m_OppBattlePoint.ToString();
			}else{
				txt.GetComponent<Text>().text = opp_team.GetPlayerList()[0].GetWinPoint().ToString();

			}

			if( AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.FREE_MULTI ||
				AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.FRIEND_MULTI ||
				AppManager.UserData.m_T_ARENA_RANK.m_RankID == 1 ){

				txt.GetComponent<Text>().text = "";
			}

			//--- タッグマッチの場合
			if( opp_team.GetPlayerList().Count > 1 ){
				//--- 名前
				txt = obj.transform.Find("battle_vs_player_2/partner2_name").gameObject;
				txt.GetComponent<Text>().text = opp_team.GetPlayerList()[1].GetName();

				//--- エンブレム
				emblem = obj.transform.Find("battle_vs_player_2/partner2_emblem/Menu_EmblemContent").gameObject;
				emblem.GetComponent<Menu_EmblemContent>().Setup( opp_team.GetPlayerList()[1].GetEmblem(), opp_team.GetPlayerList()[1].GetTwitterEmblemURL() );

				//--- 勝利ポイント
				txt = obj.transform.Find("battle_vs_player_2/partner2_winpoint").gameObject;
				if( AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.TOURNAMENT || AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.LIMITED_EVENT ){
					txt.GetComponent<Text>().text = m_TaskBattleStart.m_OppBattlePoint.ToString();
				}else{
					txt.GetComponent<Text>().text = opp_team.GetPlayerList()[1].GetWinPoint().ToString();
				}

				if( AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.FREE_MULTI ||
					AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.FRIEND_MULTI ||
					AppManager.UserData.m_T_ARENA_RANK.m_RankID == 1 ){

					txt.GetComponent<Text>().text = "";
				}
			}

			//--- デッキセット
			if( pattern == 3 || pattern == 7 ){
				// The loop leaves my as the last teammate whose player number differs from the
				// local player's, so the deck shown is the partner's. It falls back to
				// m_MyPlayer's own deck when no other teammate exists.
				Battle_Player		my = m_MyPlayer;
				foreach( Battle_Player _info in GetMyTeam().GetPlayerList() ){
					if( _info.GetPlayerNo() != m_MyPlayer.GetPlayerNo() ){
						my = _info;
					}
				}

				for( int i = 0; i < my.GetDeckUnitNum(); i++ ){
					Battle_DeckUnit		info = my.GetDeck( i );
					// Deck slot i maps to child "0"+(i+1), e.g. i = 0 finds "multi_deck/deck/01".
					txt = obj.transform.Find("multi_deck/deck/0"+(i+1)+"/Menu_IconCommon").gameObject;
					txt.GetComponent<Menu_IconCommon>().Setup_M_UNIT( info.GetUnitParamCalc(), false );
	
					txt = obj.transform.Find("multi_deck/deck/0"+(i+1)+"/feature_icon").gameObject;
					// The feature enum is shifted down by one for the image index, so feature
					// value 1 selects image 0.
					txt.GetComponent<Image_Change>().ChangeIndex( (int)info.GetUnitParamCalc().m_Feature - 1 );
				}
			}
			
			//--- ステージ（未設定はそもそもいない）
			if( m_StageData != null ){
				GameObject		stage = obj.transform.Find("battle_stage_plate/stage_name").gameObject;
				// The stage name plate is filled only when stage data exists; otherwise the prefab
				// text stays.
				stage.GetComponent<Text>().text = m_StageData.GetName();
			}

			//--- 再戦・観戦時の表示
			if( AppManager.Instance.GetConnectManager().IsRejoin() == true ||
				AppManager.Instance.GetConnectManager().IsWatching() == true ){
				// On rejoin or while watching, the condition and stage plates are hidden after
				// being filled, so only the player plates remain.
				GameObject		cond = obj.transform.Find("battle_condition_plate").gameObject;
				cond.SetActive( false );

				GameObject		stage = obj.transform.Find("battle_stage_plate").gameObject;
				stage.SetActive( false );
			}

			//--- アリーナ、フリーマッチ、フレンドマッチ時のタッグマッチの場合、対戦開始時の予備表示を消す
			if( AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.ARENA ||
				AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.FREE_MULTI ||
				AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.FRIEND_SINGLE ){

				// For ARENA, FREE_MULTI and FRIEND_SINGLE tag matches, both opponent header
				// objects are hidden when the start screen is built.
				if( m_TagMatchBattle == true ){
					m_OppHeaderL.SetActive( false );
					m_OppHeaderL_Multi.SetActive( false );
				}
			}
		}//--- end.「バトルをする場合」

		//---------------------------------------------------------------------------
		//--- レンタル
		//---------------------------------------------------------------------------
		if( AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.STORY &&
			m_StoryBattleStage.ADD_UNIT.Length > 0 ){

			// The "help" Animator flag turns on the rental animation for story stages that add
			// units.
			obj.GetComponent<Animator>().SetBool( "help", true );

			Battle_Player		my = m_MyPlayer;
			foreach( Battle_Player _info in GetMyTeam().GetPlayerList() ){
				// This match keeps the team entry whose number equals the local player's, and
				// starts from m_MyPlayer if none matches.
				if( _info.GetPlayerNo() == m_MyPlayer.GetPlayerNo() ){
					my = _info;
				}
			}

			int		num = m_StoryBattleStage.ADD_UNIT.Length;
			// Rental units take the first num deck slots, so the loop shows the remaining units
			// shifted to start at slot 01. For example, 2 rental units in a 5-unit deck put deck
			// indices 2 to 4 into slots 01 to 03.
			for( int i = num; i < my.GetDeckUnitNum(); i++ ){
				Battle_DeckUnit		info = my.GetDeck( i );
				txt = obj.transform.Find("rental/icon_all/deck/0"+(i-num+1)+"/Menu_IconCommon").gameObject;
				txt.GetComponent<Menu_IconCommon>().Setup_M_UNIT( info.GetUnitParamCalc(), false );
	
				txt = obj.transform.Find("rental/icon_all/deck/0"+(i-num+1)+"/feature_icon").gameObject;
				txt.GetComponent<Image_Change>().ChangeIndex( (int)info.GetUnitParamCalc().m_Feature - 1 );
			}

			//--- レンタル情報セット
			if( m_StoryBattleStage.ADD_UNIT.Length == 1 ){
				// Only counts 1, 2 and 3 have a layout group, and each group's slots are filled
				// from deck indices 0 upward. Any other count activates no group.
				obj.transform.Find("rental/icon_all/rental/01").gameObject.SetActive( true );
				SetHelpUnit( 0, my, "rental/icon_all/rental/01/1", obj );
			}
			if( m_StoryBattleStage.ADD_UNIT.Length == 2 ){
				obj.transform.Find("rental/icon_all/rental/02").gameObject.SetActive( true );
				SetHelpUnit( 0, my, "rental/icon_all/rental/02/1", obj );
				SetHelpUnit( 1, my, "rental/icon_all/rental/02/2", obj );
			}
			if( m_StoryBattleStage.ADD_UNIT.Length == 3 ){
				obj.transform.Find("rental/icon_all/rental/03").gameObject.SetActive( true );
				SetHelpUnit( 0, my, "rental/icon_all/rental/03/1", obj );
				SetHelpUnit( 1, my, "rental/icon_all/rental/03/2", obj );
				SetHelpUnit( 2, my, "rental/icon_all/rental/03/3", obj );
			}
		}
		//--- イベント用のレンタル
		if( ( AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.LIMITED_EVENT ) &&
			EVENT_BATTLE_LIMIT_DATA.IsHelpUnitEnabel &&
			(EVENT_BATTLE_LIMIT_DATA.HelpUnitID.Length > 0) ) {

			// Same rental display as the story case, but for LIMITED_EVENT. It requires the
			// event's help flag and at least one help unit ID, and uses that ID count as the
			// number of leading rental slots.
			obj.GetComponent<Animator>().SetBool( "help", true );
			Battle_Player		my = m_MyPlayer;
			foreach (Battle_Player _info in GetMyTeam().GetPlayerList()) {
				if (_info.GetPlayerNo() == m_MyPlayer.GetPlayerNo()) {
					my = _info;
				}
			}

			int		num = EVENT_BATTLE_LIMIT_DATA.HelpUnitID.Length;
			for (int i = num; i < my.GetDeckUnitNum(); i++) {
				Battle_DeckUnit		info = my.GetDeck(i);
				txt = obj.transform.Find(@"rental/icon_all/deck/0"+(i-num+1)+"/Menu_IconCommon").gameObject;
				txt.GetComponent<Menu_IconCommon>().Setup_M_UNIT(info.GetUnitParamCalc(), false);

				txt = obj.transform.Find(@"rental/icon_all/deck/0"+(i-num+1)+"/feature_icon").gameObject;
				txt.GetComponent<Image_Change>().ChangeIndex((int)info.GetUnitParamCalc().m_Feature - 1);
			}

			//--- レンタル情報セット
			if (EVENT_BATTLE_LIMIT_DATA.HelpUnitID.Length == 1) {
				obj.transform.Find("rental/icon_all/rental/01").gameObject.SetActive(true);
				SetHelpUnit(0, my, "rental/icon_all/rental/01/1", obj);
			}
			if (EVENT_BATTLE_LIMIT_DATA.HelpUnitID.Length == 2) {
				obj.transform.Find("rental/icon_all/rental/02").gameObject.SetActive(true);
				SetHelpUnit(0, my, "rental/icon_all/rental/02/1", obj);
				SetHelpUnit(1, my, "rental/icon_all/rental/02/2", obj);
			}
			if (EVENT_BATTLE_LIMIT_DATA.HelpUnitID.Length == 3) {
				obj.transform.Find("rental/icon_all/rental/03").gameObject.SetActive(true);
				SetHelpUnit(0, my, "rental/icon_all/rental/03/1", obj);
				SetHelpUnit(1, my, "rental/icon_all/rental/03/2", obj);
				SetHelpUnit(2, my, "rental/icon_all/rental/03/3", obj);
			}
		}
		
		return obj;
	}

	/// <summary>
	/// レンタルユニット設定
	/// </summary>
	private void SetHelpUnit( int _id, Battle_Player _player, string _path, GameObject _mobj ){
		// The template under the rental node is cloned, never moved, so the method can be called
		// once per slot on the same prefab.
		string			RentalIconTemplatePath = "rental/icon_all/rental/icon_template";
		GameObject		rental_template = _mobj.transform.Find(RentalIconTemplatePath).gameObject;
		GameObject		rental_icon = _mobj.transform.Find(_path).gameObject;

		GameObject		icon;
		icon = Util.CreateInstance( rental_template );
		
		// _id is a deck index, and rental units are expected at the front of the player's deck.
		Battle_DeckUnit		info = _player.GetDeck( _id );
		icon.transform.Find("Menu_IconCommon").gameObject.GetComponent<Menu_IconCommon>().Setup_M_UNIT( info.GetUnitParamCalc(), false );
		icon.transform.Find("feature_icon").gameObject.GetComponent<Image_Change>().ChangeIndex( (int)info.GetUnitParamCalc().m_Feature - 1 );

		// The clone is filled before it is parented under the slot path, and then activated,
		// because it is created from a template that may be inactive.
		Util.SetParentAndLayer( icon, rental_icon );
		icon.SetActive( true );
	}

	/// <summary>
	/// 生きている証明アップデート
	/// </summary>
	public void LiveViewSendUpdate(){
		// Only while watching, m_WatchAliveTime counts down by the fixed step. When it goes below
		// zero, this user's ID is sent to the others and added to the local list, and the timer
		// restarts at 5 seconds. How soon the first send happens depends on the field's starting
		// value.
		if( Scene_Battle.Instance.IsWatchGame() == true ){
			m_WatchAliveTime -= AppManager.Instance.FixedDeltaTime;
			if( m_WatchAliveTime < 0.0f ){
				Scene_Battle.Instance.SendViewUser( AppManager.UserData.m_T_USER_PROFILE.m_UserID );

				AddViewUser( AppManager.UserData.m_T_USER_PROFILE.m_UserID );

				//--- 5秒周期に
				m_WatchAliveTime = 5.0f;
			}
		}
	}
	/// <summary>
	/// 更新
	/// </summary>
	public void LiveViewUpdate(){

		//--- 生きている証明を送る
		LiveViewSendUpdate();

		//--- 観戦者データが存在したら表示
		if( m_ViewUserList.Count > 0 )	m_LiveView.SetActive( true );

		//--- 視聴者の人数
		if( m_LiveView.GetActive() == true ){
			// The count is taken before this tick's expired viewers are removed, so it can include
			// entries that drop out below.
			m_LiveViewNum.GetComponent<Text>().text = m_ViewUserList.Count.ToString( );

		}

		//--- 視聴者の生存時間を減算
		foreach( ViewUserData _info in m_ViewUserList ){
			// Each entry loses one fixed step of lifetime per call, e.g. an entry at 0.05 with a
			// step of 0.02 drops out after three calls.
			_info.m_AliveCount -= AppManager.Instance.FixedDeltaTime;
		}

		//--- 生きている人だけを残したリストを作る
		List<ViewUserData>		active_list = new List<ViewUserData>();
		foreach( ViewUserData _info in m_ViewUserList ){
			// An entry whose count reaches exactly 0 is dropped as well, since only counts above 0
			// are kept.
			if( _info.m_AliveCount > 0.0f )		active_list.Add( _info );
		}
		
		// The old list is cleared and then replaced by the rebuilt list, so nothing should keep a
		// reference to the old list and expect it to still hold entries.
		m_ViewUserList.Clear();
		m_ViewUserList = active_list;
	}

	/// <summary>
	/// ログを積む
	/// </summary>
	public void StepLog( string _log ){

	}

}
