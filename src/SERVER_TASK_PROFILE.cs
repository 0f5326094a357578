/*
 * Server task that requests a user's profile by ID, then fills its public fields from the JSON
 * reply, matching them by name.
 */
using UnityEngine;

/// <summary>
/// ユーザープロフィール
/// </summary>
public class SERVER_TASK_PROFILE : AppServerTask
{
	public PROFILE_USER m_ProfileUser;
    public int m_MyFriendWaku;

	public SERVER_TASK_PROFILE(int user_id) : base("UserProfile")
    {
        SetParam(AppConfigParam.MODE, "Profile");
        SetParam(AppConfigParam.ID, user_id.ToString());
    }

	public override void ResponseJson(string json)
	{
		// Fields missing from the JSON keep their current values.
		JsonUtility.FromJsonOverwrite(json, this);
        Debug.Log("m_MyFriendWaku = " + m_MyFriendWaku);
    }
}
