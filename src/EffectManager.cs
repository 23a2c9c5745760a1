/*
 * Loads effect prefabs by numeric id and applies the outcome of used items during play. A lazily
 * created single instance builds an effect prefab by id, then either places it under the shared
 * effect layer at a point or makes it a child of a target object. It can also destroy effects in
 * bulk. Item use runs from AddItemEffectByID to AddItemEffect, which switches on the item's effect
 * id to change player data, add emitters and effects, and then play a sound. Update must be called
 * regularly; it reads the timer fields that AddItemEffect sets and clears the collector and
 * power-up flags when their windows end.
 */
using UnityEngine;
using System;

public class EffectManager
{
    //! attributes **************************************************
    static EffectManager m_Instance = null;

    /// <summary>
    /// Realtime seconds read in Update, which keeps running when Time.timeScale changes.
    /// </summary>
    private float m_TimeNow = 0f;

    /// <summary>
    /// Start and length, in seconds, of the window in which Update leaves the power-up flag on.
    /// </summary>
    private float m_PowerLastTime = 0f;
    private float m_PowerIntervalTime = 0f;

    private float m_wdLastTime = 0f;
    private float m_wdIntervalTime = 0f;

    /// <summary>
    /// Start and length of the collector window; case 6 of AddItemEffect sets both, using EffNum as
    /// the length.
    /// </summary>
    private float m_CollectLastTime = 0f;
    private float m_CollectIntervalTime = 0f;
    //! operation ***************************************************
    EffectManager ()
    { }
    public static EffectManager Instance {
        get {
            if (m_Instance == null) {
                m_Instance = new EffectManager ();
            }
            return m_Instance;
        }
    }

    public SpriteObject CreateEffect (ushort id)
    {
        GameObject gmObj = null;        
        // Pads the id to four digits: id 37 gives "E0037" and 3105 gives "E3105"; ids above 9999
        // keep all five digits.
        string effName = string.Format ("E{0:D4}", id);
        
        // If no prefab exists at this Resources path, Load returns null and Instantiate throws.
        gmObj = GameObject.Instantiate (Resources.Load ("Prefabs/Effect/" + effName)) as GameObject;
        SpriteObject cellSpr = new SpriteObject () {
            DisplayObject = gmObj
        };        
        return cellSpr;
    }

    public void CleanEffectLayer ()
    {
        // Destroys every active Effect under the effect layer; Destroy takes effect at frame end.
        Effect[] effs = Global.LayerMgr.GetLayer (LayerType.EFFECT_LAYER).DisplayObject.transform.GetComponentsInChildren<Effect> ();
        foreach (Effect e in effs) {
            GameObject.Destroy (e.gameObject);
        }
    }
    
    /// <summary>
    /// pos is local to the effect layer; null is treated as the layer origin.
    /// </summary>
    public GameObject AddEffect (ushort id, Point pos = null)
    {
        if (pos == null) {
            pos = new Point (0, 0);
        }
        SpriteObject cellSprObj = CreateEffect (id);
        // The effect is parented first so that the localPosition set below is relative to the
        // effect layer.
        Global.LayerMgr.GetLayer (LayerType.EFFECT_LAYER).AddAsChild<SpriteObject> (cellSprObj);
        
        cellSprObj.DisplayObject.transform.localPosition = new Vector3 (pos.x, pos.y, 0f);
        return cellSprObj.DisplayObject;
    }
    
    /// <summary>
    /// For monsters and player characters, any earlier copy of the same effect is removed first.
    /// DestoryTime and the layer's name are then handed to the new effect's Effect component.
    /// </summary>
    public GameObject AddEffect2Target (ushort id, GameObject target,
        float DestoryTime = 0f , LayerType targetLayer = LayerType.EFFECT_LAYER)
    {
        //怪物，主角身上增加特效时，删除之前已经有的同类特效
        if (target.tag == ConstString.TAG_TYPE_Monster ||
            target.tag == ConstString.TAG_TYPE_MainPlayer ||
            target.tag == ConstString.TAG_TYPE_Character)
        {
            // Instantiate names clones with a "(Clone)" suffix, so an earlier 3105 is named
            // "E3105(Clone)"; only exact name matches are removed.
            string nameP = string.Format("E{0:D4}(Clone)", id);
            // Destroy is deferred, so the old copy and the new one both exist until the end of the
            // frame.
            Effect[] allOldEff = target.transform.GetComponentsInChildren<Effect>();
            if (allOldEff != null && allOldEff.Length > 0)
            {
                for (int i = 0;i <  allOldEff.Length ;i++)
                {
                    if (nameP == allOldEff[i].gameObject.name)
                    {
                        GameObject.Destroy(allOldEff[i].gameObject);
                    }
                }
            }
        }
        

        SpriteObject effSprObj = CreateEffect (id);
        // Changing the parent keeps the world position; the next line then snaps the effect onto
        // the target's origin.
        effSprObj.DisplayObject.transform.parent = target.transform;
        effSprObj.DisplayObject.transform.localPosition = Vector3.zero;

        //设置Effect的SortLayer
        Effect  cEffectScript = effSprObj.DisplayObject.GetComponent<Effect>();
        // A prefab without an Effect component gets no sorting layer and no lifetime.
        if(cEffectScript != null)
        {
            // The enum name itself is used as the sorting layer name, so EFFECT_LAYER needs a
            // sorting layer named "EFFECT_LAYER".
            cEffectScript.SortingLayerName = targetLayer.ToString();
            cEffectScript.DestoryTime = DestoryTime;
        }
        return effSprObj.DisplayObject;
    }

    //删除目标身上绑定的所有特效
    public void RemoveAllEffects(GameObject target)
    {
        Effect[] removeAllEffs = target.transform.GetComponentsInChildren<Effect>();
        if (removeAllEffs != null && removeAllEffs.Length > 0)
        {
            for (int i = 0; i < removeAllEffs.Length; i++)
            {
                GameObject.Destroy(removeAllEffs[i].gameObject);
            }
        }

    }

    /// <summary>
    /// Puts effect 3107 on the current hero 30 units above its origin and tags it as a shield.
    /// </summary>
    public UnityEngine.GameObject AddShieldEffect2Hero(float DestoryTime = 2f)
    {
        GameObject eff1 = AddEffect2Target(3107, Global.MainPlayerMgr.CurHero.DisplayObject, DestoryTime, LayerType.EFFECT_LAYER);
        
        if (eff1 == null)
        {
            return null;
        }
       
        Vector3 pos1 = eff1.transform.localPosition;
        pos1.y += 30; 
        eff1.transform.localPosition = pos1;
        eff1.tag = ConstString.TAG_TYPE_Shield;

        return eff1;
    }

    public void AddItemEffectByID(int itemID)
    {
        // Score is added before the lookup, so an unknown item id still adds score.
        Global.DataMgr.UserData.CurScore += Global.CharacterMgr.GetSceneLevelParam();

        // The cast keeps only the low 16 bits: itemID 65537 looks up item 1.
        RItemData itemData = Global.DataMgr.GetItemDataById((ushort)itemID);
        if (itemData == null)
        {
            return;
        }

        AddItemEffect(itemData._EffectID, itemData._EffectNum);
    }

    /// <summary>
    /// EffNum means something different in each case: gold, HP or diamonds to add, collector
    /// seconds, or loop rounds.
    /// </summary>
    public void AddItemEffect(ushort effID, int EffNum)
    {
        // An effect id with no case, or cases 14 and 15, leaves audio id 0, which plays nothing.
        ushort audioID = 0;

        switch (effID)
        {
            case 1:
                {
                    audioID = 5;
                    Global.LayerMgr.KillAllBullet();
                }
                break;
            case 2: 	//冰爆
                {
                    audioID = 13;
                    Global.MainPlayerMgr.AddSpecialBulletEmitter(1004);
                    Global.GUIMgr.AddUseItemEffect2FightForm(effID);
                    // Cases 2, 7 and 9 differ only in emitter id and tint; each plays burst 3105
                    // on the player for one second.
                    GameObject boomEffect = EffectManager.Instance.AddEffect2Target(3105, Global.MainPlayerMgr.CurMainPlayerObj, 1.0f, LayerType.EFFECT_LAYER);
                    boomEffect.GetComponent<Effect>().NewColor = ConstPreference.UI_ICEBOOM_COLOR;
                }
                break;
            case 3:
                {
                    Global.DataMgr.UserData.CurFightGold += EffNum;
                    audioID = 3;
                }
                break;
            case 4:
                {
                    Global.MainPlayerMgr.CurHero.HP += EffNum;
                    Global.GUIMgr.AddUseItemEffect2FightForm(effID);
                    audioID = 5;
                }
                break;
            case 5:
                {
                    AddShieldEffect2Hero(5f);
                    audioID = 5;
                }
                break;
            case 6:
                {
                    MainPlayerManager.IsOpenItemCollector = true;
                    AddEffect2Target(3109, Global.MainPlayerMgr.CurMainPlayerObj, 10.0f, LayerType.EFFECT_LAYER);
                    // Example: EffNum 10 at realtime 100 keeps the collector on until Update sees
                    // a time past 110. The 3109 visual lasts 10 seconds whatever EffNum is.
                    m_CollectIntervalTime = EffNum;
                    m_CollectLastTime = Time.realtimeSinceStartup;
                    audioID = 5;
                }
                break;

            case 7:
                {
                    audioID = 13;
                    Global.MainPlayerMgr.AddSpecialBulletEmitter(1001);
                    Global.GUIMgr.AddUseItemEffect2FightForm(effID);

                    GameObject boomEffect = EffectManager.Instance.AddEffect2Target(3105, Global.MainPlayerMgr.CurMainPlayerObj, 1.0f, LayerType.EFFECT_LAYER);
                    boomEffect.GetComponent<Effect>().NewColor = ConstPreference.UI_ICEBOOM_COLOR;
                }
                break;
            case 8:
                {
                    //雷爆
                    Global.MainPlayerMgr.AddSpecialBulletEmitter(1003);
                    // Places the effect 400 units above the player's screen position.
                    Point temPoint = new Point(Global.MainPlayerMgr.MainPlayer.ScreenPos.x, Global.MainPlayerMgr.MainPlayer.ScreenPos.y + 400);
                    AddEffect(3008, temPoint);
                    Global.GUIMgr.AddUseItemEffect2FightForm(effID);
                    GameObject boomEffect = EffectManager.Instance.AddEffect2Target(3105, Global.MainPlayerMgr.CurMainPlayerObj, 1.0f, LayerType.EFFECT_LAYER);
                    boomEffect.GetComponent<Effect>().NewColor = ConstPreference.UI_THUNDERBOOM_COLOR;
                    audioID = 13;
                }
                break;
            case 9:
                {
                    audioID = 13;
                    Global.MainPlayerMgr.AddSpecialBulletEmitter(1002);
                    Global.GUIMgr.AddUseItemEffect2FightForm(effID);
                    GameObject boomEffect = EffectManager.Instance.AddEffect2Target(3105, Global.MainPlayerMgr.CurMainPlayerObj, 1.0f, LayerType.EFFECT_LAYER);
                    boomEffect.GetComponent<Effect>().NewColor = ConstPreference.UI_FIREBOOM_COLOR;
                }
                break;
            case 10:
                {
                    Global.CameraEffectMgr.StartShakeEffect(30, 30, 0.5f);

                    for (int i = 0; i < 5; i++)
                    {
                        // Integer Random.Range excludes its maximum, so X falls in -250..225 in
                        // steps of 25 and Y in -300..270 in steps of 30.
                        int randomX = UnityEngine.Random.Range(-10, 10) * 25;
                        int randomY = UnityEngine.Random.Range(-10, 10) * 30;
                        EffectManager.Instance.AddEffect(3140, new Point(randomX, randomY));
                    }
                    Global.LayerMgr.KillAllMonster();
                }
                
                // These run after case 10's block, so the sound and the bullet clear apply only to
                // case 10.
                audioID = 16;
                Global.LayerMgr.KillAllBullet();
                break;
            case 11:
                {
                    // The byte cast keeps the low 8 bits, so EffNum 300 becomes 44.
                    Global.CharacterMgr.LoopRound = (byte)EffNum;
                    audioID = 5;
                }
                break;
            case 12:
                {
                    AddShieldEffect2Hero(2f);
                    audioID = 5;
                }
                break;
            //炮倍
            case 14:
                {
                    // Gives 1 to 4, so the multiplier is 1.2, 1.4, 1.6 or 1.8; case 15 works the
                    // same way for score.
                    int tempNum = UnityEngine.Random.Range(1, 5);
                    Global.DataMgr.UserData.GoldAddition = (1.0f + 0.2f * tempNum);
                    break;
                }
            case 15:
                { //功勋

                    int tempNum1 = UnityEngine.Random.Range(1, 5);
                    Global.DataMgr.UserData.ScoreAddition = (1.0f + 0.2f * tempNum1);
                    break;
                }
            case 16: //钻石
                {
                    Global.DataMgr.UserData.Diamond += EffNum;
                    audioID = 5;
                    break;
                }
            case 19: //小火箭道具
                {
                    Global.MainPlayerMgr.ChangeBulletEmitter(9, true);
                    AddEffect(3139, null);
                    audioID = 5;
                    break;
                }
            case 21: //战宠1道具
            case 22: //战宠2道具
            case 23: //战宠3道具
            case 24: //战宠4道具
                {
                    // 21 through 24 modulo 20 gives pet numbers 1 through 4.
                    Global.MainPlayerMgr.AddDoublePet((ushort)(effID % 20));
                    audioID = 5;
                }
                break;
            default:
                break;
        }
        
        // Runs once after the switch for every effect id, including those that left audioID at 0.
        Global.AudioMgr.PlayEOM(audioID, true);
    }

    /// <summary>
    /// A flag is cleared once the elapsed time is greater than its window. Both windows start at
    /// zero, so any call after startup clears a flag whose window has not been set. Because the
    /// check runs on every call, it keeps clearing the flag until a new window is set.
    /// </summary>
    public void Update()
    {
        //#如果时间到，倍率时间用完 则关闭倍率功能
        m_TimeNow = Time.realtimeSinceStartup;
        if (m_TimeNow - m_CollectLastTime > m_CollectIntervalTime)
        {
            MainPlayerManager.IsOpenItemCollector = false;
        }
        if (m_TimeNow - m_PowerLastTime > m_PowerIntervalTime)
        {
            Global.MainPlayerMgr.IsOpenPowerUp = false;
        }
 
    }
}
