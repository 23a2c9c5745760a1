/// <summary>
/// A row of the monster table (Data/Monster). Ids above 9000 are bosses. Times are in hundredths
/// of a second; the array fields hold Max_MonsterEmitter_Num emitter slots.
/// </summary>
public class RMonsterData
{
    public ushort _ID;
    public string _Name;
    public ushort _PicID;            //prefab "N" + id in four digits
    public int _HP;
    public ushort _DropGroupID;
    public int _StayTime;            //停留时间
    public bool _TurnBackEnableX;    //左右边界反弹
    public bool _TurnBackEnableY;    //上下边界反弹
    public float _MonsterMoveSpeedX;
    public float _MonsterMoveSpeedY;
    public float _MonsterAcceSpeedX;
    public float _MonsterAcceSpeedY;
    public float _MonsterLTPosX;     //移动区域左上
    public float _MonsterLTPosY;
    public float _MonsterRDPosX;     //移动区域右下
    public float _MonsterRDPosY;
    public int _SS;                  //boss kill time grades
    public int _S;
    public int _A;
    public int _B;
    public bool _TargetPlayer;       //朝主角移动
    public ushort[] _BEGroupIDs;     //bullet emitter groups, monster emitter groups above 30000
    public float[] _PosX;            //emitter positions on the monster
    public float[] _PosY;
    public int[] _EnableHP;          //a boss emitter is allowed from _EnableHP% HP
    public int[] _DisableHP;         //down to _DisableHP% HP
}
