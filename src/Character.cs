/*
 * Base sprite for the main player and other characters. The constructor loads a prefab by path and
 * hooks trigger and move-complete events, and the class tracks HP, the hit-flash color and bullet
 * emitter groups. AddBulletEmitter and AddSpecialBulletEmitter turn emitter-table rows into a
 * GameObject of Emitter children parented under the display object. EmitterSwitch enables or
 * disables the normal group only. Update refreshes depth for the Character type and restores white
 * after a hit flash. When a move ends, the game shows the normal-mode pass result or notifies the
 * main player manager.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 角色类
/// </summary>
public class Character : SpriteObject
{
	protected EventDispatcher dispatcher;
    /// <summary>
    /// The prefab path is PER_DIR + tPath + m_Name, for example "Prefabs/Role/MainPlayer" for id 0.
    /// </summary>
    public static string PER_DIR = "Prefabs/";

	//进阶属性
    protected GameObject m_EmitterGroupObj;
    protected GameObject m_SpeEmitterGroupObj;
    protected Emitter[] m_EmitterList = null;
    /// <summary>
    /// Overwritten for each row in AddBulletEmitter, so it holds the last row's value.
    /// </summary>
    protected int m_EmitterDestoryTime = 0;

    protected Color m_CurColor;  //当前颜色
    protected bool m_IsOpenShoot;//是否开启射击

    //ALL VIEW STATE
    protected float m_TimeNow = 0f;
    
    //魔法狂暴(属性值提升)
    protected bool m_IsBecomeCrazy = false; //是否开启魔法狂暴
    protected float m_StartCrzyTime = 0f; //开始时间 
    


    //子弹伤害加成
    protected float m_AtkAddition = 1f;
    //射速加成
    protected float m_AtkSpeedAddition = 1f;
    protected float m_specialAddition = 1f;

    protected int m_HP = 100;
    protected int m_MaxHP = 100;

    protected float m_CrazyTime = 5f;

    protected Layer m_CurLayer;
    #region 变量和属性
	/// <summary>
	/// Writes are ignored once dead, so HP cannot bring a dead character back. With a max of 100,
	/// setting 150 stores 100, and setting -20 stores 0 and marks the character dead.
	/// </summary>
	public virtual int HP
    {
        get { return m_HP; }
        set
        {
            if (!m_IsLive)
                return;
            m_HP = value > m_MaxHP ? m_MaxHP : value;
            if (m_HP <= 0)
            {
                m_HP = 0;
                m_IsLive = false;
            }
        }
    }

    public int MaxHP
    {
        get { return m_MaxHP; }
    }
    /// <summary>
    /// Returns null for NULL_LAYER; otherwise the layer is looked up once and cached, so a later
    /// change to m_BelongLayer does not update the cache.
    /// </summary>
    public Layer BelongLayer
    {
        get
        {
            if (m_BelongLayer == LayerType.NULL_LAYER) return null;
            if (m_CurLayer == null)
            {
                m_CurLayer = Global.LayerMgr.GetLayer(m_BelongLayer);
            }
            return m_CurLayer;
        }
    }
    public float HPpercent
    {
        get
        {
            // Multiplying by 1f forces float division, so 30 of 100 gives 0.3 instead of 0.
            return 1f * m_HP / m_MaxHP;
        }
    }

    /// <summary>
    /// Real time of the last color write on the renderer; UpdateViewState measures the flash length
    /// from it.
    /// </summary>
    protected float m_lastTime;
    protected virtual Color CurColor
    {
        get { return m_CurColor; }
        // The field always changes, but the renderer color and timestamp change only when the
        // display object has a SpriteRenderer.
        set
        {
            m_CurColor = value;
            SpriteRenderer renderer = m_DisplayObject.GetComponent<SpriteRenderer>();
            if (renderer != null)
            {
                renderer.color = value;
                m_lastTime = Time.realtimeSinceStartup;
            }
        }
    }
    #endregion
    protected Character()
    {

    }

    public Character(ushort id,   string tPath = "Role/")
    {
        m_ID = id;
        m_BelongLayer = LayerType.CHARACTER_LAYER;
        // Id 0 is the main player; other ids keep the type and name already set on the object.
        if (id == 0)
        {
            m_Type = SpriteType.Character;
            m_Name = "MainPlayer";
        }
        m_DisplayObject = UnityEngine.Object.Instantiate(Resources.Load(PER_DIR + tPath + m_Name, typeof(UnityEngine.GameObject))) as UnityEngine.GameObject;
        // No emitter group exists yet, so this only records whether shooting is open.
        CheckOpenShootByScreen();

        m_DisplayObject.tag = m_Type.ToString();
        dispatcher = m_DisplayObject.GetComponent<EventDispatcher>();
        if (dispatcher != null)
        {
            dispatcher.TriggerEnter += TriggerEnter;
            dispatcher.TriggerExit += TriggerExit;
        }

        MainPlayerController playerController = m_DisplayObject.GetComponent<MainPlayerController>();
        if (playerController != null)
        {
            // iTween completion reaches the display object as a message, so this hook is how the
            // class learns that a MoveTo finished.
            playerController.MoveComplete += OnItweenComplete;
        }
    }

    public override void DestoryObject()
    {
        // The trigger handlers are removed before base teardown so the dispatcher holds no
        // handlers for a destroyed character.
        if (dispatcher != null)
        {
            dispatcher.TriggerEnter -= TriggerEnter;
            dispatcher.TriggerExit -= TriggerExit;
        }
        base.DestoryObject();
    }

    /// <summary>
    /// 碰撞进入回调
    /// </summary>
    public virtual void TriggerEnter(Collider2D c)
    {
    }

    //碰撞触发退出回调
    public virtual void TriggerExit(Collider2D c)
    {

    }

    
    /// <summary>
    /// 初始化角色弹射发射器
    /// </summary>
    public virtual GameObject AddBulletEmitter(ushort ID, float atkAddition = 1f, float speedAddition = 1f, int power = 0, SpriteType sourceType = SpriteType.PlayerBullet, int startMoveDirection = 0)
    {
        Emitter emitter = null;

        ushort emitterID = 0;
        int tempPower = 0;
        // Heroes combine ID and power into the emitter ID, capped at MAX_HERO_POWERLV. Example: ID
        // 1, power 2 and a level addition of 1 give power 3, and (1+9)*10+3 = 103.
        if (m_Type == SpriteType.Hero)
        {
            tempPower = (power + Global.DataMgr.UserData.PowerLvlAddition);
            if (tempPower > ConstPreference.MAX_HERO_POWERLV)
                tempPower = ConstPreference.MAX_HERO_POWERLV;
            emitterID = (ushort)((ID+9)*10+tempPower);
        }
        else
        {
            emitterID = ID;
        }

        GameObject emitterGroupObj = new GameObject("group_" + emitterID.ToString());
        // With ID 0 an empty group is still created, parented and stored.
        if (ID != 0)
        {
            //根据发射器id获取
            System.Collections.ArrayList dataList = Global.DataMgr.GetEmitterGroup(emitterID);

            //实例化所有发射器
            foreach (RBulletEmitterData emitterData in dataList)
            {
                GameObject emitterObj = new GameObject("Emitter" + emitterData._ID.ToString());
                emitter = emitterObj.AddComponent<Emitter>();
                // AddComponent has already run OnEnable with default fields. Disabling cancels
                // those invokes, and enabling at the end reruns OnEnable with the row's values.
                emitter.enabled = false;

                emitter.m_EmitterID = emitterData._ID;  //发射器ID
                emitter.m_RotateAngle = emitterData._RotateAngle;//发射器角度
                if (emitterData._PosX != 0 || emitterData._PosY != 0)
                    emitter.transform.localPosition = new Vector3(emitterData._PosX, emitterData._PosY, 0);
                emitter.m_InGroupDelayTime = emitterData._InGroupDelayTime;
                emitter.m_InGroupIntervalTime = emitterData._InGroupIntervalTime;
                emitter.m_InnerCount = emitterData._InnerCount;
                emitter.m_OutGroupIntervalTime = emitterData._OutGroupIntervalTime;
                emitter.m_RotateSelfSpeed = emitterData._RotateSelfSpeed;
                emitter.m_ShakeRadius = emitterData._ShakeRadius;
                emitter.m_ShakeTime = emitterData._ShakeTime;
                emitter.m_BulletID = emitterData._BulletID;

                //变化属性
                emitter.m_BulletSourceType = sourceType;
                emitter.m_DestoryTime = emitterData._DestoryTime;
                emitter.m_BulletMoveDirection = startMoveDirection;

                m_EmitterDestoryTime = emitterData._DestoryTime;

                emitter.m_AtkAddition = m_AtkAddition; //射击强化比例 
                emitter.m_SpeedAddition = m_AtkSpeedAddition;//射击加速度强化比例

                emitterObj.transform.parent = emitterGroupObj.transform;
                emitter.enabled = true;
            }
        }

        // A zero local position centers the group on the character.
        emitterGroupObj.transform.parent = m_DisplayObject.transform;
        emitterGroupObj.transform.localPosition = Vector3.zero;
        m_EmitterGroupObj = emitterGroupObj;

        return emitterGroupObj;
    }

    //清除弹射器
    protected virtual void BulletEmitterClean()
    {
        if (m_EmitterGroupObj != null)
        {
            GameObject.Destroy(m_EmitterGroupObj);
        }
    }

    //清除特殊弹射器
    public virtual void SpecialBulletEmitterClean()
    {
        if (m_SpeEmitterGroupObj != null)
        {
            GameObject.Destroy(m_SpeEmitterGroupObj);
        }
    }
    //添加特殊弹射器
    public GameObject AddSpecialBulletEmitter(ushort BEID, SpriteType sourceType = SpriteType.PlayerBullet)
    {
        Emitter emitter = null;
        GameObject emitterGroupObj = new GameObject(string.Format("sgroup_{0}", BEID));
        if (BEID != 0)
        {
            //根据发射器id获取
            System.Collections.ArrayList dataList = Global.DataMgr.GetEmitterGroup(BEID);

            //实例化所有发射器
            foreach (RBulletEmitterData emitterData in dataList)
            {
                GameObject emitterObj = new GameObject("Emitter" + emitterData._ID.ToString());
                emitter = emitterObj.AddComponent<Emitter>();
                emitter.enabled = false;
                // Example: interval 20, delay 10 and count 5 give 15, and the Emitter destroys
                // itself after 0.15 s.
                emitter.m_DestoryTime = emitterData._InGroupIntervalTime - emitterData._InGroupDelayTime + emitterData._InnerCount;
                emitter.m_RotateAngle = emitterData._RotateAngle;//发射器角度
                if (emitterData._PosX != 0 || emitterData._PosY != 0)
                    emitter.transform.localPosition = new Vector3(emitterData._PosX, emitterData._PosY, 0);
                emitter.m_InGroupDelayTime = emitterData._InGroupDelayTime;
                emitter.m_InGroupIntervalTime = emitterData._InGroupIntervalTime;
                // Special emitters fire three shots per burst whatever the row says.
                emitter.m_InnerCount = 3;
                emitter.m_OutGroupIntervalTime = emitterData._OutGroupIntervalTime;
                emitter.m_RotateSelfSpeed = emitterData._RotateSelfSpeed;
                emitter.m_ShakeRadius = emitterData._ShakeRadius;
                emitter.m_ShakeTime = emitterData._ShakeTime;
                emitter.m_BulletID = emitterData._BulletID;
                emitter.m_BulletSourceType = sourceType;

                emitter.m_AtkAddition = m_AtkAddition; //射击强化比例 
                emitter.m_SpeedAddition = m_AtkSpeedAddition;//射击加速度强化比例

                emitterObj.transform.parent = emitterGroupObj.transform;
                emitter.enabled = true;
            }
        }
        emitterGroupObj.transform.parent = m_DisplayObject.transform;
        emitterGroupObj.transform.localPosition = Vector3.zero;
        m_SpeEmitterGroupObj = emitterGroupObj;

        return emitterGroupObj;
    }
    /// <summary>
    /// 切换发射器
    /// </summary>
    /// <param name="ID"></param>
    public virtual void ChangeBulletEmitter(ushort ID,int tPower)
    {
        // Destroy is deferred to the end of the frame, so the old group is detached first to take
        // it off the display object at once.
        m_EmitterGroupObj.transform.parent = null;
        GameObject.Destroy(m_EmitterGroupObj);
        // The new group gets the current attack and speed additions and the default source type
        // and direction.
        AddBulletEmitter(ID, m_AtkAddition, m_AtkSpeedAddition,tPower);
    }

    //开启发射器
    public void EmitterSwitch(bool isOpen)
    {
        // The flag is stored even when no group exists, and the emitter list is fetched again on
        // each call.
        m_IsOpenShoot = isOpen;
        if (m_EmitterGroupObj == null) return;

        m_EmitterList = m_EmitterGroupObj.GetComponentsInChildren<Emitter>();
        if (m_EmitterList == null || m_EmitterList.Length <= 0) return;
        for (int i = 0; i < m_EmitterList.Length; i++)
        {
            m_EmitterList[i].enabled = isOpen;
        }
    }

	/// <summary>
	/// 刷新Z索引
	/// </summary>
	public void UpdatePosZ()
	{
		if(m_DisplayObject == null) return;

		float layerDepth = BelongLayer.Depth;
		
		//根据屏幕坐标计算位置
		float tempPY = m_ScreenPos.y;
		Vector3 tempPos = m_DisplayObject.transform.localPosition;
		//反反深度比例计算Zindex
		m_DisplayObject.transform.localPosition = new Vector3(tempPos.x, tempPos.y, layerDepth * tempPY / ConstPreference.GAME_SCREEN_HEIGHT);
	}

	/// <summary>
	/// 刷新受击颜色
	/// </summary>
	public void UpdateViewState()
	{
		// Resets only while the hit color is showing; assigning white also restamps m_lastTime.
		if(CurColor == ConstPreference.MONSTER_HIT_COLOR)
		{
            float ltime = Time.realtimeSinceStartup;
            if (ltime - m_lastTime > 0.1f)
            {
                CurColor = Color.white;
            }
		}
	}

    /// <summary>
    /// Only the Character type is checked, and shooting is turned off while it is off screen.
    /// </summary>
    private void CheckOpenShootByScreen()
    {
        if (m_Type == SpriteType.Character)
        {
            if (IsOutScreen())
            {
                m_IsOpenShoot = false;
            }
            else
            {
                m_IsOpenShoot = true;
            }

            EmitterSwitch(m_IsOpenShoot);
        }
    }
    public override void Update()
    {
        base.Update();
		
        //更新伸缩性显示
        if (m_Type == SpriteType.Character)
            UpdatePosZ();
        //更新受击颜色显示
        UpdateViewState();
    }

    public void MoveTo(Point point, float speed = 300f)
    {
        // The move is speed based, so its duration grows with distance.
        iTween.MoveTo(DisplayObject, iTween.Hash("x", point.x, "y", point.y, "islocal", true, "speed", speed, "easetype", iTween.EaseType.easeOutSine,
            "oncompletetarget", DisplayObject, "oncomplete", "OnItweenComplete"));
    }


    private void OnItweenComplete()
    {
        // The pass flag is cleared first, so one finished move leads to a single result screen,
        // then all characters are cleared and the win is recorded.
        if (Global.CharacterMgr.IsNormalModePass)
        {
            Global.CharacterMgr.IsNormalModePass = false;
            Global.CharacterMgr.CleanAll(); 
            Global.GUIMgr.OpenFightResult(true); 
            Global.DataMgr.UserData.UpdateFightResultData(0, true);
        }
        else
        {
            Global.MainPlayerMgr.OnMoveComplete();
        }
    }
}
