/// <summary>
/// Sound effect ids of timed UI events.
/// </summary>
public enum EventIDPreference
{
    // Tick of each second of the relive countdown.
    UI_NSECOND = 20,
}
