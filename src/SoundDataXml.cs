/*
 * Caches audio clips by name: PreloadSoundClip starts asynchronous loads from the sound bundle,
 * and Find returns the cached clip or falls back to a blocking load.
 */
using System.Collections.Generic;
using UnityEngine;


public class SoundDataXml
{
	public AudioClip Find (string name)
	{
		if (m_Dictionary.ContainsKey (name)) {
			return m_Dictionary [name];
		}
		Debug.LogError ("PreloadSound NotFind = " + name);
		AudioClip clip = AssetBundleSystem.LoadBlock_Single<AudioClip> (AssetBundleSystem.eCacheType.Temp, "sound", name);
		if( clip != null )
		{
			// Only a non-null result is cached, so a missing clip is tried again on every call.
			m_Dictionary.Add (name, clip);
		}
		return clip;
	}

	public void	PreloadSoundClipList( AssetBundleSystem.eCacheType cacheType, string[] list )
	{
		if (list == null) {
			return;
		}
		foreach (string name in list) {
			PreloadSoundClip (cacheType, name);
		}
	}

	public void PreloadSoundClip( AssetBundleSystem.eCacheType cacheType, string name )
	{
		if (string.IsNullOrEmpty (name)) {
			return;
		}

		if (m_Dictionary.ContainsKey (name)) {
			return;
		}

		// The null placeholder marks the name as requested, so repeat preloads skip it; until the
		// callback fills it, Find returns null for that name.
		m_Dictionary.Add (name, null);

		try {
			AssetBundleSystem.LoadAsync_Single<AudioClip>( cacheType, "sound", name, ( AudioClip clip ) => {
				m_Dictionary[name] = clip;
			} );
		}
		catch {
			Debug.LogError ("SoundData NotFind = " + name);
		}
	}

	protected Dictionary<string,AudioClip>	m_Dictionary = new Dictionary<string,AudioClip> ();
}
