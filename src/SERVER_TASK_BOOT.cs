/*
 * Builds the "Boot" server request with a redirect-check mode, a revision-based bundle id and
 * fixed type values, then overwrites both public payload fields from the JSON reply.
 */
using UnityEngine;

public class SERVER_TASK_BOOT : AppServerTask
{
	public CMS_REDIRECT m_RedirectData = new CMS_REDIRECT();
	public CMS_SYSTEM m_System = new CMS_SYSTEM();

	public SERVER_TASK_BOOT()
		: base("Boot")
	{
		SetParam(AppConfigParam.MODE, "RedirectCheck");
		SetParam(AppConfigParam.BUNDLE_ID, VersionManager.SVN_REVISION.ToString());
		SetParam(AppConfigParam.OS_TYPE, 1.ToString());
		SetParam(AppConfigParam.BD_TYPE, 1.ToString());
	}

	public override void ResponseJson(string json)
	{
		JsonUtility.FromJsonOverwrite(json, this);
	}
}
