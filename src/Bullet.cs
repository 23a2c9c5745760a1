/*
 * Builds a pooled bullet sprite from the table row for its ID and reacts to its trigger hits. The
 * constructor picks the render layer and time-scale handling from the source type. InitBullet then
 * spawns the shared prefab and applies the row's sprite, background tint, collider size, crit
 * roll, motion values and shake. Finally the constructor hooks the object's trigger events.
 * UpdateAddition sets damage after construction. TriggerEnter clears m_IsLive on qualifying hits,
 * and DestoryObject unhooks the handlers and hands the object back to the pool.
 */
using UnityEngine;

/// <summary>
/// 子弹类
/// </summary>
public class Bullet : SpriteObject
{
    /// <summary>
    /// Kept so DestoryObject can remove exactly the two handlers the constructor added.
    /// </summary>
    EventDispatcher dispatcher;   //碰撞触发器
    BulletInfo m_BulletInfo;        //子弹信息
    RBulletData m_CurData;        //当前表信息

    //显示
    SpriteRenderer m_Render;         //显示渲染组件  
    SpriteRenderer m_bgRender;         //背景渲染组件 
    ParticleSystem m_EffectSystem;  //特效渲染组件
    Animator m_Anim;         //动画组件 
    BoxCollider2D m_BoxCollider;  //碰撞box
    //进阶属性
    /// <summary>
    /// 是否穿越型 --> 穿越型子弹不会在碰撞怪物时爆炸
    /// </summary>
    bool m_IsThrought = false;

    /// <summary>
    /// Child named "defaultBullet" that carries the bullet's sprite renderer, its facing rotation
    /// and any RotateSelf component.
    /// </summary>
    Transform m_innerTran;  //断裂子弹容器内对象特殊使用
    Transform m_EffectTran;   //特效容器

    /// <summary>
    /// Set only for non-monster bullets with an ID below 1000, and UpdateTime clears it once the
    /// delay has passed.
    /// </summary>
    bool m_IsTimeWait = false;  //是否等待
    float m_StartTime = 0f;     //开始等待的当前时间

	
	/// <summary>
	/// Monster bullets follow the time scale and draw on the NPC bullet layer, while every other
	/// source type ignores it and draws on the character bullet layer. The layer must be chosen
	/// before InitBullet, which uses its name as the sorting layer.
	/// </summary>
	public Bullet(ushort id, SpriteType sourceType = SpriteType.Bullet)
	{		 
		m_ID = id;
		m_IsLive = true;
		m_Type = sourceType;
        if (m_Type == SpriteType.MonsterBullet)
        {
            m_IgnoreTimeScale = false;
            m_BelongLayer = LayerType.NPC_BULLET_LAYER;
        }
        else 
        {
            m_IgnoreTimeScale = true;
            m_BelongLayer = LayerType.CHARACTER_BULLET_LAYER;
        }

		InitBullet();

        // When InitBullet finds no table row it spawns nothing, so no events are hooked.
        if (m_DisplayObject == null) return;
        dispatcher = m_DisplayObject.GetComponent<EventDispatcher>();
		if(dispatcher != null)
		{
			dispatcher.TriggerEnter += TriggerEnter;
			dispatcher.TriggerExit += TriggerExit;
		}
	}


    /// <summary>
    /// 延时显示特效
    /// </summary>
    void EnableEffectObj(bool isEnable = false)
    {
        // Hides or shows the effect child; the particle system is restarted only when showing, and
        // only if InitBullet fetched one.
        if (m_EffectTran == null) return;
        m_EffectTran.gameObject.SetActive(isEnable);
        if (isEnable && m_EffectSystem != null)
            m_EffectSystem.Play();
    }
		

	/// <summary>
	/// 初始化子弹数据
	/// </summary>
	public void InitBullet()
	{
		// Without a row every later step is skipped, including the pool spawn.
		m_CurData = Global.DataMgr.GetBulletDataByID(m_ID);
		if(m_CurData == null) return;

        //池管理
        string tPath = "Prefabs/Bullet/defaultBullet";
        Transform loadObj = Resources.Load(tPath, typeof(Transform)) as Transform;
        // All bullets share one prefab from the "Bullet" pool, and their look comes entirely from
        // the row values applied below.
        m_DisplayObject = PathologicalGames.PoolManager.Pools["Bullet"].Spawn(loadObj).gameObject;
        // The tag is the source type's name, which is how other colliders tell bullet kinds apart.
        m_DisplayObject.tag = m_Type.ToString();

        if (m_DisplayObject == null) return;

        m_innerTran = m_DisplayObject.transform.FindChild("defaultBullet");
        m_EffectTran = m_DisplayObject.transform.FindChild("defaultEffect");

        // The effect starts hidden; in the delayed case UpdateTime shows it after 0.1 s of real
        // time.
        EnableEffectObj(false);
        if(m_Type == SpriteType.MonsterBullet)
        {
            m_innerTran.rotation = Quaternion.Euler(0, 0, 180);
        }
        else
        {
            // The rotation is reset explicitly because a pooled object may still carry the 180
            // degree flip from an earlier monster bullet.
            m_innerTran.rotation = Quaternion.Euler(0, 0, 0);
            if (m_ID < 1000)
            {
                m_EffectSystem = m_EffectTran.GetComponent<ParticleSystem>();
                ushort currentHeroID = Global.MainPlayerMgr.CurHero.ID;
                // Indexed by hero ID minus one, so hero 1 uses element 0. The texture is written
                // to the shared material, so every renderer using that material changes with it.
                m_EffectSystem.renderer.sharedMaterial.mainTexture = Global.CharacterMgr.m_BulletTextures[currentHeroID - 1];
                m_StartTime = Time.realtimeSinceStartup;
                m_IsTimeWait = true;
            }
        }
	
        
        //初始化显示
        m_Render = m_innerTran.GetComponent<SpriteRenderer>();  //渲染组件
        if (m_Render != null)
        {
            m_Render.sprite = Global.CharacterMgr.m_BulletSprites[m_CurData._PicID];
            m_Render.sortingLayerName = m_BelongLayer.ToString();
        }

        //背景
        m_bgRender = m_DisplayObject.transform.FindChild("bg").GetComponent<SpriteRenderer>();
        if (m_bgRender != null)
        {
            // An index of 0 or below hides the background, and an index n uses BULLET_COLORS[n-1];
            // the background's active state is set either way because pooled objects keep it.
            if (m_CurData._BgColorIndex <= 0)
            {
                m_bgRender.gameObject.SetActive(false);
            }
            else
            {
                m_bgRender.gameObject.SetActive(true);
                m_bgRender.color = ConstPreference.BULLET_COLORS[m_CurData._BgColorIndex-1];            //初始化背景颜色
                m_bgRender.sortingLayerName = m_BelongLayer.ToString();
                //背景根据子弹大小进行缩放
                Rect bulletRect = new Rect();
                if (m_Render != null)
                {
                    bulletRect = m_Render.sprite.rect;
                }

                //计算缩放  
                float bgSize = 0.02f * Mathf.Max(bulletRect.width, bulletRect.height);
                //根据图片宽高比缩放
                float xscale = 1f;
                float yscale = 1f;

                float xyScale = bulletRect.width / bulletRect.height;
                float yxScale = bulletRect.height / bulletRect.width;
                xscale = (xyScale < 1f) ? (xyScale) : 1f;
                yscale = (yxScale < 1f) ? (yxScale) : 1f;

                //缩放
                m_bgRender.transform.localScale = new Vector3(xscale*bgSize,yscale*bgSize, 1f);
            }
            
        }
            
		m_BoxCollider  = m_DisplayObject.GetComponent<BoxCollider2D>();  //碰撞box
		if(m_BoxCollider != null)
		{
			// The collider takes the row's size directly, and it is forced to be a trigger so that
			// hits arrive through the dispatcher's TriggerEnter.
			m_BoxCollider.size = new Vector2(m_CurData._ColliderX, m_CurData._ColliderY);  //初始化大小
			m_BoxCollider.isTrigger = true;  //是触发器
            m_BoxCollider.enabled = true;
		}

		m_BulletInfo = m_DisplayObject.GetComponent<BulletInfo>();  //子弹信息组件
        if (m_BulletInfo != null)
        {
            m_BulletInfo.Data = m_CurData;                          //填入表数据
            //暴击子弹判定随机数
            int randomNum = Random.Range(0, 100);
            // The roll happens for every bullet type and uses the current hero's level data.
            // Random.Range on ints yields 0..99. With _AdditionMagic 200 the threshold is 5 + 20 =
            // 25, so values 0..24 crit, a 25% chance.
            if (randomNum < Global.MainPlayerMgr.CurHero.CurLvData._AdditionMagic * 0.1f+5)
            {
                m_BulletInfo.IsCritHit = true;
            }
            else
                m_BulletInfo.IsCritHit = false;
        }
		
		//表数据填入进阶属性
        m_MoveSpeed = new Point((int)m_CurData._BulletMoveSpeedX, (int)m_CurData._BulletMoveSpeedY);    //子弹移动速度
		// The casts truncate the row's speeds to whole numbers before they are stored as points.
		m_AcceSpeed = new Point((int)m_CurData._BulletAcceSpeedX, (int)m_CurData._BulletAcceSpeedY);  //子弹移动加速度
        // The row stores size in percent, so 150 becomes 1.5.
        Size = m_CurData._BulletSize*0.01f;                      //子弹大小
        m_RotateSelfSpeed = m_CurData._BulletRotateSpeed;        //子弹自转速度
        m_RotateSelf = m_CurData._IsRotateOnDirect;              //是否自转 
        CheckRotateSelf(m_RotateSelf, m_RotateSelfSpeed);        //是否自传
        m_IsAlwaysFollowing = m_CurData._IsAlwaysFollowing;      //是否一直追踪
        m_IsTurnToTarget = m_CurData._IsTurnToTarget;            //是否转向目标

		//震动效果
        if (m_CurData._ShakeRadius <= -float.Epsilon || m_CurData._ShakeRadius >= float.Epsilon)
            MoveShake(m_DisplayObject, m_CurData._ShakeRadius);
 
		//特殊属性
		m_IsThrought = m_CurData._IsThrough;
	}

	//改变初始方向
	public void ChangeStartDirection(int direct)
	{
		// Only bullets that already have horizontal speed are changed, and x is replaced by the
		// given value itself; for example, x 5 with direct -1 becomes -1.
		if(m_MoveSpeed.x == 0) return;
		m_MoveSpeed.x = direct;
	}


    //自转检查
    void CheckRotateSelf(bool isRotate, float rotateSpeeed)
    {
        // Adds or reuses the RotateSelf component when rotation is on and removes it when off, so
        // a pooled object never keeps a spinner from its previous use.
        RotateSelf rotateObj = m_innerTran.gameObject.GetComponent<RotateSelf>();
        if (isRotate)
        {
            if (rotateObj == null)
            {
                rotateObj = m_innerTran.gameObject.AddComponent<RotateSelf>();
            }
            //动态改变效果
            rotateObj.m_RotateSpeed = rotateSpeeed;
        }
        else if (rotateObj != null)
        {
            MonoBehaviour.Destroy(rotateObj);
        }
    }

    public void UpdateAddition(float atkAddition)
    {
        if (m_BulletInfo != null)
        {
            // Example: _Atk 500 with addition 1.5 gives floor(0.01*500*1.5) = floor(7.5) = 7.
            m_BulletInfo.BulletAtk = Mathf.FloorToInt(0.01f * m_CurData._Atk * atkAddition);
        }
    }

    //碰撞进入回调 
    public void TriggerEnter(Collider2D c)
    {
        // Only the first qualifying hit in a life counts, because it clears m_IsLive; source types
        // other than monster, player and pet bullets react to nothing here.
        if (c != null && m_IsLive)
        {
            if (m_Type == SpriteType.MonsterBullet)
            {
                if (c.gameObject.tag.CompareTo(ConstString.TAG_TYPE_MainPlayer) == 0 || c.gameObject.tag.CompareTo(ConstString.TAG_TYPE_Character) == 0)
                {
                    m_IsLive = false;
                    Global.EffectMgr.AddEffect(3106, m_ScreenPos);
                }
                else if (c.gameObject.tag == ConstString.TAG_TYPE_Shield)
                {
                    m_IsLive = false;
                    Global.EffectMgr.AddEffect(3106, m_ScreenPos);

                    Effect tEf = c.gameObject.GetComponent<Effect>();
                    // A shield whose Effect still has a positive DestoryTime absorbs the bullet
                    // but is left to expire by itself.
                    if (tEf != null && tEf.DestoryTime > 0f)
                    {
                        return;
                    }
                    UnityEngine.Object.Destroy(c.gameObject);
                }
            }
            else if (m_Type == SpriteType.PlayerBullet || m_Type == SpriteType.PetBullet)
            {
                if (c.gameObject.tag.CompareTo(ConstString.TAG_TYPE_Monster) == 0 || c.gameObject.tag.CompareTo(ConstString.TAG_TYPE_Boss) == 0)
                {
                    if (m_BulletInfo.IsCritHit)
                        Global.EffectMgr.AddEffect(3136, m_ScreenPos);
                    else
                        Global.EffectMgr.AddEffect(3106, m_ScreenPos);
                    // A piercing bullet plays the hit effect yet stays live, so it can hit further
                    // monsters.
                    if (!m_IsThrought)
                        m_IsLive = false;
                }
            }
        }
    }

	//碰撞触发退出回调
	public void TriggerExit(Collider2D c)
	{
		
	}

    public override void DestoryObject()
    {
        m_IsLive = false;
        if (m_EffectSystem != null)
        {
            // Clearing the particles keeps a respawned instance from showing leftover particles.
            m_EffectSystem.Clear();
        }
 			
		//清除当前对象动画
		iTween itw = m_DisplayObject.GetComponent<iTween>();
		if(itw != null)
		{
            UnityEngine.Object.Destroy(itw);
		}
 
		//判断声音并停止
		Global.AudioMgr.CleanAudio(DisplayObject);

        // The pooled object's next bullet hooks its own handlers.
        if (dispatcher != null)
        {
            dispatcher.TriggerEnter -= TriggerEnter;
            dispatcher.TriggerExit -= TriggerExit;
        }


        //销毁对象处理
        PathologicalGames.PoolManager.Pools["Bullet"].Despawn(m_DisplayObject.transform); 
    }

    public override void Update()
    {
        base.Update();
        UpdateTime();
    }

    void UpdateTime()
    {
        if (m_IsTimeWait)
        {
            float currentTime = Time.realtimeSinceStartup;
            // The delay uses real time, so it runs at the same pace whatever the time scale is.
            if (currentTime - m_StartTime > 0.1f)
            {
                m_IsTimeWait = false;
                EnableEffectObj(true);
            }
        }
    }

    /// <summary>
    /// 震动动画产生
    /// </summary>
    public void MoveShake(GameObject target,float radius = 50f,float sTime = 0.5f)
    {
        // Adds radius to local x over sTime and ping-pongs without end until the iTween component
        // is removed in DestoryObject.
        iTween.MoveAdd(target, iTween.Hash("x", radius, "time", sTime, "islocal", true, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutSine));
    }
		 
}


/// <summary>
/// 子弹信息类
/// </summary>
public class BulletInfo : MonoBehaviour
{
	/// <summary>
	/// Component on the pooled prefab; Bullet refills the row, damage and crit flag on every spawn.
	/// </summary>
	public RBulletData Data;  //子弹属性数据

	public int BulletAtk;
	public int BulletSpeed;

    public bool IsCritHit;//是否暴击

	public BulletInfo()
	{
		
	}
	  
}
