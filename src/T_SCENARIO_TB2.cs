/*
 * Serializable record of a user ID, chapter number and update time.
 */
using UnityEngine;
using System;

[Serializable]
public class T_SCENARIO_TB2
{
    public int m_UserID;
    public int m_Chapter;
    public string m_UpdateDatetime;
}
