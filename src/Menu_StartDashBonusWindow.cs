/*
 * Start-dash bonus window using Menu_LoginBonusCommon's behaviour unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_StartDashBonusWindow : Menu_LoginBonusCommon{}
