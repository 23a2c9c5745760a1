/// <summary>
/// Sound effect ids played through AudioManager.PlayEOM (file "eom" + id in three digits).
/// </summary>
public enum SoundEffects
{
    SelectHero = 2,
    DoomsDay = 19,
}
