/// <summary>
/// A row of the bullet emitter table (Data/BulletEmitter): one emitter of group _GroupID. Times
/// are in hundredths of a second.
/// </summary>
public class RBulletEmitterData
{
    public ushort _ID;
    public ushort _GroupID;
    public float _RotateAngle;
    public float _PosX;
    public float _PosY;
    public int _InGroupDelayTime;
    public int _InGroupIntervalTime;
    public int _InnerCount;
    public int _OutGroupIntervalTime;
    public int _RotateSelfSpeed;
    public float _ShakeRadius;
    public int _ShakeTime;
    public ushort _BulletID;
    public int _DestoryTime;         //0 keeps the emitter
}
