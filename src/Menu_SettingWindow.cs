/*
 * Settings popup for the debug switches and the game mode. Start copies the two debug flags into
 * their checkboxes. Each frame Update refreshes the "ModeText" label, and when a checkbox no
 * longer matches its flag it flips the flag and plays a click sound. The button handlers either
 * forward to Scene_MenuCube or toggle the mode between HUMAN and CPU.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_SettingWindow : Menu_PopupWindowBase
{

    [SerializeField]
    private GameObject m_DebugMode;

    [SerializeField]
    private GameObject m_UnitDebugMode;
    
	// Use this for initialization
	void Start () {

        m_DebugMode.GetComponent<Simple_CheckBox>().isOn = AppManager.Instance.isDebugMode;
        m_UnitDebugMode.GetComponent<Simple_CheckBox>().isOn = AppManager.Instance.isUnitDebugMode;

    }

    // Update is called once per frame
    void Update()
    {
        // The label is searched by name across the scene every frame, not held in a serialized
        // field, and the next lines throw if no object named "ModeText" exists.
        GameObject objModeText = GameObject.Find("ModeText");
        if (AppManager.Instance.GetGameMode() == eGameMode.HUMAN)
        {
            objModeText.GetComponent<Text>().text = "MODE:Human";
        }else
        {
            objModeText.GetComponent<Text>().text = "MODE:CPU";
        }

        // Debug
        {
            bool isDebug = AppManager.Instance.isDebugMode;

            // The checkbox is the side that changes: a mismatch means the user clicked, so the
            // flag is inverted to match and both agree again from the next frame.
            if (m_DebugMode.GetComponent<Simple_CheckBox>().isOn != isDebug)
            {
                AppManager.Audio.PlaySE(eResSE.SE_CLICK);
                AppManager.Instance.isDebugMode = !isDebug;
            }
        }

        // UnitDebug
        {
            bool isUnitDebug = AppManager.Instance.isUnitDebugMode;

            if (m_UnitDebugMode.GetComponent<Simple_CheckBox>().isOn != isUnitDebug)
            {
                AppManager.Audio.PlaySE(eResSE.SE_CLICK);
                AppManager.Instance.isUnitDebugMode = !isUnitDebug;
            }
        }
    }

    public void ClickTitle()
    {
        Scene_MenuCube _scene = Scene_MenuCube.Instance;
        _scene.ClickTitle();
    }

    public void ClickUnitSetting()
    {
        Scene_MenuCube _scene = Scene_MenuCube.Instance;
        _scene.ClickUnitSetting();
    }

    public void ClickSystemDebug()
    {
        Scene_MenuCube _scene = Scene_MenuCube.Instance;
        _scene.ClickSystemDebug();
    }

    public void ClickMode()
    {
        //自分のモードをみて変更する

        if (AppManager.Instance.GetGameMode() == eGameMode.HUMAN)
        {
            // Any mode other than HUMAN switches back to HUMAN.
            AppManager.Instance.SetGameMode(eGameMode.CPU);
        }else
        {
            AppManager.Instance.SetGameMode(eGameMode.HUMAN);
        }
    }
}
