/*
 * Serializable stage row with an ID, a data ID defaulting to "stage_000", and a name read through
 * AppManager.GetLanguageName.
 */
using System;
using UnityEngine;

//stage情報
[System.Serializable]
public class M_STAGE
{
	public	int		m_StageID;
	
	public	string	m_DataID = "stage_000";
	public	string	m_Name_JP = "****";
	public	string	m_Name_EN = "****";

	public 	string	GetName()
	{
		return SingletonMonoBehaviour<AppManager>.Instance.GetLanguageName(this, "m_Name");
	}
}
