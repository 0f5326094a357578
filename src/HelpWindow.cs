/*
 * Shows a help popup next to a UI element. OpenWindow resolves the title and body through
 * ConvertLabel and joins them, with the title in color. It sizes the text and the window from the
 * text's preferred size. It then places the window beside baseObject, keeps it inside the right
 * screen edge, and puts it below or above the element depending on how high the element sits.
 * Update closes the window when the start input fires.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///wBv
/// </summary>
public class HelpWindow : MonoBehaviour
{
	/// <summary>
	/// Reference screen size in pixels, divided by 100 when compared with world positions, so the
	/// right edge is at 3.84 units.
	/// </summary>
	Vector2 guiScreenSize = new Vector2(384.0f, 680.0f);

	public enum RankType
	{
		NONE,		///<2
		PROMOTED,	///<͂E
		DEMOTED,	///<~߂E
	}

	/// <summary>
	/// The first three bits come from RankType: NONE is 1, PROMOTED is 2 and DEMOTED is 4.
	/// </summary>
	public enum RankTypeBitFlag
	{
		NONE		= 0x01 << (int)RankType.NONE,
		PROMOTED	= 0x01 << (int)RankType.PROMOTED,
		DEMOTED		= 0x01 << (int)RankType.DEMOTED,
		SAME			= 0x01 << 3,
		NEXT			= 0x01 << 4,
		NAME			= 0x01 << 5,
		MIN_MAX_SCORE	= 0x01 << 6,
		TYPE_BATTLE		= 0x01 << 7,
		TYPE_TRAINING	= 0x01 << 8,
		ALL			= 0x7FFFFFFF,
	};

	private enum eStringType
	{
		Title,
		Info
	};

	[SerializeField]
	private Text m_Text;


    ///<summary>
    ///X^[gt
    ///</summary>
    ///<returns></returns>
    void Update()
	{
		if( AppManager.Input.IsStart() ){
			this.CloseWindow();
		}
	}


	///<summary>
	///x̕R[h
	///</summary>
	///<returns></returns>
	private string ConvertLabel( string inString, eStringType type )
	{
		// Stays empty when inString is empty or when a referenced ITEM, EMBLEM or RANK record is
		// not found.
		string _value = ""; 
		if( inString.StartsWith("@") ){
			// The leading '@' makes the first element empty: "@ITEM@12" splits into "", "ITEM" and
			// "12", so the kind is at index 1 and the id at index 2.
			string[] split = inString.Split('@');
			if( split[1] == "ITEM" ){
				M_ITEM item = M_ITEM_DICT.Instance.Find(int.Parse(split[2]));
				if( null != item ){
					switch( type ){
						case eStringType.Title:{
							_value = item.GetName();
							if( item.GetItemType() == M_ITEM.eItemType.CONSUME ){
								_value += string.Format( " ({0}{1:D})",
									M_MESSAGE_MULTI_DICT.GetText( "mesShop_NumHave" ),
									AppManager.UserData.GetHaveItemNum( item.m_ItemID )
								);
							}
						}break;
						case eStringType.Info:{
							_value = item.GetInfo();
						}break;
					}
				}
			}else
			if( split[1] == "EMBLEM" ){
				M_EMBLEM emb = M_EMBLEM_LIST.Instance.FindID( int.Parse(split[2]) );
				if( null != emb ){
					switch( type ){
						case eStringType.Title:{
							_value = emb.GetName();
						}break;
						case eStringType.Info:{
							_value = emb.GetInfo();
						}break;
					}
				}
			}else
			if( split[1] == "RANK" ){
				M_ARENA_BATTLE model = M_ARENA_BATTLE_LIST.Instance.FindID(int.Parse(split[2]));
				if( null != model ){
					switch( type ){
						case eStringType.Title:{
							_value = model.GetName();
						}break;
						case eStringType.Info:{
							// ڎģrbg
							RankTypeBitFlag rankType = (RankTypeBitFlag)int.Parse(split[3]);
							if( (rankType & RankTypeBitFlag.PROMOTED) != 0 ){
								_value = string.Format(M_MESSAGE_MULTI_DICT.GetText( "mesRank_Rule_Promotion" ));
								if( model.m_PromotedPer == 0 ){
									_value += string.Format(M_MESSAGE_MULTI_DICT.GetText( "mesRank_Rule_None" ));
								}else{
									_value += string.Format(M_MESSAGE_MULTI_DICT.GetText( "mesRank_Rule_Promotion_Ratio" ), model.m_PromotedPer );
								}
							}
							if( (rankType & RankTypeBitFlag.DEMOTED) != 0 ){
								if( (rankType & RankTypeBitFlag.PROMOTED) != 0 ){
									_value += "\n";
								}

								_value += string.Format(M_MESSAGE_MULTI_DICT.GetText( "mesRank_Rule_Demoted" ));
								if( model.m_DemotedPer == 0 ){
									_value += string.Format(M_MESSAGE_MULTI_DICT.GetText( "mesRank_Rule_None" ));
								}else{
									_value += string.Format(M_MESSAGE_MULTI_DICT.GetText( "mesRank_Rule_Demoted_Ratio" ), model.m_DemotedPer );
								}
							}
						}break;
					}
				}
			}else
			if( split[1] == "FEATURE" ){
				switch( type ){
					case eStringType.Title:{
						// The id follows a literal 0, so id 3 reads mesCstatus_UnitType_03.
						_value = M_MESSAGE_MULTI_DICT.GetText("mesCstatus_UnitType_0" + split[2]);
					}break;
					case eStringType.Info:{
						_value = M_MESSAGE_MULTI_DICT.GetText("mesCstatus_UnitType_0" + split[2] + "_help1");
					}break;
				}
			}else
			if( split[1] == "STATUS" ){
				switch( type ){
					case eStringType.Title:{
						// The id is left-padded to two digits, so 3 becomes mesCstatus_200_03.
						_value = M_MESSAGE_MULTI_DICT.UI.FindText( "mesCstatus_200_" + split[2].ToString().PadLeft(2, '0') );
					}break;
					case eStringType.Info:{
						_value = M_MESSAGE_MULTI_DICT.UI.FindText( "mesCstatus_200_" + split[2].ToString().PadLeft(2, '0') + "_help" );
					}break;
				}
			}else
			if( split[1] == "DIRECT" ){
				// DIRECT shows the text after the second '@' as is; an unknown kind shows the
				// whole input unchanged.
				_value = split[2];
			}else{
				_value = inString;
			}
		}else
		if( !string.IsNullOrEmpty(inString) ){
			_value = M_MESSAGE_MULTI_DICT.GetText(inString);
		}
		return _value; 
	}


	/// <summary>
	/// ウィンドウを開く
	/// </summary>
	public void OpenWindow( GameObject baseObject, string titleString, string infoString, float offsetY )
	{
		AppManager.Audio.PlaySE( eResSE.SE_WIN_OPEN );

		this.gameObject.SetActive( true );

		titleString = ConvertLabel( titleString, eStringType.Title );
		infoString = ConvertLabel( infoString, eStringType.Info );

		string jointString = "";
		// The newline is added only when both parts are present.
		if( !string.IsNullOrEmpty(titleString) ){
			jointString += string.Format( "<color=#eba102>{0}</color>", titleString );
			if( !string.IsNullOrEmpty(infoString) ){
				jointString += "\n";
			}
		}
		if( !string.IsNullOrEmpty(infoString) ){
			jointString += infoString;
		}

		m_Text.text	= jointString;
		// The text is sized first because the window size below is derived from its preferred
		// size.
		m_Text.rectTransform.sizeDelta = new Vector2( m_Text.preferredWidth, m_Text.preferredHeight );


		// GUI以外で計算
		Vector3 pos = baseObject.transform.position;
		Transform trans;
		// Walks up from baseObject and subtracts the position of the first Camera found; the
		// topmost transform is not tested, because the loop ends when a transform has no parent.
		for( trans = baseObject.transform; trans.parent != null; trans = trans.parent ){

			Camera no_gui_camera = trans.GetComponent<Camera>();
			if( no_gui_camera != null ){
				pos -= no_gui_camera.transform.position ;
				break;
			}
		}
		pos.z = 0.0f;

		// Adds a 50 pixel margin and converts to units, so 250 by 80 pixels of text gives 3.0 by
		// 1.3 units, which is later set back as 300 by 130 pixels.
		float width = (m_Text.preferredWidth + 50.0f) / 100.0f;
		float height = (m_Text.preferredHeight + 50.0f) / 100.0f;

		RectTransform rectTransform = baseObject.GetComponent<RectTransform>();
		Vector2 baseTransSize = new Vector2( rectTransform.rect.width / 100.0f, rectTransform.rect.height / 100.0f );
		Vector2 baseTransSclae = new Vector2( rectTransform.lossyScale.x * 100.0f, rectTransform.lossyScale.y * 100.0f );
		Vector2 baseTransPivot = new Vector2( rectTransform.pivot.x, rectTransform.pivot.y );

		// 位置補正
		pos.x += width / 2.0f - ( baseTransSize.x * baseTransPivot.x * baseTransSclae.x );
		// Any overhang of the window's right edge past 3.84 units is subtracted from x.
		float verOverX = (pos.x + (width / 2.0f)) - (guiScreenSize.x / 100.0f);
		if( verOverX > 0.0f ){
			pos.x -= verOverX;
		}
		pos.y = pos.y + offsetY;
		// The threshold is -1.7 units, a quarter of 6.8. Elements above it get the window below
		// them and lower ones get it above them, shifted by half the window height plus the base's
		// pivot-scaled height.
		float screenHalfHaight = (guiScreenSize.y / 100.0f) / 4.0f;
		float aaa = (height / 2.0f) + ( baseTransSize.y * baseTransPivot.y * baseTransSclae.y );
		if( pos.y > -screenHalfHaight ){
			pos.y -= aaa;
		}else{
			pos.y += aaa;
		}
 
		this.transform.position = pos;

		this.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2( width * 100, height * 100 );
		this.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2( width * 100, height * 100 );
	}


	/// <summary>
	/// ウィンドウを閉じる
	/// </summary>
	private void CloseWindow()
	{
		this.gameObject.SetActive( false );
	}

}
