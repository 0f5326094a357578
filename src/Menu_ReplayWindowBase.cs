/*
 * Downloads and starts a replay for a battle record, and is shared by replay windows. ReplayStart
 * builds the replay file address from the record's result user ID and room name, remembers the
 * replay type and rank, and starts a coroutine that fetches the file with UnityWebRequest. On
 * success the text is loaded as replay data, the battle room is prepared, a return menu is queued
 * and the Battle scene is loaded. On failure an error popup is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class Menu_ReplayWindowBase : Menu_PopupWindowBase
{
    public enum EReplayType
    {
        eBattleReplay,
        eWorldBattle,
    }

    private String m_LoadFileName = null;

    private EReplayType m_ReplayType = EReplayType.eBattleReplay;

    /// <summary>
    /// The rank passed to the ranking menu that is queued for the return from a world replay.
    /// </summary>
    private Int32 m_StartRank = 1;

    public void ReplayStart(BATTLE_RECORD record, EReplayType type , int rank)
    {
        m_LoadFileName = AppConfig.GetReplayFileName(
			record.m_LOG_RESULT.m_UserID,
			record.m_LOG_RESULT.m_RoomName);

        m_ReplayType = type;
        m_StartRank = rank;

        LoadFileStart();
    }

	private void LoadFileOk(string message)
	{
		Debug.Log(message);
        SimpleSync.ReplayUtils.LoadData(message);
        AppGlobalParam.m_ReplayMode = SimpleSync.ReplayMode.LOAD_REPLAY;
        // The stage ID is read from the replay data just loaded, so LoadData must run first.
        AppManager.GameData.SetBattleRoomType(eBattleType.ARENA);
        AppManager.GameData.GetBattleRoom().m_GameStage = SimpleSync.ReplayUtils.LoadReplayStageID();
        if (m_ReplayType == EReplayType.eBattleReplay)
        {
            AppGlobalParam.m_ReplayInType = 1;						
            // The menu queued here is the one reopened after the battle scene; which one depends
            // on the replay type.
            Scene_MenuCube.Instance.PushBootMenu("Pop:ProfileUser:1");

        }
        else
        {
            //ワールドアリーナ
            AppGlobalParam.m_ReplayInType = 0;
            Scene_MenuCube.Instance.PushBootMenu("Pop:Ranking:2:" + m_StartRank);
        }
        AppManager.Instance.ChangeScene("Battle", true);
	}

	private void LoadFileNg(string message)
	{
		Debug.Log(message);
		AppManager.Instance.ErrorMessage(Menu_MessagePopup.eMode.OK_TAP, message, eRecoveryMode.NONE);
    }

    private void LoadFileStart()
    {
        StartCoroutine(LoadFile(m_LoadFileName, LoadFileOk, LoadFileNg));
    }

    private IEnumerator LoadFile(string filename, Action<string> successAct, Action<string> failedAct)
    {
        // Input is blocked while the download runs and released after either callback has run.
        AppManager.Instance.PushClickMask();

        UnityWebRequest request = UnityWebRequest.Get(filename);
        yield return request.SendWebRequest();

        if (request.isHttpError || request.isNetworkError)
        {
            // ダウンロード失敗時
            failedAct(M_MESSAGE_MULTI_DICT.GetText("mesReply_Fail"));
        }
        else
        {
            // ダウンロード成功時
            successAct(request.downloadHandler.text);
        }

        AppManager.Instance.PopClickMask();

        yield return 0;
    }
}
