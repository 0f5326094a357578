/*
 * Builds an "Sns" server task from a mode, an optional URL, a setting id and optional access-token
 * fields, then fills its public result field by overwriting this object from the response JSON.
 */
using UnityEngine;

public class SERVER_TASK_SNS : AppServerTask
{
	/// <summary>
	/// Apart from Get, each value is a distinct bit (1, 2, 4, 8), and the constructor sends the
	/// integer as text, so SetYoutube becomes "8".
	/// </summary>
	public enum Mode
	{
		Get							=   0,

		// アプリ上で取得するユーザーのアクセストークン設定・解除
		SetReleaseSettingTwitter	= 0x01,
		SetReleaseSettingYoutube	= 0x02,

		SetTwitter					= 0x04,
		SetYoutube					= 0x08,
	}

	public T_USER_SNS	T_USER_SNS;

	public SERVER_TASK_SNS(Mode mode, string url = null, int settingId = -1) : base("Sns")
	{
		SetParam(AppConfigParam.MODE, ((int)mode).ToString());
		if(url != null) {
			SetParam(AppConfigParam.SNS_URL, url);
		}
		SetParam(AppConfigParam.ID, settingId.ToString());
	}

	/// <summary>
	/// The token, secret and id travel under the generic TYPE and NUM keys and the twitter-id key.
	/// </summary>
	public void SetAccessToken(string accessToken, string accessTokenSecret, string id)
	{
		SetParam(AppConfigParam.TYPE, accessToken);
		SetParam(AppConfigParam.NUM, accessTokenSecret);
		SetParam(AppConfigParam.SNS_TWITTER_ID, id);
	}

	public override void ResponseJson(string json)
	{
		JsonUtility.FromJsonOverwrite(json, this);
	}
}
