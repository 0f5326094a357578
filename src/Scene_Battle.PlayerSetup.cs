/*
 * Builds each battle participant's roster before a match. SetupPlayer assembles the local player's
 * data into m_SetupUserData and SetupMyUserData applies it later; SetupPlayerCPU fills a CPU
 * player directly and stores its data in m_UserDataText; SetupPlayerReplay reapplies recorded
 * data. Each roster is three main units (King, Healer, Guard) and deck units whose class, level
 * and skill come from the battle type, an active competition or event limit, or the saved deck,
 * followed by any sub units named by a deck unit's calculated parameters. Deck order is built
 * through index arrays that are shuffled outside the tutorial. Other methods send battle mode and
 * spectator data as network events, report a CPU battle start to the server, average team unit
 * levels for tag matches, and start the background animators once.
 */
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

using ExitGames.Client.Photon;
public partial class Scene_Battle : SingletonSceneBase<Scene_Battle>
{
	/////////////////////////////////////////////////
	// プレイヤー共通の設定関連
	/////////////////////////////////////////////////
	private void SetupPlayer()
    {
        // The battle type is read once from the current room and turned into flags that pick the
        // level rules below; since all three compare the same field, at most one is true.
        BattleRoom room_temp = AppManager.GameData.GetBattleRoom();

        bool is_tutorial = room_temp.m_BattleType == eBattleType.TUTORIAL;
        bool is_story = room_temp.m_BattleType == eBattleType.STORY;
		bool is_event = room_temp.m_BattleType == eBattleType.LIMITED_EVENT;

        //ゲームモード毎に違うパラメータを更新
        int deckNum = AppManager.GameData.GetDeckNum();

        //パラメータ作成
        m_SetupUserData.m_ID = GetPlayerNo();

        // Passed to BattleCalcSetup for the main units only when neither a tutorial nor a limit
        // applies; it stays 0 here.
        int specialMode = 0;//0 : default

        T_USER_DATA user_data = AppManager.GameData.GetUserData();

        // A new PLAYER_INFO is filled from the local account: rank and title come from the arena
        // rank record, emblem, profile image and developer ID from the profile, and the win point
        // from the ARENA_POINT item count.
        m_SetupUserData.m_playerInfo = new PLAYER_INFO();
        m_SetupUserData.m_playerInfo.m_UserID    = AppManager.GameData.UserID;
        m_SetupUserData.m_playerInfo.m_Name      = AppManager.GameData.PlayerName;
        m_SetupUserData.m_playerInfo.m_RankID    = user_data.m_T_ARENA_RANK.m_RankID;
        m_SetupUserData.m_playerInfo.m_EmblemID = user_data.m_T_USER_PROFILE.m_Emblem;
        m_SetupUserData.m_playerInfo.m_TwitterEmblemURL = user_data.m_T_USER_PROFILE.m_TwitterProfileImageURL;
        m_SetupUserData.m_playerInfo.m_DeveloperID = user_data.m_T_USER_PROFILE.m_DeveloperID;
        m_SetupUserData.m_playerInfo.m_TacNameID = user_data.m_T_ARENA_RANK.m_TacNameID;
        m_SetupUserData.m_playerInfo.m_WinPoint  = user_data.GetHaveItemNum(ITEM_ID.ARENA_POINT);
        
        // JSON構築
        DECK_UNIT_JSON json_builder = new DECK_UNIT_JSON();

        // キング、カウンター、タンク設定
        UNIT_INFO unit_info = AppManager.GameData.FindUnitInfo(user_data.GetMainUnitID(eMainUnit.King));
        // Level rule for the King, repeated for the Healer and Guard: a tutorial fixes the level
        // from the stage table, otherwise an active competition limit wins over an active event
        // limit, and with neither the unit keeps its own values through BattleCalcSetup. Each main
        // unit goes into both the deck JSON and m_main_Info_List, whose King, Healer, Guard order
        // becomes the main index used later.
        if (is_tutorial)
        {
            unit_info.BattleCalcSetupLevelFix(m_TutorialBattleStage.KING.LV);
        }
        else if (COMPETITIONS_LIMIT_DATA.IsLimitEnable())
        {
            unit_info.BattleCalcSetupLevel(COMPETITIONS_LIMIT_DATA.PowerLimitClass, COMPETITIONS_LIMIT_DATA.PowerLimitLevel, COMPETITIONS_LIMIT_DATA.PowerLimitSkill);
        }
		else if (EVENT_BATTLE_LIMIT_DATA.IsLimitEnable())
		{
			unit_info.BattleCalcSetupLevel(EVENT_BATTLE_LIMIT_DATA.PowerLimitClass, EVENT_BATTLE_LIMIT_DATA.PowerLimitLevel, EVENT_BATTLE_LIMIT_DATA.PowerLimitSkill);
		}
		else
        {
            unit_info.BattleCalcSetup(specialMode);
        }
        json_builder.AddUnitInfo(unit_info);
        m_SetupUserData.m_main_Info_List.Add(unit_info);
        
        // Healer, with the same level rule as the King.
        unit_info = AppManager.GameData.FindUnitInfo(user_data.GetMainUnitID(eMainUnit.Healer));
        if (is_tutorial)
        {
            unit_info.BattleCalcSetupLevelFix(m_TutorialBattleStage.HEALER.LV);
        }
        else if (COMPETITIONS_LIMIT_DATA.IsLimitEnable())
        {
            unit_info.BattleCalcSetupLevel(COMPETITIONS_LIMIT_DATA.PowerLimitClass, COMPETITIONS_LIMIT_DATA.PowerLimitLevel, COMPETITIONS_LIMIT_DATA.PowerLimitSkill);
        }
		else if (EVENT_BATTLE_LIMIT_DATA.IsLimitEnable())
		{
			unit_info.BattleCalcSetupLevel(EVENT_BATTLE_LIMIT_DATA.PowerLimitClass, EVENT_BATTLE_LIMIT_DATA.PowerLimitLevel, EVENT_BATTLE_LIMIT_DATA.PowerLimitSkill);
		}
		else
        {
            unit_info.BattleCalcSetup(specialMode);
        }
        json_builder.AddUnitInfo(unit_info);
        m_SetupUserData.m_main_Info_List.Add(unit_info);

        // Guard, with the same level rule as the King.
        unit_info = AppManager.GameData.FindUnitInfo(user_data.GetMainUnitID(eMainUnit.Guard));
        if (is_tutorial)
        {
            unit_info.BattleCalcSetupLevelFix(m_TutorialBattleStage.GUARD.LV);
        }
        else if (COMPETITIONS_LIMIT_DATA.IsLimitEnable())
        {
            unit_info.BattleCalcSetupLevel(COMPETITIONS_LIMIT_DATA.PowerLimitClass, COMPETITIONS_LIMIT_DATA.PowerLimitLevel, COMPETITIONS_LIMIT_DATA.PowerLimitSkill);
        }
		else if (EVENT_BATTLE_LIMIT_DATA.IsLimitEnable())
		{
			unit_info.BattleCalcSetupLevel(EVENT_BATTLE_LIMIT_DATA.PowerLimitClass, EVENT_BATTLE_LIMIT_DATA.PowerLimitLevel, EVENT_BATTLE_LIMIT_DATA.PowerLimitSkill);
		}
		else
        {
            unit_info.BattleCalcSetup(specialMode);
        }
        json_builder.AddUnitInfo(unit_info);
        m_SetupUserData.m_main_Info_List.Add(unit_info);

        // Parallel arrays: unit_id, class_lv, level and skill_lv share one index per pooled unit,
        // and entry lists, in slot order, which index fills each slot. rand_entry collects the
        // deck indexes that get shuffled, and extra_entry the story or help units placed ahead of
        // them.
        int[] unit_id = new int[0];
        int[] class_lv = new int[0];
        int[] level = new int[0];
        int[] skill_lv = new int[0];
        int[] entry = new int[0];
        int[] rand_entry = new int[0];
        int[] extra_entry = new int[0];

        // Tutorial: the deck comes from MY_DECK in table order, no shuffle is done, and no story
        // or help units are added.
        if (is_tutorial)
        {
            for (int deck_no = 0; deck_no < deckNum; ++deck_no)
            {
                int UnitID = m_TutorialBattleStage.MY_DECK[deck_no].ID;
                UNIT_INFO cUnit = AppManager.GameData.FindUnitInfo(UnitID);
                cUnit.BattleCalcSetupLevel(m_TutorialBattleStage.MY_DECK[deck_no].CLASS_LV, m_TutorialBattleStage.MY_DECK[deck_no].LV, m_TutorialBattleStage.MY_DECK[deck_no].SKILL_LV);
                json_builder.AddUnitInfo(cUnit);
                
                // entry receives deck_no, so slot n uses MY_DECK[n].
                Util.Push<int>(ref unit_id, UnitID);
                Util.Push<int>(ref class_lv, m_TutorialBattleStage.MY_DECK[deck_no].CLASS_LV);
                Util.Push<int>(ref level, m_TutorialBattleStage.MY_DECK[deck_no].LV);
                Util.Push<int>(ref skill_lv, m_TutorialBattleStage.MY_DECK[deck_no].SKILL_LV);
                Util.Push<int>(ref entry, deck_no);
            }
            m_DeckUnitJson = json_builder.ToJson();
        }
        else
        {
						// First pass: records the levels each deck unit will use under its unit
						// ID. A competition limit overrides an event limit, and without either the
						// unit's own class, level and skill are kept.
						_tempUnitInfoList.Clear();
            for (int cnt = 0; cnt < deckNum; ++cnt)
            {
                int unitID = user_data.GetDeckSlotUnitID(m_SelectSlot, cnt);
                UNIT_INFO unitInfo = AppManager.GameData.FindUnitInfo(unitID);

                if (COMPETITIONS_LIMIT_DATA.IsLimitEnable())
                {
                    AddTempUnitInfo
                    (
                        unitID,
						COMPETITIONS_LIMIT_DATA.PowerLimitClass,
						COMPETITIONS_LIMIT_DATA.PowerLimitLevel,
						COMPETITIONS_LIMIT_DATA.PowerLimitSkill
					);
                }
				else if (EVENT_BATTLE_LIMIT_DATA.IsLimitEnable())
				{
					AddTempUnitInfo
					(
						unitID,
						EVENT_BATTLE_LIMIT_DATA.PowerLimitClass,
						EVENT_BATTLE_LIMIT_DATA.PowerLimitLevel,
						EVENT_BATTLE_LIMIT_DATA.PowerLimitSkill
					);
				}
				else
                {
					AddTempUnitInfo
					(
						unitID,
						unitInfo.Data.m_ClassID,
						unitInfo.Data.m_Level,
						unitInfo.Data.m_Skill
					);
                }
            }

            // Story add units are recorded into the same temporary list, so the passes below can
            // read their levels back by ID.
            if (is_story)
            {
                int cnt = m_StoryBattleStage.ADD_UNIT.Length;
                for (int i = 0; i < cnt; ++i)
                {
                    int add_unit_id = m_StoryBattleStage.ADD_UNIT[i].ID;
                    int add_class_lv = m_StoryBattleStage.ADD_UNIT[i].CLASS_LV;
                    int add_level = m_StoryBattleStage.ADD_UNIT[i].LV;
                    int add_skill_lv = m_StoryBattleStage.ADD_UNIT[i].SKILL_LV;
										AddTempUnitInfo(add_unit_id, add_class_lv, add_level, add_skill_lv);
                }
            }

            // Second pass: reads the recorded levels back with GetTempUnitInfo using the same unit
            // ID and pushes each deck unit into the parallel arrays, with its deck index going to
            // rand_entry.
            for (int deck_no = 0; deck_no < deckNum; ++deck_no)
            {
                int unitID = user_data.GetDeckSlotUnitID(m_SelectSlot, deck_no);
                UNIT_INFO cUnit = AppManager.GameData.FindUnitInfo(unitID);
								var cUnitTemp = GetTempUnitInfo(unitID);
                cUnit.BattleCalcSetupLevel(cUnitTemp.class_lv, cUnitTemp.lv, cUnitTemp.skill_lv);
                
                Util.Push<int>(ref unit_id, unitID);
                Util.Push<int>(ref class_lv, cUnitTemp.class_lv);
                Util.Push<int>(ref level, cUnitTemp.lv);
                Util.Push<int>(ref skill_lv, cUnitTemp.skill_lv);
                Util.Push<int>(ref rand_entry, deck_no);

                json_builder.AddUnitInfo(cUnit);
            }


            // Each story add unit is appended after the deck, so its array index equals the
            // current deckNum. That index goes into extra_entry and deckNum grows, widening the
            // final slot loop. With deckNum 8 and two add units, indexes 8 and 9 are used and
            // deckNum ends at 10.
            if (is_story)
            {
                int cnt = m_StoryBattleStage.ADD_UNIT.Length;
                for (int i = 0; i < cnt; ++i)
                {
                    int add_unit_id = m_StoryBattleStage.ADD_UNIT[i].ID;

					UNIT_INFO make_unit = AppManager.GameData.FindMakeUnitInfo(add_unit_id);
					var        temp     = GetTempUnitInfo(add_unit_id);
                    make_unit.BattleCalcSetupLevel(temp.class_lv, temp.lv, temp.skill_lv);
                    Util.Push<int>(ref unit_id, add_unit_id);
                    Util.Push<int>(ref class_lv, temp.class_lv);
                    Util.Push<int>(ref level, temp.lv);
                    Util.Push<int>(ref skill_lv, temp.skill_lv);
                    Util.Push<int>(ref extra_entry, deckNum);

                    json_builder.AddUnitInfo(make_unit);
                    deckNum++;
                }
            }

			//---------------------------
			//フレンドヘルプ設定
			//---------------------------
			if (is_event)
            {
                // Help units take the event's help limits rather than the temporary list and
                // extend the arrays the same way story add units do.
                if (is_event && EVENT_BATTLE_LIMIT_DATA.IsHelpUnitEnabel)
                {
                    for(int i = 0; i < EVENT_BATTLE_LIMIT_DATA.HelpUnitID.Length; ++i)
                    {
                        int add_unit_id = EVENT_BATTLE_LIMIT_DATA.HelpUnitID[i];

                        // Units added from outside the player's deck are built with
                        // FindMakeUnitInfo, while deck units come from FindUnitInfo.
                        UNIT_INFO make_unit = AppManager.GameData.FindMakeUnitInfo(add_unit_id);
						var       temp      = GetTempUnitInfo(add_unit_id);
                        make_unit.BattleCalcSetupLevel(EVENT_BATTLE_LIMIT_DATA.HelpUnitLimitClass, EVENT_BATTLE_LIMIT_DATA.HelpUnitLimitLevel, EVENT_BATTLE_LIMIT_DATA.HelpUnitLimitSkill);
                        Util.Push<int>(ref unit_id, add_unit_id);
                        Util.Push<int>(ref class_lv, EVENT_BATTLE_LIMIT_DATA.HelpUnitLimitClass);
                        Util.Push<int>(ref level,    EVENT_BATTLE_LIMIT_DATA.HelpUnitLimitLevel);
                        Util.Push<int>(ref skill_lv, EVENT_BATTLE_LIMIT_DATA.HelpUnitLimitSkill);
                        Util.Push<int>(ref extra_entry, deckNum);

                        json_builder.AddUnitInfo(make_unit);
                        deckNum++;
                    }
                }
            }
			//---------------------------


			m_DeckUnitJson = json_builder.ToJson();

            // Only deck indexes are shuffled, and extra units are pushed to entry first. With
            // extras 8 and 9 and a shuffle such as 3, 0, 7, entry becomes 8, 9, 3, 0, 7, and so
            // on, so the extras take the first slots.
            rand_entry = Util.Shuffle<int>(rand_entry);
            for (int i = 0; i < extra_entry.Length; ++i)
            {
                Util.Push<int>(ref entry, extra_entry[i]);
            }
            for (int i = 0; i < rand_entry.Length; ++i)
            {
                Util.Push<int>(ref entry, rand_entry[i]);
            }
        }

        //マイユーザー情報
        for (int slot = 0; slot < deckNum; ++slot)
        {
            // entry maps each slot to a pool index. The unit is rebuilt with FindMakeUnitInfo at
            // that index's levels, its parameters are calculated, and it is added to
            // m_unit_Info_List in slot order.
            int id = unit_id[entry[slot]];
            UNIT_INFO info_base = AppManager.GameData.FindMakeUnitInfo(id);
            info_base.BattleCalcSetupLevel(class_lv[entry[slot]], level[entry[slot]], skill_lv[entry[slot]]);
            info_base.UnitParamCalc();
            m_SetupUserData.m_unit_Info_List.Add(info_base);
						// Each nonzero sub unit ID in the calculated parameters adds one sub unit,
						// so a slot contributes none to four entries, and m_sub_Info_List does not
						// line up with slot numbers.
						if(info_base.ParamCalc.m_SubUnitID != 0)
						{
									UNIT_INFO subUnitInfo = info_base.CreateSubUnitInfo("m_SubUnitID");
									m_SetupUserData.m_sub_Info_List.Add(subUnitInfo);
						}
						if(info_base.ParamCalc.m_TapSkillSubUnitID != 0)
						{
									UNIT_INFO subUnitInfo = info_base.CreateSubUnitInfo("m_TapSkillSubUnitID");
									m_SetupUserData.m_sub_Info_List.Add(subUnitInfo);
						}
						if(info_base.ParamCalc.m_SecondAttackSubUnitID != 0)
						{
									UNIT_INFO subUnitInfo = info_base.CreateSubUnitInfo("m_SecondAttackSubUnitID");
									m_SetupUserData.m_sub_Info_List.Add(subUnitInfo);
						}
						if(info_base.ParamCalc.m_DeadSkillSubUnitID != 0)
						{
									UNIT_INFO subUnitInfo = info_base.CreateSubUnitInfo("m_DeadSkillSubUnitID");
									m_SetupUserData.m_sub_Info_List.Add(subUnitInfo);
						}
        }
    }

    // 全体に観戦中のユーザー情報(PLAYER_INFO)を送信する
    public void SendWatchingPlayer(int _no)
    {
        // Takes a snapshot of player _no, including its entry unit and sub unit lists and its
        // parameter counters, serializes it with azSerializer and raises it as a
        // WATCHING_USER_DATA event. m_Index carries _no so a receiver can match the player.
        Battle_Player pl = m_PlayerFromNo[_no];
        WatchingUserData setupData = new WatchingUserData
        {
            m_Index = _no,
            m_PlayerNo = pl.GetPlayerNo(),
            m_NetworkPlayerID = pl.m_NetworkPlayerID,
            m_StartBattleMode = pl.m_StartBattleMode,
            m_PlayerKingParamCount = pl.m_PlayerKingParamCount,
            m_PlayerUnitParamCount = pl.m_PlayerUnitParamCount,
            m_playerInfo = pl.GetPlayerInfo(),
            m_EntryUnitInfoList = pl.GetEntryUnitList(),
            m_EntrySubUnitInfoList = pl.GetEntrySubUnitList(),
        };
        string json = azSerializer.Serialize(setupData);
        RaiseEvent((byte)NetLogic.NetEvCode.WATCHING_USER_DATA, json);
    }
    public void SendBattleMode()
    {
        // Copies the tag-match settings into a BattleModeData and raises it as BATTLE_MODE_DATA;
        // the AI level field is taken from m_WatchTagMatchBattleAILevel.
        BattleModeData battleMode = new BattleModeData();

        battleMode.m_TagMatchBattle      = m_TagMatchBattle     ;
        battleMode.m_TagMatchBattleLevel = m_TagMatchBattleLevel;
        battleMode.m_TagMatchBattleAILevel = m_WatchTagMatchBattleAILevel ;
        battleMode.m_TagMatchData        = m_TagMatchData       ;
        // Chance data is filled only when the chance system exists; otherwise that field keeps its
        // default.
        if (m_Event_ChanceSystem != null)
        {
            battleMode.m_ChanceData = m_Event_ChanceSystem.GetChanceData();
        }
        string json = azSerializer.Serialize(battleMode);
        RaiseEvent((byte)NetLogic.NetEvCode.BATTLE_MODE_DATA, json);
    }
    public int GetTagMatchUnitLevel()
    {
        // Integer average of Level over every entry unit of every player on the local team, or 0
        // when there are none. Levels 10, 11, 12 and 14 sum to 47, and 47 / 4 truncates to 11.
        int lv = 0;
        int cnt = 0;
        foreach (Battle_Player p in this.GetMyTeam().GetPlayerList())
        {
            List<UNIT_INFO> info_list = p.GetEntryUnitList();
            for (int u = 0; u < info_list.Count; ++u)
            {
                UNIT_INFO info = info_list[u];
                lv += info.Level;
                ++cnt;
            }
        }
        if (cnt != 0)
        {
            lv /= cnt;
        }
        return lv;
    }
    void SetupPlayerReplay()
    {
        // Acts only in LOAD_REPLAY mode: recorded user data i is applied to m_PlayerFromNo[i], and
        // null records are skipped.
        if (AppGlobalParam.m_ReplayMode == SimpleSync.ReplayMode.LOAD_REPLAY)
        {
            int max = SimpleSync.ReplayUtils.GetReplayUserDataNum();
            for (int i = 0; i < max; ++i)
            {
                Battle_Player player = m_PlayerFromNo[i];
                SetupUserData userData = SimpleSync.ReplayUtils.GetReplayUserData(i);
                if (userData != null)
                {
                    // Deck JSON, name flag, both parameter counters and the entry units are reset
                    // before anything is reapplied. Player info, main units, deck units and sub
                    // units then follow in the same order SetupMyUserData uses.
                    player.m_DeckJson = new DECK_UNIT_JSON();

                    player.m_PlayerNameFlag = true;

                    // 各パラメータを更新
                    player.m_PlayerKingParamCount = 0;
                    player.m_PlayerUnitParamCount = 0;

                    PLAYER_INFO player_info = userData.m_playerInfo;
                    SetPlayerInfoParam(player.GetPlayerNo(), player_info);

                    player.EntryUnitClear();
                    for (int i2 = 0; i2 < userData.m_main_Info_List.Count; ++i2)
                    {
                        SetPlayerMainParam(player.GetPlayerNo(), i2, userData.m_main_Info_List[i2]);
                    }

                    for (int i2 = 0; i2 < userData.m_unit_Info_List.Count; ++i2)
                    {
                        SetPlayerUnitParam(player.GetPlayerNo(), i2, userData.m_unit_Info_List[i2]);
                    }
                    for (int i2 = 0; i2 < userData.m_sub_Info_List.Count; ++i2)
                    {
                        SetPlayerSubUnitParam(player.GetPlayerNo(), userData.m_sub_Info_List[i2]);
                    }
                }
            }
            return;
        }
    }


    
    /// <summary>
    /// _ai_user_no selects the NPC record that supplies the CPU's profile and deck.
    /// </summary>
    void SetupPlayerCPU(Battle_Player _player, bool teamMember, int _ai_user_no)
    {
		var jpBattleRoom = AppManager.GameData.GetBattleRoom();
		bool is_story = jpBattleRoom.m_BattleType == eBattleType.STORY;
		bool is_tutorial = jpBattleRoom.m_BattleType == eBattleType.TUTORIAL;
		bool is_event = jpBattleRoom.m_BattleType == eBattleType.LIMITED_EVENT;

		// The CPU player's deck JSON, name flag and counters are reset the same way as in the
		// replay path before its units are set.
		_player.m_DeckJson = new DECK_UNIT_JSON();

		SetupUserData setupData = new SetupUserData();
		//ゲームモード毎に違うパラメータを更新
		int deckNum = AppManager.GameData.GetDeckNum();

		_player.m_PlayerNameFlag = true;

		// 各パラメータを更新
		_player.m_PlayerKingParamCount = 0;
		_player.m_PlayerUnitParamCount = 0;

		PLAYER_INFO player_info = new PLAYER_INFO();
		T_USER_DATA user_data = AppManager.GameData.GetUserData();

		// With m_MatchingAIUser, number 0 is the opponent from the matching task and higher
		// numbers index m_TaskAIUser shifted by one, so 2 reads m_NPCData[1]. Otherwise the number
		// indexes m_TaskAIUser directly.
		T_NPC_DATA aiUser;
		if(m_MatchingAIUser)
		{
			if(0 == _ai_user_no)
			{
				aiUser = m_TaskBattleMatching.m_NPCData;
			}
			else
			{
				aiUser = m_TaskAIUser.m_NPCData[_ai_user_no - 1];
			}
		}
		else
		{
			aiUser = m_TaskAIUser.m_NPCData[_ai_user_no];
		}
		
		// The NPC profile is also kept in m_CPU_T_USER_PROFILE. The CPU's PLAYER_INFO mirrors the
		// fields the local player fills, with the win point taken from the NPC's arena point.
		m_CPU_T_USER_PROFILE = aiUser.m_T_USER_PROFILE;
		player_info.m_UserID    = m_CPU_T_USER_PROFILE.m_UserID;
		player_info.m_Name      = m_CPU_T_USER_PROFILE.m_DisplayName;
		player_info.m_RankID    = aiUser.m_T_ARENA_RANK.m_RankID;
		player_info.m_TacNameID      = aiUser.m_T_ARENA_RANK.m_TacNameID;
		player_info.m_EmblemID  = m_CPU_T_USER_PROFILE.m_Emblem;
	    player_info.m_TwitterEmblemURL  = m_CPU_T_USER_PROFILE.m_TwitterProfileImageURL;
	    player_info.m_DeveloperID  = m_CPU_T_USER_PROFILE.m_DeveloperID;
		player_info.m_WinPoint  = aiUser.m_ArenaPoint;

		_player.SetPlayerType(eGameMode.CPU);
		_player.SetPlayerInfo(player_info);

		setupData.m_ID = _player.GetPlayerNo();
		setupData.m_playerInfo = player_info;

		// キング、カウンター、タンク設定
		int kingID = aiUser.m_KGH[0].m_ClassID;
		// m_KGH holds the main units as King at 0, Guard at 1 and Healer at 2; the ...ID values
		// are passed as the class argument of BattleCalcSetupLevel.
		int kingLv = aiUser.m_KGH[0].m_Level;
		int kingSk = aiUser.m_KGH[0].m_Skill;
		int healerID = aiUser.m_KGH[2].m_ClassID;
		int healerLv = aiUser.m_KGH[2].m_Level;
		int healerSk = aiUser.m_KGH[2].m_Skill;
		int tankID = aiUser.m_KGH[1].m_ClassID;
		int tankLv = aiUser.m_KGH[1].m_Level;
		int tankSk = aiUser.m_KGH[1].m_Skill;

		// Story, tutorial and event battles replace these values with the stage tables or the
		// event power limit. The event limit gives all three main units the same class, level and
		// skill. Only one of the three blocks can apply.
		if (is_story)
		{
			kingID = m_StoryBattleStage.KING.CLASS_LV;
			kingLv = m_StoryBattleStage.KING.LV;
			kingSk = m_StoryBattleStage.KING.SKILL_LV;
			healerID = m_StoryBattleStage.HEALER.CLASS_LV;
			healerLv = m_StoryBattleStage.HEALER.LV;
			healerSk = m_StoryBattleStage.HEALER.SKILL_LV;
			tankID = m_StoryBattleStage.GUARD.CLASS_LV;
			tankLv = m_StoryBattleStage.GUARD.LV;
			tankSk = m_StoryBattleStage.GUARD.SKILL_LV;
		}
        if (is_tutorial)
        {
            kingID = m_TutorialBattleStage.KING.CLASS_LV;
            kingLv = m_TutorialBattleStage.KING.LV;
            kingSk = m_TutorialBattleStage.KING.SKILL_LV;
            healerID = m_TutorialBattleStage.HEALER.CLASS_LV;
            healerLv = m_TutorialBattleStage.HEALER.LV;
            healerSk = m_TutorialBattleStage.HEALER.SKILL_LV;
            tankID = m_TutorialBattleStage.GUARD.CLASS_LV;
            tankLv = m_TutorialBattleStage.GUARD.LV;
            tankSk = m_TutorialBattleStage.GUARD.SKILL_LV;
        }
		if (is_event)
		{
			kingID = EVENT_BATTLE_LIMIT_DATA.PowerLimitClass;
			kingLv = EVENT_BATTLE_LIMIT_DATA.PowerLimitLevel;
			kingSk = EVENT_BATTLE_LIMIT_DATA.PowerLimitSkill;
			healerID = EVENT_BATTLE_LIMIT_DATA.PowerLimitClass;
			healerLv = EVENT_BATTLE_LIMIT_DATA.PowerLimitLevel;
			healerSk = EVENT_BATTLE_LIMIT_DATA.PowerLimitSkill;
			tankID = EVENT_BATTLE_LIMIT_DATA.PowerLimitClass;
			tankLv = EVENT_BATTLE_LIMIT_DATA.PowerLimitLevel;
			tankSk = EVENT_BATTLE_LIMIT_DATA.PowerLimitSkill;
		}

		// The main unit objects are looked up from the local user's main unit IDs; only class,
		// level and skill come from the values above. Each one is applied at once through
		// SetPlayerMainParam at its eMainUnitListIndex and also kept in setupData.
		UNIT_INFO kingUnit = AppManager.GameData.FindUnitInfo(user_data.GetMainUnitID(eMainUnit.King));
        kingUnit.BattleCalcSetupLevel(kingID, kingLv, kingSk);
        _player.m_DeckJson.AddUnitInfo(kingUnit);
        SetPlayerMainParam(_player.GetPlayerNo(), (int)eMainUnitListIndex.KING, kingUnit);
        setupData.m_main_Info_List.Add(kingUnit);

        UNIT_INFO healerUnit = AppManager.GameData.FindUnitInfo(user_data.GetMainUnitID(eMainUnit.Healer));
        healerUnit.BattleCalcSetupLevel(healerID, healerLv, healerSk);
        _player.m_DeckJson.AddUnitInfo(healerUnit);
        SetPlayerMainParam(_player.GetPlayerNo(), (int)eMainUnitListIndex.HEALER, healerUnit);
        setupData.m_main_Info_List.Add(healerUnit);

        UNIT_INFO tankUnit = AppManager.GameData.FindUnitInfo(user_data.GetMainUnitID(eMainUnit.Guard));
        tankUnit.BattleCalcSetupLevel(tankID, tankLv, tankSk);
        _player.m_DeckJson.AddUnitInfo(tankUnit);
        SetPlayerMainParam(_player.GetPlayerNo(), (int)eMainUnitListIndex.TANK, tankUnit);
        setupData.m_main_Info_List.Add(tankUnit);

        // Parallel arrays as in SetupPlayer, with rand_entry serving directly as the slot-to-index
        // map.
        int[] usable_unitID    = new int[0];
        int[] unit_class_lv    = new int[0];
        int[] unit_lv = new int[0];
        int[] unit_skill = new int[0];


		int[] rand_entry = new int[0];

		// CPU deck source, by priority: a deck file when m_CPUDeckFix is 2 (class and skill 1,
		// level from the unit's own data), then the tag-match table for a back-side CPU in a tag
		// match, then the story, event Sara or tutorial tables, then the event NPC deck at the
		// event limits, and finally the NPC deck as stored.
		if (AppGlobalParam.m_CPUDeckFix == 2)
		{
			CPU_DECK_DATA deckData = CPU_DECK_DATA.Load_DeckData();
			for (int i = 0; i < deckData.m_ID.Length; ++i)
			{
				Util.Push<int>(ref usable_unitID, deckData.m_ID[i]);
				UNIT_INFO addMakeInfo = AppManager.GameData.FindMakeUnitInfo(deckData.m_ID[i]);
				Util.Push<int>(ref unit_class_lv, 1);
				Util.Push<int>(ref unit_lv, addMakeInfo.Level);
				Util.Push<int>(ref unit_skill, 1);
				Util.Push<int>(ref rand_entry, i);
			}
		}
		else if (m_TagMatchBattle && _player.GetFieldSide() == eFieldSide.BACK)
		{
			int model_level = GetTagMatchUnitLevel();
			for (int i = 0; i < m_TagMatchData.UNIT.Length; ++i)
			{
				Util.Push<int>(ref usable_unitID, m_TagMatchData.UNIT[i].ID);
				Util.Push<int>(ref unit_class_lv, m_TagMatchData.UNIT[i].CLASS_LV);
				// Tag-match units add the team's average level to the table level, so a table LV
				// of 2 with an average of 11 gives 13.
				Util.Push<int>(ref unit_lv, m_TagMatchData.UNIT[i].LV + model_level);//模倣
				Util.Push<int>(ref unit_skill, m_TagMatchData.UNIT[i].SKILL_LV);
				Util.Push<int>(ref rand_entry, i);
			}
		}
		else if (jpBattleRoom.m_BattleType == eBattleType.STORY)
		{
			// Story, event Sara and tutorial tables are used only with exactly 8 units; any other
			// count logs a message and leaves the arrays empty.
			if(m_StoryBattleStage.UNIT.Length == 8)
			{
				for (int i = 0; i < m_StoryBattleStage.UNIT.Length; ++i)
				{
					Util.Push<int>(ref usable_unitID, m_StoryBattleStage.UNIT[i].ID);
					Util.Push<int>(ref unit_class_lv, m_StoryBattleStage.UNIT[i].CLASS_LV);
					Util.Push<int>(ref unit_lv, m_StoryBattleStage.UNIT[i].LV);
					Util.Push<int>(ref unit_skill, m_StoryBattleStage.UNIT[i].SKILL_LV);
					Util.Push<int>(ref rand_entry, i);
				}
			}
			else
			{
				Debug.Log("Story deck data is not set.");
			}
		}
		else if (jpBattleRoom.m_BattleType == eBattleType.EVENT_SARA)
		{
			if(m_EventSara.UNIT.Length == 8)
			{
				for (int i = 0; i < m_EventSara.UNIT.Length; ++i)
				{
					Util.Push<int>(ref usable_unitID, m_EventSara.UNIT[i].ID);
					Util.Push<int>(ref unit_class_lv, m_EventSara.UNIT[i].CLASS_LV);
					Util.Push<int>(ref unit_lv, m_EventSara.UNIT[i].LV);
					Util.Push<int>(ref unit_skill, m_EventSara.UNIT[i].SKILL_LV);
					Util.Push<int>(ref rand_entry, i);
				}
			}
			else
			{
				Debug.Log("Story deck data is not set.");
			}
		}
		else if(is_tutorial)
		{
			if(m_TutorialBattleStage.OPP_DECK.Length == 8)
			{
				for (int i = 0; i < m_TutorialBattleStage.OPP_DECK.Length; ++i)
				{
					Util.Push<int>(ref usable_unitID, m_TutorialBattleStage.OPP_DECK[i].ID);
					Util.Push<int>(ref unit_class_lv, m_TutorialBattleStage.OPP_DECK[i].CLASS_LV);
					Util.Push<int>(ref unit_lv, m_TutorialBattleStage.OPP_DECK[i].LV);
					Util.Push<int>(ref unit_skill, m_TutorialBattleStage.OPP_DECK[i].SKILL_LV);
					Util.Push<int>(ref rand_entry, i);
				}
			}
			else
			{
				Debug.Log("Tutorial deck data is not set.");
			}
        }
		else if (is_event)
		{
			// Event NPC decks keep their unit IDs, but every unit takes the event power limit's
			// class, level and skill.
			for (int deck_no = 0; deck_no < aiUser.m_Deck.Length; ++deck_no)
			{
				T_UNIT_DATA data = aiUser.m_Deck[deck_no];
				Util.Push<int>(ref usable_unitID, data.m_UnitID);
				Util.Push<int>(ref unit_class_lv, EVENT_BATTLE_LIMIT_DATA.PowerLimitClass);
				Util.Push<int>(ref unit_lv,       EVENT_BATTLE_LIMIT_DATA.PowerLimitLevel);
				Util.Push<int>(ref unit_skill,    EVENT_BATTLE_LIMIT_DATA.PowerLimitSkill);
				Util.Push<int>(ref rand_entry, deck_no);
			}

			// Help units are appended with index deckNum, and deckNum grows so the slot loop
			// covers them.
			if(EVENT_BATTLE_LIMIT_DATA.IsHelpUnitEnabel)
			{
				for(int i = 0; i < EVENT_BATTLE_LIMIT_DATA.HelpUnitID.Length; ++i)
				{
					int helpUnitID = EVENT_BATTLE_LIMIT_DATA.HelpUnitID[i];
					Util.Push<int>(ref usable_unitID, helpUnitID);
					Util.Push<int>(ref unit_class_lv, EVENT_BATTLE_LIMIT_DATA.HelpUnitLimitClass);
					Util.Push<int>(ref unit_lv,       EVENT_BATTLE_LIMIT_DATA.HelpUnitLimitLevel);
					Util.Push<int>(ref unit_skill,    EVENT_BATTLE_LIMIT_DATA.HelpUnitLimitSkill);
					Util.Push<int>(ref rand_entry,   deckNum);
					deckNum++;
				}
			}
		}
		else
		{
			// Default: the NPC deck is used with each unit's stored class, level and skill.
			for (int deck_no = 0; deck_no < aiUser.m_Deck.Length; ++deck_no)
			{
				T_UNIT_DATA data = aiUser.m_Deck[deck_no];

				Util.Push<int>(ref usable_unitID, data.m_UnitID);
				Util.Push<int>(ref unit_class_lv, data.m_ClassID);
				Util.Push<int>(ref unit_lv, data.m_Level);
                Util.Push<int>(ref unit_skill, data.m_Skill);
				Util.Push<int>(ref rand_entry, deck_no);
			}
		}

		// Tutorial decks keep table order; every other source is shuffled.
		if(false == is_tutorial)
		{
			rand_entry = Util.Shuffle<int>(rand_entry);
		}

		// Slots run from 0 to deckNum - 1, and each slot reads all four arrays at
		// rand_entry[slot].
		for (int slot = 0; slot < deckNum; ++slot)
        {
            int id = usable_unitID[rand_entry[slot]];
            int s_lv = unit_class_lv[rand_entry[slot]];
            int l = unit_lv[rand_entry[slot]];
            int skill_lv = unit_skill[rand_entry[slot]];
            UNIT_INFO info_base = AppManager.GameData.FindMakeUnitInfo(id);

            // 敵補正はAI側に引き渡す
            info_base.BattleCalcSetup(0);
            info_base.BattleCalcSetupLevel(s_lv, l, skill_lv);
            info_base.UnitParamCalc();
            info_base.UnitAIParamCalc(0.0f);

            _player.m_DeckJson.AddUnitInfo(info_base);
            // Unlike SetupPlayer, each unit and sub unit is applied to the player right away and
            // also recorded in setupData.
            SetPlayerUnitParam(_player.GetPlayerNo(), slot, info_base);
            setupData.m_unit_Info_List.Add(info_base);
			if(info_base.ParamCalc.m_SubUnitID != 0)
			{
				UNIT_INFO subUnitInfo = info_base.CreateSubUnitInfo("m_SubUnitID");
				SetPlayerSubUnitParam(_player.GetPlayerNo(), subUnitInfo);
				setupData.m_sub_Info_List.Add(subUnitInfo);
			}
			if(info_base.ParamCalc.m_TapSkillSubUnitID != 0)
			{
				UNIT_INFO subUnitInfo = info_base.CreateSubUnitInfo("m_TapSkillSubUnitID");
				SetPlayerSubUnitParam(_player.GetPlayerNo(), subUnitInfo);
				setupData.m_sub_Info_List.Add(subUnitInfo);
			}
			if(info_base.ParamCalc.m_SecondAttackSubUnitID != 0)
			{
				UNIT_INFO subUnitInfo = info_base.CreateSubUnitInfo("m_SecondAttackSubUnitID");
				SetPlayerSubUnitParam(_player.GetPlayerNo(), subUnitInfo);
				setupData.m_sub_Info_List.Add(subUnitInfo);
			}
			if(info_base.ParamCalc.m_DeadSkillSubUnitID != 0)
			{
				UNIT_INFO subUnitInfo = info_base.CreateSubUnitInfo("m_DeadSkillSubUnitID");
				SetPlayerSubUnitParam(_player.GetPlayerNo(), subUnitInfo);
				setupData.m_sub_Info_List.Add(subUnitInfo);
			}
		}
		// The assembled data is stored in m_UserDataText under the CPU's player number.
		m_UserDataText[setupData.m_ID] = setupData;
	}
    bool TaskCreateCheckMode()
    {
        // True only for arena, free multi, friend single and friend multi battles, the modes in
        // which PlayerCPUBattleStart reports to the server.
        switch (AppManager.GameData.GetBattleRoom().m_BattleType)
        {
            case eBattleType.ARENA:
            case eBattleType.FREE_MULTI:
            case eBattleType.FRIEND_SINGLE:
            case eBattleType.FRIEND_MULTI:
                return true;
        }
        return false;
    }
    void PlayerCPUBattleStart(Battle_Player _player)
    {
        // Builds a comma-separated list of the user IDs of every other player on both teams, such
        // as "u1, u2", and wraps it in brackets. It is sent with the CPU's team, deck JSON, room
        // name and room owner in a SERVER_TASK_BATTLE_START request.
        if (IsPlayerAndBattlePlay() && TaskCreateCheckMode())
        {
            int team = _player.GetTeamID();
            string teammates = "";
            foreach (Battle_Player p in m_DefTeam.GetPlayerList())
            {
                if (p.GetPlayerNo() != _player.GetPlayerNo())
                {
                    if (teammates != "")
                    {
                        teammates += ", ";
                    }
                    teammates += p.GetPlayerInfo().m_UserID;
                }
            }
            foreach (Battle_Player p in m_DefTeam.GetOpponentTeam().GetPlayerList())
            {
                if (p.GetPlayerNo() != _player.GetPlayerNo())
                {
                    if (teammates != "")
                    {
                        teammates += ", ";
                    }
                    teammates += p.GetPlayerInfo().m_UserID;
                }
            }
            SERVER_TASK_BATTLE_START battleStart = new SERVER_TASK_BATTLE_START(
                _player.GetPlayerInfo().m_UserID,
                (int)AppManager.GameData.GetBattleRoom().m_BattleType,
                m_RoomName,
                team, 
                _player.m_DeckJson.ToJson(),
                "[" + teammates + "]",
                m_RoomOwnerID
            );
            battleStart.Request();
        }
    }
    void BackGroundCameraZoomAnimKick()
    {
        // m_ZoomCameraKick latches, so the animators are enabled only once. Iterating the
        // transform visits only direct children of the background node, and children without an
        // Animator or with one already enabled are left as they are.
        if(!m_ZoomCameraKick)
        {
            m_ZoomCameraKick = true;
            foreach(Transform obj in m_Node_BackGround.transform)
            {
                Animator anim = obj.GetComponent<Animator>();
                if (anim != null && !anim.enabled)
                {
                    anim.enabled = true;
                }
            }
        }
    }
    public void SetupMyUserData()
    {
        // Applies the data SetupPlayer stored in m_SetupUserData, so it must run after
        // SetupPlayer. Main units use their list index, which follows the King, Healer, Guard
        // order in which they were added.
        int playerNo = m_SetupUserData.m_ID;
        SetPlayerInfoParam(playerNo, m_SetupUserData.m_playerInfo);
        for (int i2 = 0; i2 < m_SetupUserData.m_main_Info_List.Count; ++i2)
        {
            SetPlayerMainParam(playerNo, i2, m_SetupUserData.m_main_Info_List[i2]);
        }
        for (int i2 = 0; i2 < m_SetupUserData.m_unit_Info_List.Count; ++i2)
        {
            SetPlayerUnitParam(playerNo, i2, m_SetupUserData.m_unit_Info_List[i2]);
        }
        for (int i2 = 0; i2 < m_SetupUserData.m_sub_Info_List.Count; ++i2)
        {
            SetPlayerSubUnitParam(playerNo, m_SetupUserData.m_sub_Info_List[i2]);
        }
    }
    //送信されてから３秒後、送信間隔３秒で送信し続ける
    public void RequestWatchingBattleModeData()
    {
        // Runs only while a SimpleSyncManager instance exists. Each call subtracts one fixed time
        // step; when the counter reaches zero it resets to 3 seconds and clears m_SendEnd, so
        // BATTLE_MODE_REQUEST is raised once per reset. With a 0.02 second step that is one
        // request every 150 calls.
        if (SimpleSync.SimpleSyncManager.IsInstance())
        {
            m_SendCounter -= AppManager.Instance.FixedDeltaTime;
            if (m_SendCounter <= 0f)
            {
                m_SendCounter = 3f;
                m_SendEnd = false;
            }
            if (!m_SendEnd)
            {
                RaiseEvent((byte)NetLogic.NetEvCode.BATTLE_MODE_REQUEST, 0);
                m_SendEnd = true;
            }
        }
    }
}
