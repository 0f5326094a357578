/*
 * Builds resource URLs. GetURL_Path resolves a path and applies the language file mapping.
 * GetURL_Image adds the image extension and a cache-control suffix. The two category helpers
 * prefix a folder name and then call GetURL_Image.
 */
using UnityEngine;
using System;

//--------------------------------------------------------------------------------
//	AppNameRule
//--------------------------------------------------------------------------------
public static class AppNameRule
{
	/********************************************************************************/
	/* リソースパス名指定 */
	/********************************************************************************/
	public static string GetURL_Path( string path )
	{
		// IndexOf must return 0, so only paths that begin with "http" count as absolute. Any other
		// path gets the resource base prepended and no timestamp.
		if( path.IndexOf("http") != 0 )
		{
			path = AppServerUtil.resourceBase + path;
		}
		else
		{
			// Absolute URLs get the current local time appended as 14 digits. It is joined with
			// "&" when the URL already has a query and with "?" otherwise, so each call yields a
			// distinct URL.
			string time = System.DateTime.Now.ToString("yyyyMMddHHmmss");
			if( path.IndexOf("?") != -1 )
			     path = path + "&" + time;
			else path = path + "?" + time;
		}
		path = SingletonMonoBehaviour<AppManager>.Instance.GetLanguageFile( path );
		return path;
	}

	/********************************************************************************/
	/* Bundle名でイメージを取得する */
	/********************************************************************************/
	public static string GetURL_Image( string name )
	{
		return( GetURL_Path( name ) + ".png" + AppServerUtil.ImageCashControl );
	}

	/********************************************************************************/
	/* 説明 */
	/********************************************************************************/
	public static string GetImage_BattleModeDetail( string name )
	{
		return( GetURL_Image( "battle_mode/" + name ) );
	}

	/********************************************************************************/
	/* ガチャ */
	/********************************************************************************/
	public static string GetImage_Gacha( string name )
	{
		return( GetURL_Image( "gacha/" + name ) );
	}
};
