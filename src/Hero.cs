using System.Collections;
using UnityEngine;

public class Hero : Character
{
    public RLvUpData CurLvData;
    protected RHeroData Data;

    //技能使用相关
    protected CharacterSkillState m_CurSkillState;      //玩家当前使用哪种技能
    protected float m_CurSkillCDPercent = 1.0f;             //技能cd完成的进度，1表示可以使用技能
    protected float m_lastSkillTime = 4f;                   //最后一次使用技能的时间
    protected bool m_IsSkillCDing;

    protected float m_FrozenTime;                           //定海神针持续的时间

    private int m_PowerLevel;
    private BulletInfo m_bInfo;     //子弹信息

    public Hero()
    {
    }

    public Hero(ushort id, int powerLv = 0)
    {
        if (id <= 0)
        {
            return;
        }
        m_ID = id;
        m_PowerLevel = powerLv;
        m_BelongLayer = LayerType.CHARACTER_LAYER;

        Data = Global.DataMgr.GetHeroDataByID(id);
        CurLvData = Global.DataMgr.GetHeroLvUpData(id, powerLv);
        m_Type = SpriteType.Hero;
        m_Name = string.Format("P{0:D4}", id);

        //专属武器加成
        Equipment allEquipData = Global.DataMgr.UserData.GetAllEquipAdditionalData(id);

        m_MaxHP = CurLvData._AdditionHP + allEquipData._CurHpAddition;
        m_HP = m_MaxHP;
        m_AtkAddition = 0.01f * (CurLvData._AdditionAtk + allEquipData._CurAtkAddition);
        m_AtkSpeedAddition = 1 + 0.01f * (CurLvData._AdditionSpeed + allEquipData._CurSpeedAddition);
        //创建PlayerDisplayObject
        InitHeroObject();
    }

    #region Get,Set
    public bool IsSkillCDing
    {
        get { return m_IsSkillCDing; }
        set { m_IsSkillCDing = value; }
    }

    public float CurSkillCDPercent
    {
        get { return m_CurSkillCDPercent; }
    }

    public CharacterSkillState CurSkillState
    {
        get { return m_CurSkillState; }
        set { m_CurSkillState = value; }
    }

    public int PowerLevel
    {
        get { return m_PowerLevel; }
        set
        {
            if (value > ConstPreference.MAX_HERO_POWERLV)
            {
                m_PowerLevel = ConstPreference.MAX_HERO_POWERLV;
            }
            else
            {
                m_PowerLevel = value;
            }

            UpdateHeroLv(m_PowerLevel);
#if UNITY_EDITOR
            Debug.Log("英雄等级:" + m_PowerLevel);
#endif
        }
    }

    public override int HP
    {
        get { return m_HP; }
        set
        {
            //受到伤害，显示伤害页面
            if (m_HP > value)
            {
                Global.GUIMgr.AddEffect2FightForm(9003, 0f);
                Global.AudioMgr.PlayEOM((ushort)(100 + ID), true, false);
                Global.CameraEffectMgr.StartShakeEffect(1, 40, 0.5f);
                Global.MainPlayerMgr.RemovePet();
            }
            if (!m_IsLive)
            {
                return;
            }
            m_HP = (value > m_MaxHP) ? m_MaxHP : value;

            Global.GUIMgr.UpdateFightFormHeroHP(HPpercent);

            if (m_HP <= 0)
            {
                m_HP = 0;
                m_IsLive = false;

                if (Global.MainPlayerMgr.NextHero())
                {
                    Global.MainPlayerMgr.OpenSuperCollider(true, 1.5f);
                    Global.EffectMgr.AddShieldEffect2Hero(2);
                }
            }
        }
    }
    #endregion Get Set

    /// <summary>
    /// 初始化角色在场景中的主表现对象
    /// </summary>
    public void InitHeroObject()
    {
        string charName = PER_DIR + "Role/" + m_Name;
        m_DisplayObject = (GameObject.Instantiate(Resources.Load(charName, typeof(GameObject))) as GameObject);

        AddBulletEmitter(m_ID, m_AtkAddition, m_AtkSpeedAddition, m_PowerLevel, SpriteType.PlayerBullet);

        dispatcher = m_DisplayObject.GetComponent<EventDispatcher>();
        if (dispatcher != null)
        {
            dispatcher.TriggerEnter += TriggerEnter;
            dispatcher.TriggerExit += TriggerExit;
        }
    }

    #region 角色技能使用和升级
    public void UpdateHeroLv(int lv)
    {
        ChangeBulletEmitter(lv);
    }

    public void ChangeBulletEmitter(int tPower, bool isCrazyState = false)
    {
        m_IsBecomeCrazy = isCrazyState;
        if (isCrazyState)
        {
            m_StartCrzyTime = Time.realtimeSinceStartup;
        }
        ChangeBulletEmitter(m_ID, tPower);
    }
    #endregion 角色技能使用和升级

    #region 碰撞器事件
    public override void TriggerEnter(Collider2D c)
    {
        if (c != null)
        {
            if (c.gameObject.tag == ConstString.TAG_TYPE_Item)
            {
               
            }
            else if (c.gameObject.tag == ConstString.TAG_TYPE_Monster)
            {
                float heroValue = ValueByHero();
                HP -= Mathf.FloorToInt(m_MaxHP * heroValue);
            }
            else if (c.gameObject.tag == ConstString.TAG_TYPE_Missile)
            {
                HP -= Mathf.FloorToInt(m_MaxHP * 0.8f);
            }
            else if (c.gameObject.tag == ConstString.TAG_TYPE_Boss)
            {
                HP -= m_MaxHP;
            }
            else if (c.gameObject.tag == ConstString.TAG_TYPE_MonsterBullet)
            {
                m_bInfo = c.gameObject.GetComponent<BulletInfo>();
                if (m_bInfo != null && m_bInfo.Data != null)
                {
                    HP -= (int)(0.01f * m_bInfo.Data._Atk);
                }
                else
                {
                    HP -= 20;
                }
            }
        }
    }

    private float ValueByHero()
    {
        float heroValue = 1.0f;
        switch (m_ID)
        {
            case 1:
                heroValue = 1f;
                break;

            case 2:
                heroValue = 1f;
                break;

            case 3:
                heroValue = 1f;
                break;
            case 4:
                heroValue = 0.5f;
                break;
            case 5:
                heroValue = 0.5f;
                break;
            case 6:
                heroValue = 0.4f;
                break;
            case 7:
                heroValue = 0.5f;
                break;
            case 8:
                heroValue = 0.2f;
                break;
            case 9:
                heroValue = 0.1f;
                break;
        }
        return heroValue;
    }

    public override void TriggerExit(Collider2D c)
    {

    }

    #endregion 碰撞器事件

    #region 角色技能使用和升级
    public void UseNormalSkill()
    {
        Main.Instance.StartCoroutine(UseSelfSkill());
    }

    IEnumerator UseSelfSkill()
    {
        m_lastSkillTime = Time.realtimeSinceStartup;
        Global.GUIMgr.AddSkillEffect2FightForm(9007, 1.0f, m_ID);
        Global.AudioMgr.PlayEOM(4, true, false);
        m_IsSkillCDing = true;
        switch (m_ID)
        {
            case 1:
                Global.EffectMgr.AddEffect2Target(3127, Global.MainPlayerMgr.CurHero.DisplayObject, 6, LayerType.EFFECT_LAYER);
                AddSpecialBulletEmitter(2001, SpriteType.PlayerBullet);
                break;
            case 2:
                AddSpecialBulletEmitter(2002, SpriteType.PlayerBullet);
                break;
            case 3:
                AddSpecialBulletEmitter(2003, SpriteType.PlayerBullet);

                break;
            case 4:
                AddSpecialBulletEmitter(2004, SpriteType.PlayerBullet);
                break;
            case 5:
                AddSpecialBulletEmitter(2005, SpriteType.PlayerBullet);
                Global.EffectMgr.AddEffect(3126);
                break;
            case 6:
                CurSkillState = CharacterSkillState.TimeFrozen;
                m_FrozenTime = 5f;
                AddSpecialBulletEmitter(2006, SpriteType.PlayerBullet);
                break;
            case 7:
                AddSpecialBulletEmitter(2007, SpriteType.PlayerBullet);
                Global.EffectMgr.AddEffect(10);
                break;
            case 8:
                AddSpecialBulletEmitter(2008, SpriteType.PlayerBullet);
                break;
            case 9:
                AddSpecialBulletEmitter(2009, SpriteType.PlayerBullet);
                break;
        }
        Global.AudioMgr.PlayEOM((ushort)(200 + m_ID), true, false);
        yield return null;
    }

    public void updateSkillState()
    {
        switch (m_CurSkillState)
        {
            case CharacterSkillState.Normal:
                break;
            case CharacterSkillState.Advanced:
                Global.CurState = GameState.GamePause;
                m_TimeNow = Time.realtimeSinceStartup;
                if (m_TimeNow - m_lastSkillTime > 1f)
                {
                    Global.CurState = GameState.Gaming;
                    m_CurSkillState = CharacterSkillState.Normal;
                }
                break;
            case CharacterSkillState.Hardcore:
                break;
            case CharacterSkillState.TimeFrozen:
                Time.timeScale = 0.2f;
                m_TimeNow = Time.realtimeSinceStartup;
                if (m_TimeNow - m_lastSkillTime > m_FrozenTime)
                {
                    Time.timeScale = 1f;
                    m_CurSkillState = CharacterSkillState.Normal;
                }
                break;
        }
    }

    public void UpdateSkillCD()
    {
        if (m_IsSkillCDing)
        {
            m_TimeNow = Time.realtimeSinceStartup;
            float delta = m_TimeNow - m_lastSkillTime;
            m_CurSkillCDPercent = delta / Data.SkillCD;
            if (delta > Data.SkillCD)
            {
                m_CurSkillCDPercent = 1.0f;
                m_IsSkillCDing = false;
            }
        }
    }

    public void UpdateEmitterCrazyState()
    {
        if (m_IsBecomeCrazy)
        {
            float tt = Time.realtimeSinceStartup;
            if (tt - m_StartCrzyTime > m_CrazyTime)
            {
                ChangeBulletEmitter(m_PowerLevel);
            }
        }
    }
    #endregion 角色技能使用和升级
}
