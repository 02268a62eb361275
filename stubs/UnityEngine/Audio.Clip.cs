// Stand-in for the Unity engine, written for this project; not the engine.
using System;

namespace UnityEngine
{
    /// <summary>A sound's name and length; there is no sample data.</summary>
    public sealed class AudioClip : Object
    {
        private float clipLength;

        private AudioClip()
        {
        }

        /// <summary>Length in seconds.</summary>
        public float length
        {
            get { return clipLength; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (lengthSamples < 0 || channels <= 0 || frequency <= 0)
            {
                throw new ArgumentException("AudioClip.Create needs lengthSamples >= 0, channels > 0 and frequency > 0.");
            }
            var clip = new AudioClip();
            clip.name = name;
            clip.clipLength = (float)lengthSamples / frequency;
            return clip;
        }

        // Stand-in only: a clip of the given length in seconds (mono, 44100 Hz), for the host and tests.
        public static AudioClip Create(string name, float lengthSeconds)
        {
            if (lengthSeconds < 0f)
            {
                throw new ArgumentException("An AudioClip length must not be negative.");
            }
            const int rate = 44100;
            var clip = Create(name, (int)Math.Round(lengthSeconds * rate), 1, rate, false);
            clip.clipLength = lengthSeconds;
            return clip;
        }
    }
}
