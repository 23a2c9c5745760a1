/// <summary>
/// A row of the stage table (Data/SceneLevel), one per stage of the stage select screen. Wave i
/// adds monster emitter group _MonsterEmitterIDs[i] _WaveTimes[i] hundredths of a second after the
/// fight starts; the last wave brings the boss _BossID.
/// </summary>
public class RSceneLevelData
{
    /// <summary>
    /// Values of SceneLevel._State.
    /// </summary>
    public static class STATE
    {
        public const int Lock = 0;   //未开启
        public const int Open = 1;   //开启
        public const int Load = 3;   //loading; no stage is saved in it (2 is passed), so a fight's plot always plays
    }

    public int _ID;                  //chapter * 10 + stage
    public int _OutLevel;
    public int _InnerLevel;
    public int _LevelParam;          //difficulty, multiplies scores
    public int _ReliveTime;          //relives allowed
    public int[] _MonsterEmitterIDs;
    public int[] _WaveTimes;
    public int _BossID;
}
