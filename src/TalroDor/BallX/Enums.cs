/*
 * The small enums shared by the board, the shop, the sign-in panel and the achievements.
 * HitType: what a ball touched or what a grid cell is. The square brick goes by three names
 * (none, normal, brick) that are one value, so every check on any of them sees the same cell.
 * ItemType values are saved as numbers (Utils' item string) and as names (gift pref keys), so
 * each one keeps its fixed value; new items take new numbers.
 * ShopType follows the order of the shop's tab covers (Panel_Shop compares (int)_type with the
 * cover index). WarningType names are written to and read back from the turn save.
 */
namespace TalroDor.BallX
{
    public enum HitType
    {
        none = 0,
        normal = none,
        brick = none,
        iron = 1,
        addBall = 2,
        coin = 3,
        wall = 4,
    }

    public enum ItemType
    {
        bomb = 0,
        diamond = 1,
        noAds = 2,

        package_1 = 10,
        package_2 = 11,
        package_3 = 12,

        gift_5 = 25,
        gift_6 = 26,
        gift_7 = 27,

        accessorie_1 = 31,
        accessorie_2 = 32,
        accessorie_3 = 33,
        accessorie_4 = 34,
        accessorie_5 = 35,
        accessorie_6 = 36,
        accessorie_7 = 37,

        skin_1 = 41,
        skin_2 = 42,
        skin_3 = 43,
        skin_4 = 44,
        skin_5 = 45,
        skin_6 = 46,
        skin_7 = 47,
        skin_8 = 48,
        skin_9 = 49,
    }

    /// <summary>
    /// One counter of AchievementManager each.
    /// </summary>
    public enum AchievementType
    {
        _turn,
        _block_Five,
        _block_Ten,
        _ballNums,
        _boomNums,
        _bossNums,
        _playTimes,
        _soundNums,
        _tryNums,
        _killRowsNums,
        _killRowsNums_Single,
        _lookVideo_Single,
        _finishAll,
    }

    /// <summary>
    /// Shop tabs, in the order of their covers.
    /// </summary>
    public enum ShopType
    {
        item = 0,
        diamond = 1,
        activity = 2,
        functionItems = 3,
        gift = 4,
    }

    /// <summary>
    /// How close the bricks are to the dead line.
    /// </summary>
    public enum WarningType
    {
        small,
        middle,
        big,
    }

    /// <summary>
    /// What one effect of an equipped skin or accessory changes.
    /// </summary>
    public enum ItemEffectType
    {
        shoot_rate,
        extra_balls_game_star,
        extra_balls_each_turn,
        add_speed,
    }

    /// <summary>
    /// How a shop item is paid: diamonds, a rewarded video or real money.
    /// </summary>
    public enum FunctionItemBuyType
    {
        diamond,
        watch,
        rmb,
    }

    /// <summary>
    /// What the say bubble shows: diamonds, balls or a video offer.
    /// </summary>
    public enum SayType
    {
        gold,
        ball,
        video,
    }

    /// <summary>
    /// State of one day on the sign-in panel.
    /// </summary>
    public enum SignType
    {
        current,
        signed,
        unSign,
    }

    /// <summary>
    /// Which rewarded video an item plays: the plain one, or the one whose ad may ask for a
    /// download.
    /// </summary>
    public enum WatchGetRewardType
    {
        normal,
        down,
    }

    /// <summary>
    /// What an achievement pays out.
    /// </summary>
    public enum RewardType
    {
        Bomb,
        Diamond,
    }
}
