/// <summary>
/// Kinds of audio; the player body's Sounds child registers as Sound.
/// </summary>
public enum AudioType
{
    Music,
    Sound,
    UISound
}
