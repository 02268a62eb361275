// Stand-in for the Unity engine, written for this project; not the engine.
using System;
using UnityEngine.Audio;

namespace UnityEngine
{
    /// <summary>
    /// Plays nothing but keeps time: isPlaying is true from Play until the clip's length has passed
    /// (divided by |pitch|; forever while looping), and while a PlayOneShot sound lasts. Audio runs
    /// on unscaled time, as it is not slowed by Time.timeScale. A source with playOnAwake and a clip
    /// set when it is created (a scene or Instantiate copy) plays from its creation, until Play, Stop
    /// or a new clip is set.
    /// </summary>
    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private int m_Priority = 128;
        [SerializeField] private AudioMixerGroup m_OutputAudioMixerGroup;

        [NonSerialized] private bool controlled;
        [NonSerialized] private bool clipPlaying;
        [NonSerialized] private AudioClip playingClip;
        [NonSerialized] private float clipStartTime;
        [NonSerialized] private float oneShotEndTime = float.NegativeInfinity;

        public AudioSource()
        {
            clipStartTime = Time.unscaledTime;
        }

        /// <summary>Setting a different clip stops the clip that is playing.</summary>
        public AudioClip clip
        {
            get { return m_Clip; }
            set
            {
                if (!ReferenceEquals(value, m_Clip))
                {
                    TakeControl();
                    clipPlaying = false;
                }
                m_Clip = value;
            }
        }

        /// <summary>Clamped to 0..1.</summary>
        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Math.Min(Math.Max(value, 0f), 1f); }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public bool playOnAwake
        {
            get { return m_PlayOnAwake; }
            set { m_PlayOnAwake = value; }
        }

        /// <summary>0 = highest, 256 = lowest; clamped to 0..256.</summary>
        public int priority
        {
            get { return m_Priority; }
            set { m_Priority = Math.Min(Math.Max(value, 0), 256); }
        }

        public AudioMixerGroup outputAudioMixerGroup
        {
            get { return m_OutputAudioMixerGroup; }
            set { m_OutputAudioMixerGroup = value; }
        }

        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled)
                {
                    return false;
                }
                return ClipPlaying() || Time.unscaledTime < oneShotEndTime;
            }
        }

        /// <summary>Plays clip from the start; does nothing without a clip.</summary>
        public void Play()
        {
            TakeControl();
            if (m_Clip == null)
            {
                return;
            }
            clipPlaying = true;
            playingClip = m_Clip;
            clipStartTime = Time.unscaledTime;
        }

        /// <summary>Plays a clip over whatever is playing; isPlaying stays true until it ends.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null)
            {
                return;
            }
            float duration = m_Pitch == 0f ? float.PositiveInfinity : clip.length / Math.Abs(m_Pitch);
            oneShotEndTime = Math.Max(oneShotEndTime, Time.unscaledTime + duration);
        }

        /// <summary>Stops the clip and every one-shot.</summary>
        public void Stop()
        {
            TakeControl();
            clipPlaying = false;
            oneShotEndTime = float.NegativeInfinity;
        }

        private void TakeControl()
        {
            if (!controlled)
            {
                controlled = true;
                if (m_PlayOnAwake && m_Clip != null)
                {
                    // The clip started on creation keeps playing until told otherwise.
                    clipPlaying = true;
                    playingClip = m_Clip;
                }
            }
        }

        private AudioClip CurrentClip()
        {
            return controlled ? playingClip : m_Clip;
        }

        private bool ClipPlaying()
        {
            bool started = controlled ? clipPlaying : m_PlayOnAwake;
            AudioClip current = CurrentClip();
            if (!started || current == null)
            {
                return false;
            }
            if (m_Loop)
            {
                return true;
            }
            if (m_Pitch == 0f)
            {
                return true;
            }
            return (Time.unscaledTime - clipStartTime) * Math.Abs(m_Pitch) < current.length;
        }
    }
}
