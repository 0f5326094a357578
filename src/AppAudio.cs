/*
 * Keeps per-group mixer volumes and mute flags, and plays music, jingles and sound effects through
 * three AudioSources. Each VolumeGroup maps a 0–1 setting onto an exposed mixer parameter in
 * decibels between -80 and 0, scaled by the level the mixer held at startup. Start reads those
 * startup levels first and then applies the saved mute options. m_VolumeGroup and m_Audio are both
 * indexed by enum values, so their element order must match eVolGroup and eAudio.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AppAudio : MonoBehaviour
{
    [SerializeField] private AudioMixer m_AudioMixer = null;

    public void SetVolume(eVolGroup vg, float value)
    {
        m_VolumeGroup[(int)vg].SetVolume(m_AudioMixer, value);
    }
    public float GetVolume(eVolGroup vg)
    {
        return m_VolumeGroup[(int)vg].GetVolume();
    }

    public bool IsMute(eVolGroup vg)
    {
        return m_VolumeGroup[(int)vg].IsMute();
    }
    public void SetMute(eVolGroup vg, bool mute)
    {
        m_VolumeGroup[(int)vg].SetMute(m_AudioMixer, mute);
    }

    private void Start()
    {
        for (int i = 0; i < (int)eVolGroup.NUM; ++i)
        {
            m_VolumeGroup[i].Init(m_AudioMixer);
        }
        // The jingle group follows the BGM mute option; no separate jingle option is read here.
        SetMute(eVolGroup.VOL_BGM, AppPlayerPrefs.Data.m_Option_MuteBGM);
        SetMute(eVolGroup.VOL_JINGLE, AppPlayerPrefs.Data.m_Option_MuteBGM);
        SetMute(eVolGroup.VOL_SE, AppPlayerPrefs.Data.m_Option_MuteSE);
    }

    class VolumeGroup
    {
        const float c_Vol_Min = -80;
        const float c_Vol_Max = 0;

        public string m_ParamName;
        public bool m_Mute = false;
        public float m_DefVol = 1.0f;
        public float m_NowVol = 1.0f;

        public VolumeGroup(string paramName)
        {
            m_ParamName = paramName;
        }
        public void Init(AudioMixer mixer)
        {
            float vol = c_Vol_Min;
            mixer.GetFloat(m_ParamName, out vol);
            // Converts the mixer's current decibel value to a 0–1 factor. For example, -20 dB
            // gives (-20 + 80) / 80 = 0.75, which then scales every volume this group is set to.
            m_DefVol = (vol - c_Vol_Min) / (c_Vol_Max - c_Vol_Min);
        }

        void SetVolumeCore(AudioMixer mixer, float vol)
        {
            // Interpolation is linear in decibels, so 0.375 becomes -50 dB and 0 becomes -80 dB.
            var newVol = Mathf.Lerp(c_Vol_Min, c_Vol_Max, vol);
            mixer.SetFloat(m_ParamName, newVol);
        }
        public float GetVolume()
        {
            return m_NowVol;
        }
        public void SetVolume(AudioMixer mixer, float vol)
        {
            m_NowVol = vol;
            // While the group is muted, the new level is only stored and is applied when SetMute
            // turns mute off. With a default of 0.75 and vol 0.5, the mixer receives 0.375, which
            // is -50 dB.
            if (m_Mute == false)
            {
                SetVolumeCore(mixer, m_DefVol * m_NowVol);
            }
        }

        public bool IsMute()
        {
            return m_Mute;
        }
        public void SetMute(AudioMixer mixer, bool mute)
        {
            // A call with the flag already in effect does nothing, so Start's mute calls leave
            // groups whose option is off unchanged.
            if (m_Mute != mute)
            {
                m_Mute = mute;
                if (m_Mute == true)
                {
                    SetVolumeCore(mixer, 0.0f);
                }
                else
                {
                    SetVolumeCore(mixer, m_DefVol * m_NowVol);
                }
            }
        }
    }
    VolumeGroup[] m_VolumeGroup = new VolumeGroup[]
    {
        new VolumeGroup("Vol_Master"),
        new VolumeGroup("Vol_BGM"),
        new VolumeGroup("Vol_Jingle"),
        new VolumeGroup("Vol_SE"),
    };

    [SerializeField]
    private AudioSource[] m_Audio = new AudioSource[3];

    [SerializeField]
    private AudioClip[] m_ResSE = new AudioClip[19];

    public AudioMixerGroup GetAudioMixerGroup(eAudio outType)
    {
        return m_Audio[(int)outType].outputAudioMixerGroup;
    }

    public void PlayBGM(AudioClip clip)
    {
        // A null clip replays whatever clip the BGM source already holds.
        if (clip != null)
        {
            m_Audio[(int)eAudio.BGM].clip = clip;
        }
        m_Audio[(int)eAudio.BGM].Play();
    }
    public bool IsPlayBGM()
    {
        return m_Audio[(int)eAudio.BGM].isPlaying;
    }
    public string GetNameBGM()
    {
        if (IsPlayBGM() == true)
        {
            return m_Audio[(int)eAudio.BGM].clip.name;
        }
        // Returns null whenever the BGM source is not playing, even if it holds a clip.
        return null;
    }
    public void StopBGM()
    {
        m_Audio[(int)eAudio.BGM].Stop();
    }

    public void PlayJingle(AudioClip clip)
    {
        m_Audio[(int)eAudio.Jingle].PlayOneShot(clip);
    }
    public bool IsPlayJingle()
    {
        return m_Audio[(int)eAudio.Jingle].isPlaying;
    }
    public void StopJingle()
    {
        m_Audio[(int)eAudio.Jingle].Stop();
    }

    public void PlaySE(AudioClip clip)
    {
        // When the clip differs from the last one, the SE source is stopped if it is playing and
        // then given the new clip. The same clip again is layered through PlayOneShot without a
        // stop.
        if (m_Audio[(int)eAudio.SE].clip != clip)
        {
            if (m_Audio[(int)eAudio.SE].isPlaying == true)
            {
                m_Audio[(int)eAudio.SE].Stop();
            }
            m_Audio[(int)eAudio.SE].clip = clip;
        }
        m_Audio[(int)eAudio.SE].PlayOneShot(clip);
    }
    public void PlaySE(eResSE se)
    {
        PlaySE(m_ResSE[(int)se]);
    }
    public bool IsPlaySE()
    {
        return m_Audio[(int)eAudio.SE].isPlaying;
    }
}
