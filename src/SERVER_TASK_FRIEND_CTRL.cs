/*
 * Sends friend actions to the "Friend" server task: each Request method sets a mode and the user
 * id (Favorite also sends its flag as the type) and then calls Request, and the JSON reply is
 * written onto the public data fields.
 */
using UnityEngine;


public class SERVER_TASK_FRIEND_CTRL : AppServerTask
{
    public SERVER_TASK_FRIEND_CTRL() : base( "Friend" )
    {
    }

    public void RequestPush(int user_id)
    {
        SetParam(AppConfigParam.MODE, "Push");
        SetParam(AppConfigParam.ID, user_id.ToString());

        Request();
    }
    public void RequestPop(int user_id)
    {
        SetParam(AppConfigParam.MODE, "Pop");
        SetParam(AppConfigParam.ID, user_id.ToString());

        Request();
    }
    public void RequestFavorite(int user_id, int flag)
    {
        SetParam(AppConfigParam.MODE, "Favorite");
        SetParam(AppConfigParam.ID, user_id.ToString());
        SetParam(AppConfigParam.TYPE, flag.ToString());

        Request();
    }

    // データ
    public FRIEND_DATA m_FRIEND_DATA;
    public FRIEND_INFO m_FRIEND_INFO;

    override public void ResponseJson(string json)
    {
        // Fields whose keys are missing from the JSON keep their previous values.
        JsonUtility.FromJsonOverwrite(json, this);

    }
}
