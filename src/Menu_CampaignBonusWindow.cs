using UnityEngine;
using UnityEngine.UI;

//キャンペーンボーナス表示ウィンドウ
public class Menu_CampaignBonusWindow : Menu_LoginBonusCommon
{
}
