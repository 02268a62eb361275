// Stand-in for the Unity engine, written for this project; not the engine.
namespace UnityEngine.Audio
{
    /// <summary>A mixer asset; holds nothing but its name.</summary>
    public class AudioMixer : Object
    {
    }

    /// <summary>An output group of a mixer; AudioSource keeps a reference to it.</summary>
    public class AudioMixerGroup : Object
    {
    }
}
