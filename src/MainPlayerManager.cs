/*
 * Singleton that holds the player's container Character, up to three Hero objects parented under
 * it and up to two pets, with m_CurRoleIndex choosing which hero is shown and used.
 * CreateMainPlayer builds the heroes from the user's in-use hero ids and adds the container to the
 * character layer. It then runs the entry sequence in OnPlotOver at once or when the plot manager
 * raises its event. OnPlotOver shows hero 0 with firing, movement and fight buttons off and starts
 * the container's move in; OnMoveComplete turns them back on. Hero switching skips dead heroes,
 * and revival goes through NetworkMgr with Recv_ReliveAllHero as the callback. Update must run
 * each frame to tick hero cooldowns and end the temporary container collider.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 玩家信息管理类,负责处理主角操作、属性
/// </summary>
public class MainPlayerManager
{
    private static MainPlayerManager m_Instance;
    private MainPlayerController m_Controller;
    private Character m_MainPlayer;
    /// <summary>
    /// Holds at most three heroes, because AddHero refuses a fourth; NextHero and CheckDeadNum rely
    /// on indices 0 to 2.
    /// </summary>
    private List<Hero> m_HeroList = new List<Hero>();
    /// <summary>
    /// Not read anywhere in this class.
    /// </summary>
    public bool IsOpenAddHeroSpeed = false;
    /// <summary>
    /// 当前英雄宠物
    /// </summary>
    private List<Pet> m_PetList;

    private int m_Power;

    /// <summary>
    /// -1 means no hero is selected, and CurHero then returns null.
    /// </summary>
    int m_CurRoleIndex = -1;
    /// <summary>
    /// Counts every AddPet call; its parity puts each new pet on the opposite side of the hero.
    /// </summary>
    private int m_addPetTimes;
    /// <summary>
    /// Written each frame by MainPlayerController.ChangeSpeed.
    /// </summary>
    public Vector2 CurHeroSpeed = Vector2.zero;

    private MainPlayerManager()
    {

    }
    /// <summary>
    /// Created on first access.
    /// </summary>
    public static MainPlayerManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new MainPlayerManager();
            }
            return MainPlayerManager.m_Instance;
        }
    }

    /// <summary>
    /// Setting the index also shows that hero, hides the others and updates the HUD head, unlike
    /// writing m_CurRoleIndex directly.
    /// </summary>
    public int CurRoleIndex
    {
        get
        {
            return m_CurRoleIndex;
        }
        set
        {
            m_CurRoleIndex = value;
            UpdateHeroVisiable(value);
        }
    }

    public MainPlayerController MainPlayerController
    {
        get
        {
            return m_Controller;
        }
        set
        {
            m_Controller = value;
        }
    }

    public Character MainPlayer
    {
        get
        {
            return m_MainPlayer;
        }
    }

    /// <summary>
    /// Valid only after CreateMainPlayer has created m_MainPlayer.
    /// </summary>
    public GameObject CurMainPlayerObj
    {
        get
        {
            return m_MainPlayer.DisplayObject;
        }
    }

    /// <summary>
    /// 创建主角
    /// </summary>
    public bool CreateMainPlayer()
    {
        // The pet list is created here, so pet methods that check for null do nothing before the
        // first call.
        m_PetList = new List<Pet>();
        m_MainPlayer = new Character(0, "Role/");
        m_CurRoleIndex = 0;
        RUserData userData = Global.DataMgr.UserData;
        Hero hero = null;
        // Reads entries 0 to 2 of _InUseHeroIDList, so the user data must hold at least three
        // in-use ids.
        for (int i = 0; i < 3; i++)
        {
            ushort id = userData._InUseHeroIDList[i];
            hero = new Hero(id, userData.GetHeroLevel(id));
            AddHero(ref hero);
        }
        // -1 matches no index, so every hero starts hidden until OnPlotOver shows hero 0.
        UpdateHeroVisiable(-1);
        Global.LayerMgr.GetLayer(LayerType.CHARACTER_LAYER).Add<Character>(ref m_MainPlayer);

        // In normal mode the entry waits for the plot to end unless the plot setting equals 1; in
        // any other mode it starts at once.
        if (Global.CharacterMgr.IsNormalMode)
        {
            if (Global.DataMgr.SettingData.IsPlotClose == 1)
                OnPlotOver();
            else
                Global.PlotMgr.OnPlotOver += new PlotManager.PlotEvent(OnPlotOver);
        }
        else
        {
            OnPlotOver();
        }

        return true;
    }

    /// <summary>
    /// 清理遗留数据
    /// </summary>
    public void CleanAll()
    {
        // The index is reset first so that CurHero returns null from here on.
        m_CurRoleIndex = -1;
        if (m_MainPlayer != null)
            m_MainPlayer.DestoryObject();

        if (m_HeroList != null)
            m_HeroList.Clear();
        if (m_PetList != null)
            m_PetList.Clear();
        Global.LayerMgr.GetLayer(LayerType.CHARACTER_LAYER).RemoveAll();
    }

    private void OnPlotOver()
    {
        // Puts the container below the view, then MoveTo takes it to (0, -300) with 100 passed as
        // its second argument.
        m_MainPlayer.DisplayObject.transform.localPosition = new Vector3(0, -500f, 0);

        UpdateHeroVisiable(0);
        // Firing, movement and the fight buttons stay off until OnMoveComplete, and the shield and
        // both effects are given 3 seconds.
        CurHero.EmitterSwitch(false);
        CurHero.MoveEnable = false;
        Global.GUIMgr.UpdateFightFormBtnEnable(false);

        Global.EffectMgr.AddShieldEffect2Hero(3f);
        Global.EffectMgr.AddEffect2Target(3117, CurHero.DisplayObject, 3f, LayerType.EFFECT_LAYER);
        Global.GUIMgr.AddEffect2FightForm(9006, 3f);

        Global.DataMgr.UserData.UseOwnItem();
        // The background scrolls at 60 during the entry and drops back to 20 in OnMoveComplete.
        Global.SceneMgr.BGScene.ScrollSpeed = 60f;
        m_MainPlayer.MoveTo(new Point(0, -300), 100f);
    }

    public void OnMoveComplete()
    {
        Global.EffectMgr.AddEffect(3132, null);
        Global.AudioMgr.PlayEOM(14, true,false);
        CurHero.EmitterSwitch(true);
        CurHero.MoveEnable = true;
        Global.GUIMgr.UpdateFightFormBtnEnable(true);
        if (Global.DataMgr.UserData.CurNewbieGuideID > 15)
        {
            Global.GUIMgr.UpdatePayForm(6);
        }
        Global.SceneMgr.BGScene.ScrollSpeed = 20f;

        // Unsubscribing stops a later plot end from replaying the entry. Removing a handler that
        // was never added has no effect on a C# event.
        Global.PlotMgr.OnPlotOver -= OnPlotOver;
    }

    /// <summary>
    /// 新增宠物
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool AddPet(ushort id)
    {
        // The counter goes up before the side is chosen: the first pet (count 1) goes to +80 and
        // the second to -80.
        m_addPetTimes++;
        // When two pets already exist, the oldest is removed, so the list never grows past two.
        if (m_PetList == null || m_PetList.Count >= 2)
            RemovePet();

        // The pet's attack is 1% of the team average. For example, hero additions of 100, 200 and
        // 300 give 600 × 0.34 = 204, and 2.04 for the pet.
        float averageAtk = 0.01f * GetTeamAverageAtk();

        Pet pet = new Pet(id, averageAtk);
        //添加宠物时会同时添加显示对象
        Global.LayerMgr.GetLayer(LayerType.CHARACTER_LAYER).Add<Pet>(ref pet);
        pet.DisplayObject.transform.position = CurHero.DisplayObject.transform.position;
        pet.SetFollowingParam(CurHero.DisplayObject, new Point((m_addPetTimes % 2 == 0 ? -1 : 1)*80, -10));
        m_PetList.Add(pet);
        return true;
    }

    /// <summary>
    /// Two calls in a row have opposite parity, so the pets land on both sides. If two pets already
    /// exist, both are replaced.
    /// </summary>
    public void AddDoublePet(ushort id) {
        AddPet(id);
        AddPet(id);
    }

    /// <summary>
    /// 移除宠物
    /// </summary>
    public void RemovePet()
    {
        // The oldest pet is at index 0 and is destroyed before it is removed from the list.
        if (m_PetList == null || m_PetList.Count == 0)
            return;
        m_PetList[0].DestoryObject();
        m_PetList.RemoveAt(0);
    }

    /// <summary>
    /// 英雄/宠物的粒子开关
    /// </summary>
    public void PetEmitterSwitch(bool isOpen)
    {
        if (m_PetList == null)
            return;
        for (int i = 0; i < m_PetList.Count; i++)
        {
            m_PetList[i].EmitterSwitch(isOpen);
        }
    }

    /// <summary>
    /// Switches the current hero and every pet, so CurHero must not be null.
    /// </summary>
    public void HeroEmitterSwitch(bool isOpen)
    {
        CurHero.EmitterSwitch(isOpen);
        PetEmitterSwitch(isOpen);
    }

    /// <summary>
    /// 添加英雄
    /// </summary>
    /// <param name="role"></param>
    /// <returns></returns>
    public bool AddHero(ref Hero pRole)
    {
        // New heroes start hidden, parented to the container at local zero, so they move with it.
        if (m_HeroList.Count >= 3)
            return false;
        pRole.DisplayObject.SetActive(false);
        pRole.DisplayObject.transform.parent = m_MainPlayer.DisplayObject.transform;
        pRole.DisplayObject.transform.localPosition = Vector3.zero;
        m_HeroList.Add(pRole);
        return true;
    }

    /// <summary>
    /// Removes the hero from the list only; its display object is not destroyed here.
    /// </summary>
    public void RemoveHero(ref Hero pRole)
    {
        if (m_HeroList.Contains(pRole))
        {
            m_HeroList.Remove(pRole);
        }
    }

    public void RemoveHeroAt(int index)
    {

        // Only indices from 1 up to Count-1 are accepted. The object is destroyed before it is
        // removed from the list.
        if (index > 0 && index < m_HeroList.Count && m_HeroList[index] != null)
        {
            m_HeroList[index].DestoryObject();
            m_HeroList.RemoveAt(index);
        }
    }

    /// <summary>
    /// 显示英雄,但是没有开启射击,且处于无敌状态
    /// </summary>
    /// <param name="index"></param>
    public void UpdateHeroVisiable(int index)
    {
        // Only the hero at index is set active, and an index out of range hides them all. The HUD
        // gets the same index.
        for (int i = 0; i < m_HeroList.Count; i++)
        {
            Hero item = m_HeroList[i];
            if (i == index)
            {
                item.DisplayObject.SetActive(true);
            }
            else
            {
                item.DisplayObject.SetActive(false);
            }
        }
        Global.GUIMgr.UpdateFightFormHeroHead(index);
    }

    /// <summary>
    /// 改变当前英雄的子弹配置
    /// </summary>
    /// <param name="tPower"></param>
    /// <param name="isCrazyState"></param>
    public void ChangeBulletEmitter(int tPower, bool isCrazyState = false)
    {
        // Indexes the list directly, so m_CurRoleIndex must be a valid index when this is called.
        m_HeroList[m_CurRoleIndex].ChangeBulletEmitter(tPower, isCrazyState);
    }

    /// <summary>
    /// 获取目前主角英雄的平均攻击力
    /// </summary>
    /// <returns></returns>
    public float GetTeamAverageAtk()
    {
        float averageAtk = 0;
        for (int i = 0; m_HeroList != null && i < m_HeroList.Count; i++)
        {
            averageAtk += m_HeroList[i].CurLvData._AdditionAtk;
        }
        // Multiplies the sum by 0.34, which for three heroes is close to their mean.
        averageAtk *= 0.34f;
        return averageAtk;
    }

    public void UpdatePowerLvlAddition(int addition)
    {
        Global.DataMgr.UserData.PowerLvlAddition = addition;
        // Rebuilds the current hero's emitter at its current power level so the new addition takes
        // effect at once.
        CurHero.ChangeBulletEmitter(CurHero.PowerLevel, false);
    }

    /// <summary>
    /// 获取当前索引英雄角色
    /// </summary>
    public Hero CurHero
    {
        get
        {
            if (m_HeroList == null || m_CurRoleIndex < 0 || m_CurRoleIndex >= m_HeroList.Count)
                return null;
            return m_HeroList[m_CurRoleIndex];
        }
    }

    /// <summary>
    /// 切换当前英雄
    /// </summary>
    public void ChangeHero()
    {
        if (IsCDing)
            return;
        NextHero();
    }

    public void PowerUp() {
        m_Power++;
        // Cycles from 0 to MAX_HERO_POWERLV and then wraps back to 0.
        if (m_Power > ConstPreference.MAX_HERO_POWERLV)
            m_Power = 0;
        ChangeBulletEmitter(m_Power);
    }
    /// <summary>
    /// 切换到下一个英雄
    /// </summary>
    public bool NextHero()
    {
        //英雄全死时不切换
        if (CheckDeadNum() > 2)
            return false;
        // Steps forward with a wrap after 2 and recurses until it finds a live hero. For example,
        // from index 0 with hero 1 dead it lands on 2. The recursion ends because fewer than three
        // heroes are dead.
        m_CurRoleIndex++;
        if (m_CurRoleIndex > 2)
            m_CurRoleIndex = 0;
        Hero curRole = m_HeroList[m_CurRoleIndex];
        if (curRole.IsLive)
        {
            UpdateHeroVisiable(m_CurRoleIndex);
            return true;
        }
        else
        {
            //切换到存活的英雄
            return NextHero();
        }
    }

    /// <summary>
    /// 检测死亡英雄的数量
    /// </summary>
    /// <returns></returns>
    public int CheckDeadNum()
    {
        // A fixed three slots match the three-hero cap, and slots for missing heroes stay 0.
        int[] deadNumArray = new int[3];
        for (int i = 0; i < m_HeroList.Count; i++)
        {
            Hero curItem = m_HeroList[i];
            if (!curItem.IsLive)
            {
                deadNumArray[i] = 1;
            }
            else
            {
                deadNumArray[i] = 0;
            }
        }
        int deadHeroNum = deadNumArray[0] + deadNumArray[1] + deadNumArray[2];
        // Besides counting, three dead heroes stop the camera shake and switch the game to
        // GameOver.
        if (deadHeroNum >= 3)
        {
            Global.CameraEffectMgr.StopShakeEffect();
            Global.CurState = GameState.GameOver;
        }
        return deadHeroNum;
    }

    /// <summary>
    /// 复活所有英雄
    /// </summary>
    public void Send_ReliveAllHero(int time)
    {
        // When connected, the state returns to Gaming before the request is sent. Otherwise a
        // local result carrying the network error code is passed to the same callback, which shows
        // the error dialog.
        if (Global.NetworkMgr.IsConnectServer())
        {
            Global.CurState = GameState.Gaming;
            Global.NetworkMgr.Send_RelivePurchase(time, Recv_ReliveAllHero);
        }
        else
        {
            ActionResult result = new ActionResult();
            result["resultStatus"] = ConstPreference.ActionData_ErrorCode.ToString();
            Global.GUIMgr.OpenResultForm();
            Recv_ReliveAllHero(result);
        }
    }

    public void Recv_ReliveAllHero(ActionResult result)
    {
        // Throws if resultStatus is missing or not numeric.
        int resultStatus = int.Parse(result["resultStatus"]);
        if (resultStatus != (int)ErrorCodeType.OK)
        {
            if (resultStatus == ConstPreference.ActionData_ErrorCode)
            {
                Main.Instance.StartCoroutine(Global.NetworkMgr.ShowNetErrorDialog());
            }
            Debug.Log(result["resultStatus"] + ":" + result["errorInfo"]);
            return;
        }
        // If the DealMoney call fails, no hero is revived.
        if (!Global.DataMgr.UserData.DealMoney(1, 8))
            return;
        for (int i = 0; i < m_HeroList.Count; i++)
        {
            Hero item = m_HeroList[i];
            item.IsLive = true;
            item.HP = item.MaxHP;
        }
        Global.CharacterMgr.CurSceneReliveTime--;
        Global.GUIMgr.InitFightFormAllHeroHP();
        // Sets the field directly, so the container's iTween is not re-enabled as it would be
        // through IsOpenMove.
        m_IsOpenMove = true;
        // Picks the next live hero after the current index, which now means the next one in order
        // because all are alive.
        NextHero();

        // The container collider is on for 1.5 s and the shield for 2 s.
        OpenSuperCollider(true,1.5f);
        Global.EffectMgr.AddShieldEffect2Hero(2f);
    }

    /// <summary>
    /// 添加特殊子弹发射器
    /// </summary>
    /// <param name="BEID"></param>
    public void AddSpecialBulletEmitter(ushort BEID)
    {
        CurHero.AddSpecialBulletEmitter(BEID, SpriteType.PlayerBullet);
    }

    /// <summary>
    /// 开启主角碰撞盒为英雄碰撞盒
    /// </summary>
    public void OpenSuperCollider(bool isOpen,float destoryTime=1.5f)
    {
        // Swaps which collider takes hits: the container's while open, the current hero's while
        // closed.
        IsOpenSuperCollider = isOpen;
        m_MainPlayer.ColliderEnable = isOpen;
        CurHero.ColliderEnable = !isOpen;
        // With a non-positive time, the earlier start time and interval stay in place.
        if (destoryTime <= 0)
            return;
        // Real time is used, so the countdown ignores Time.timeScale.
        m_LastSuperColTime = Time.realtimeSinceStartup;
        m_IntervalTime = destoryTime;
    }

    public static bool IsOpenItemCollector
    {
        get
        {
            return Item.g_IsOpenFollow;
        }
        set
        {
            Item.g_IsOpenFollow = value;
        }
    }

    private bool m_IsOpenPowerUp;
    public bool IsOpenPowerUp
    {
        get
        {
            return m_IsOpenPowerUp;
        }
        set
        {
            // Acts only on a real change, setting the power addition to 2 when on and 0 when off.
            if (m_IsOpenPowerUp != value)
            {
                UpdatePowerLvlAddition(value ? 2 : 0);
                m_IsOpenPowerUp = value;
            }
        }
    }
    public bool IsCDing { get; set; }
    private bool m_IsOpenMove;
    private float m_TimeNow;
    private float m_LastSuperColTime = 0;
    private bool IsOpenSuperCollider;
    private float m_IntervalTime;
    public bool IsOpenMove
    {
        get
        {
            return m_IsOpenMove;
        }
        set
        {
            // Also enables or disables the container's iTween component, which pauses or resumes a
            // running tween.
            m_IsOpenMove = value;
            iTween itween = null;
            if (CurMainPlayerObj != null)
            {
                itween = CurMainPlayerObj.transform.GetComponent<iTween>();
            }
            if (itween==null) return ;
            itween.enabled = value;
        }
    }

    public void Update()
    {
        // Cooldowns and the crazy state advance on every call, even while movement is off.
        for (int i = 0; i < m_HeroList.Count; i++)
        {
            m_HeroList[i].UpdateSkillCD();
            m_HeroList[i].UpdateEmitterCrazyState();
        }
        if (!m_IsOpenMove)
            return;
        // For example, if the collider opened at 10.0 s with 1.5 s, the first Update after 11.5 s
        // closes it. This check is skipped while m_IsOpenMove is false.
        if (IsOpenSuperCollider)
        {
            m_TimeNow = Time.realtimeSinceStartup;
            if(m_TimeNow - m_LastSuperColTime > m_IntervalTime)
                OpenSuperCollider(false,1.5f);
        }
    }
}
