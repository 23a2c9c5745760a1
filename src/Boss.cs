/*
 * Runs a boss enemy. On creation it records its arrival time, names the boss in the fight form,
 * hooks the trigger and shoot-animation events, and allows only emitter group 0 to fire. Each HP
 * change refreshes the HP bar and the animator and decides which emitter groups are allowed, by HP
 * band. A shoot animation's start activates one allowed group, and its end deactivates them all.
 * At zero HP the kill is scored from the time since arrival, and a boss still alive past
 * m_MustDeadTime fires a one-time dead-fire emitter.
 */
using UnityEngine;

public class Boss : Monster
{
    /// <summary>
    /// Realtime timestamp of the boss's arrival; both the kill-time score and the must-dead timer
    /// measure from it.
    /// </summary>
    protected float m_BossComeTime;
    protected float m_BossKilledTime;

    /// <summary>
    /// Set once the dead-fire emitter has been added, so UpdateLifeTime never adds it again.
    /// </summary>
    protected bool m_playerMustDead;

    /// <summary>
    /// Latched true the first time HP falls to 30% or below, so the angry effect is added only
    /// once.
    /// </summary>
    protected bool m_IsAngryState;
    /// <summary>
    /// boss击杀等级
    /// </summary>
    protected int m_BossKillLevel;

    /// <summary>
    /// 控制发射允许的标志
    /// </summary>
    protected bool[] m_EmiterEnabled = new bool[ConstPreference.Max_MonsterEmitter_Num];
    /// <summary>
    /// Seconds after arrival before the dead-fire emitter is added.
    /// </summary>
    protected float m_MustDeadTime = 30f;

    /// <summary>
    /// 不同阶段发射子弹的状态
    /// </summary>
    protected EmitterGroup[] BEmitterGroupList = new EmitterGroup[ConstPreference.Max_MonsterEmitter_Num];

    protected Boss() { }

    public Boss(int id, SpriteType type = SpriteType.Boss):base()
    {
        m_ID = (ushort)id;
        m_Type = type;
        m_BelongLayer = LayerType.NPC_LAYER;
        InitMonster();
        m_BossComeTime = Time.realtimeSinceStartup;
        // Pic IDs from 9100 up all share the 9100 name entry, IDs 9001 to 9099 use their own, and
        // 9000 or below leave the name unchanged.
        if (mData._PicID >= 9100)
        {
            Global.GUIMgr.UpdateFightFormBossName(9100);
        }
        else if (mData._PicID > 9000)
        {
            Global.GUIMgr.UpdateFightFormBossName(mData._PicID);
        }
        dispatcher = m_DisplayObject.GetComponent<EventDispatcher>();
        if (dispatcher != null)
        {
            dispatcher.TriggerEnter += this.TriggerEnter;
            dispatcher.TriggerExit += this.TriggerExit;
        }

        //event
        AnimEventDispatcher animDispatcher = m_DisplayObject.GetComponentInChildren<AnimEventDispatcher>();
        if (animDispatcher != null)
        {
            animDispatcher.ShootAnimEnter += HandleShootAnimEnter;
            animDispatcher.ShootAnimExit += HandleShootAnimExit;
        }
        m_Animator = DisplayObject.GetComponentInChildren<Animator>();
        //enableEmitter
        InitEmitterGroup();
    }

    /// <summary>
    /// Only group 0 is allowed at start, so the first shoot animation uses group 0 until an HP
    /// change rewrites the flags.
    /// </summary>
    private void InitEmitterGroup()
    {
        for (int i = 0; i < m_EmiterEnabled.Length;i++ )
        {
            m_EmiterEnabled[i] = false;
        }
        m_EmiterEnabled[0] = true;
    }

    /// <summary>
    /// True when no group is allowed; ChooseEnableEmitter uses this to fall back to group 0.
    /// </summary>
    private bool CheckEmitterAllClosed()
    {
        bool isAnyEnabled = false;
        for (int i = 0; i < m_EmiterEnabled.Length; i++)
        {
            isAnyEnabled = isAnyEnabled || m_EmiterEnabled[i];
        }
        return !isAnyEnabled;
    }

    /// <summary>
    /// Builds one emitter object per slot: group IDs above 30000 come from the character manager's
    /// monster emitters and the others from AddBulletEmitter. Each one is placed at its table
    /// offset and left inactive until EnableOneEmitter turns it on, and its HP band is stored for
    /// UpdateHPPercent.
    /// </summary>
    protected override void BulletEmitterInit(RMonsterData data)
    {
        //初始化boss怪物的发射组合
        for (int i = 0; i < ConstPreference.Max_MonsterEmitter_Num; i++)
        {
            if (data._BEGroupIDs[i] > 30000)
            {
                m_EmitterGroupObj = Global.CharacterMgr.AddMonsterEmitter(data._BEGroupIDs[i], m_DisplayObject);
            }
            else
            {
                m_EmitterGroupObj = AddBulletEmitter(data._BEGroupIDs[i], 1f, 1f,
                0, SpriteType.MonsterBullet, 0);
            }
            
            m_EmitterGroupObj.transform.localPosition = new Vector3(data._PosX[i], data._PosY[i], 0);
            m_EmitterGroupObj.SetActive(false);
            BEmitterGroupList[i].EmitterGroupObj = m_EmitterGroupObj;
            BEmitterGroupList[i].EnableHP = data._EnableHP[i];
            BEmitterGroupList[i].DisableHP = data._DisableHP[i];
        }
    }

    /// <summary>
    /// boss属性设置专用
    /// </summary>
    public override int HP
    {
        get
        {
            return m_HP;
        }
        set
        {
            //不是存活状态则不再计算生命;
            if (!m_IsLive)
            {
                return;
            }
            // Values above max HP are clamped, so healing cannot exceed m_MaxHP; negative values
            // pass through and are zeroed below.
            m_HP = (value > m_MaxHP) ? m_MaxHP : value;
            UpdateHPPercent();
            // The death sequence runs once, because m_IsLive turns false here and the early return
            // above blocks every later set.
            if (m_HP <= 0)
            {
                m_HP = 0;
                m_IsLive = false;

                //产生掉落物
                Main.Instance.StartCoroutine(CreateDrapItem());
                Global.AudioMgr.PlayEOM(16, true);
                //移除所有的效果

                Global.EffectMgr.RemoveAllEffects(DisplayObject);

                //更新击杀信息
                BossKillDataHandle();
                //触发boss死亡消息
                Global.CharacterMgr.OnBossDead();

                //创建声效
                Global.AudioMgr.PlayEOM(18, false);

                //播放boss死亡爆炸特效
                Global.EffectMgr.AddEffect(3115, m_ScreenPos);

            }
        }

    }

    //根据击杀时间来处理数据
    private void BossKillDataHandle()
    {
        // Seconds the fight lasted: arriving at 100.0 and dying at 118.5 gives 18.5, which is
        // checked against the SS, S, A and B limits in that order. A time above B leaves
        // m_BossKillLevel at its previous value.
        m_BossKilledTime = Time.realtimeSinceStartup - m_BossComeTime;
        //处理击杀时间得分
        if (m_BossKilledTime <= m_CurKillData.SS)
        {
            m_BossKillLevel = (int)MonsterLvEnum.BossLv_SS;
        }
        else if (m_BossKilledTime <= m_CurKillData.S)
        {
            m_BossKillLevel = (int)MonsterLvEnum.BossLv_S;
        }
        else if (m_BossKilledTime <= m_CurKillData.A)
        {
            m_BossKillLevel = (int)MonsterLvEnum.BossLv_A;
        }
        else if (m_BossKilledTime <= m_CurKillData.B)
        {
            m_BossKillLevel = (int)MonsterLvEnum.BossLv_B;
        }
        //得分特效
        Global.GUIMgr.AddBossKillEffect(m_ScreenPos, m_BossKillLevel);
        //得分
        int killBossScore = Mathf.FloorToInt(50f * Mathf.Pow(2f, m_BossKillLevel)
            * Global.CharacterMgr.GetSceneLevelParam());
        // The score doubles per level: level 2 with a scene parameter of 1.5 gives floor(50 * 4 *
        // 1.5) = 300. The level also indexes KillLevelNums directly.
        Global.GUIMgr.AddSorceEffect(m_ScreenPos, killBossScore);
        Global.DataMgr.UserData.CurScore += killBossScore;
        //统计击杀的boss数目
        Global.DataMgr.UserData.KilledBossNum ++;
        //统计击杀评分等级数目
        Global.DataMgr.UserData.KillLevelNums[m_BossKillLevel] ++;
    }

    /// <summary>
    /// Acts only while shooting is open: the boss stops moving and activates one allowed group for
    /// the length of the shoot animation, and HandleShootAnimExit restores movement and shuts every
    /// group.
    /// </summary>
    private void HandleShootAnimEnter()
    {
        if (m_IsOpenShoot)
        {
            MoveEnable = false;
            EnableOneEmitter(ChooseEnableEmitter());
        }

    }

    private void HandleShootAnimExit()
    {
        if (m_IsOpenShoot)
        {
            MoveEnable = true;
            CloseEmitter();
        }
    }

    /// <summary>
    /// Picks a random slot and retries recursively until it draws an allowed one; when none is
    /// allowed, it turns slot 0 on and returns 0.
    /// </summary>
    protected int ChooseEnableEmitter()
    {
        int index = 0;
        if (CheckEmitterAllClosed() )
        {
           
            index = 0;
            m_EmiterEnabled[index] = true;
        }
        else
        {
            index = Random.Range(0, ConstPreference.Max_MonsterEmitter_Num);
        }
        if (m_EmiterEnabled[index])
        {
            return index;
        }
        else
        {
            return ChooseEnableEmitter();
        }
    }

    /// <summary>
    /// Activates only the group at index and deactivates the rest, skipping empty slots.
    /// </summary>
    protected void EnableOneEmitter(int index)
    {
        for (int i = 0; i < ConstPreference.Max_MonsterEmitter_Num; i++)
        {
            if (BEmitterGroupList[i].EmitterGroupObj == null)
            {
                continue;
            }
            if (i == index)
            {
                BEmitterGroupList[i].EmitterGroupObj.SetActive(true);
            }
            else
            {
                BEmitterGroupList[i].EmitterGroupObj.SetActive(false);
            }
        }
    }

    protected void CloseEmitter()
    {
        for (int i = 0; i < ConstPreference.Max_MonsterEmitter_Num; i++)
        {
            if (BEmitterGroupList[i].EmitterGroupObj == null)
            {
                continue;
            }
            BEmitterGroupList[i].EmitterGroupObj.SetActive(false);
        }
    }

    private void UpdateAnimState(float curHpPercnet)
    {
        if (m_Animator == null)
        {
            return;
        }
        m_Animator.GetCurrentAnimationClipState(0);
        // HPpercent is a 0 to 1 fraction and is passed to the animator's hpPercent parameter.
        m_Animator.SetFloat("hpPercent", curHpPercnet);
    }

    private void UpdateHPPercent()
    {
        float hpper = HPpercent;
        Global.GUIMgr.UpdateFightFormBossHP(hpper);
        //根据生命值来控制动作状态
        UpdateAnimState(hpper);
        //根据生命值来控制发射组合
        for (int i = 0; i < ConstPreference.Max_MonsterEmitter_Num; i++)
        {
            
            // A group is allowed while the HP percent lies between DisableHP and EnableHP
            // inclusive: with EnableHP 70 and DisableHP 30, 50% allows it, while 80% or 20% does
            // not.
            if ((hpper) * 100f - BEmitterGroupList[i].EnableHP <= 0 &&
                (hpper) * 100f - BEmitterGroupList[i].DisableHP >= 0)
            {
                m_EmiterEnabled[i] = true;
            }
            else
            {
                m_EmiterEnabled[i] = false;
            }

            
        }
        //能大不能大
        if (hpper <= 0.3f && !m_IsAngryState)
        {
            m_IsAngryState = true;
            
            Global.EffectMgr.AddEffect2Target(3146, DisplayObject);
        }

    }

    /// <summary>
    /// The emitter objects are destroyed before the base cleanup, so the dead boss fires no more
    /// bullets.
    /// </summary>
    public override void DestoryObject()
    {
        //增加Boss死亡后不再发出子弹
        for (int i = 0; i < ConstPreference.Max_MonsterEmitter_Num; i++)
        {
            if (BEmitterGroupList[i].EmitterGroupObj != null)
            {
                Object.Destroy(BEmitterGroupList[i].EmitterGroupObj);
            }
        }

        base.DestoryObject();
    }

    public override void Update()
    {
        base.Update();
        UpdateLifeTime();
    }

    /// <summary>
    /// Called every frame from Update. Once more than m_MustDeadTime seconds have passed since
    /// arrival, the dead-fire emitter is added with no parent, and the flag stops any repeat.
    /// </summary>
    private void UpdateLifeTime()
    {
        if (!m_playerMustDead)
        {
            m_TimeNow = Time.realtimeSinceStartup;
            if (m_TimeNow - m_BossComeTime > m_MustDeadTime)
            {
                StartKillingMachine();
                m_playerMustDead = true;
            }
        }
    }


    private void StartKillingMachine()
    {
        //发射子弹，杀掉玩家
        Global.CharacterMgr.AddMonsterEmitter(ConstPreference.DEAD_FIRE_EMITTERID, null);
    }

}
