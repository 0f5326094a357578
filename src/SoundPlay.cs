/*
 * Plays one clip on this object's AudioSource and can fade its volume in or out frame by frame in
 * Update. When a sound ends, it either destroys its object or just stops the source, depending on
 * SetDestroy. AppManager is told when a named sound starts and, from OnDestroy, when it ends.
 */
using UnityEngine;

public class SoundPlay : MonoBehaviour
{
	private enum eState
	{
		NONE,		// ノーマル再生中.
		FADE_IN,
		FADE_OUT,
	}
	eState m_State;
	float m_StartTime;
	float m_FadeTime;
	string m_Name;
	bool m_bDestroy = true;
	public void SetDestroy(bool enable)
	{
		m_bDestroy = enable;
	}
	public void PlayCore( AudioClip clip, float volume, bool loop )
	{
		enabled = true;
		if (clip != null)
		{
			// If AppManager refuses the clip, nothing plays and the object is marked to be
			// destroyed when it ends.
			if (!AppManager.Instance.SoundStart(clip.name)) {
				SetDestroy(true);
				return;
			}
			m_Name = clip.name;
		} else {
			Debug.Log ("NULL SE!!");
		}

		AudioSource source = GetComponent<AudioSource>();
		source.clip = clip;
		source.loop = loop;
		source.volume = volume;
		source.Play();

		m_State = eState.NONE;
	}


	public void SetVolume(float _volume)
	{
		// まずは単純に設定.
		AudioSource source = GetComponent<AudioSource>();
		source.volume = _volume;
	}

	public void PlayFade( AudioClip clip, float fadeTime )
	{
		PlayCore( clip, 0.0f, true );

		m_State = eState.FADE_IN;
		m_StartTime = Time.time;
		m_FadeTime = fadeTime;
	}

	public void Play( AudioClip clip )
	{
		// ノーマル再生.
		PlayCore( clip, 1.0f, false );
	}

	public void PlayLoop( AudioClip clip )
	{
		// ノーマル再生.
		PlayCore( clip, 1.0f, true );
	}


	public void Stop()
	{
		End();
	}

	public void StopFade(float fadeTime)
	{
		m_State = eState.FADE_OUT;
		m_StartTime = Time.time;
		m_FadeTime = fadeTime;
	}

	private void End()
	{
		AudioSource source = GetComponent<AudioSource>();

		if(m_bDestroy)
		{
			Destroy(this.gameObject);
		}
		else
		{
			if (source.isPlaying) {
				enabled = false;
				source.Stop ();	
			}
		}
	}

	void OnDestroy()
	{
		if (AppManager.IsInstance ()) {
			AppManager.Instance.SoundEnd (m_Name);
		}
	}

	void Update()
	{
		AudioSource source = GetComponent<AudioSource>();

		switch (m_State) {
		case eState.FADE_IN:
			{
				// Volume rises linearly with elapsed time: with a 2 second fade, 0.5 seconds in
				// gives 0.25; the target is always 1.0, whatever volume was set before.
				float diff = (Time.time - m_StartTime)/m_FadeTime;
				if (diff < 1.0f) {
					source.volume = diff;
				} else {
					source.volume = 1.0f;
					m_State = eState.NONE;
				}
			}
			break;
		case eState.FADE_OUT:
			{
				float diff = (Time.time - m_StartTime)/m_FadeTime;
				if (diff < 1.0f) {
					// Fade-out starts from 1.0, not from the current volume.
					source.volume = 1.0f - diff;
				} else {
					source.volume = 0.0f;
					End ();
					return;
				}
			}
			break;
		}

		// A one-shot clip ends itself once the source has stopped playing.
		if (!source.loop && !source.isPlaying) {
			End ();
		}
	}
}
