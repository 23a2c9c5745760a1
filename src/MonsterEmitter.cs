/*
 * Spawns monsters of one ID at a point on a timer while enabled, and destroys its own object after
 * m_DestoryTime hundredths of a second. OnEnable picks either grouped firing, where SendOutGroup
 * schedules m_InnerCount SendOut calls per interval, or a single repeating SendOut. Each SendOut
 * builds a Boss for IDs above 9000, a missile Monster, or a plain Monster with an HP bar, placed
 * at m_Position and optionally moved to m_TargetPoint. In missile mode a warning effect is shown
 * and, while following, both it and the spawn point track the main player's x.
 */
using UnityEngine;


public class MonsterEmitter : MonoBehaviour
{
    //属性数据,由外部脚本设定;

    //本地坐标,相对父节点
    private Transform m_Trans = null;                                           //自身引用;
    public Vector2 m_Position = Vector2.zero;
    private float m_ParentAngle = 0;
    public int m_InGroupDelayTime = 0;                                          //子组内延迟发射时间;
    public int m_InGroupIntervalTime = 0;                                       //子组内怪物发射间隔时间;
    public int m_OutGroupIntervalTime = 0;                                      //组间怪物发射间隔时间;
    /// <summary>
    /// 2000 hundredths is 20 s.
    /// </summary>
    public int m_DestoryTime = 2000;                                            //(默认为2000)发射器销毁时间,单位为0.01秒;
    public int m_InnerCount = 3;                                                //(默认为3个)单次怪物发射数;
    //生物ID,速度,开关(待扩展怪物池idx)

    public int m_MonsterID  = 1001;
    public Vector2 m_MonsterMoveSpeed = Vector2.zero;
    public Vector2 m_MonsterAcceSpeed = Vector2.zero;
 
    //移动方向,目标点

    public Vector2 m_TargetPoint = Vector2.zero;
    public float m_IntoSpeed = 100.0f;                                          //默认所有敌机进入的初速度相同;


    //越界回弹点.
    public bool m_MoveBackOpenX = false;
    public bool m_MoveBackOpenY = false;
    public Vector2 m_AreaLeftTop = Vector2.zero;
    public Vector2 m_AreaRightDown = Vector2.zero;
   

    //当前发射器是用作当成导弹进行发射的;
    public bool m_IsMissile = false;
    public bool m_IsMissileFollow = false;
    private GameObject m_WarnningEffectObj = null;

    /// <summary>
    /// Awake zeroes all vector settings, so any serialized values are dropped; OnEnable reads
    /// position and timing fields, which must be set before the object is enabled to apply on that
    /// enable.
    /// </summary>
    private void Awake()
    {
        m_Trans = this.transform;
        m_Position = Vector2.zero;
        m_MonsterMoveSpeed = Vector2.zero;
        m_MonsterAcceSpeed = Vector2.zero;

        m_TargetPoint = Vector2.zero;
        m_AreaLeftTop = Vector2.zero;
        m_AreaRightDown = Vector2.zero;
    }

    private void OnEnable()
    {
        //开启一段时间的发射量之后,如果场景(游戏时间未结束)没结束;则销毁;
        Invoke("DestorySelf", m_DestoryTime * 0.01f);


        // A zero position counts as unset, and the world position at enable is used instead.
        if (m_Position == Vector2.zero)
        {
            m_Position = new Vector2(m_Trans.position.x, m_Trans.position.y);
        }

        //如果是导弹，增加预警效果;
        if (m_IsMissile)
        {
            // Effect 3 at the spawn point is the missile warning; it is destroyed after 2 s or on
            // disable.
            m_WarnningEffectObj = Global.EffectMgr.AddEffect(3, new Point(m_Position));
            //开启1秒的导弹跟随;
            if (m_IsMissileFollow)
            {
                Invoke("CancelFollow", 1.0f);
            }

            Invoke("DestoryEffectObj", 2);
        }

        if (m_OutGroupIntervalTime != 0)
        {
            // Both times are in hundredths: a delay of 50 and an interval of 300 start the first
            // group after 0.5 s and repeat it every 3 s.
            InvokeRepeating("SendOutGroup", m_InGroupDelayTime * 0.01f, m_OutGroupIntervalTime * 0.01f);
        }
        else
        {
            // Without a group interval, each monster is sent singly at the inner interval.
            InvokeRepeating("SendOut", m_InGroupDelayTime * 0.01f, m_InGroupIntervalTime * 0.01f);
        }
    }

    private void OnDisable()
    {
        // Cancels every pending Invoke, including the self-destroy timer; the warning effect whose
        // removal is cancelled goes now.
        CancelInvoke();
        DestoryEffectObj();
    }

    private void CancelFollow()
    {
        m_IsMissileFollow = false;
    }

    private void DestoryEffectObj()
    {
        Object.Destroy(m_WarnningEffectObj);
    }

    public void DestorySelf()
    {
        //销毁发射器效果;
        Object.Destroy(this.gameObject);
    }

    public float ParentAngle
    {
        get
        {
            return m_ParentAngle;
        }
        set
        {
            m_ParentAngle = value;
        }
    }

    //关键方法group发射;
    private void SendOutGroup()
    {
        if (m_Trans.parent != null)
        {
            // Stores the parent's z rotation whenever it differs from the last stored angle.
            float pa = m_Trans.parent.eulerAngles.z - m_ParentAngle;
            if (pa != 0)
            {
                m_ParentAngle = m_Trans.parent.eulerAngles.z;
            }
        }

        for (int i = 0; i < m_InnerCount; i++)
        {
            // Spacing is by the inner interval: a count of 3 with interval 50 sends at 0, 0.5 and
            // 1.0 s after the group fires.
            Invoke("SendOut", m_InGroupIntervalTime * 0.01f * i);
        }
    }

    //单次方法发射，待扩展对象池idx;
    private void SendOut()
    {
        InitOneMonster(m_MonsterID);

    }

    private void InitOneMonster(int id)
    {
        //ID大于9000的为Boss;
        if (id > 9000)
        {
            // Bosses join the NPC layer, get no HP bar here, and move to the target if one is set.
            Boss monster = new Boss(id, SpriteType.Boss);
            Global.LayerMgr.GetLayer(LayerType.NPC_LAYER).Add<Boss>(ref monster);
            
            monster.SetLocalPoint(new Point(m_Position));

            // A zero target point means no entry move.
            if (m_TargetPoint != Vector2.zero)
            {
                monster.MoveTo(new Point(m_TargetPoint), m_IntoSpeed);
            }
            
        }
        else if (m_IsMissile)
        {
            Monster monster = new Monster(id);
            // The type is overridden after construction, so the missile ignores player bullets in
            // TriggerEnter; it is neither moved nor given an HP bar.
            monster.SpriteType = SpriteType.Missile;
            Global.LayerMgr.GetLayer(LayerType.NPC_LAYER).Add<Monster>(ref monster);

            monster.SetLocalPoint(new Point(m_Position));
        }
        else
        {
            Monster monster = new Monster(id);
            Global.LayerMgr.GetLayer(LayerType.NPC_LAYER).Add<Monster>(ref monster);
            
            monster.SetLocalPoint(new Point(m_Position));
            
            //如果有目标点，则移动到目标点;
            if (m_TargetPoint != Vector2.zero)
            {
                monster.MoveTo(new Point(m_TargetPoint), m_IntoSpeed);

            }
            //添加怪物血条;
            Global.GUIMgr.AddMonsterHPBar2Target(monster);
        }
    }
    
    void Update()
    {
        //导弹预警效果与发射位置跟随主角横向位置;
        if (m_IsMissileFollow)
        {
            
            // While following, the warning effect and spawn point take the player's x each frame
            // and keep their own y.
            Vector3 playerPos = Global.MainPlayerMgr.CurMainPlayerObj.transform.position;
            Vector3 warnPos = m_WarnningEffectObj.transform.position;
            m_WarnningEffectObj.transform.position = new Vector3(playerPos.x, warnPos.y, warnPos.z);
        
            m_Position = new Vector2(playerPos.x, m_Trans.position.y);

        }
    }
}
