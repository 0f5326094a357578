/*
 * One page of story scenario text, identified by chapter, episode, half and page, with background,
 * BGM and localized text.
 */
using UnityEngine;


[System.Serializable]
public class M_STORY_SCENARIO {
	public int	m_Chapter = 0;
	public int	m_Episode = 0;
	public int	m_Half = 0;
	public int	m_Page = 0;
		
	public string	m_BG	= "";

	public string	m_BGM	= "";

	[Multiline()]
	public string	m_Text_JP	= "****";
	[Multiline()]
	public string	m_Text_EN	= "****";

	public string	GetText(){ return SingletonMonoBehaviour<AppManager>.Instance.GetLanguageName( this, "m_Text");}
}
