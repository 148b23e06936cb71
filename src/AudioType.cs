/// <summary>
/// Kind of sound for AudioManager: each kind has its own source pool, volume and on/off switch.
/// None plays from the BGM pool and, in a search, matches every kind.
/// </summary>
public enum AudioType
{
    None,
    Effect,
    BGM,
    Voice,
}
