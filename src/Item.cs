/*
 * Models a dropped pickup that launches with a random velocity under constant downward pull, loads
 * its pooled display object over two frames and steers toward the main player. Touching the player
 * or a character applies its effect and marks it dead. An absorb zone, or one second after setup
 * when the global flag is on, switches it to permanent following.
 */
using UnityEngine;
using System;
using System.Collections;
using PathologicalGames;

public class Item : Character
{
    // ture:掉落道具总是飞向主角;
    public static bool g_IsOpenFollow;

    //道具当前是否开启了持续追踪，已知满足opentimeslot时，会添加吸引路径和开启AlwaysFollow状态; 
    public bool m_IsOpenAbsorbNow;  
    protected Animator m_Animator;
	
	public Item(){
	}

    public Item(ushort id)
    {
        m_ID = id;
        m_Type = SpriteType.Item;
        m_BelongLayer = LayerType.CHARACTER_BULLET_LAYER;

        // Int Random.Range excludes the upper bound, so speedX is -100..90 and speedY 320..450 in
        // steps of 10. The x acceleration shares speedX's sign, with 0 counting as leftward.
        float speedX = 10 * UnityEngine.Random.Range(-10, 10);
        float speedY = 400 + 10 * UnityEngine.Random.Range(-8, 6);
        MoveSpeed = new Point(speedX, speedY);
        AcceSpeed = new Point(speedX > 0 ? 30 : -30, -600);

        m_IsLive = true;

        // Display setup runs as a coroutine: the display object is spawned at once, and its tag,
        // collision events and follow are set a frame later.
        Main.Instance.StartCoroutine(InitItem());
    }

    IEnumerator InitItem()
    {       
        RItemData mData = Global.DataMgr.GetItemDataById(m_ID);

        // With no item data the coroutine stops before a display object exists, so none of the
        // later setup happens.
        if (mData == null)
        {
            yield break;
        }

        string iName = string.Format(PER_DIR + "Item/Item{0:D4}", mData._PicID);
        Transform trans = Resources.Load(iName, typeof(Transform)) as Transform;
        m_DisplayObject = PoolManager.Pools["Item"].Spawn(trans).gameObject;

        // Yielding a non-null object waits one frame before the tag, layer and events are applied.
        yield return m_DisplayObject;

        m_DisplayObject.tag = m_Type.ToString();

        SpriteRenderer render = m_DisplayObject.GetComponentInChildren<SpriteRenderer>();
        if (render != null)
        {
            string layer = LayerType.CHARACTER_BULLET_LAYER.ToString();
            render.sortingLayerName = layer;
        }

        dispatcher = m_DisplayObject.GetComponent<EventDispatcher>();
        if (dispatcher != null)
        {
            dispatcher.TriggerEnter += TriggerEnter;
            dispatcher.TriggerExit += TriggerExit;
        }

        // FollowMainPlayer stamps m_lastTime, which starts the one-second wait in
        // UpdateFollowState.
        FollowMainPlayer();
        SelfRotation();
    }

    private void SelfRotation()
    {
        // The angle is a multiple of 180 from -900 to 720, and a roll of 0 gives no spin. The
        // spinning part must be the display object's second child.
        float angle = 180 * UnityEngine.Random.Range(-5, 5);
        var spinObj = m_DisplayObject.transform.GetChild(1).gameObject;
        iTween.RotateAdd(spinObj, iTween.Hash("z", angle, "speed", 100f, "islocal", true));
    }

    public void FollowMainPlayer()
    {
        m_FollowTarget = Global.MainPlayerMgr.CurMainPlayerObj;
        m_IsTurnToTarget = true;
        m_lastTime = Time.realtimeSinceStartup;
    }

    #region 碰撞器事件
    public override void TriggerEnter(Collider2D c)
    {
        // Checking m_IsLive keeps a second contact from applying the effect twice.
        if (c != null && m_IsLive)
        {
            if (c.gameObject.tag == ConstString.TAG_TYPE_MainPlayer ||
                c.gameObject.tag == ConstString.TAG_TYPE_Character)
            {
                Global.EffectMgr.AddItemEffectByID(m_ID);
                m_IsLive = false;
            }
            else if (c.gameObject.tag == ConstString.TAG_TYPE_Absorb) 
            {
                m_IsOpenAbsorbNow = true;
                // Each entry into an absorb zone multiplies the acceleration again, so two entries
                // give 1.96 times.
                m_AcceSpeed.point *= 1.4f; 
            }
        }
    }

    public override void TriggerExit(Collider2D c)
    {

    }
    #endregion 碰撞器事件
    public override void DestoryObject()
    {
        m_IsLive = false;
        if (dispatcher != null)
        {
            // Handlers are removed before despawning so a reused pooled object does not call back
            // into this item.
            dispatcher.TriggerEnter -= TriggerEnter;
            dispatcher.TriggerExit -= TriggerExit;
        }
        PoolManager.Pools["Item"].Despawn(m_DisplayObject.transform);
    }

    //防止掉落过快导致回收器回收不了，一秒后会开启强制追踪功能
    public void UpdateFollowState() 
    { 
        // Once set, following is never cleared here.
        if (m_IsAlwaysFollowing)
        {
            return;
        }

        if (m_IsOpenAbsorbNow)
        {
            m_IsAlwaysFollowing = true;
        }

        if (g_IsOpenFollow)
        {
            float tTime = Time.realtimeSinceStartup;
            if (tTime - m_lastTime > 1f)
            {
                m_IsAlwaysFollowing = true;
            }
        }
    }

    public override void Update()
    { 
        UpdateFollowState();
        base.Update();
    }
}
