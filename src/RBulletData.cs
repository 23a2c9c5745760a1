/// <summary>
/// A row of the bullet table (Data/Bullet). Speeds are along the bullet's direction; _Atk is in
/// hundredths of damage.
/// </summary>
public class RBulletData
{
    public ushort _ID;
    public string _Name;
    public int _PicID;               //index in CharacterManager.m_BulletSprites
    public int _BgColorIndex;        //1-based into BULLET_COLORS, 0 for none
    public float _ColliderX;
    public float _ColliderY;
    public float _BulletMoveSpeedX;
    public float _BulletMoveSpeedY;
    public float _BulletAcceSpeedX;
    public float _BulletAcceSpeedY;
    public float _BulletSize;        //百分比
    public float _BulletRotateSpeed;
    public bool _IsRotateOnDirect;   //是否自转
    public bool _IsAlwaysFollowing;  //是否一直追踪
    public bool _IsTurnToTarget;     //是否转向目标
    public float _ShakeRadius;
    public bool _IsThrough;          //穿透
    public int _Atk;
}
