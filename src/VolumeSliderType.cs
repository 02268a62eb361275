/// <summary>
/// Volume slider kinds: Music, the zero default, or Sound.
/// </summary>
public enum VolumeSliderType
{
    Music,
    Sound
}
