using UnityEngine;

/// <summary>
/// Game-wide numbers: screen and borders, table limits, shop prices, colours and the newbie guide
/// dialog places.
/// </summary>
public class ConstPreference
{
    #region 屏幕
    public const int GAME_SCREEN_WIDTH = 640;
    public const int GAME_SCREEN_HEIGHT = 960;

    // Size of a hero on screen; keyboard moves stop half of it inside the screen edge.
    public const int ROLE_WIDTH = 60;
    public const int ROLE_HEIGHT = 80;

    // Touch moves clamp the hero to the same area: ±(640 - 60) / 2 and ±(960 - 80) / 2.
    public const float HERO_LEFT_BORDER = -290f;
    public const float HERO_RIGHT_BORDER = 290f;
    public const float HERO_TOP_BORDER = 440f;
    public const float HERO_DOWN_BORDER = -440f;

    // Corners of the game screen, centred on the origin with y up.
    public static readonly Vector2 Screen_LeftTop = new Vector2(-GAME_SCREEN_WIDTH / 2, GAME_SCREEN_HEIGHT / 2);
    public static readonly Vector2 Screen_RightDown = new Vector2(GAME_SCREEN_WIDTH / 2, -GAME_SCREEN_HEIGHT / 2);
    #endregion

    #region 关卡
    // The stage select screen shows MAX_SCENE_ROUND chapters of MAX_SCENE_ROUND stages each;
    // stage ids are chapter * 10 + stage, from 11 to 55.
    public const int MAX_SCENE_ROUND = 5;
    public const int Max_OutSceneLevel = 5;
    public const int Max_InnerSceneLevel = 5;
    // The furthest stage open on a first run.
    public const int INIT_MAX_SCENELV = 11;
    // One star at 60% of the stage's monsters killed, two at 70%, three at 80%.
    public const float Star_AssessLevel = 0.6f;
    #endregion

    #region 英雄
    // Heroes in the hero table (ids 1 to 9).
    public const int MAX_HERO_NUM = 9;
    // Hero power levels run from 0 to 9, the last digit of the hero's emitter id (id + 9) * 10 + level.
    public const int MAX_HERO_POWERLV = 9;
    // Equipment slots per hero: attack, speed, HP and magic.
    public const int Max_Equip_Num = 4;
    // Equipment levels run from 0 to 3.
    public const int Max_Equip_Lv = 3;
    #endregion

    #region 怪物
    // Emitter slots of a monster row (_BEGroupIDs, _PosX, _PosY, _EnableHP, _DisableHP).
    public const int Max_MonsterEmitter_Num = 3;
    // Item slots of a drop row (_itemsID, _itemsNum).
    public const int Max_DropItem_Num = 3;
    // Monster emitter group that kills the player when a boss lives 30 seconds.
    public const int DEAD_FIRE_EMITTERID = 30000;

    // Buff effects on monsters: 0 frozen (bullet 2001), 1 burning (2002), 2 thunder (2003),
    // 3 poison (3004, 3010), 4 frozen (3005), 5 frozen (3002), 6 thunder (3007).
    public static readonly ushort[] MONSTER_BUF_IDS = { 3150, 3151, 3152, 3153, 3154, 3155, 3156 };
    // Buff times in seconds: 1 frozen (2001), 2 burning, 3 thunder, 4 poison, 5 frozen (3002, 3005).
    public static readonly float[] MONSTER_BUF_TIMES = { 0f, 3f, 3f, 1f, 3f, 2f };

    public static readonly Color MONSTER_HIT_COLOR = new Color(1f, 0.4f, 0.4f, 1f);
    #endregion

    #region 子弹
    // Background colours of bullets, indexed by RBulletData._BgColorIndex - 1.
    public static readonly Color[] BULLET_COLORS =
    {
        new Color(1f, 0.3f, 0.3f, 0.6f),
        new Color(0.3f, 0.6f, 1f, 0.6f),
        new Color(1f, 0.9f, 0.3f, 0.6f),
        new Color(0.4f, 1f, 0.4f, 0.6f),
        new Color(0.8f, 0.4f, 1f, 0.6f),
    };
    #endregion

    #region 新手引导
    // Last guide step; the guide is over once RUserData.CurNewbieGuideID passes it.
    public const int MAX_NEWBIEGUIDE_ID = (int)GuideState.Next2SelectItem;
    // Y of the guide dialog for each GuideState, clear of the highlighted button.
    public static readonly int[] GUIDE_DIALOG_POSY =
    {
        -250, 100, -250, 0, 0, 0, 100,
        100, -300, 100, -250, 100, 100,
        -300, -300, 0, 100, -250, 100,
        -300, 100,
    };
    #endregion

    #region 商店
    public enum ShopItemData_TypeEnum
    {
        // Gold bought with diamonds.
        GoldReward = 1,
        // Diamonds bought with money.
        DiamondReward = 2,
        // Free diamonds.
        FreeReward = 3,
    }

    // Gold page: slot i costs SHOP_CostDiamonds[i] diamonds and gives SHOP_GetGolds[i] gold.
    public static readonly int[] SHOP_CostDiamonds = { 10, 30, 60, 120, 250, 500 };
    public static readonly int[] SHOP_GetGolds = { 10000, 32000, 66000, 140000, 300000, 650000 };
    // Diamond page: slot i costs SHOP_CostRMBs[i] yuan and gives SHOP_GetDiamonds[i] diamonds.
    public static readonly int[] SHOP_CostRMBs = { 1, 6, 12, 30, 68, 128 };
    public static readonly int[] SHOP_GetDiamonds = { 10, 65, 135, 350, 820, 1600 };
    // Free page: slot i gives SHOP_GetFreeDiamonds[i] diamonds.
    public static readonly int[] SHOP_GetFreeDiamonds = { 5, 10, 20 };

    // Seconds of the limited gift countdown on a first run.
    public const int INIT_MAX_LIMITGIFT_TIME = 7200;
    #endregion

    #region 网络
    // resultStatus of the reply built locally when the server cannot be reached.
    public const int ActionData_ErrorCode = -1000;
    #endregion

    #region 颜色
    public static readonly Color UI_BLUE = new Color(0.2f, 0.6f, 1f, 1f);
    public static readonly Color UI_GREEN = new Color(0.2f, 0.8f, 0.2f, 1f);
    public static readonly Color UI_YELLOW = new Color(1f, 0.85f, 0.1f, 1f);
    public static readonly Color UI_FIREBOOM_COLOR = new Color(1f, 0.4f, 0.1f, 1f);
    public static readonly Color UI_ICEBOOM_COLOR = new Color(0.4f, 0.85f, 1f, 1f);
    public static readonly Color UI_THUNDERBOOM_COLOR = new Color(0.7f, 0.5f, 1f, 1f);
    #endregion
}
