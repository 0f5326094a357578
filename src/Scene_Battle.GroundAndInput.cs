/*
 * Splits the battle's players into two sides and picks the local team. It also answers state and
 * lookup queries, and runs straight-line ground-collision tests against the map's rectangles.
 * Those tests build and search a waypoint graph (m_Root) that yields the next point to walk
 * toward. It keeps a sound-effect name table and spawns particle effects. Stage taps are handled
 * as a press/release pair: StageMouseDown records m_MouseDownFlg and m_MouseKingDownFlg, and
 * StageMouseUp acts on and clears them. The waypoint links hold whatever map collision exists when
 * CreateRootLink runs.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using obroBex.Dynamics;
using obroBex.Common;
using obroBex.Collision;
using SimpleSync;

public partial class Scene_Battle : SingletonSceneBase<Scene_Battle>
{
    /// <summary>
    /// Clears the guide and deck nodes, then fills m_TeamFromSide and sets m_MyTeam/m_DefTeam. A
    /// tag match takes its own early-return path: every existing player goes to side 0, two CPU
    /// players are appended to side 1, and the team size becomes 2. Otherwise the first
    /// m_PlayerNum_Team player numbers form one team and the rest the other, and m_ReverseFlg
    /// decides which of the two is drawn on the Player side.
    /// </summary>
    void SetupGameCommon()
    {
        Util.GameObjectChildDestroy(GetNode_Guide());
        Util.GameObjectChildDestroy(GetNode_DeckFront());
        Util.GameObjectChildDestroy(GetNode_DeckBack());

        if(m_TagMatchBattle)
        {
            var rule = AppManager.GameData.GetBattleRule();


            // In a tag match, every player counted so far joins side 0.
            for (int i = 0; i < rule.m_PlayerNum_Total; i++)
            {
                m_TeamFromSide[0].AddPlayer(m_PlayerFromNo[i]);
            }
            // The CPU is numbered m_PlayerNum_Total and read back at that index, which requires
            // m_PlayerFromNo.Count to equal the total before the Add; with players 0 and 1
            // present, the CPU becomes number 2 at index 2.
            var player_script = AppManager.Resource.Scene_Prefab("battle/Player").GetComponent<Battle_Player>();
            player_script.SetPlayerType(eGameMode.CPU);
            player_script.SetPlayerNo(rule.m_PlayerNum_Total);
            m_PlayerFromNo.Add(player_script);
            m_TeamFromSide[1].AddPlayer(m_PlayerFromNo[ rule.m_PlayerNum_Total]);

            AppManager.GameData.GetBattleRule().m_PlayerNum_Total++;

            //相手２人
            player_script = AppManager.Resource.Scene_Prefab("battle/Player").GetComponent<Battle_Player>();
            player_script.SetPlayerType(eGameMode.CPU);
            player_script.SetPlayerNo(rule.m_PlayerNum_Total);
            m_PlayerFromNo.Add(player_script);
            m_TeamFromSide[1].AddPlayer(m_PlayerFromNo[rule.m_PlayerNum_Total]);

            AppManager.GameData.GetBattleRule().m_PlayerNum_Total++;

            AppManager.GameData.GetBattleRule().m_PlayerNum_Team = 2;

            // A watcher or a player owns side 0. Anyone else only gets m_DefTeam, and m_MyTeam is
            // left as it was.
            if (AppManager.Instance.GetConnectManager().IsWatching())
            {
                m_MyTeam = m_TeamFromSide[0];
                m_DefTeam = m_MyTeam;
            }
            else if (IsPlayer())
            {
                m_MyTeam = m_TeamFromSide[0];
                m_DefTeam = m_MyTeam;
            }
            else
            {
                m_DefTeam = m_TeamFromSide[0];
            }

            return;
        }


        M_BATTLE_RULE rule_table = AppManager.GameData.GetBattleRule();
        int my_no = 0;
        if (IsPlayer())
        {
            my_no = GetPlayerNo();
        }

        // A player whose number falls in the second half is reversed, so their own team is shown
        // on the Player side; with team size 2, player number 3 gives true. Non-players use my_no
        // 0.
        m_ReverseFlg = rule_table.m_PlayerNum_Team <= my_no;

        // When loading a replay, the current user's position in the replay's user list decides the
        // side: index 1 in a two-player battle, or any index above 1, means reversed.
        if (AppGlobalParam.m_ReplayMode == ReplayMode.LOAD_REPLAY
            && AppGlobalParam.m_ReplayInType != 0 && !m_TagMatchBattle)
        {   
            for(int i = 0; i < ReplayUtils.GetReplayUserDataNum(); i++)
            {
                if(ReplayUtils.GetReplayUserData(i).m_playerInfo.m_UserID
                    == AppManager.GameData.GetUserData().m_UserID)
                {
                    if(m_PlayerFromNo.Count == 2 && i == 1)
                    {
                        m_ReverseFlg = true;
                    }
                    else if (i > 1)
                    {
                        m_ReverseFlg = true;
                    }
                }
            }
        }

        // Any debug side value other than -1 flips whatever was computed above.
        if (AppGlobalParam.m_DebugPlayerSide != -1)
        {
            m_ReverseFlg = !m_ReverseFlg;
        }

        // Watching overrides every earlier rule with the global watching setting.
        if(IsWatchGame())
        {
            m_ReverseFlg = AppGlobalParam.m_WatchingReverse;
        }

        // Example: total 4, team size 2, reversed. Players 0 and 1 go to Enemy, and players 2 and
        // 3 go to Player.
        for (int i = 0; i < rule_table.m_PlayerNum_Total; i++)
        {
            if (i < rule_table.m_PlayerNum_Team)
            {
                if (m_ReverseFlg == false)
                {
                    m_TeamFromSide[(int)eFieldSide.Player].AddPlayer(m_PlayerFromNo[i]);
                }
                else
                {
                    m_TeamFromSide[(int)eFieldSide.Enemy].AddPlayer(m_PlayerFromNo[i]);
                }

            }
            else
            {
                if (m_ReverseFlg == false)
                {
                    m_TeamFromSide[(int)eFieldSide.Enemy].AddPlayer(m_PlayerFromNo[i]);
                }
                else
                {
                    m_TeamFromSide[(int)eFieldSide.Player].AddPlayer(m_PlayerFromNo[i]);
                }

            }
        }

        if (AppManager.Instance.GetConnectManager().IsWatching())
        {
            m_MyTeam = m_TeamFromSide[(int)eFieldSide.Player];
            m_DefTeam = m_MyTeam;
        }
        else if(IsPlayer())
        {
            // IsMyTeam on the Player-side team decides which side is the local player's.
            if (m_TeamFromSide[(int)eFieldSide.Player].IsMyTeam())
            {
                m_MyTeam = m_TeamFromSide[(int)eFieldSide.Player];
            }
            else
            {
                m_MyTeam = m_TeamFromSide[(int)eFieldSide.Enemy];
            }

            m_DefTeam = m_MyTeam;
        }
        else
        {
            // Without a player, m_DefTeam defaults to the Player side and m_MyTeam stays unset by
            // this method.
            m_DefTeam = m_TeamFromSide[(int)eFieldSide.Player];
        }
    }

    /// <summary>
    /// 自分のチーム
    /// </summary>
    public Battle_PlayerTeam GetMyTeam()
    {
        // Returns m_DefTeam rather than m_MyTeam, because SetupGameCommon assigns m_DefTeam on
        // every branch, including for non-players.
        return m_DefTeam;
    }

    /// <summary>
    /// 相手のチーム
    /// </summary>
    public Battle_PlayerTeam GetOpponentTeam()
    {
        return m_DefTeam.GetOpponentTeam();
    }

    /// <summary>
    /// プレイヤー番号から探す
    /// </summary>
    public Battle_Player GetFindPlayer(int player_no)
    {
        // Returns null for a negative or too-large number, or before the list exists;
        // GetPlayerFromNo below applies the same check.
        if (m_PlayerFromNo == null || player_no < 0 || player_no >= m_PlayerFromNo.Count) { return null; }

        return m_PlayerFromNo[player_no];
    }

    /// <summary>
    /// IDからプレイヤー スクリプト探す
    /// </summary>
    public Battle_Player GetFindPlayerFromNetworkID(int _id)
    {
        Battle_Player ret = null;
        // Scans the whole list, so if several players share an ID the last one wins; returns null
        // when none matches.
        foreach (var player in m_PlayerFromNo)
        {
            if (player.m_NetworkPlayerID == _id)
            {
                ret = player;
            }
        }
        return ret;

    }

    /// <summary>
    /// 線を引く
    /// </summary>
    public void DebugDraw_Line(Vector2 p1, Vector2 p2, Color col1,Color col2)
    {
        // Each call creates a new line object under the debug stage node, at z = -1 in that node's
        // local space.
        GameObject obj = AppManager.Resource.Scene_Prefab("Debug_Line");
        Util.SetParentAndLayer(obj, m_Node_Stage_Debug);
        obj.transform.localPosition = new Vector3(0, 0, -1);
        obj.GetComponent<Line_Script>().MakeLiner(p1, p2, col1, col2);
    }

    /// <summary>
    /// エラー用無効セット
    /// </summary>
    public void SetErrorDisconnected()
    {
        ErrorDisconnectedWindowBattleEnd();
    }

    public bool IsStarted()
    {
        return m_State == eState.START;
    }

    public bool IsBattle()
    {
        // The battle still counts as running during RESULT_DELAY, not only in MAIN.
        return m_State == eState.MAIN || m_State == eState.RESULT_DELAY;
    }

    public bool IsBattleSoundPlay()
    {
        return m_State == eState.MAIN || m_State == eState.UNIT_DEBUG;
    }

    //バトル中＆人戦ならTrue
    public bool IsHumanBattleMain()
    {
        // Only the listed battle types count as human battles; any other type returns false
        // whatever the state.
        bool bCheckBattleType = false;
        switch (AppManager.GameData.GetBattleRoom().m_BattleType)
        {
            default:
                break;
            case eBattleType.ARENA:
            case eBattleType.FRIEND_SINGLE:
            case eBattleType.FRIEND_MULTI:
            case eBattleType.FREE_MULTI:
            case eBattleType.EVENT_SINGLE:
            case eBattleType.EVENT_MULTI:
                bCheckBattleType = true;
                break;
        }

        return (bCheckBattleType && m_State == eState.MAIN && !m_DebugForceEnd);
    }

    /// <summary>
    /// 未選択時の通知表示中
    /// </summary>
    /// <returns></returns>
    public bool IsUnselectView()
    {
        // Only checks for the MAIN state; StageMouseDown uses it to gate the "unselected" tap
        // effect.
        return (m_State == eState.MAIN);
    }

    /// <summary>
    /// 速度アップ処理中
    /// </summary>
    public bool IsSpeed1_5Time()
    {
        return m_bSpeed1_5Time;
    }

    public bool IsSpeed2Time()
    {
        return m_bSpeed2Time;
    }

    public float GetTagMatchAICostTime()
    {
        // Outside a tag match the multiplier is a neutral 1.0.
        if (m_TagMatchBattle)
        {
            return m_TagMatchData.CostSpeed;
        }

        return 1.0f;
    }

    /// <summary>
    /// 戦闘時間カウンタ
    /// </summary>
    /// <returns></returns>
    public int GetBattleTimeCounter()
    {
        return m_TimeCounter;
    }

    public Battle_Player GetPlayerFromNo(int _playerNo)
    {
        if (m_PlayerFromNo == null || _playerNo < 0 || _playerNo >= m_PlayerFromNo.Count) { return null; }

        return m_PlayerFromNo[_playerNo];
    }

    public Battle_PlayerTeam GetTeamFromSide(eFieldSide side)
    {
        return m_TeamFromSide[(int)side];
    }
    public obroBex.Dynamics.braroToWorld GetGroundWorld()
    {
        return m_GroundWorld;
    }

    public obroBex.Dynamics.braroToWorld GetSkyWorld()
    {
        return m_SkyWorld;
    }

    /// <summary>
    /// Proper segment intersection between p1p2 and p3p4. Each product multiplies the side-of-line
    /// values of the other segment's two endpoints, and a negative product means they lie on
    /// opposite sides. Because the test is strict, touching endpoints, collinear overlap and a
    /// point lying exactly on the other line all give false. Example: p1(0,0) p2(2,0) p3(1,-1)
    /// p4(1,1) gives 2*-2=-4 and -2*2=-4, so true.
    /// </summary>
    bool intersection(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4)
    {
        if ((((p1.x - p2.x) * (p3.y - p1.y) + (p1.y - p2.y) * (p1.x - p3.x)) * ((p1.x - p2.x) * (p4.y - p1.y) + (p1.y - p2.y) * (p1.x - p4.x)) < 0) &&
    (((p3.x - p4.x) * (p1.y - p3.y) + (p3.y - p4.y) * (p3.x - p1.x)) * ((p3.x - p4.x) * (p2.y - p3.y) + (p3.y - p4.y) * (p3.x - p2.x)) < 0))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Treats each map collision shape as an axis-aligned rectangle, with vertex 0 as its left/top
    /// corner and vertex 2 as its right/bottom corner, and reports whether the segment crosses any
    /// of its four edges. A segment lying wholly inside a rectangle crosses no edge and returns
    /// false.
    /// </summary>
    public bool CheckGroundCollision(float sx, float sy,float ex,float ey)
    {
        Vector2 l1 = new Vector2(sx - 0, sy);//現在位置（ｙ補正なし)
        Vector2 l2 = new Vector2(ex - 0,  ey); //ターゲット位置(ｙ補正なし)
        for (int i = 0; i < m_MapCollision.Count; i++)
        {
            // The cast assumes each body's first fixture is a polygon; any other shape type throws
            // InvalidCastException.
            braroToPolygonShape ps = (braroToPolygonShape)m_MapCollision[i].GetFixtureList().m_Shape;
            float left = ps.Vertices[0].x;
            float right = ps.Vertices[2].x;
            float top = ps.Vertices[0].y;
            float bottom = ps.Vertices[2].y;

            if (intersection(l1, l2, new Vector2(left, top),new Vector2(right,top)))
            {
                return true;
            }
            if (intersection(l1, l2, new Vector2(left, bottom), new Vector2(right, bottom)))
            {
                return true;
            }
            if (intersection(l1, l2, new Vector2(left, top), new Vector2(left, bottom)))
            {
                return true;
            }
            if (intersection(l1, l2, new Vector2(right, top), new Vector2(right, bottom)))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Widens the test by checking two segments shifted left and right by size; the centre line
    /// itself is not tested, and there is no vertical offset. Example: size 0.5 from (0,0) to (0,5)
    /// tests the lines at x=-0.5 and x=0.5.
    /// </summary>
    public bool CheckGroundCollisionSize(float sx, float sy, float ex, float ey,float size)
    {
        Vector2 l1 = new Vector2(sx - size, sy);//現在位置（ｙ補正なし)
        Vector2 l2 = new Vector2(ex - size, ey); //ターゲット位置(ｙ補正なし)
        Vector2 l3 = new Vector2(sx + size, sy);//現在位置（ｙ補正なし)
        Vector2 l4 = new Vector2(ex + size, ey); //ターゲット位置(ｙ補正なし)
        for (int i = 0; i < m_MapCollision.Count; i++)
        {
            braroToPolygonShape ps = (braroToPolygonShape)m_MapCollision[i].GetFixtureList().m_Shape;
            float left = ps.Vertices[0].x;
            float right = ps.Vertices[2].x;
            float top = ps.Vertices[0].y;
            float bottom = ps.Vertices[2].y;

            if (intersection(l1, l2, new Vector2(left, top), new Vector2(right, top)))
            {
                return true;
            }
            if (intersection(l1, l2, new Vector2(left, bottom), new Vector2(right, bottom)))
            {
                return true;
            }
            if (intersection(l1, l2, new Vector2(left, top), new Vector2(left, bottom)))
            {
                return true;
            }
            if (intersection(l1, l2, new Vector2(right, top), new Vector2(right, bottom)))
            {
                return true;
            }

            if (intersection(l3, l4, new Vector2(left, top), new Vector2(right, top)))
            {
                return true;
            }
            if (intersection(l3, l4, new Vector2(left, bottom), new Vector2(right, bottom)))
            {
                return true;
            }
            if (intersection(l3, l4, new Vector2(left, top), new Vector2(left, bottom)))
            {
                return true;
            }
            if (intersection(l3, l4, new Vector2(right, top), new Vector2(right, bottom)))
            {
                return true;
            }

        }
        
        return false;
    }


    /// <summary>
    /// Takes the largest absolute y of vertex 0 (the top edge) over all rectangles; with no
    /// collision bodies the result stays 0.
    /// </summary>
    public void SetGroundCollisionHeightMax()
    {
        m_GroundHeightMax = 0;

        for (int i = 0; i < m_MapCollision.Count; i++)
        {
            braroToPolygonShape ps = (braroToPolygonShape)m_MapCollision[i].GetFixtureList().m_Shape;
            if (m_GroundHeightMax < Mathf.Abs(ps.Vertices[0].y))
            {
                m_GroundHeightMax = Mathf.Abs(ps.Vertices[0].y);
            }

        }
    }

    public float GetGroundCollisionHeightMax()
    {
        return m_GroundHeightMax;
    }

    /// <summary>
    /// Returns the index of the closest waypoint that can be reached in a straight line without
    /// crossing ground, skipping one sitting exactly on pos. The strict &lt; keeps the lowest index
    /// on ties, and the result is -1 when no waypoint is visible.
    /// </summary>
    int GetNearPoint(Vector2 pos)
    {
        int near_no = -1;
        float near_len = 9999999f;

        for (int i = 0; i < m_Root.Count; i++) 
        {
            Vector2 target = new Vector2(m_Root[i].m_Pos.x, m_Root[i].m_Pos.y); 
            if (pos.x == target.x && pos.y == target.y) { continue; }
            if (CheckGroundCollision(pos.x, pos.y, target.x, target.y)) { continue; }

            var len = (pos - target).magnitude;
            if (len < near_len)
            {
                near_no = i;
                near_len = len;
            }
        }
        return near_no;
    }

    /// <summary>
    /// Depth-first search from id to end_id over m_RootLink, returning -1 when no branch reaches
    /// the goal. buf is shared by every branch and never trimmed, so each node is expanded at most
    /// once. The number returned is buf's size when the goal is found, which includes nodes visited
    /// by earlier branches. Example: buf [0], id 1 linked to goal 2, so buf becomes [0,1] and the
    /// call returns 2.
    /// </summary>
    int GetEndCount(int id,int end_id,List<int> buf)
    {
        if(id == end_id ) { return buf.Count; }
        buf.Add(id);

        // add_count holds the smallest result so far; add_link only records whether any branch
        // succeeded.
        int add_count = 99999;
        int add_link = -1;

        for (int i=0; i < m_Root[id].m_RootLink.Count; i++)
        {
            int skip = 0;
            for (int j = 0; j < buf.Count; j++)
            {
                if(buf[j] == m_Root[id].m_RootLink[i]) { skip = 1; }
            }
            if(skip == 1) { continue; }

            var c = GetEndCount(m_Root[id].m_RootLink[i],end_id,buf);
            if(c < 0) { continue; }
            if(c >= add_count) { continue; }

            add_count = c;
            add_link = i;
        }

        if(add_link == -1) { return -1; }
        return add_count;
    }

    /// <summary>
    /// Collects every visible waypoint tied for the minimum distance. Ties rely on exact float
    /// equality, so usually one index comes back, and the list is empty when none is visible.
    /// </summary>
    List<int> GetNearPointSeveral(Vector2 pos)
    {
        List<int> near_no = new List<int>();
        List<cLenBuf> len = new List<cLenBuf>();
        float near_len = 9999999f;

        for (int i = 0; i < m_Root.Count; i++)
        {
            Vector2 target = new Vector2(m_Root[i].m_Pos.x, m_Root[i].m_Pos.y);
            if (pos.x == target.x && pos.y == target.y) { continue; }
            if (CheckGroundCollision(pos.x, pos.y, target.x, target.y)) { continue; }

            var pos_len = (pos - target).magnitude;
            len.Add(new cLenBuf(i, pos_len));

            if (pos_len <= near_len)
            {
                near_len = pos_len;
            }
        }

        for(int i = 0; i < len.Count; i++)
        {
            if(len[i].len == near_len)
            {
                near_no.Add(len[i].id);
            }
        }
        return near_no;
    }

    /// <summary>
    /// Picks the next waypoint to walk to from uv toward ev. It stays at uv when either end has no
    /// visible waypoint. It goes to uv's nearest waypoint when that is also one of ev's nearest.
    /// Otherwise it compares every neighbour of that waypoint against every goal candidate by
    /// GetEndCount.
    /// </summary>
    public Vector2 GetNextPointPostion(Vector2 uv, Vector2 ev,float _size)
    {
        int unit_no = GetNearPoint(uv);
        List<int> endlist = GetNearPointSeveral(ev);

        if (unit_no < 0 || endlist.Count <= 0) { return uv; }

        for (int i = 0; i < endlist.Count; i++)
        {
            if (unit_no == endlist[i])
            {
                return m_Root[unit_no].m_Pos;
            }
        }

        int min_count = 99999;
        int add_link = -1;
        for (int j = 0; j < endlist.Count; j++)
        {
                for (int i = 0; i < m_Root[unit_no].m_RootLink.Count; i++)
                {
                    // A fresh buffer seeded with the start waypoint is built per neighbour, so one
                    // search does not mark nodes visited for the next.
                    List<int> buf = new List<int>();
                    buf.Add(unit_no);

                    var c = GetEndCount(m_Root[unit_no].m_RootLink[i], endlist[j], buf);
                    // A -1 result from GetEndCount means the goal cannot be reached through this
                    // link, so the link is skipped.
                    if(c < 0) { continue; }
                    // The strict comparison keeps the first neighbour found among equal counts.
                    if(c >= min_count) { continue; }

                    min_count = c;
                    add_link = m_Root[unit_no].m_RootLink[i];
                }
        }

        // Goes straight to the chosen neighbour only if the path widened by _size is clear from
        // the current position; otherwise it first returns to the nearest waypoint.
        if (0 <= add_link && !CheckGroundCollisionSize(uv.x, uv.y, m_Root[add_link].m_Pos.x, m_Root[add_link].m_Pos.y,_size))
        {
            return m_Root[add_link].m_Pos;
        }

        return m_Root[unit_no].m_Pos;
    }

    /// <summary>
    /// Links each waypoint to every other waypoint reachable in a straight line without crossing
    /// ground. This costs one full CheckGroundCollision per ordered pair, and it appends without
    /// clearing, so a second call duplicates every link.
    /// </summary>
    void CreateRootLink()
    {
        for (int i = 0; i < m_Root.Count; i++)
        {
            Vector2 uv = new Vector2(m_Root[i].m_Pos.x, m_Root[i].m_Pos.y);
            for (int j = 0; j < m_Root.Count; j++)
            {
                if (i == j) { continue; }

                Vector2 ev = new Vector2(m_Root[j].m_Pos.x, m_Root[j].m_Pos.y);

                if (CheckGroundCollision(uv.x, uv.y, ev.x, ev.y)) { continue; }

                m_Root[i].m_RootLink.Add(j);
            }
        }
    }

#region ポストエフェクト
    /// <summary>
    /// ポストエフェクトのON/OFF
    /// </summary>
    /// <param name="enable"></param>
    void SetPostEffect(bool enable)
    {
        // Sets enabled on every component in m_PostEffects.
        for (int i = 0; i < m_PostEffects.Length; i++)
        {
            m_PostEffects[i].enabled = enable;
        }
    }

#endregion
    
    protected override void Awake()
    {
        // The base Awake runs first, then the scene starts with post effects off and the sound
        // table filled.
        base.Awake();

        m_PlaySE.SetDestroy(false);
        BattleInfoClear();
        SetPostEffect(false);
        SoundTableInit();
    }

    /// <summary>
    /// The first registration of an ID wins; a duplicate only logs an error and keeps the existing
    /// name.
    /// </summary>
    public void AddSoundTable(eBTSEID _id, string _name)
    {
        if (m_SETable.ContainsKey(_id) == false)
        {
            m_SETable.Add(_id, _name);
        }
        else
        {
            Debug.LogError("error SEID:" + _name);
        }
    }

    public void SoundTableInit()
    {
        // Each enum member maps to its own name, so an SE's resource name is the member name;
        // calling this a second time logs an error for every ID.
        foreach (var id in Enum.GetValues(typeof(eBTSEID)))
        {
            AddSoundTable((eBTSEID)id, id.ToString());
        }
    }

    /// <summary>
    /// A null parent falls back to the stage effect node. The effect is parented first and then
    /// placed at local zero. Only the first ParticleSystem in its children is started, and
    /// GetComponentInChildren returns null when there is none, so Play then throws.
    /// </summary>
    GameObject CreateEffect(Transform parent, string effectName)
    {
        if (parent == null)
        {
            parent = GetNode_StageEffect().transform;
        }
        var work = AppManager.Resource.Scene_Effect(effectName);
        Util.SetParentAndLayer(work, parent.gameObject);
        work.transform.localPosition = Vector3.zero;

        var particle = work.GetComponentInChildren<ParticleSystem>();
        particle.Play();

        return work;
    }

    public GameObject CreateEffectOneShot(Transform parent, string effectName, Vector3 pos)
    {
        var work = CreateEffect(parent, effectName);
        // Set after parenting, so pos is in the parent's local space.
        work.transform.localPosition = pos;
        work.AddComponent<Effect_Script>();

        return work;
    }

    public string GetBTSEName(eBTSEID _id)
    {
        if (m_SETable.ContainsKey(_id))
        {
            return m_SETable[_id];
        }

        Debug.LogError("SE call error SEID:" + _id);

        // An unknown ID logs an error and yields an empty name.
        return "";
    }

    /// <summary>
    /// ステージタップダウン
    /// </summary>
    public void StageMouseDown()
    {
        // Every early return leaves m_MouseDownFlg unchanged, so the matching StageMouseUp only
        // hides the move area.
        if (AppGlobalParam.m_ReplayMode == ReplayMode.LOAD_REPLAY)
        {
            //リプレイ中は操作無効
            return;
        }

        if (SingletonSceneBase<Scene_Battle>.Instance.IsSerifExec())
        {
            //台詞出してる時はタップ不可
            return;
        }

        if (AppManager.Instance.GetConnectManager().IsWatching())
        {
            return;
        }

        if(!m_TutorialTapFlg)
        {
            return;
        }

        bool isNotMove = true;

        // In a normal battle, each selected deck card starts a drag and input is refreshed. Any
        // selected card skips the stage tap checks below.
        if (!AppManager.Instance.isUnitDebugMode)
        {
            //まずは現在選んでるユニットがいればそちらに集中する
            for (int i = 0; i < m_MyPlayer.GetDeckUnitNum(); i++)
            {
                if (m_MyPlayer.GetDeck(i).IsSelected())
                {
                    m_MyPlayer.GetDeck(i).DragStart();
                    AppManager.Input.Update();
                    isNotMove = false;
                }
            }
        }

        //キングのタップ
        if (isNotMove)
        {
            // The UI-space tap position is converted to stage local coordinates, and only taps
            // inside the stage continue.
            var mppos = AppManager.Input.GetNowPos_UI();//マウスのスクリーン座標を取得
            var mppos2 = GetStageLocalPos(mppos);
            if (OnStageLocalPos(mppos2))
            {
                var is_king_move = false;
                // King dragging is checked only while m_KingMoveFirstMoveFlg is false. Distance is
                // measured to the position, body and head anchors minus the collision radius, so a
                // tap inside the radius is negative. The closest unit under m_TapSize is chosen.
                if (!m_KingMoveFirstMoveFlg)
                {
                    //キング
                    float min_dis = 99999f;
                    Battle_StageUnit target = null;
                    foreach (Battle_StageUnit unit in m_MyPlayer.GetBattleUnitList())
                    {
                        var mp = (Vector2)mppos2;
                        var vp = (Vector2)unit.GetViewPosition();
                        float col_size = unit.GetUnitParamCalc().m_CollisionSize;
                        var dis = (mp - vp).magnitude - col_size;
                        vp = (Vector2)unit.GetViewPosBody();
                        var dis_body = (mp - vp).magnitude - col_size;
                        vp = (Vector2)unit.GetViewPosHead();
                        var dis_head = (mp - vp).magnitude - col_size;

                        if (dis < AppGlobalParam.m_TapSize && dis < min_dis)
                        {
                            min_dis = dis;
                            target = unit;
                        }
                        if (dis_body < AppGlobalParam.m_TapSize && dis_body < min_dis)
                        {
                            min_dis = dis_body;
                            target = unit;
                        }
                        if (dis_head < AppGlobalParam.m_TapSize && dis_head < min_dis)
                        {
                            min_dis = dis_head;
                            target = unit;
                        }
                    }

                    // Only when the closest unit is a tap-reactive king does a drag start; a
                    // closer non-king suppresses the king drag.
                    if (target && target.IsKing() && target.m_TapReactionFlg)
                    {
                        m_MyPlayer.DragKingStart(target);
                        m_MouseKingDownFlg = true;
                        is_king_move = true;
                    }
                }

                // For ordinary units, a press only records a hit (is_king_move) and shows the
                // guard move area; the tap action itself happens in StageMouseUp.
                if (!is_king_move)
                {
                    //ユニット
                    var mppos3 = mppos2;
                    foreach (Battle_StageUnit unit in m_MyPlayer.GetBattleUnitList())
                    {
                        if (unit.IsKing()) { continue; }
                        if (!unit.IsExecTap()) { continue; }
                        if (!unit.m_TapReactionFlg) { continue; }

                        var cp1 = (Vector2)mppos3;
                        var cp2 = (Vector2)unit.GetViewPosition();
                        float col_size = unit.GetUnitParamCalc().m_CollisionSize;
                        var dis = (cp1 - cp2).magnitude - col_size;
                        cp2 = (Vector2)unit.GetViewPosBody();
                        var dis_body = (cp1 - cp2).magnitude - col_size;
                        cp2 = (Vector2)unit.GetViewPosHead();
                        var dis_head = (cp1 - cp2).magnitude - col_size;

                        cp2 = unit.GetStatusTapIconPos();
                        // The status icon uses a fixed 0.4 radius instead of the unit's collision
                        // size.
                        var dis_status = (cp1 - cp2).magnitude - 0.4f;//ステータスタッチ半径

                        bool area1= AppGlobalParam.m_TapArea1;
                        bool area2 = AppGlobalParam.m_TapArea2;
                        bool area3 = AppGlobalParam.m_TapArea3;
                        bool area4 = AppGlobalParam.m_TapArea4;

                        // Healers and guards ignore the global area settings: the three body
                        // anchors always count and the status icon never does.
                        if (unit.IsHealer() || unit.IsGuard())
                        {
                            //ヒーラーはアクション取れないので体や頭にタッチ
                            area1 = true;
                            area2 = true;
                            area3 = true;
                            area4 = false;
                        }

                        if ((area1 && dis < AppGlobalParam.m_TapSize) ||
                            (area2 && dis_body < AppGlobalParam.m_TapSize) ||
                            (area3 && dis_head < AppGlobalParam.m_TapSize) ||
                            (area4 && dis_status < AppGlobalParam.m_TapSize))
                        {
                            is_king_move = true;
                            // ガードの場合は押下で移動エリア表示
                            if (unit.IsGuard())
                            {
                                SingletonSceneBase<Scene_Battle>.Instance.GetKingMoveArea().SetActive(true);
                            }
                        }
                    }
                }

                // When nothing was hit, an "unselected" effect is shown, but only while
                // m_TapErrorTime is 0. Setting it to 1.0 blocks repeats until it returns to 0.
                // Zeroing x and z keeps only the tap's y.
                if (!is_king_move && 0 == m_TapErrorTime && IsUnselectView() && m_UnitSelectErrorView)
                {
                    mppos2.x = 0.0f;
                    mppos2.z = 0.0f;
                    CreateEffectOneShot(GetNode_Zoom().transform, "tap_unselected_character", mppos2);
                    m_TapErrorTime = 1.0f;
                }

            }
        }



        // Set even after a deck drag or a miss, so StageMouseUp always handles this press.
        m_MouseDownFlg = true;

    }

    /// <summary>
    /// ステージタップ終了
    /// </summary>
    public void StageMouseUp()
    {
        // Acts only after a press that passed StageMouseDown's early checks.
        if (m_MouseDownFlg)
        {
            if (m_MouseKingDownFlg)
            {
                //キングドラッグ終了
                m_MyPlayer.DragKingEnd();

            }
            else
            {
                //ユニット
                var mppos3 = AppManager.Input.GetNowPos_UI();
                var mppos2 = GetStageLocalPos(mppos3);
                // The hit test is repeated at the release position. Every tap-reactive non-king
                // unit gets TapAreaOff whether it was hit or not.
                foreach (Battle_StageUnit unit in m_MyPlayer.GetBattleUnitList())
                {
                    if (unit.IsKing()) { continue; }
                    if (!unit.m_TapReactionFlg) { continue; }

                    var cp1 = (Vector2)mppos2;
                    var cp2 = (Vector2)unit.GetViewPosition();
                    float col_size = unit.GetUnitParamCalc().m_CollisionSize;
                    var dis = (cp1 - cp2).magnitude - col_size;
                    cp2 = (Vector2)unit.GetViewPosBody();
                    var dis_body = (cp1 - cp2).magnitude - col_size;
                    cp2 = (Vector2)unit.GetViewPosHead();
                    var dis_head = (cp1 - cp2).magnitude - col_size;
                    cp2 = unit.GetStatusTapIconPos();
                    var dis_status = (cp1 - cp2).magnitude - 0.4f;//ステータスタッチ半径

                    bool area1 = AppGlobalParam.m_TapArea1;
                    bool area2 = AppGlobalParam.m_TapArea2;
                    bool area3 = AppGlobalParam.m_TapArea3;
                    bool area4 = AppGlobalParam.m_TapArea4;

                    if (unit.IsHealer() || unit.IsGuard())
                    {
                        //ヒーラーはアクション取れないので体や頭にタッチ
                        area1 = true;
                        area2 = true;
                        area3 = true;
                        area4 = false;
                    }

                    if (
                        (area1 && dis < AppGlobalParam.m_TapSize) ||
                        (area2 && dis_body < AppGlobalParam.m_TapSize) ||
                        (area3 && dis_head < AppGlobalParam.m_TapSize) ||
                        (area4 && dis_status < AppGlobalParam.m_TapSize))
                    {
                        // IsExecTap is checked only after a hit, so a hit unit that cannot tap
                        // just has its tap area turned off.
                        if(unit.IsExecTap())
                        {
                            //UIタップ以外の処理
                            unit.TapExec();
                            //タップのSE再生
                            //パス側で再生させる
                            unit.SetColorAnim(ColorAnim.TAP_START);

                            unit.CreateEffectOneShot(null, "tap_impact01a", unit.GetViewPosHead());

                            unit.SetColorAnim(ColorAnim.TAP_EXECUTE_ON);
                            // The entry time accumulates into the execute time; a non-positive
                            // total is forced to 1.0, so 0 + 0 becomes 1.0.
                            unit.m_TapExecuteTime += unit.m_TapEntryTime;
                            if(unit.m_TapExecuteTime <= 0.0f)
                            {
                                unit.m_TapExecuteTime = 1.0f;
                            }
                        }
                    }
                    unit.TapAreaOff();
                }
            }

            // Both flags are cleared so the next release without a new press does nothing here.
            m_MouseDownFlg = false;
            m_MouseKingDownFlg = false;
        }

        // The guard move area is hidden on every release, including ones with no recorded press.
        SingletonSceneBase<Scene_Battle>.Instance.GetKingMoveArea().SetActive(false);

    }

    /// <summary>
    /// Looks at disposable, unowned units whose m_StageID lies strictly between win and 100, and
    /// returns the smallest m_StageID - win; 0 means none qualifies. Every gap is positive, so 0
    /// also marks "nothing found yet". Example: win 3 with unowned IDs 5 and 8 returns 2.
    /// </summary>
    int GetCBT_CharaWinUnlock(int win)
    {
        int ret = 0;

        foreach (var X in M_UNIT_PARAM_DICT.Instance.GetDictionary())
        {
            var param = X.Value;

            if (param.m_DisposeType != eUnitDisposeType.DISPOSE) { continue; }
            if (param.m_StageID <= win) { continue; }
            if (100 <= param.m_StageID) { continue; }


            if (AppManager.GameData.FindHaveUnitID(param.m_UnitID) != null)
            {
                continue;
            }

            int def = param.m_StageID - win;
            if (ret == 0)
            {
                ret = def;
            }
            else if (ret > def)
            {
                ret = def;
            }
        }

        return ret;
    }

    public void DeleteEdgeCollision(int _type)
    {
        // Values 0 to 3 select my healer, my guard, the opponent's healer and the opponent's
        // guard. Any other value does nothing.
        switch (_type)
        {
            case 0:
                if (m_GroundFixture_MyHealer != null)
                {
                    // The fixture is destroyed before its body, and destruction runs only when the
                    // fixture is set. Both references are nulled afterwards, so a repeated call
                    // skips destruction.
                    m_GroundEdge_MyHealer.DestroyFixture(m_GroundFixture_MyHealer);
                    m_GroundWorld.DestroyBody(m_GroundEdge_MyHealer);
                }
                m_GroundFixture_MyHealer = null;
                m_GroundEdge_MyHealer = null;
                break;
            case 1:
                if (m_GroundFixture_MyGuard != null)
                {
                    m_GroundEdge_MyGuard.DestroyFixture(m_GroundFixture_MyGuard);
                    m_GroundWorld.DestroyBody(m_GroundEdge_MyGuard);
                }
                m_GroundFixture_MyGuard = null;
                m_GroundEdge_MyGuard = null;
                break;
            case 2:
                if (m_GroundFixture_OppHealer != null)
                {
                    m_GroundEdge_OppHealer.DestroyFixture(m_GroundFixture_OppHealer);
                    m_GroundWorld.DestroyBody(m_GroundEdge_OppHealer);
                }
                m_GroundFixture_OppHealer = null;
                m_GroundEdge_OppHealer = null;
                break;
            case 3:
                if (m_GroundFixture_OppGuard != null)
                {
                    m_GroundEdge_OppGuard.DestroyFixture(m_GroundFixture_OppGuard);
                    m_GroundWorld.DestroyBody(m_GroundEdge_OppGuard);
                }
                m_GroundFixture_OppGuard = null;
                m_GroundEdge_OppGuard = null;
                break;
        }
    }

    private void ObjectPoolInit()
    {
    }

    /// <summary>
    /// Hands out pooled objects in list order, activating each one. This method only ever increases
    /// the counter and never returns objects to the pool, so a call past the list's end throws.
    /// </summary>
    public GameObject GetObjectPool()
    {
        var go = m_GameObjectList[m_GameObjectCount];
        go.SetActive(true);
        m_GameObjectCount++;
        return go;
    }
}
