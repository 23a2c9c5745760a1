/*
 * Drives one enemy from table data. InitMonster loads its row, spawns its view from the Monster
 * pool, and sets HP, drop group, movement, area bounds and bullet emitters; the constructor then
 * hooks the view's trigger and move-complete events. Hits arrive through TriggerEnter, which
 * lowers HP directly or through SpecialBulletEffect. The HP setter clamps the value and, at zero,
 * runs the kill path: effect, coroutine drops and score. Buffs share m_CharacterState and per-buff
 * start times, which UpdateCharacterState checks against durations each frame before returning the
 * monster to Normal; Update then keeps bouncing monsters inside their area once they have entered
 * it.
 */
using UnityEngine;

/// <summary>
/// Monster class;
///  
/// 
/// </summary>
public class Monster : Character 
{
    #region data members
    /// <summary>
    /// Group passed to GetDropListByGroupID when the monster dies; copied from the data row in
    /// InitMonster.
    /// </summary>
    public ushort m_DropGroupID;                                                                            //掉落组;


    /// <summary>
    /// Selects the branch in UpdateCharacterState: Normal moves freely, Stand waits m_stayTime
    /// after a move, Frozen and Stun stop movement and fire, Burning and Poison drain HP while
    /// moving, and Thunder drains HP while stopped.
    /// </summary>
    protected MonsterState m_CharacterState = MonsterState.Normal;                                         //怪物行为状态;
    /// <summary>
    /// Corners of the movement area in a y-up space: m_leftTop holds the smaller x and larger y,
    /// m_rightDown the larger x and smaller y, as CheckIsInArea and MoveAreaLimit compare them.
    /// </summary>
    protected Point m_leftTop;
    protected Point m_rightDown;                                                                            //移动区域;
    /// <summary>
    /// Stays false until CheckIsInArea sees the whole sprite inside the area; until then Update
    /// skips the border clamp, so a monster spawned outside can fly in.
    /// </summary>
    protected bool m_IsInArea = false;                                                                      //初始化是否进入区域判断;
    /// <summary>
    /// Real-time stamp of the last arrival from OnItweenComplete; both the Stand wait and the
    /// emitter-destroy countdown measure from it.
    /// </summary>
    protected float m_lastStayTime = 0;                                        


    /// <summary>
    /// Stand duration in seconds, converted from the table's hundredths, so 150 becomes 1.5 s.
    /// </summary>
    protected float m_stayTime = 0;




    protected float m_lastFrozenTime = 0;                                                                   //冰冻buf起始生效时间;
    /// <summary>
    /// Frozen duration in seconds from MONSTER_BUF_TIMES, compared in UpdateCharacterState with the
    /// time since m_lastFrozenTime; the burn and thunder pairs below work the same way, and Poison
    /// reuses the burn pair.
    /// </summary>
    protected float m_FrozenTime = 0;


    protected float m_lastBurnTime = 0;
    protected float m_BurnTime = 0;

    protected float m_lastThunderTime = 0;
    protected float m_ThunderTime = 0;
    

    public bool m_MoveBackX = false;                                                                        //怪物左右边界反弹开关;
    public bool m_MoveBackY = false;                                                                        //怪物上下边界反弹开关;
    /// <summary>
    /// Only one buff effect is tracked at a time; a buff from an ID over 2000 destroys the previous
    /// one through CleanLastStateEffect, and FitEffectSize rescales the new one.
    /// </summary>
    protected GameObject m_CurBufObj = null;                                                                //怪物当前buf效果；
    
    #endregion

    #region propertycalc
    protected Animator m_Animator = null;                                                                   //怪物动画器;

    /// <summary>
    /// Kill-time grade thresholds in seconds, filled by InitMonster.
    /// </summary>
    protected MonsterKillData m_CurKillData;
    #endregion

    /// <summary>
    /// Table row for m_ID; InitMonster reads view, HP, drops, motion and emitters from it, and
    /// TriggerEnter checks its picture ID.
    /// </summary>
    protected RMonsterData mData;

    /// <summary>
    /// Set once the emitter-destroy countdown in UpdateCharacterState has fired, so the animation
    /// flag is cleared only one time.
    /// </summary>
    private bool m_IsEmitterDestory;
    /// <summary>
    /// Info component of the last player or pet bullet that hit, read in TriggerEnter.
    /// </summary>
    private BulletInfo m_bInfo;

    public Monster()
    {

    }

    #region protected method
    /// <summary>
    /// InitMonster must run first, since it creates m_DisplayObject, from which the event
    /// dispatcher is taken; without a dispatcher the monster gets no collision or move-complete
    /// callbacks.
    /// </summary>
    public Monster(int id)
    {
        m_ID = (ushort)id;
        m_Type = SpriteType.Monster;
        m_BelongLayer = LayerType.NPC_LAYER;

        InitMonster();

        dispatcher = m_DisplayObject.GetComponent<EventDispatcher>();
        if (dispatcher != null)
        {
            dispatcher.TriggerEnter += TriggerEnter;
            dispatcher.TriggerExit += TriggerExit;

            dispatcher.MoveComplete += OnItweenComplete;
        }

    }

    //怪物初始化;
    protected void InitMonster()
    {

        //目前从普通怪物中读取怪物的视图资源;
        mData = Global.DataMgr.GetMonsterDataById(m_ID);
        // Prefab name is "N" plus the picture ID padded to four digits, so picture 35 loads
        // "N0035" from the Monster folder.
        string name = string.Format("N{0:D4}", mData._PicID);
        Transform prefab = Resources.Load(Character.PER_DIR + "Monster/" + name, typeof(Transform)) as Transform;

        //实例化视图控件;[生物网络创建];
        m_DisplayObject = PathologicalGames.PoolManager.Pools["Monster"].Spawn(prefab).gameObject;

        // Picture 8002 is tagged as a missile and not counted in the scene's monster total; every
        // other picture takes the sprite type as its tag and raises CurSceneMaxMonsterNum.
        if (mData._PicID == 8002)
        {
            m_DisplayObject.tag = ConstString.TAG_TYPE_Missile;
        }
        else
        {

            m_DisplayObject.tag = m_Type.ToString();
            Global.CharacterMgr.CurSceneMaxMonsterNum++;
        }
        



        m_Animator = m_DisplayObject.GetComponentInChildren<Animator>();
        if ( m_Animator != null)
        {
            //强制启用第一动画状态;
            m_Animator.GetCurrentAnimationClipState(0);

            // A pooled view can still carry an animator disabled by a frozen or thunder buff from
            // its previous use, so it is switched back on here.
            m_Animator.enabled = true;
        }

        m_CharacterState = MonsterState.Normal;
        // Setting the colour through the property also repaints the sprite renderers under the
        // animator, clearing any hit tint the pooled view carries.
        CurColor = Color.white;

        m_IsOpenShoot = true;

        if (mData == null)
        {
            return;
        }
       
        //创建生物之后，应当初始化对应的参数;(血量,掉落组,移动参数,)
        m_MaxHP = mData._HP;
        // HP goes through the property, which writes only while m_IsLive is true and clamps to
        // m_MaxHP.
        HP = m_MaxHP;
       
        

        m_DropGroupID = mData._DropGroupID;


        m_stayTime = mData._StayTime * 0.01f;

        m_MoveBackX = mData._TurnBackEnableX;
        m_MoveBackY = mData._TurnBackEnableY;


        // Speeds and accelerations are truncated to whole numbers before being stored as Points.
        MoveSpeed = new Point((int)mData._MonsterMoveSpeedX, (int)mData._MonsterMoveSpeedY);
        
        AcceSpeed = new Point((int)mData._MonsterAcceSpeedX, (int)mData._MonsterAcceSpeedY);

        // The area comes from the table's left-top and right-down corners; BorderHitBack can later
        // replace it with the full screen.
        SetAreaSide(new Point((int)mData._MonsterLTPosX, (int)mData._MonsterLTPosY), new Point((int)mData._MonsterRDPosX, (int)mData._MonsterRDPosY));

        m_CurKillData = new MonsterKillData();
        // Kill time grades are stored in hundredths of a second; _SS 1000 becomes 10 s.
        m_CurKillData.SS = mData._SS * 0.01f;
        m_CurKillData.S = mData._S * 0.01f;
        m_CurKillData.A = mData._A * 0.01f;
        m_CurKillData.B = mData._B * 0.01f;

        if (mData._TargetPlayer == true)
        {
            // Makes ChangeCState2Normal aim the x speed at the main player each time a pause or
            // buff ends.
            IsMove2Target = true;
        }





        // Emitters are built last and start inactive; they fire only after OnItweenComplete
        // switches the group on.
        BulletEmitterInit(mData);
    }


    /// <summary>
    /// Clears any previous emitters, then adds one per positive entry in _BEGroupIDs up to
    /// Max_MonsterEmitter_Num, each firing MonsterBullet sprites with attack and speed multipliers
    /// of 1.
    /// </summary>
    protected virtual void BulletEmitterInit(RMonsterData data)
    {
        
        BulletEmitterClean();
        for (int i = 0; i < ConstPreference.Max_MonsterEmitter_Num; i++)
        {
            if (data._BEGroupIDs[i] <= 0)
            {
                continue;
            }
            
            AddBulletEmitter(data._BEGroupIDs[i], 1.0f, 1.0f, 0, SpriteType.MonsterBullet, 0);
        }
        // 初始化改为关闭;
        if (m_EmitterGroupObj != null)
        {
            m_EmitterGroupObj.SetActive(false);
        }
    }

    /// <summary>
    /// Drives the animator's "isChangeAnim" flag: true after a move completes, false when the
    /// emitter-destroy countdown ends; the bool is written only when it differs from the current
    /// value.
    /// </summary>
    private void UpdateAnimState(bool isChangeAnim)
    {
        if (m_Animator == null)
        {
            return;
        }

        m_Animator.GetCurrentAnimationClipState(0);
        if (isChangeAnim == m_Animator.GetBool("isChangeAnim"))
        {
            return;
        }
        m_Animator.SetBool("isChangeAnim", isChangeAnim);
    }

    /// <summary>
    /// Every damage source funnels through this setter; once the monster is dead, writes are
    /// ignored, so MonsterKillHandle runs only once per life.
    /// </summary>
    public override int HP
    {
        get
        {
            return m_HP;
        }
        set
        {
            if (!m_IsLive)
            {
                return;
            }

            // Heals clamp at m_MaxHP; with max 100 and HP 90, adding 20 stores 100.
            m_HP = value > m_MaxHP ? m_MaxHP : value;

            // Any value at or below zero is stored as 0 and triggers the kill path.
            if (m_HP <= 0)
            {
                m_HP = 0;

                //判断角色死亡;
                MonsterKillHandle();
                
            }
        }
    }



    /// <summary>
    /// Clears m_IsLive before anything else so damage landing during the death effect is ignored.
    /// It then plays effect 3137 at the screen position, starts the drop coroutine on Main's
    /// instance, adds the combo effect and scores the kill.
    /// </summary>
    private void MonsterKillHandle()
    {
        m_IsLive = false;
        CurColor = Color.white;//还原怪物颜色;

        Global.EffectMgr.AddEffect(3137, m_ScreenPos);

        Main.Instance.StartCoroutine(CreateDrapItem());
        Global.GUIMgr.AddCombEffect2FightForm();
        MonsterKillDataHandle();
    }

    private void MonsterKillDataHandle()
    {
        // Score scales with the level parameter: a parameter of 3 gives 30 points, added to
        // CurScore along with one more kill counted.
        int score = 10 * Global.CharacterMgr.GetSceneLevelParam();   //目前死亡怪物积分为10分，根据关卡难度提高;
        Global.GUIMgr.AddSorceEffect(m_ScreenPos, score);
        Global.DataMgr.UserData.CurScore = Global.DataMgr.UserData.CurScore + score;
        Global.DataMgr.UserData.KilledNum += 1;
    }

    /// <summary>
    /// 用在受击特效颜色切换；
    /// </summary>
    protected override Color CurColor
    {
        get
        {
            return m_CurColor;
        }
        // Setting paints every SpriteRenderer under the animator and stamps m_lastTime with real
        // time; without an animator only the stored colour changes.
        set
        {
           
            m_CurColor = value;
            if (m_Animator != null)
            {
              


                //遍历当前怪物的所有的模型节点，逐个置色;
                SpriteRenderer[] srarray = m_Animator.GetComponentsInChildren<SpriteRenderer>();

                if (srarray == null)
                {
                    return;
                }
                for (int i = 0; i < srarray.Length; i++)
                {
                    srarray[i].color = value;
                }
                m_lastTime = Time.realtimeSinceStartup;
            }
        }
    }


    /// <summary>
    /// 随机生产当前道具;
    /// </summary>
    /// <param name="percent"></param>
    /// <returns></returns>
    private bool IsDrap(int percent)
    {
        // Integer Random.Range excludes the upper bound, so rp runs from 1 to 99: a percent of 0
        // never drops and 99 or more always does.
        int rp = Random.Range(1, 100);

        if (rp <= percent)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 遍历道具组，创建道具;
    /// </summary>
    /// <returns></returns>
    public System.Collections.IEnumerator CreateDrapItem()
    {
        // Chances are cumulative. With entries of 30 and 50 percent, the first rolls against 30
        // and, if that fails, the second rolls afresh against 80.
        int curPercent = 0;
        
        System.Collections.ArrayList drapDataList = Global.DataMgr.GetDropListByGroupID(m_DropGroupID);
        if (drapDataList == null || drapDataList.Count == 0)
        {
            yield break;
        }
        //遍历当前组所有道具,概率创建；
        foreach (RDropData data in drapDataList)
        {
            curPercent += data._Percent;
            if (IsDrap(curPercent))
            {
                //随机掉落道具;
                for (int i = 0; i < ConstPreference.Max_DropItem_Num; i++)
                {
                    ushort itemNum = data._itemsNum[i];
                    
                    if (itemNum <= 0)
                    {
                        continue;
                    }
                    while (itemNum > 0)
                    {
                        // Each item waits one frame before spawning, so a stack of items appears
                        // over successive frames rather than at once.
                        yield return 1;
                        Item item = new Item(data._itemsID[i]);
                        item.ScreenPos = this.m_ScreenPos;

                        // Items join the character bullet layer at the monster's screen position
                        // at the moment each one spawns.
                        Global.LayerMgr.GetLayer(LayerType.CHARACTER_BULLET_LAYER).Add<Item>(ref item);
                        itemNum--;
                    }
                    
                }   

                // Only the first entry that passes drops; later entries are not rolled.
                break;
            }


        }

    }

    //怪物与角色主角碰撞，固定死亡;
    public override void TriggerEnter(Collider2D c)
    {
        // Dead monsters ignore every collision.
        if(c == null || !m_IsLive)
        {
            return;
        }
        //如果怪物碰撞到角色;
        if (c.gameObject.tag.CompareTo(ConstString.TAG_TYPE_Character) == 0)
        {
            // Plain monsters die on touching a Character-tagged object; other sprite types are
            // unaffected here.
            if (m_Type == SpriteType.Monster)
            {
                HP = 0;
            }
        }
        else if (c.gameObject.tag.CompareTo(ConstString.TAG_TYPE_MainPlayer) == 0
            || c.gameObject.tag.CompareTo(ConstString.TAG_TYPE_Shield) == 0)
        {
            //随机怪物死亡判断;
            if (m_Type == SpriteType.Monster)
            {
                // Plain monsters die outright against the main player or a shield; a boss instead
                // loses 5 percent of max HP, floored, per contact, so max 1000 costs 50.
                HP = 0;
            }
            else if (m_Type == SpriteType.Boss)
            {
                HP = HP - Mathf.FloorToInt(m_MaxHP * 0.05f);
                //受击后及时恢复颜色;
                CurColor = ConstPreference.MONSTER_HIT_COLOR;

                // Only a boss destroys the shield it touches.
                if (c.gameObject.tag == ConstString.TAG_TYPE_Shield)
                {
                    Object.Destroy(c.gameObject);
                }
            }
        }else if (c.gameObject.tag.CompareTo(ConstString.TAG_TYPE_PlayerBullet) == 0
            || c.gameObject.tag.CompareTo(ConstString.TAG_TYPE_PetBullet) == 0)
        {
            // Missiles are not affected by player or pet bullets.
            if (m_Type == SpriteType.Missile)
            {
                return;
            }

            //主角子弹碰撞;
            CurColor = ConstPreference.MONSTER_HIT_COLOR;

            //根据子弹的不同，添加不同的特殊效果，暂定判断;
            m_bInfo = c.gameObject.GetComponent<BulletInfo>();

            if (m_bInfo != null)
            {
                int atk = 0;
                
                if (m_bInfo.Data != null)
                {
                    // A critical hit doubles the bullet's attack before SpecialBulletEffect
                    // applies it along with any buff.
                    atk = m_bInfo.IsCritHit ? m_bInfo.BulletAtk * 2 : m_bInfo.BulletAtk;

                    SpecialBulletEffect(m_bInfo.Data._ID, atk);
                }
                else
                {
                    // Bullets without data deal a flat 20, or 40 on a critical hit.
                    atk = m_bInfo.IsCritHit ? 40 : 20;
                    HP -= atk;
                }
            }
            else
            {
                HP -= 20;
            }

            // Picture 1035 spawns item 1003 at the bullet's position on every bullet hit.
            if (mData != null && mData._PicID == 1035)
            {
                Item item = new Item(1003);
                item.ScreenPos = new Point(c.transform.position.x, c.transform.position.y);

                Global.LayerMgr.GetLayer(LayerType.CHARACTER_BULLET_LAYER).Add<Item>(ref item);
            }

            // Each bullet hit adds 10 score and plays sound 1 on the view, whatever the damage
            // dealt.
            Global.DataMgr.UserData.CurScore += 10;
            Global.AudioMgr.AddEOM2Target(1, DisplayObject);
        }
    }

    public override void TriggerExit(Collider2D c)
    {
    }

    /// <summary>
    /// 子弹特效添加处理方法;
    /// </summary>
    /// <param name="bulletID"></param>
    /// <param name="atk"></param>
    private void SpecialBulletEffect(ushort bulletID, int atk)
    {
        //归整系数;
         float normalFactor = 0;
         // Both factors stay 0 unless a case sets them; FitFactorCut then turns them into a share
         // of max HP added to the hit.
         float bossFactor = 0;





         iTween iTween = null;
         //如果buffID >2000则表示将终止之前的动画状态;
         if (bulletID > 2000)
        {
            CleanLastStateEffect();
        }



         // Buff cases record a duration, spawn their effect on the view, set the state and stamp a
         // start time for UpdateCharacterState. Freezing cases also stop the animator or emitters
         // and pause the view's iTween. IDs not listed only deal the plain attack.
         switch (bulletID)
         {
        
            //如果是冰冻之光，播放特效，冻结怪物，然后禁止动画与移动操作;
        case 2001:
                 
                if (m_Animator != null)
                {
                    m_Animator.enabled = false;
                }
                

                iTween = DisplayObject.GetComponent<iTween>();
                if (iTween != null)
                {
                    iTween.isRunning = false;
                }
                


                // The 2001 freeze uses MONSTER_BUF_TIMES[1] and the first buff effect; movement
                // then stops through the Frozen state.
                m_FrozenTime = ConstPreference.MONSTER_BUF_TIMES[1];
                m_CurBufObj = 
                    Global.EffectMgr.AddEffect2Target(ConstPreference.MONSTER_BUF_IDS[0], 
                     m_DisplayObject, m_FrozenTime);

                m_CharacterState = MonsterState.Frozen;
                m_lastFrozenTime = Time.realtimeSinceStartup;                          //记录冰冻起始时间;



                break;
            //燃烧;
        case 2002:
                 m_BurnTime = ConstPreference.MONSTER_BUF_TIMES[2];
                 m_CurBufObj =
                     Global.EffectMgr.AddEffect2Target(ConstPreference.MONSTER_BUF_IDS[1],
                      m_DisplayObject, m_BurnTime);
                 {
                     // Boss burn particles start at double size, on top of the 1.5 scale that
                     // FitEffectSize applies afterwards.
                     float sizeFactor = m_Type == SpriteType.Boss ? 2.0f : 1.0f;
                     m_CurBufObj.GetComponent<ParticleSystem>().startSize *= sizeFactor;
                 }

                 m_CharacterState = MonsterState.Burning;
                 m_lastBurnTime = Time.realtimeSinceStartup;       
                
            break;

            //雷光;
        case 2003:
                
                if (m_Animator != null)
                {
                    m_Animator.enabled = false;
                }

                m_ThunderTime = ConstPreference.MONSTER_BUF_TIMES[3];
                m_CurBufObj =
                    Global.EffectMgr.AddEffect2Target(ConstPreference.MONSTER_BUF_IDS[2],
                     m_DisplayObject, m_ThunderTime);


                m_CharacterState = MonsterState.Thunder;
                m_lastThunderTime = Time.realtimeSinceStartup;

            // Thunder also takes a share of max HP at once: half for plain monsters, a tenth for
            // bosses.
            normalFactor = 0.5f;
            bossFactor = 0.1f;
            break;
        // 2004 sets no buff, only extra damage of 70 percent of max HP, or 10 percent on bosses.
        case 2004:
            normalFactor = 0.7f;
            bossFactor = 0.1f;
            break;

        case 3001:
            break;
        case 3002:

            // 3002 freezes without stopping the animator, switching off only the emitters and the
            // iTween, for MONSTER_BUF_TIMES[5].
            EmitterSwitch(false);

                iTween = DisplayObject.GetComponent<iTween>();
                if (iTween != null)
                {
                    iTween.isRunning = false;
                }

                m_FrozenTime = ConstPreference.MONSTER_BUF_TIMES[5];
                m_CurBufObj =
                    Global.EffectMgr.AddEffect2Target(ConstPreference.MONSTER_BUF_IDS[5],
                     m_DisplayObject, m_FrozenTime);

                m_CharacterState = MonsterState.Frozen;
                m_lastFrozenTime = Time.realtimeSinceStartup;                          //记录冰冻起始时间;

                break;

            case 3003:
                
                normalFactor = 0.3f;
                bossFactor = 0.1f;

                break;

            // 3004 falls through to 3010: both poison the monster, reusing the burn duration
            // fields with MONSTER_BUF_TIMES[4].
            case 3004:

            case 3010:
                
                m_BurnTime = ConstPreference.MONSTER_BUF_TIMES[4];
                m_CurBufObj =
                    Global.EffectMgr.AddEffect2Target(ConstPreference.MONSTER_BUF_IDS[3],
                     m_DisplayObject, m_BurnTime);

                m_CharacterState = MonsterState.Poison;
                m_lastBurnTime = Time.realtimeSinceStartup;

                break;


            case 3005:

                // 3005 freezes like 3002 with a different effect and also takes 30 percent of max
                // HP, or 10 percent on bosses.
                EmitterSwitch(false);

                iTween = DisplayObject.GetComponent<iTween>();
                if (iTween != null)
                {
                    iTween.isRunning = false;
                }

                m_FrozenTime = ConstPreference.MONSTER_BUF_TIMES[5];
                m_CurBufObj =
                    Global.EffectMgr.AddEffect2Target(ConstPreference.MONSTER_BUF_IDS[4],
                     m_DisplayObject, m_FrozenTime);

                m_CharacterState = MonsterState.Frozen;
                m_lastFrozenTime = Time.realtimeSinceStartup;

                normalFactor = 0.3f;
                bossFactor = 0.1f;

                break;


            case 3006:

                // 3006 takes 2 percent of max HP, or 1 percent on bosses.
                normalFactor = 0.02f;
                bossFactor = 0.01f;

                break;

            case 3007:

                // 3007 applies thunder with its own effect; bosses get no max-HP share, only the
                // attack.
                m_ThunderTime = ConstPreference.MONSTER_BUF_TIMES[3];
                m_CurBufObj =
                    Global.EffectMgr.AddEffect2Target(ConstPreference.MONSTER_BUF_IDS[6],
                     m_DisplayObject, m_ThunderTime);

                normalFactor = 0.3f;
                bossFactor = 0.0f;

                m_CharacterState = MonsterState.Thunder;
                m_lastThunderTime = Time.realtimeSinceStartup;
                

                break;

            case 3008:
                
                // 3008 adds the full max HP for plain monsters, killing them at once, and 15
                // percent on bosses.
                normalFactor = 1.0f;
                bossFactor = 0.15f;

                break;

            case 3009:
               
                break;

            default:
                break;
        }
        // Damage and effect scaling run for every ID, including those without a case.
        FitFactorCut(normalFactor, bossFactor, atk);
        FitEffectSize();
    }

    //修正特效扣血
    private void FitFactorCut( float normalFactor = 0, float bossFactor = 0, int normalAtk = 0)
    {
        //归整系数;
        float factor = m_Type == SpriteType.Boss ? bossFactor : normalFactor;
        // With factor 0.3, max HP 200 and attack 20, the cut is floor(60 + 20) = 80; a zero factor
        // leaves just the attack.
        int cut = factor > 0 ? Mathf.FloorToInt(factor * m_MaxHP + normalAtk) : normalAtk;

        HP -= cut;
    }

    //修正特效大小;
    private void FitEffectSize()
    {
        // Bosses show buff effects at 1.5 times scale, plain monsters at 1.
        float scale = m_Type == SpriteType.Boss ? 1.5f : 1.0f;

        
        if (m_CurBufObj != null)
        {
            m_CurBufObj.transform.localScale = Vector3.one * scale;
        }
        
    }

    /// <summary>
    /// 如果怪物当前处于任何一种状态，将终止当前状态，转为其他状态之前，将之前的状态清空处理;
    /// </summary>
    private void CleanLastStateEffect()
    {
        // Undoes everything a buff may have set, whichever buff it was: destroys the effect
        // object, re-enables emitters and animator, and resumes the iTween. State and timers are
        // not reset here; the next case sets them.
        Object.Destroy(m_CurBufObj);
        EmitterSwitch(true);


        if (m_Animator != null)
        {
            m_Animator.enabled = true;

        }

        iTween iTween = DisplayObject.GetComponent<iTween>();
        if (iTween != null)
        {
            iTween.isRunning = true;
        }
    }

    /// <summary>
    /// 怪物遇到边界反弹回来;
    /// </summary>
    public void BorderHitBack()
    {
        // Replaces the area with the whole screen centred on the origin, y up: for width W and
        // height H the corners are (-W/2, H/2) and (W/2, -H/2).
        SetAreaSide(new Point(-ConstPreference.GAME_SCREEN_WIDTH / 2,
           ConstPreference.GAME_SCREEN_HEIGHT / 2),
           new Point(ConstPreference.GAME_SCREEN_WIDTH / 2,
           -ConstPreference.GAME_SCREEN_HEIGHT / 2));
    }

    //主角碰撞后的前后抖动；
    public void ShakeSelf(float tShakeX, float tShakeTime)
    {
        // A zero offset skips the shake.
        if (tShakeX != 0)
        {
            MoveShake(m_DisplayObject, tShakeX, tShakeTime);
        }
    }

    /// <summary>
    /// 角色摇晃示意效果(半径，和摇晃时间);
    /// </summary>
    /// <param name="target"></param>
    /// <param name="radius"></param>
    /// <param name="sTime"></param>
    public void MoveShake(GameObject target, float radius = 50.0f, float sTime = 0.5f)
    {
        // MoveAdd with pingPong swings the local x offset back and forth with sine easing for as
        // long as the tween exists; sTime is one leg.
        iTween.MoveAdd(target, iTween.Hash("x", radius, "time", sTime,
            "islocal", true, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutSine));
    }

    /// <summary>
    /// 普通怪物移动到目标位置;
    /// </summary>
    /// <param name="pos">目标点</param>
    /// <param name="speed">移动速度</param>
    public void MoveTo(Point pos, float speed = 10.0f)
    {
        // Moves at a fixed speed rather than over a fixed time. On arrival, iTween sends
        // OnItweenComplete as a message to the display object, and this class receives it through
        // the dispatcher's MoveComplete subscription made in the constructor.
        iTween.MoveTo(DisplayObject, iTween.Hash("x", pos.x, "y", pos.y,
            "speed", speed, "easetype", iTween.EaseType.easeOutSine, 
            "oncompletetarget", DisplayObject, "oncomplete", "OnItweenComplete"));
        
    }

    //移动完毕回调;
    public void OnItweenComplete()
    {
        //打开怪物子弹开关;
        if (m_EmitterGroupObj != null)
        {
            // Emitters start firing only once the entry move ends.
            m_EmitterGroupObj.SetActive(true);
        }
        

        // Arrival starts both the Stand wait and the emitter-destroy countdown, and isChangeAnim
        // switches the animation.
        m_lastStayTime = Time.realtimeSinceStartup;
        m_CharacterState = MonsterState.Stand;
        UpdateAnimState(true);
    }


    /// <summary>
    /// 设置怪物移动区域范围;
    /// </summary>
    /// <param name="lt"></param>
    /// <param name="rd"></param>
    public void SetAreaSide(Point lt, Point rd)
    {
        // Corners are stored as given and are enforced only once m_IsInArea is true, in
        // MoveAreaLimit.
        m_leftTop = lt;
        m_rightDown = rd;
    }


    /// <summary>
    /// 设置怪物X轴移动范围;
    /// </summary>
    /// <param name="lx"></param>
    /// <param name="rx"></param>
    public void SetAreaXBorder(float lx, float rx)
    {
        // Keeps the full screen height and narrows only x.
        m_leftTop = new Point(lx, ConstPreference.Screen_LeftTop.y);
        m_rightDown = new Point(rx, ConstPreference.Screen_RightDown.y);
    }
    /// <summary>
    /// 设置怪物Y轴移动范围;
    /// </summary>
    /// <param name="ty"></param>
    /// <param name="dy"></param>
    public void SetAreaYBorder(float ty, float dy)
    {
        m_leftTop = new Point(ConstPreference.Screen_LeftTop.x, ty);
        m_rightDown = new Point(ConstPreference.Screen_RightDown.x, dy);
    }



    //判断怪物是否进入区域;
    public void CheckIsInArea()
    {
        // Without a view or an area nothing is checked, and m_IsInArea stays false.
        if (m_DisplayObject == null || m_leftTop == null || m_rightDown == null)
        {
            return;
        }

        Vector3 pos = m_DisplayObject.transform.position;

        // True only when the whole sprite, using half of m_WH on each side, lies within the
        // corners; once set, the flag is never cleared here.
        if(pos.x >= m_leftTop.x + m_WH.x / 2 && pos.x <= m_rightDown.x - m_WH.x / 2 &&
            pos.y <= m_leftTop.y - m_WH.y / 2 && pos.y >= m_rightDown.y + m_WH.y / 2)

        m_IsInArea = true;
    }


    //限制怪物的移动，不能移出某个特定的区域范围；
    public void MoveAreaLimit()
    {
        if (m_DisplayObject == null || m_leftTop == null || m_rightDown== null)
        {
            return;
        }

        Vector3 pos = m_DisplayObject.transform.position;
        //越界回调;
        if (m_MoveBackX)
        {
            // Crossing left or right snaps the view to that border and flips the x speed; with
            // bounce on both axes, a corner crossing can flip both.
            float leftX = m_leftTop.x;
            float rightX = m_rightDown.x;
            if (pos.x < leftX)
            {
                UpdateLimitPos(leftX, pos.y, pos.z);
            }
            if (pos.x > rightX)
            {
                UpdateLimitPos(rightX, pos.y, pos.z);
            }
        }

        if (m_MoveBackY)
        {
            float topY = m_leftTop.y;
            float downY = m_rightDown.y;
            // Vertical crossings snap to the bottom or top edge and flip the y speed.
            if (pos.y < downY)
            {
                UpdateLimitPos(pos.x, downY, pos.z, true);
            }
            if (pos.y > topY)
            {
                UpdateLimitPos(pos.x, topY, pos.z, true);
            }
            
        }


    }

    private void UpdateLimitPos(float x, float y, float z = 0, bool isVerticalChange = false)
    {
        // Sets the world position directly, overriding the current frame's movement.
        m_DisplayObject.transform.position = new Vector3(x, y, z);
        if (isVerticalChange)
        {
            m_MoveSpeed.y = -m_MoveSpeed.y;
        }
        else
        {
            m_MoveSpeed.x = -m_MoveSpeed.x;
        }
    }

    /// <summary>
    /// 检测更新怪物当前状态;
    /// </summary>
    public void UpdateCharacterState()
    {
        //发射器销毁倒计时,如果销毁时间大于0（即要求挂起后销毁），且没销毁;
        if (m_EmitterDestoryTime > 0 && !m_IsEmitterDestory && m_Animator != null && m_Animator.GetBool("isChangeAnim"))
        {
            // m_EmitterDestoryTime is in hundredths: 500 clears the animation flag 5 s after the
            // monster arrived.
            m_TimeNow = Time.realtimeSinceStartup;
            if(m_TimeNow - m_lastStayTime > m_EmitterDestoryTime * 0.01f)
            {
                UpdateAnimState(false);
                m_IsEmitterDestory = true;
            }
        }

        switch (m_CharacterState)
        {
            case MonsterState.Normal:
                break;

            case MonsterState.Stand:
                
                // Stand holds the monster still until m_stayTime real seconds have passed since
                // arrival.
                m_IsMoveEnable = false;

                m_TimeNow = Time.realtimeSinceStartup;
                if (m_TimeNow - m_lastStayTime > m_stayTime)
                {
                    //重新进入随机模式;
                    ChangeCState2Normal();
                    
                }
                break;
            case MonsterState.Frozen:
            case MonsterState.Stun:
                
                m_IsMoveEnable = false;
                // Emitters are switched off every frame while frozen or stunned, so nothing
                // re-enables them early.
                EmitterSwitch(false);

                m_TimeNow = Time.realtimeSinceStartup;
                
                if (m_TimeNow - m_lastFrozenTime > m_FrozenTime)
                {
                    ChangeCState2Normal();
                }


                break;

            case MonsterState.Burning:
            case MonsterState.Poison:
                
                m_IsMoveEnable = true;


                //伤害恒值;
                float hpRatePerSecond = m_Type == SpriteType.Boss ? 0.07f : 0.25f;
                // Drain is per frame and scaled by deltaTime: a plain monster with max HP 400 at
                // 0.016 s loses floor(1.6) = 1 per frame, roughly a quarter of max HP per second;
                // bosses use 7 percent.
                HP -= Mathf.FloorToInt(m_MaxHP * hpRatePerSecond * Time.deltaTime);

                m_TimeNow = Time.realtimeSinceStartup;

                // Durations are measured with realtimeSinceStartup, independent of Time.timeScale,
                // while the drain follows deltaTime.
                if (m_TimeNow - m_lastBurnTime > m_BurnTime)
                {
                    ChangeCState2Normal();
                }

                break;

            case MonsterState.Thunder:
                
                m_IsMoveEnable = false;
                EmitterSwitch(false);

                // Thunder drains the whole max HP per second on plain monsters and a tenth on
                // bosses, while movement and emitters stay off.
                hpRatePerSecond = m_Type == SpriteType.Boss ? 0.1f : 1.0f;
                HP -= Mathf.FloorToInt(m_MaxHP * hpRatePerSecond * Time.deltaTime);

                m_TimeNow = Time.realtimeSinceStartup;

                if (m_TimeNow - m_lastThunderTime > m_ThunderTime)
                {
                    ChangeCState2Normal();
                }



                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Keeps the y speed and sets x so the path heads for the player's current x. yR is forced to
    /// minus the vertical distance, so with the player 100 to the right, 200 away vertically and y
    /// speed -5, the x speed is 100 * -5 / -200 = 2.5.
    /// </summary>
    private void Move2MainPlayer()
    {
        Vector3 playerP = Global.MainPlayerMgr.CurMainPlayerObj.transform.localPosition;
        float yR = playerP.y - m_Trans.localPosition.y;
        yR = yR > 0 ? -yR : yR;

        m_MoveSpeed.x = (playerP.x - m_Trans.localPosition.x) 
            * m_MoveSpeed.y / (yR);
    }

    /// <summary>
    /// Ends Stand or any buff: optionally turns toward or aims at the main player, then resumes
    /// iTween, animator, emitters and movement.
    /// </summary>
    private void ChangeCState2Normal()
    {
        //是否朝向主角转向;
        if (m_IsTurnToTarget)
        {
            MoveDirect = GetTurnAngle(Global.MainPlayerMgr.CurMainPlayerObj);
        }
        //是否朝向主角移动;
        if (m_IsMove2Target)
        {
            Move2MainPlayer();
        }
        
        iTween iTween = DisplayObject.GetComponent<iTween>();
        if (iTween != null)
        {
            iTween.isRunning = true;
        }
        
        if (m_Animator != null)
        {
            m_Animator.enabled = true;
        }
        EmitterSwitch(true);
        m_IsMoveEnable = true;
        m_CharacterState = MonsterState.Normal;
    }
    #endregion



    //对象销毁重生操作;
    public override void DestoryObject()
    {
        // Marks the monster dead first, so the HP setter ignores any later damage.
        m_IsLive = false;
        BulletEmitterClean();
        Global.AudioMgr.CleanAudio(m_DisplayObject);
        if (dispatcher != null)
        {
            // Handlers are removed because the view returns to the Monster pool and would
            // otherwise keep calling this monster after a new Monster reuses it.
            dispatcher.TriggerEnter -= TriggerEnter;
            dispatcher.TriggerExit -= TriggerExit;
            dispatcher.MoveComplete -= OnItweenComplete;
        }
        
        PathologicalGames.PoolManager.Pools["Monster"].Despawn(m_DisplayObject.transform);
    }


    #region Update
    public override void Update()
    {
        // The base update runs before the state checks.
        base.Update();
        UpdateCharacterState();

        //怪物飞出边界回弹;
        if (m_MoveBackX || m_MoveBackY)
        {
            //如果怪物没有进入屏幕，则进行进入屏幕判断;
            if (!m_IsInArea)
            {
                // Area checks start only when a bounce flag is on; before entry only the entry
                // test runs, and after it only the clamp.
                CheckIsInArea();
            }
            else 
            {
                MoveAreaLimit();
            }
        }
        
    }
    #endregion
}
