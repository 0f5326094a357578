/*
 * Holds inspector references to the battle start popup's setting objects on top of
 * Menu_PopupWindowBase; nothing here reads or changes them.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_BattleStartWindow : Menu_PopupWindowBase
{
    [SerializeField] GameObject m_GameType;
    [SerializeField] GameObject m_PlayerNum_Total;
    [SerializeField] GameObject m_PlayerNum_Human;
    [SerializeField] GameObject m_PlayerNum_Team;
    [SerializeField] GameObject m_WinPointOff;

    [SerializeField] GameObject m_GameMode;
    [SerializeField] GameObject m_AIMode;
    [SerializeField] GameObject m_DebugMode;

}
