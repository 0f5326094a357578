/*
 * Battle debug popup that shows five debug settings as checkboxes. Start copies the current values
 * from the battle scene and the global AI flag into the boxes. Update then writes any box that
 * differs back to its setting, every frame. Both methods do nothing unless a battle scene instance
 * exists, so outside a battle the boxes keep their default state and changes are not saved.
 */
using UnityEngine;
using UnityEngine.UI;

public class Battle_DebugPopup : Menu_PopupWindowBase
{
	#region メンバ変数
	[SerializeField] private GameObject		m_AIExec;
	[SerializeField] private GameObject		m_NetLog;
	[SerializeField] private GameObject		m_DamageNum;
	[SerializeField] private GameObject		m_UnitFlag;
	[SerializeField] private GameObject 	m_TisenDeck;

	//OKボタンが押された時のデリゲート＆イベント
	public delegate void OkClick();
	private OkClick m_OkClick;
	#endregion

	#region アクション
    public void ClickDebugCommand(int no)
    {
        // The popup starts closing with a click sound before the command runs. The command is
        // forwarded only while a battle scene exists.
        AnimClose(eResSE.SE_CLICK);

        if( SingletonSceneBase<Scene_Battle>.IsInstance()){
            SingletonSceneBase<Scene_Battle>.Instance.DebugCommand(no);
        }
    }
    #endregion

    #region MonoBehaviourコールバック
    // Use this for initialization
    void Start()
	{
		// スタート時チェック状態設定.
		if( SingletonSceneBase<Scene_Battle>.IsInstance() ){
			bool bCheck;

			bCheck = AppGlobalParam.m_AIExec;
			m_AIExec.GetComponent<Simple_CheckBox>().isOn = bCheck;

			bCheck = SingletonSceneBase<Scene_Battle>.Instance.IsDebugDeck();
			m_TisenDeck.GetComponent<Simple_CheckBox>().isOn = bCheck;

			bCheck = SingletonSceneBase<Scene_Battle>.Instance.bDebugNetLog;
			m_NetLog.GetComponent<Simple_CheckBox>().isOn = bCheck;

			bCheck = SingletonSceneBase<Scene_Battle>.Instance.bDebugDamageNum;
			m_DamageNum.GetComponent<Simple_CheckBox>().isOn = bCheck;

			bCheck = SingletonSceneBase<Scene_Battle>.Instance.bDebugUnitFlag;
			m_UnitFlag.GetComponent<Simple_CheckBox>().isOn = bCheck;
		}
	}

	//UPDATE CALL
	void Update()
	{
		if( SingletonSceneBase<Scene_Battle>.IsInstance() ){
			// The deck setting is changed by calling Click_DebugDeck instead of assigning it. If
			// that call does not bring IsDebugDeck in line with the box, it is called again on the
			// next frame.
			if( m_TisenDeck.GetComponent<Simple_CheckBox>().isOn != SingletonSceneBase<Scene_Battle>.Instance.IsDebugDeck() ){
				SingletonSceneBase<Scene_Battle>.Instance.Click_DebugDeck();
			}
			if( m_AIExec.GetComponent<Simple_CheckBox>().isOn != AppGlobalParam.m_AIExec ){
				// Each setting is written only when it differs from its box, so the checks cost
				// nothing on frames without a change.
				AppGlobalParam.m_AIExec = m_AIExec.GetComponent<Simple_CheckBox>().isOn;
			}
			if( m_NetLog.GetComponent<Simple_CheckBox>().isOn != SingletonSceneBase<Scene_Battle>.Instance.bDebugNetLog ){
				SingletonSceneBase<Scene_Battle>.Instance.bDebugNetLog = m_NetLog.GetComponent<Simple_CheckBox>().isOn;
			}
			if( m_DamageNum.GetComponent<Simple_CheckBox>().isOn != SingletonSceneBase<Scene_Battle>.Instance.bDebugDamageNum ){
				SingletonSceneBase<Scene_Battle>.Instance.bDebugDamageNum = m_DamageNum.GetComponent<Simple_CheckBox>().isOn;
			}
			if( m_UnitFlag.GetComponent<Simple_CheckBox>().isOn != SingletonSceneBase<Scene_Battle>.Instance.bDebugUnitFlag ){
				SingletonSceneBase<Scene_Battle>.Instance.bDebugUnitFlag = m_UnitFlag.GetComponent<Simple_CheckBox>().isOn;
			}
		}
	}

	public void ClickMask(bool value)
	{
	    // m_Window comes from the base popup class. Its PresetAnimWindow turns input blocking by
	    // the mask on or off.
	    m_Window
	        .GetComponent<PresetAnimWindow>()
	        .MaskBlock(value);
	}
	#endregion
}
