/*
 * Fires bullets on timers while enabled; all time fields are in hundredths of a second. OnEnable
 * schedules self-destruction and either single shots or bursts, and OnDisable cancels them and
 * restores the starting angle. Each shot builds a Bullet at the emitter's position, scales its
 * speed and attack, chooses a target and adds it to the character or NPC bullet layer. Update
 * holds the transform's Z rotation at m_RotateAngle and spins that angle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// 弹射器
/// </summary>
public class Emitter : MonoBehaviour
{
	private Transform m_Trans;

	/*-------给模块传参数----------	*/
	public ushort m_EmitterID;  //发射器id
	public float m_DestoryTime; //弹射器销毁时间
	public float m_RotateAngle;//发射器旋转角度
	public int m_InGroupDelayTime = 100; //小组发射延迟时间
	public int m_InGroupIntervalTime = 100;//小组间子弹间隔时间
	public int m_InnerCount = 3;//小组子弹个数
	public int m_OutGroupIntervalTime;//发射器间间隔时间 
	public int m_RotateSelfSpeed;//发射器自转速度
	public float m_ShakeRadius;  //子弹移动震动半径
	public int m_ShakeTime;  //子弹移动震动频率
	/*-------子弹参数----------*/
	public ushort m_BulletID;   //子弹id
	public int BulletID;   //子弹id
	public ushort m_BulletPicID;   //子弹图片id
	public int m_BulletAtk;  //子弹攻击力
	public float m_BulletShake; //子弹摇摆振幅
	public int m_BulletShakeTime; //摇摆震动时间
	public int m_BulletMoveDirection; //移动方向
	public SpriteType m_BulletSourceType = SpriteType.PlayerBullet; //子弹类型
    public GameObject m_FollowTarget;//子弹追随目标
	public float m_AtkAddition;//攻击力加成
	public float m_SpeedAddition;//射速加成

	private float m_ParentAngle;
	public float ParentAngle
	{
		get { return m_ParentAngle; }
		set { m_ParentAngle = value; }
	}


	void Awake()
	{
		m_Trans = this.transform;
	}

    void OnEnable()
    {
        if(m_DestoryTime > 0)
			Invoke("DestorySelf", m_DestoryTime * 0.01f);

        // A non-zero out-group interval fires bursts every
        // m_OutGroupIntervalTime/(100*m_SpeedAddition) s, so 200 with addition 2 gives 1 s.
        // Otherwise single shots repeat every m_InGroupIntervalTime/100 s.
        if (m_OutGroupIntervalTime <= -float.Epsilon || m_OutGroupIntervalTime >= float.Epsilon)
            InvokeRepeating("ShootGroup", m_InGroupDelayTime * 0.01f, m_OutGroupIntervalTime/(100f*m_SpeedAddition));
		else
            InvokeRepeating("Shoot", m_InGroupDelayTime * 0.01f, m_InGroupIntervalTime * 0.01f);
        // The angle before any spin is saved so OnDisable can undo the rotation Update added.
        beforeAngle = m_RotateAngle;
	}

    float beforeAngle = 0.0f;
	void OnDisable()
	{
        m_RotateAngle = beforeAngle;
        CancelInvoke();
	}

	public void DestorySelf()
	{
		// Destroying the parent group also removes every sibling emitter.
		if(this.gameObject.transform.parent != null)
		{
			Destroy(gameObject.transform.parent.gameObject);
		}

		Destroy(gameObject);
	}

	private void ShootGroup()
	{
		for(int i=0; i<m_InnerCount; i++)
		{
		    // Shot i fires after i intervals; for example, 3 shots with interval 10 fire at 0, 0.1
		    // and 0.2 s.
		    Invoke("Shoot", m_InGroupIntervalTime * 0.01f * i);
		}
	}

	/// <summary>
	/// 发射子弹
	/// </summary>
	private void Shoot()
	{
		StartCoroutine(InitOneBullet(new Point(m_Trans.position.x, m_Trans.position.y)));
	}
	

	/// <summary>
	/// 生成一个子弹
	/// </summary>
	IEnumerator InitOneBullet(Point startPoint)
	{
		//子弹产生震动动画
		if(m_ShakeRadius <= -float.Epsilon || m_ShakeRadius >= float.Epsilon)
			MoveShake(gameObject, m_ShakeRadius, m_ShakeTime * 0.01f);

		if(m_Trans == null) yield break;
		Bullet mBullet = new Bullet(m_BulletID, m_BulletSourceType);
		mBullet.DisplayObject.transform.parent = m_Trans;
		//发射器角度重设子弹方向
        mBullet.MoveDirect = m_RotateAngle;
		// The speed addition scales the bullet's table speed before the hero speed is added below.
		mBullet.MoveSpeed = new Point(mBullet.MoveSpeed.x * m_SpeedAddition, mBullet.MoveSpeed.y * m_SpeedAddition);
		//设置强化
		mBullet.UpdateAddition(m_AtkAddition);
        mBullet.SetScreenPoint(startPoint);
		if(m_BulletSourceType != SpriteType.MonsterBullet) //角色发射子弹
		{
            //速度加成
            if (Global.MainPlayerMgr.IsOpenAddHeroSpeed)
            {
                mBullet.MoveSpeed = new Point(mBullet.MoveSpeed.x + Global.MainPlayerMgr.CurHeroSpeed.x, mBullet.MoveSpeed.y + Global.MainPlayerMgr.CurHeroSpeed.y);
            }
			if(mBullet.IsAlwaysFollowing == true)
			{
				mBullet.ChangeStartDirection(m_BulletMoveDirection);//MoveX不为0则Y会对X有影响
				mBullet.IsAlwaysTurnToTarget = true;
                mBullet.FollowTarget = Global.CharacterMgr.GetNearestMonsterObj();
			}
			else
			{
				//当前发出的子弹加入角色子弹层(自由、穿透子弹)
				mBullet.FollowTarget = m_FollowTarget;
			}
			
			Global.LayerMgr.GetLayer(LayerType.CHARACTER_BULLET_LAYER).Add<Bullet>(ref mBullet);
		}
		else //怪物发射子弹
		{
            mBullet.TurnTo(Global.MainPlayerMgr.CurMainPlayerObj);
            Global.LayerMgr.GetLayer(LayerType.NPC_BULLET_LAYER).Add<Bullet>(ref mBullet);
		}
	}

	/// <summary>
	/// 子弹震动动画
	/// </summary>
	public void MoveShake(GameObject target, float radius=50f, float sTime = 0.5f)
	{
		iTween.MoveAdd(target, iTween.Hash("x", radius, "time", sTime, "islocal", true, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutCirc));
	}

    private void Update()
    {
		// An angle of 0 leaves the transform's rotation untouched.
		if(m_RotateAngle <= -float.Epsilon || m_RotateAngle >= float.Epsilon)
		{
			Vector3 eulerAngleEmitter = new Vector3(m_Trans.eulerAngles.x, m_Trans.eulerAngles.y, m_RotateAngle);
			m_Trans.eulerAngles = eulerAngleEmitter;
		}

		if(m_RotateSelfSpeed <= -float.Epsilon || m_RotateSelfSpeed >= float.Epsilon)
			m_RotateAngle += Time.deltaTime * m_RotateSelfSpeed * 0.2f;
    }
}
