/*
 * Opens the shared help window when this element is clicked, passing a title, an info string and a
 * vertical offset. Start registers a PointerClick entry on an EventTrigger. The Set methods fill
 * both strings beforehand with one of three forms: plain text, text prefixed @DIRECT@, or a tag
 * with an ID such as @ITEM@12. These strings are handed to HelpWindow.OpenWindow unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PresetHelpWindow : MonoBehaviour
{
	// Update is called once per frame
	void Update()
	{
	}

	// オフセットは1/5タイプを使用しているので1/1の場合は、5倍にしてください。
    [SerializeField] private float m_OffsetY = 0.2f;	// オフセット指定
    [SerializeField] private string m_TitleLabel = null;	// タイトル
    [SerializeField] private string m_InfoLabel  = null;	// 説明
    
    void Start()
    {
        UnityEngine.EventSystems.EventTrigger et = gameObject.GetComponent<UnityEngine.EventSystems.EventTrigger>();
        if( et == null ){
            et = gameObject.AddComponent<UnityEngine.EventSystems.EventTrigger>();
        }

        if( et.triggers == null ){
            et.triggers = new List<UnityEngine.EventSystems.EventTrigger.Entry>();
        }

        UnityEngine.EventSystems.EventTrigger.Entry entry = new UnityEngine.EventSystems.EventTrigger.Entry();
        entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerClick;
        entry.callback.AddListener( ( x ) => OnMouseClick() );
        et.triggers.Add( entry );
    }

	void OnMouseClick()
	{
		// The EventTrigger fires even when this component is disabled, so disabling it is what
		// turns the help off.
		if ( this.enabled )
		{
			HelpWindow helpWindow;
			helpWindow = AppManager.GetHelpWindow().GetComponent<HelpWindow>();
			helpWindow.OpenWindow( this.gameObject, m_TitleLabel, m_InfoLabel, m_OffsetY );
		}
	}
	
	//
	// メッセージセット
	//
    public void SetMessage( string titleString, string infoString )
    {
		this.m_TitleLabel = titleString;
		this.m_InfoLabel = infoString;
	}

    public void SetDirectMessage( string titleString, string infoString )
    {
		this.m_TitleLabel = "@DIRECT@" + titleString;
		this.m_InfoLabel = "@DIRECT@" + infoString;
	}

	//
	// 効果設定
	//
    public void SetApplyType( eApplyType applyType, int applyID )
    {
		switch ( applyType )
		{
			case eApplyType.ITEM:  {	SetItemMessage( (int)applyID );	}	break;
			case eApplyType.EMBLEM: {	SetEmblemMessage( (int)applyID );	}	break;
			// Units set no message, leaving the previous labels in place.
			case eApplyType.UNIT:	break;
		}
		
		return;
	}
	
	//
	// アイテム用
	//
    public void SetItemMessage( int itemID )
    {
		// Typed messages put the same tag string in both labels.
		this.m_TitleLabel = this.m_InfoLabel = "@ITEM@" + itemID.ToString();
	}
	
	//
	// エンブレム用
	//
    public void SetEmblemMessage( int emblemID )
    {
		this.m_TitleLabel = this.m_InfoLabel = "@EMBLEM@" + emblemID.ToString();
	}
	
	//
	// ランク説明メッセージ
	//
    public void SetRankMessage( int rankID, HelpWindow.RankTypeBitFlag type = HelpWindow.RankTypeBitFlag.TYPE_BATTLE|HelpWindow.RankTypeBitFlag.TYPE_TRAINING )

    {
		// Appends the flag value as an integer after a second @: rank 3 gives @RANK@3@ followed by
		// that number.
		this.m_TitleLabel = this.m_InfoLabel = "@RANK@" + rankID.ToString() + "@" + ((int)type);
	}
	
	//
	// ギミック用
	//
    public void SetFeatureMessage( int featureID )
    {
		this.m_TitleLabel = this.m_InfoLabel = "@FEATURE@" + featureID.ToString();
	}
	
	//
	// ステータス用
	//
    public void SetStatusMessage( int statusID )
    {
		this.m_TitleLabel = this.m_InfoLabel = "@STATUS@" + statusID.ToString();
	}
}
