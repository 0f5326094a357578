/*
 * Routes every AudioSource under this object, inactive ones included, to the SE mixer group once
 * at start, then disables itself.
 */
using UnityEngine;
using UnityEngine.Audio;

public class PresetAudioOutput : MonoBehaviour
{
	void Start()
	{
		this.enabled = false;
	
		// SE
		SetAudioMixerGroupChildrens( eAudio.AUDIO_SE, this.gameObject );
	}
	
	public static void SetAudioMixerGroupChildrens( eAudio type, GameObject go )
	{
		AudioMixerGroup mixGrp = AppManager.Audio.GetAudioMixerGroup( type );
 
		foreach( AudioSource s in go.GetComponentsInChildren<AudioSource>( true ) )
		{
			s.outputAudioMixerGroup = mixGrp;
		}
	}
}
