/*
 * Plays the jingle once, from Start or a later PlayJingle call, first stopping any jingle already
 * playing. SetAudioClip clears m_OneShot so that a new clip can play.
 */
using UnityEngine;

/// <summary>
/// ジングル再生処理
/// 一回だけしか再生しない
/// </summary>
public class Jingle_OneShot : MonoBehaviour	
{
	[SerializeField]
	private AudioClip m_Jingle;

	private bool m_OneShot;

	public void SetAudioClip( AudioClip audioClip )
	{
		m_OneShot = false;
		m_Jingle = audioClip;
	}

	public void PlayJingle()
	{
		if( !m_OneShot ){
			m_OneShot = true;
			// The flag is set even when nothing plays.
			if( SingletonMonoBehaviour<AppManager>.IsInstance() ){
				if( m_Jingle != null ){
					AppManager.Audio.StopJingle();
					AppManager.Audio.PlayJingle( m_Jingle );
				}
			}
		}
	}

	// Use this for initialization
	void Start () 
	{
		PlayJingle();
	}
}
