/// <summary>
/// Effect prefab ids ("E" + id in four digits) used by name.
/// </summary>
public enum GameEffectId
{
    // Firework shown on the result screens.
    UIGameEnd = 3102,
}
