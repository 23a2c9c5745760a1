/// <summary>
/// Kill time grades of a monster in seconds: a boss killed within SS gets grade 3, S 2, A 1, B 0.
/// </summary>
public class MonsterKillData
{
    public float SS;
    public float S;
    public float A;
    public float B;
}
