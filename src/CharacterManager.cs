using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the fight's monsters: the current stage's waves of monster emitters, the boss's death
/// and the fight's counters. In normal mode LoopRound is the stage id (11 to 55); in challenge
/// mode it is the round, round n playing the table's stages in turn, harder every round.
/// </summary>
public class CharacterManager
{
    public const int BULLET_PIC_NUM = 100;       //子弹图片数
    public const int FIRST_SCENE_LEVEL_ID = 11;  //第一关

    private static CharacterManager m_Instance;

    //子弹图片与英雄子弹粒子贴图(空白占位)
    public Sprite[] m_BulletSprites;
    public Texture2D[] m_BulletTextures;

    private bool m_IsNormalMode = true;
    private bool m_IsNormalModePass = false;
    private bool m_IsPlotLock = false;
    private int m_LoopRound = 0;
    private int m_CurSceneMaxMonsterNum = 0;
    private int m_CurSceneReliveTime = 0;

    //当前关卡波次
    private RSceneLevelData m_CurLevelData = null;
    private bool m_IsFightStarted = false;
    private bool m_IsWaveRunning = false;
    private int m_WaveIndex = 0;
    private float m_WaveTime = 0f;
    private List<GameObject> m_EmitterGroupList = new List<GameObject>();

    private CharacterManager()
    {
        Texture2D blankTexture = new Texture2D(32, 32);
        Sprite blankSprite = Sprite.Create(blankTexture, new Rect(0, 0, 32, 32), new Vector2(0.5f, 0.5f));
        m_BulletSprites = new Sprite[BULLET_PIC_NUM];
        for (int i = 0; i < m_BulletSprites.Length; i++)
        {
            m_BulletSprites[i] = blankSprite;
        }
        m_BulletTextures = new Texture2D[ConstPreference.MAX_HERO_NUM];
        for (int i = 0; i < m_BulletTextures.Length; i++)
        {
            m_BulletTextures[i] = blankTexture;
        }
    }

    public static CharacterManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new CharacterManager();
            }
            return m_Instance;
        }
    }

    #region 属性
    public bool IsNormalMode
    {
        get { return m_IsNormalMode; }
        set { m_IsNormalMode = value; }
    }

    /// <summary>
    /// Set when the normal stage's boss dies; the main player's fly-off then opens the result.
    /// </summary>
    public bool IsNormalModePass
    {
        get { return m_IsNormalModePass; }
        set { m_IsNormalModePass = value; }
    }

    /// <summary>
    /// While a plot dialog is open the waves wait and the player cannot move.
    /// </summary>
    public bool IsPlotLock
    {
        get { return m_IsPlotLock; }
        set { m_IsPlotLock = value; }
    }

    /// <summary>
    /// Setting it starts that stage (round)'s waves from the first one.
    /// </summary>
    public int LoopRound
    {
        get { return m_LoopRound; }
        set
        {
            m_LoopRound = value;
            StartWaves();
        }
    }

    public int CurSceneMaxMonsterNum
    {
        get { return m_CurSceneMaxMonsterNum; }
        set { m_CurSceneMaxMonsterNum = value; }
    }

    /// <summary>
    /// Relives left in this fight.
    /// </summary>
    public int CurSceneReliveTime
    {
        get { return m_CurSceneReliveTime; }
        set { m_CurSceneReliveTime = value; }
    }
    #endregion

    #region 关卡波次
    /// <summary>
    /// Difficulty: the stage's level param in normal mode, the round in challenge mode.
    /// </summary>
    public int GetSceneLevelParam()
    {
        if (!m_IsNormalMode)
        {
            return m_LoopRound > 1 ? m_LoopRound : 1;
        }
        if (m_CurLevelData == null || m_CurLevelData._LevelParam < 1)
        {
            return 1;
        }
        return m_CurLevelData._LevelParam;
    }

    //当前关卡(回合)的表数据
    private RSceneLevelData GetCurLevelData()
    {
        if (m_IsNormalMode)
        {
            return Global.DataMgr.GetSceneLevelDataByID(m_LoopRound);
        }
        ArrayList levelList = Global.DataMgr.SceneLevelDataList;
        if (levelList.Count == 0 || m_LoopRound < 1)
        {
            return null;
        }
        return levelList[(m_LoopRound - 1) % levelList.Count] as RSceneLevelData;
    }

    private void StartWaves()
    {
        m_CurLevelData = GetCurLevelData();
        m_WaveIndex = 0;
        m_WaveTime = 0f;
        m_IsWaveRunning = (m_CurLevelData != null);
        if (m_CurLevelData != null && !m_IsFightStarted)
        {
            m_IsFightStarted = true;
            m_CurSceneReliveTime = m_CurLevelData._ReliveTime;
        }
    }

    /// <summary>
    /// Each Gaming frame: brings the waves whose time has come. The last wave brings the boss.
    /// The wave time waits while the fight loads (the main player cannot move yet) and while
    /// a plot dialog is open.
    /// </summary>
    public void Update()
    {
        if (!m_IsWaveRunning || m_IsPlotLock || !Global.MainPlayerMgr.IsOpenMove) return;

        m_WaveTime += Time.deltaTime;
        int waveNum = m_CurLevelData._MonsterEmitterIDs.Length;
        while (m_WaveIndex < waveNum && m_WaveTime >= m_CurLevelData._WaveTimes[m_WaveIndex] * 0.01f)
        {
            int index = m_WaveIndex;
            m_WaveIndex++;
            // The last wave brings the stage's boss.
            int bossID = (index == waveNum - 1) ? m_CurLevelData._BossID : 0;
            AddMonsterEmitter(m_CurLevelData._MonsterEmitterIDs[index], null, bossID);
            OnWaveStart(index);
        }
        if (m_WaveIndex >= waveNum)
        {
            m_IsWaveRunning = false;
        }
    }

    //第一关的新手引导: hero change, boom and skill, one a wave from the second wave on
    private void OnWaveStart(int index)
    {
        if (!m_IsNormalMode || m_LoopRound != FIRST_SCENE_LEVEL_ID || index < 1 || index > 3)
        {
            return;
        }
        GuideState[] guides = new GuideState[] { GuideState.FightChangeHero, GuideState.FightBoom, GuideState.FightUseSkill };
        for (int i = 0; i < guides.Length; i++)
        {
            if (Global.GuideMgr.IsCanOpen(guides[i]))
            {
                Global.GUIMgr.UpdateFightFormGuideState(i + 1);
                return;
            }
        }
    }

    /// <summary>
    /// Makes the monster emitters of a group (table MonsterEmitter) under a group object, put
    /// under parent, or in the scene when parent is null. In challenge mode the emitters send
    /// their monsters faster, the intervals times 2/(GetSceneLevelParam()+1), bosses excepted.
    /// </summary>
    public GameObject AddMonsterEmitter(int groupID, GameObject parent)
    {
        return AddMonsterEmitter(groupID, parent, 0);
    }

    //bossID above 9000 replaces the group's boss
    private GameObject AddMonsterEmitter(int groupID, GameObject parent, int bossID)
    {
        GameObject groupObj = new GameObject("mgroup_" + groupID.ToString());
        if (parent != null)
        {
            groupObj.transform.parent = parent.transform;
            groupObj.transform.localPosition = Vector3.zero;
        }
        else
        {
            m_EmitterGroupList.Add(groupObj);
        }

        int param = m_IsNormalMode ? 1 : GetSceneLevelParam();
        ArrayList dataList = Global.DataMgr.GetMonsterEmitterGroup(groupID);
        foreach (RMonsterEmitterData data in dataList)
        {
            GameObject emitterObj = new GameObject("MonsterEmitter" + data._ID.ToString());
            emitterObj.transform.parent = groupObj.transform;
            emitterObj.transform.localPosition = Vector3.zero;
            MonsterEmitter emitter = emitterObj.AddComponent<MonsterEmitter>();
            // Kept disabled while filled: OnEnable reads the fields to schedule the monsters.
            emitter.enabled = false;

            emitter.m_Position = new Vector2(data._PosX, data._PosY);
            emitter.m_InGroupDelayTime = data._InGroupDelayTime;
            emitter.m_InGroupIntervalTime = data._InGroupIntervalTime;
            emitter.m_OutGroupIntervalTime = data._OutGroupIntervalTime;
            if (param > 1 && data._MonsterID <= 9000)
            {
                emitter.m_InGroupIntervalTime = Mathf.Max(1, data._InGroupIntervalTime * 2 / (param + 1));
                if (data._OutGroupIntervalTime != 0)
                {
                    emitter.m_OutGroupIntervalTime = Mathf.Max(1, data._OutGroupIntervalTime * 2 / (param + 1));
                }
            }
            emitter.m_DestoryTime = data._DestoryTime;
            emitter.m_MonsterID = (bossID > 9000 && data._MonsterID > 9000) ? bossID : data._MonsterID;
            emitter.m_InnerCount = data._InnerCount;
            emitter.m_TargetPoint = new Vector2(data._TargetPosX, data._TargetPosY);
            emitter.m_IntoSpeed = data._IntoSpeed;
            emitter.m_MoveBackOpenX = data._MoveBackOpenX;
            emitter.m_MoveBackOpenY = data._MoveBackOpenY;
            emitter.m_AreaLeftTop = new Vector2(data._AreaLTX, data._AreaLTY);
            emitter.m_AreaRightDown = new Vector2(data._AreaRDX, data._AreaRDY);
            emitter.m_IsMissile = data._IsMissile;
            emitter.m_IsMissileFollow = data._IsMissileFollow;

            emitter.enabled = true;
        }
        return groupObj;
    }

    /// <summary>
    /// The boss died: in normal mode the stage is passed and the main player flies up and off,
    /// in challenge mode the next round starts.
    /// </summary>
    public void OnBossDead()
    {
        if (!m_IsNormalMode)
        {
            LoopRound = m_LoopRound + 1;
            return;
        }

        m_IsNormalModePass = true;
        m_IsWaveRunning = false;
        Hero hero = Global.MainPlayerMgr.CurHero;
        if (hero != null)
        {
            hero.MoveEnable = false;
            Global.MainPlayerMgr.HeroEmitterSwitch(false);
            Global.MainPlayerMgr.OpenSuperCollider(true, 5f);
        }
        Character mainPlayer = Global.MainPlayerMgr.MainPlayer;
        Vector3 pos = mainPlayer.DisplayObject.transform.localPosition;
        mainPlayer.MoveTo(new Point(pos.x, ConstPreference.GAME_SCREEN_HEIGHT), 800f);
    }
    #endregion

    #region 目标
    /// <summary>
    /// The live monster or boss nearest to the main player, or null.
    /// </summary>
    public GameObject GetNearestMonsterObj()
    {
        Layer npcLayer = Global.LayerMgr.GetLayer(LayerType.NPC_LAYER);
        if (npcLayer == null || Global.MainPlayerMgr.MainPlayer == null || Global.MainPlayerMgr.CurMainPlayerObj == null)
        {
            return null;
        }
        Vector3 playerPos = Global.MainPlayerMgr.CurMainPlayerObj.transform.position;
        GameObject nearestObj = null;
        float nearestDis = float.MaxValue;
        foreach (object o in npcLayer.ObjectList)
        {
            Monster monster = o as Monster;
            if (monster == null || !monster.IsLive || monster.SpriteType == SpriteType.Missile
                || monster.DisplayObject == null || !monster.DisplayObject.activeInHierarchy)
            {
                continue;
            }
            Vector3 pos = monster.DisplayObject.transform.position;
            float dis = (pos.x - playerPos.x) * (pos.x - playerPos.x) + (pos.y - playerPos.y) * (pos.y - playerPos.y);
            if (dis < nearestDis)
            {
                nearestDis = dis;
                nearestObj = monster.DisplayObject;
            }
        }
        return nearestObj;
    }
    #endregion

    #region 清理
    /// <summary>
    /// Removes every monster, monster emitter, bullet, item and effect, and stops the waves.
    /// </summary>
    public void CleanAll()
    {
        m_IsWaveRunning = false;
        m_IsFightStarted = false;
        for (int i = 0; i < m_EmitterGroupList.Count; i++)
        {
            if (m_EmitterGroupList[i] != null)
            {
                Object.Destroy(m_EmitterGroupList[i]);
            }
        }
        m_EmitterGroupList.Clear();

        Global.LayerMgr.GetLayer(LayerType.NPC_LAYER).RemoveAll();
        Global.LayerMgr.GetLayer(LayerType.NPC_BULLET_LAYER).RemoveAll();
        Global.LayerMgr.GetLayer(LayerType.CHARACTER_BULLET_LAYER).RemoveAll();
        Global.EffectMgr.CleanEffectLayer();
    }

    /// <summary>
    /// Sets the fight's counters back to zero, before a new fight.
    /// </summary>
    public void OnRestart()
    {
        m_LoopRound = 0;
        m_CurLevelData = null;
        m_IsWaveRunning = false;
        m_IsFightStarted = false;
        m_WaveIndex = 0;
        m_WaveTime = 0f;
        m_IsNormalModePass = false;
        m_IsPlotLock = false;
        m_CurSceneMaxMonsterNum = 0;
        m_CurSceneReliveTime = 0;

        RUserData userData = Global.DataMgr.UserData;
        userData.CurScore = 0;
        userData.CurFightGold = 0;
        userData.KilledNum = 0;
        userData.GoldAddition = 1f;
        userData.ScoreAddition = 1f;
        userData.KilledBossNum = 0;
        if (userData.KillLevelNums != null)
        {
            for (int i = 0; i < userData.KillLevelNums.Length; i++)
            {
                userData.KillLevelNums[i] = 0;
            }
        }
    }
    #endregion
}
