/*
 * Login bonus window that adds no members of its own to Menu_LoginBonusCommon.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_LoginBonusWindow : Menu_LoginBonusCommon
{
}
