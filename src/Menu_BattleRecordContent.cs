/*
 * Fills one row of a battle-record list for a replay window. Setup picks which logged player is
 * shown first and who is shown opposite or alongside them. It then flips the logged result to that
 * player's view, draws both players' units, and configures the view-count or result display. If
 * the replay version differs, Setup greys out the play button. Click handlers reuse the chosen
 * players: icon taps decode the unit from the stored deck JSON, profile taps open a user window,
 * and Click_Seek hands the record back to the owning window to play.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class Menu_BattleRecordContent : MonoBehaviour
{
    [Serializable]
    public class UnitData
    {
        public Image m_Frame;
        public Image m_UnitIcon;
        public Image m_FeatureIcon;
        public Text m_Level;
    }
    [Serializable]
    public class PlayerData
    {
        public GameObject m_Emblem;
        public Text      m_Name;
        /// <summary>
        /// The three leading units of a deck, drawn with the separate UNIT_CLASS_00_FRAME atlas.
        /// </summary>
        public UnitData[] m_KGH = new UnitData[3];
        /// <summary>
        /// Slots for the deck units after the first three, so together with m_KGH a deck may hold
        /// up to 11 units.
        /// </summary>
        public UnitData[] m_Deck = new UnitData[8];
    }
    [SerializeField] PlayerData[] m_PlayerData =new PlayerData[2];

    [SerializeField] GameObject m_Node_View;
    [SerializeField] GameObject m_Text_Time;
    [SerializeField] GameObject m_Btn_Image;
    [SerializeField] GameObject m_Object_Result;
    [SerializeField] Image_Change m_Image_Result;

    SERVER_TASK_BATTLE_REPLAY m_Task;

    BATTLE_RECORD m_Record;
    Menu_ReplayWindowBase m_Window;

    PLAYER_DATA m_Player1;
    PLAYER_DATA m_Player2;

    GameData.eBattleResult m_Result;

    Menu_ReplayWindowBase.EReplayType m_Type;
    int m_Rank;

    /// <summary>
    /// The local user is shown first when present in the record. Otherwise Setup falls back to the
    /// room host.
    /// </summary>
    public void Setup(Menu_ReplayWindowBase window, BATTLE_RECORD record,int rank = 1)
    {
        m_Window = window;
        m_Record = record;

        m_Player1 = null;
        foreach (PLAYER_DATA player1 in m_Record.m_PLAYER_LIST)
        {
            if (player1.m_T_USER_PROFILE.m_UserID == AppManager.UserData.m_UserID)
            {
                m_Player1 = player1;
                break;
            }
        }

        if (m_Player1 == null)
        {
            // The host ID is the second underscore-separated part of the first player's room name;
            // e.g. a second part of 12345 gives host 12345.
            int host_id = int.Parse( m_Record.m_PLAYER_LIST[0].m_LOG.m_RoomName.Split('_')[1] );
            foreach (PLAYER_DATA player in m_Record.m_PLAYER_LIST)
            {
                if (player.m_T_USER_PROFILE.m_UserID == host_id)
                {
                    m_Player1 = player;
                    break;
                }
            }

            foreach (PLAYER_DATA player in m_Record.m_PLAYER_LIST)
            {
                if ( m_Player1 == player ) { continue; }
                // In cooperation records the partner is the first other player on the same team;
                // otherwise it is the first player on a different team.
                if( record.m_IsCooperation )
                {
                    if (m_Player1.m_LOG.m_TeamID != player.m_LOG.m_TeamID) { continue; }
                    m_Player2 = player;
                    break;
                }else
                {
                    if (m_Player1.m_LOG.m_TeamID != player.m_LOG.m_TeamID)
                    {
                        m_Player2 = player;
                        break;
                    }
                }
            }
        }
        else
        {

            foreach (PLAYER_DATA player in m_Record.m_PLAYER_LIST)
            {
                if (m_Player1 == player)
                {
                    continue;
                }
                if (record.m_IsCooperation)
                {
                    if (m_Player1.m_LOG.m_TeamID != player.m_LOG.m_TeamID) { continue; }
                    m_Player2 = player;
                    break;
                }
                else
                {
                    if (m_Player1.m_LOG.m_TeamID != player.m_LOG.m_TeamID)
                    {
                        m_Player2 = player;
                        break;
                    }
                }
            }
        }

        
        
        //同じIDでログの勝利結果は書かれない結果をプレイヤー表示用に調整
        m_Result = (GameData.eBattleResult)m_Record.m_LOG_RESULT.m_Result;
        // The logged result belongs to m_LOG_RESULT.m_UserID. When the first shown player is
        // someone else, WIN and LOSE swap and any other value stays.
        if(m_Player1.m_T_USER_PROFILE.m_UserID != m_Record.m_LOG_RESULT.m_UserID)
        {
            if(m_Result == GameData.eBattleResult.WIN )
            {
                m_Result = GameData.eBattleResult.LOSE;
            }else if (m_Result == GameData.eBattleResult.LOSE)
            {
                m_Result = GameData.eBattleResult.WIN;
            }
        }
        // The result enum value is used directly as the image index.
        m_Image_Result.ChangeIndex((int)m_Result);

        SetupPlayer(m_Player1, 0);
        SetupPlayer(m_Player2, 1);

        //再生ボタン設定　
        if( record.m_WORLD_BATTLE_LOG.m_LogID == 0)
        {
            //再生できない
            m_Node_View.SetActive(false);
            m_Object_Result.SetActive(true);
            m_Type = Menu_ReplayWindowBase.EReplayType.eBattleReplay;
        }else{
            // A record with a world battle log shows its view count and keeps the rank for
            // ReplayStart; otherwise the result image is shown and m_Rank keeps its previous
            // value.
            m_Node_View.SetActive(true);
            m_Node_View.transform.Find("text_num").GetComponent<Text>().text = record.m_WORLD_BATTLE_LOG.m_ViewCount + " " + M_MESSAGE_MULTI_DICT.GetText("mesReply_View");
            m_Object_Result.SetActive(false);
            m_Type = Menu_ReplayWindowBase.EReplayType.eWorldBattle;
            m_Rank = rank;
        }

        //リプレイバージョンのマスターデータが違うならブロック
        if( m_Record.m_LOG_RESULT.m_ReplayVer != AppGlobalParam.m_ReplayVersion)
        {
            // Every image and text under the button turns grey and stops receiving raycasts, so
            // taps on the button do nothing.
            foreach (Image img in m_Btn_Image.GetComponentsInChildren<Image>())
            {
                img.raycastTarget = false;
                img.color = Color.gray;
            }
            foreach (Text text in m_Btn_Image.GetComponentsInChildren<Text>())
            {
                text.raycastTarget = false;
                text.color = Color.gray;
            }
        }

        m_Text_Time.GetComponent<Text>().text = AppDateTime.GetBeforeStringL_FromString(m_Record.m_LOG_RESULT.m_Datetime);
    }

    /// <summary>
    /// Deck entries 0-2 fill m_KGH and entries from 3 onward fill m_Deck in order.
    /// </summary>
    public void SetupPlayer( PLAYER_DATA battlePlayer, int player )
    {
        DECK_UNIT_JSON deck_json = new DECK_UNIT_JSON();
        deck_json.FromJson(battlePlayer.m_LOG.m_DeckUnitJson);

        m_PlayerData[player].m_Name.text = battlePlayer.m_LOG.m_DisplayName;
        //マスターデータは共有してないとリンク切れるし、そこまで残したくないし　表示が変わるだけなので
        m_PlayerData[player].m_Emblem.GetComponent<Menu_EmblemContent>().Setup(battlePlayer.m_LOG.m_Emblem, battlePlayer.m_T_USER_PROFILE.m_TwitterProfileImageURL);

        for (int i = 0; i < 3; i++)
        {
            T_UNIT_DATA unit_data = deck_json.GetUnitData(i);
            // The frame index is the class ID minus 3 within that atlas.
            m_PlayerData[player].m_KGH[i].m_Frame.sprite = AppManager.Resource.GetResAtlasSpr(eAtlas.UNIT_CLASS_00_FRAME, (unit_data.m_ClassID - 3) );
            m_PlayerData[player].m_KGH[i].m_UnitIcon.sprite = AppManager.Resource.LoadUnitIcon(unit_data.m_UnitID);
            m_PlayerData[player].m_KGH[i].m_Level.text = unit_data.m_Level.ToString();
        }

        for (int i = 0; i < deck_json.m_DeckList.Count- 3; i++)
        {
            T_UNIT_DATA unit_data = deck_json.GetUnitData(3 + i);
            m_PlayerData[player].m_Deck[i].m_Frame.sprite = AppManager.Resource.GetResAtlasSpr(eAtlas.UNIT_CLASS_FRAME, unit_data.m_ClassID);
            m_PlayerData[player].m_Deck[i].m_UnitIcon.sprite = AppManager.Resource.LoadUnitIcon(unit_data.m_UnitID);
            // Falls back to feature 1 when the unit has no parameter entry.
            int feature_id = 1;
            if (M_UNIT_PARAM_DICT.Instance.Find(unit_data.m_UnitID) != null)
            {
                feature_id = (int)M_UNIT_PARAM_DICT.Instance.Find(unit_data.m_UnitID).m_Feature;
            }
            m_PlayerData[player].m_Deck[i].m_FeatureIcon.sprite = AppManager.Resource.GetResAtlasSpr(eAtlas.UNIT_ICON_FEATURE,  feature_id);
            m_PlayerData[player].m_Deck[i].m_Level.text = unit_data.m_Level.ToString();
        }
    }


    public void Click_Icon( int buttonID)
    {
        // Button IDs 0-10 address the first player and 11 and up the second; e.g. 13 shows the
        // second player's deck entry 2.
        PLAYER_DATA player = (buttonID < 11)? m_Player1:m_Player2;
        DECK_UNIT_JSON deck_json = new DECK_UNIT_JSON();
        deck_json.FromJson(player.m_LOG.m_DeckUnitJson);

        T_UNIT_DATA unit_data = deck_json.GetUnitData(buttonID%11);
        SingletonSceneBase< Scene_MenuCube>.Instance.PopupCreate("Menu_Profile_UnitWindow").GetComponent<Menu_Profile_UnitWindow>().SetUnitDataViewMode(unit_data);
    }

    public void Click_Seek()
    {
        AppManager.Audio.PlaySE(eResSE.SE_BATTLE_START);
        if (m_Record.m_WORLD_BATTLE_LOG.m_LogID != 0)
        {
            //リプレイ再生後に再酔いしたことを記録
            m_Record.m_WORLD_BATTLE_LOG.m_ViewCount++;
            m_Task = new SERVER_TASK_BATTLE_REPLAY();
            m_Task.Request(m_Record.m_WORLD_BATTLE_LOG.m_LogID);
        }

        m_Window.ReplayStart(m_Record, m_Type , m_Rank);
    }

    public void Click_Profile( int player)
    {
        AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
        // Player 0 opens the first shown player's profile, and any other value opens the second's.
        SingletonSceneBase<Scene_MenuCube>.Instance.PopupCreate("Menu_Profile_UserWindow").GetComponent<Menu_Profile_UserWindow>().RequestUser( (player==0)? m_Player1.m_T_USER_PROFILE.m_UserID: m_Player2.m_T_USER_PROFILE.m_UserID );
    }

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
       
    }
}
