/// <summary>
/// Game-wide texts: object tags, names, tips and the newbie guide lines.
/// </summary>
public class ConstString
{
    #region 标签
    // GameObject tags; the sprite tags are SpriteType names.
    public const string TAG_TYPE_Character = "Character";
    public const string TAG_TYPE_MainPlayer = "MainPlayer";
    public const string TAG_TYPE_Monster = "Monster";
    public const string TAG_TYPE_Boss = "Boss";
    public const string TAG_TYPE_Missile = "Missile";
    public const string TAG_TYPE_Item = "Item";
    public const string TAG_TYPE_PlayerBullet = "PlayerBullet";
    public const string TAG_TYPE_PetBullet = "PetBullet";
    public const string TAG_TYPE_MonsterBullet = "MonsterBullet";
    public const string TAG_TYPE_Shield = "Shield";
    public const string TAG_TYPE_Absorb = "Absorb";
    #endregion

    #region 名称
    // Equipment names by [hero id - 1, slot - 1]; slots are attack, speed, HP and magic.
    public static readonly string[,] EQUIP_NAME_LIST =
    {
        { "龙胆亮银枪", "照夜玉狮子", "白银龙鳞甲", "青釭剑穗" },
        { "青龙偃月刀", "赤兔马", "绿锦战袍", "春秋兵书" },
        { "丈八蛇矛", "乌骓马", "虎皮铁甲", "燕人酒囊" },
        { "落日弓", "黄骠马", "铁叶甲", "百步穿杨符" },
        { "虎头湛金枪", "西凉马", "狮子盔甲", "锦马超令" },
        { "七星宝剑", "四轮车", "八卦道袍", "羽扇" },
        { "古锭刀", "江东快船", "赤壁战甲", "琴谱" },
        { "方天画戟", "赤兔宝驹", "兽面吞头铠", "紫金冠" },
        { "连环双刃", "花轿", "霓裳羽衣", "闭月香囊" },
    };

    // Skill names by hero id - 1.
    public static readonly string[] SKILL_NAME =
    {
        "冰封千里", "烈焰焚天", "雷霆万钧", "百步穿杨", "铁骑冲锋",
        "定海神针", "火烧赤壁", "无双乱舞", "闭月之舞",
    };

    // Plot speaker names: 0 is the guide girl (speaker 100), 1 to 9 the heroes, 10 the enemy.
    public static readonly string[] PlotSpeakerNameList =
    {
        "小乔", "赵云", "关羽", "张飞", "黄忠", "马超", "诸葛亮", "周瑜", "吕布", "貂蝉", "敌将",
    };

    // Names of item effects 2, 4, 7, 8 and 9 shown in the fight.
    public static readonly string[] ItemEffectNameList = { "冰爆", "生命恢复", "冰霜", "雷爆", "火爆" };
    #endregion

    #region 提示
    // Bonus lines of the item select screen; each ends with the newline the form strips.
    public static readonly string[] TIPS_ITEM_EFFECT =
    {
        "开局自动拾取道具{0}秒\n",
        "本局金币收益随机加成\n",
    };

    // Loading screen tips.
    public static readonly string[] TIPS =
    {
        "点击换将按钮可以切换上阵英雄,阵亡的英雄不会上场.",
        "火雷可以清除全屏敌人,对首领造成大量伤害.",
        "强化英雄的专属装备可以提升攻击、攻速与生命.",
        "首领出场三十秒内未被击败将发动必杀攻击.",
        "击杀越多的敌人,关卡评价越高.",
    };

    // One line per GuideState step.
    public static readonly string[] NEWBIE_GUIDE_CONTENTS =
    {
        "主公,点击这里开始征战吧!",
        "上阵英雄已就位,点击下一步选择关卡.",
        "点击第一关,开始战斗!",
        "点击这里可以切换上阵英雄.",
        "危急时刻点击火雷,清除全屏敌人!",
        "技能冷却完成后,点击释放英雄技能.",
        "大获全胜!返回地图挑战下一关.",
        "点击头像,让这位英雄暂时休息.",
        "点击选择新的英雄上阵.",
        "阵容已更新,点击下一步.",
        "点击第二关,继续征战!",
        "点击开始战斗.",
        "干得漂亮!返回地图挑战下一关.",
        "点击这里强化英雄的专属装备.",
        "点击强化,提升装备属性.",
        "装备强化完成,点击关闭.",
        "点击下一步选择关卡.",
        "点击第三关,继续征战!",
        "点击开始战斗.",
        "挑战模式已开启,点击进入!",
        "点击下一步选择道具.",
    };
    #endregion
}
