/// <summary>
/// A row of the monster emitter table (Data/MonsterEmitter): one MonsterEmitter of group _GroupID
/// (group ids from 30000 up). Times are in hundredths of a second; a zero position means the
/// emitter's own position, a zero target no entry move.
/// </summary>
public class RMonsterEmitterData
{
    public int _ID;
    public int _GroupID;
    public float _PosX;
    public float _PosY;
    public int _InGroupDelayTime;
    public int _InGroupIntervalTime;
    public int _OutGroupIntervalTime;
    public int _DestoryTime;
    public int _InnerCount;
    public int _MonsterID;
    public float _TargetPosX;
    public float _TargetPosY;
    public float _IntoSpeed;
    public bool _MoveBackOpenX;
    public bool _MoveBackOpenY;
    public float _AreaLTX;
    public float _AreaLTY;
    public float _AreaRDX;
    public float _AreaRDY;
    public bool _IsMissile;
    public bool _IsMissileFollow;
}
