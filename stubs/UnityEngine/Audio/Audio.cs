// Stand-in for Unity's audio (AudioClip, AudioSource, UnityEngine.Audio.AudioMixer/AudioMixerGroup): values are kept, no sound is made.
// A source plays from Play until Stop when looping, else for the clip's length (a blank clip has length 0); PlayOneShot does not count as playing.
using System.Collections.Generic;
using UnityEngine.Audio;
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		bool m_Playing;
		float m_Start;
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public AudioMixerGroup outputAudioMixerGroup;
		public bool isPlaying { get { return m_Playing && clip != null && (loop || Time.realtimeSinceStartup - m_Start < clip.length); } }
		public void Play() { m_Playing = true; m_Start = Time.realtimeSinceStartup; }
		public void Stop() { m_Playing = false; }
		public void PlayOneShot(AudioClip clip) { }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object { }

	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> m_Values = new Dictionary<string, float>();
		public bool SetFloat(string name, float value) { m_Values[name] = value; return true; }
		public bool GetFloat(string name, out float value) { return m_Values.TryGetValue(name, out value); }
	}
}
