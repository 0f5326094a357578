/*
 * Reports the app version from Unity's player settings and a build number taken from the
 * VersionManager.SVN_REVISION constant.
 */
using UnityEngine;

//--------------------------------------------------------------------------------
//	バージョン表示
//--------------------------------------------------------------------------------
public static class VersionSystem
{
	//	アプリのバージョン
	public static string GetVersion()
	{
		return( Application.version );
	}
	//	ビルド番号
	public static int GetBuildVersion()
	{
		return( VersionManager.SVN_REVISION );
	}
}
