/// <summary>
/// Sound effect ids of the pause screen.
/// </summary>
public enum EOM_SFXType
{
    // Tick of the 3-2-1 countdown before the game resumes.
    SFX_COUNT = 20,
}
