using System;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// リダイレクト情報
/// </summary>
[Serializable]
public class CMS_REDIRECT
{
    public int m_ID;                    //ID
    public string m_Version; 			//アプリケーション・バージョン
    public string m_RedirectAPI;		//メンテナンス対象API
    public string m_RedirectResrouce;   //メンテナンス対象リソース
    /// <summary>
    /// Held as a string, so compare with "1", not a number.
    /// </summary>
    public string m_Enable;				//有効フラグ（0:無効, 1:有効
}
