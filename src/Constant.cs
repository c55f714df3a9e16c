using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Firebase.Analytics;

/// <summary>
/// Shared enums, combat helpers and every saved value. Saved values are PlayerPrefs keys made of a
/// name and, where needed, an enum name or number, e.g. "level_stars3" or "hero_levelNOVA".
/// </summary>
public static class Constant
{
    /// <summary>
    /// ARCHER to CANON have tower data and must keep values 0 to 3 (SlotData divides by 5).
    /// </summary>
    public enum TOWER_TYPE
    {
        ARCHER = 0,
        BARRACK = 1,
        LASER = 2,
        CANON = 3,
        EMPTY,
        SELL,
        BLOCK,
        REFORCEMENT,
        ROCKET,
        SUPPORT
    }

    public enum TOWER_SKILL
    {
        POSION,
        SNIPER,
        ARMOR,
        ASSASSIN,
        ROCKET,
        HAMMER,
        TESLA,
        INFERNO,
        RAZOR
    }

    public enum EFFECTS
    {
        SHIELD,
        DOUBLE_HIT,
        POISON,
        FREEZE,
        ARMOR_DESTROY,
        BURN,
        BLEED,
        DAMAGE_UP
    }

    public enum ATTACK_TYPE
    {
        MELEE,
        RANGE
    }

    // The playable map is 12.8 x 9.6 units around the origin; the camera only scrolls up and down
    // within the 9.6 height.
    const float MAP_HALF_WIDTH = 6.4f;
    const float MAP_HALF_HEIGHT = 4.8f;

    #region Prefs
    public static int GetIntPref(string key, int def)
    {
        return PlayerPrefs.GetInt(key, def);
    }

    public static void SetIntPref(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static string GetStringPref(string key, string def)
    {
        return PlayerPrefs.GetString(key, def);
    }

    public static void SetStringPref(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    /// <summary>
    /// Stored as an int, 1 for true.
    /// </summary>
    public static bool GetBoolPref(string key, bool def)
    {
        return PlayerPrefs.GetInt(key, def ? 1 : 0) == 1;
    }

    public static void SetBoolPref(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
    #endregion

    #region Game mode and level progress
    /// <summary>
    /// The mode chosen in the menu; normal until one is chosen.
    /// </summary>
    public static int GetGameMode()
    {
        return GetIntPref("game_mode", (int)GAME_MODE.NORMAL);
    }

    /// <summary>
    /// Flips between normal and impossible and returns the new mode.
    /// </summary>
    public static int SwitchGameMode()
    {
        int mode = GetGameMode() == (int)GAME_MODE.NORMAL ? (int)GAME_MODE.IMPOSSIBLE : (int)GAME_MODE.NORMAL;
        SetIntPref("game_mode", mode);
        return mode;
    }

    /// <summary>
    /// The furthest map opened; map 1 is open from the start.
    /// </summary>
    public static int GetCurrentLevel()
    {
        return GetIntPref("current_level", 1);
    }

    public static void SetCurrentLevel(int level)
    {
        SetIntPref("current_level", level);
    }

    /// <summary>
    /// The furthest map node already shown on the map; 0 until the first node has appeared.
    /// </summary>
    public static int GetCurrentMapLevel()
    {
        return GetIntPref("map_level", 0);
    }

    public static void SetCurrentMapLevel(int level)
    {
        SetIntPref("map_level", level);
    }

    public static int GetLevelStars(int level)
    {
        return GetIntPref("level_stars" + level, 0);
    }

    /// <summary>
    /// Keeps the best result, so a weaker replay never takes stars (and upgrade points) away.
    /// </summary>
    public static void SetlevelStars(int level, int stars)
    {
        SetIntPref("level_stars" + level, Mathf.Max(stars, GetLevelStars(level)));
    }

    /// <summary>
    /// Whether the map has played its completion animation.
    /// </summary>
    public static bool IsDoneLevel(int level)
    {
        return GetBoolPref("level_done" + level, false);
    }

    public static void SetDoneLevel(int level)
    {
        SetBoolPref("level_done" + level, true);
    }

    /// <summary>
    /// 1 once the map has been won in impossible mode (the challenge icon), else 0.
    /// </summary>
    public static int GetDoneGameMode(int level)
    {
        return GetIntPref("level_done_mode" + level, 0);
    }

    /// <summary>
    /// Records a win of the map in the current mode; a win in normal mode never clears an earlier
    /// impossible win.
    /// </summary>
    public static void SetDoneGameMode(int level)
    {
        if (GetGameMode() == (int)GAME_MODE.IMPOSSIBLE)
            SetIntPref("level_done_mode" + level, 1);
    }
    #endregion

    #region Upgrades, towers, items, enemies
    /// <summary>
    /// Upgrade-room level of a tower type, 0 (none) to 5.
    /// </summary>
    public static int GetUpgradeLevel(TOWER_TYPE t)
    {
        return GetIntPref("upgrade" + t, 0);
    }

    public static void SetUpgradeLevel(TOWER_TYPE t, int level)
    {
        SetIntPref("upgrade" + t, level);
    }

    public static int GetCurrentReforcementLevel()
    {
        return GetUpgradeLevel(TOWER_TYPE.REFORCEMENT);
    }

    public static int GetCurrentRocketLevel()
    {
        return GetUpgradeLevel(TOWER_TYPE.ROCKET);
    }

    public static int GetBonusMedal()
    {
        return GetIntPref("bonus_medal", 0);
    }

    /// <summary>
    /// Medals from mission rewards, added to the upgrade points.
    /// </summary>
    public static void AddBonusMedal(int value)
    {
        SetIntPref("bonus_medal", GetBonusMedal() + value);
    }

    public static bool IsUnlockTower(TOWER_TYPE t, int level)
    {
        return GetBoolPref("tower_unlock" + t + level, false);
    }

    public static void UnlockTower(TOWER_TYPE t, int level)
    {
        SetBoolPref("tower_unlock" + t + level, true);
    }

    /// <summary>
    /// Range a tower of this type and level gets when built, with upgrade bonuses. SELL, BLOCK
    /// and the other non-tower types have no data and no range.
    /// </summary>
    public static float GetRange(TOWER_TYPE t, int level)
    {
        if (t > TOWER_TYPE.CANON)
            return 0;
        return GameData.GetInstance().GetTowerData(t, level).GetBattleRange();
    }

    public static int GetShopItemCount(ShopItem.ITEM_TYPE t)
    {
        return GetIntPref("item_count" + t, 0);
    }

    public static void SetShopItemCount(ShopItem.ITEM_TYPE t, int count)
    {
        SetIntPref("item_count" + t, count);
    }

    public static void AddItem(ShopItem.ITEM_TYPE t)
    {
        SetShopItemCount(t, GetShopItemCount(t) + 1);
    }

    /// <summary>
    /// True until the enemy has been introduced once.
    /// </summary>
    public static bool IsNewEnemy(EnemyData.ENEMY_TYPE t)
    {
        return !GetBoolPref("enemy_done" + t, false);
    }

    public static void SetDoneEnemy(EnemyData.ENEMY_TYPE t)
    {
        SetBoolPref("enemy_done" + t, true);
    }
    #endregion

    #region Heroes
    /// <summary>
    /// The main hero as a HERO_TYPE value; ZACK until another is chosen.
    /// </summary>
    public static int GetSelectedHero()
    {
        return GetIntPref("selected_hero", (int)HeroData.HERO_TYPE.ZACK);
    }

    public static void SetSelectedHero(int hero)
    {
        SetIntPref("selected_hero", hero);
    }

    /// <summary>
    /// The support hero as a HERO_TYPE value, or -1 for none.
    /// </summary>
    public static int GetSubHero()
    {
        return GetIntPref("sub_hero", -1);
    }

    public static void SetSubHero(int hero)
    {
        SetIntPref("sub_hero", hero);
    }

    /// <summary>
    /// ZACK is free; the others are bought, earned on a map or unlocked with cards.
    /// </summary>
    public static bool IsUnlockHero(HeroData.HERO_TYPE t)
    {
        return GetBoolPref("hero_unlock" + t, t == HeroData.HERO_TYPE.ZACK);
    }

    public static void UnlockHero(HeroData.HERO_TYPE t)
    {
        SetBoolPref("hero_unlock" + t, true);
    }

    public static int GetHeroLevel(HeroData.HERO_TYPE t)
    {
        return GetIntPref("hero_level" + t, 1);
    }

    public static void SetHeroLevel(HeroData.HERO_TYPE t, int level)
    {
        SetIntPref("hero_level" + t, level);
    }

    public static int GetHeroExp(HeroData.HERO_TYPE t)
    {
        return GetIntPref("hero_exp" + t, 0);
    }

    public static void SetHeroExp(HeroData.HERO_TYPE t, int exp)
    {
        SetIntPref("hero_exp" + t, exp);
    }

    /// <summary>
    /// Exp needed to pass the given level.
    /// </summary>
    public static int GetNextExperianceLevel(int level)
    {
        return 100 * level * level;
    }

    public static int GetHeroCard(HeroData.HERO_TYPE t)
    {
        return GetIntPref("hero_card" + t, 0);
    }

    public static void AddHeroCard(HeroData.HERO_TYPE t)
    {
        SetIntPref("hero_card" + t, GetHeroCard(t) + 1);
    }

    public static void SpendHeroCard(HeroData.HERO_TYPE t, int n)
    {
        SetIntPref("hero_card" + t, GetHeroCard(t) - n);
    }

    /// <summary>
    /// 0 means not learned; learned skills go from 1 to 3.
    /// </summary>
    public static int GetHeroSkillLevel(HeroData.HERO_TYPE t, int skillIndex)
    {
        return GetIntPref("hero_skill" + t + skillIndex, 0);
    }

    public static void SetHeroSkillLevel(HeroData.HERO_TYPE t, int skillIndex, int level)
    {
        SetIntPref("hero_skill" + t + skillIndex, level);
    }
    #endregion

    #region Combat helpers
    /// <summary>
    /// True with probability chance (0 to 1).
    /// </summary>
    public static bool HasChance(float chance)
    {
        return UnityEngine.Random.value < chance;
    }

    /// <summary>
    /// Degrees, -180 to 180, of the Z rotation that points from one position to the other; 0 is to
    /// the right, 90 up.
    /// </summary>
    public static float GetAngel(Vector3 from, Vector3 to)
    {
        return Mathf.Atan2(to.y - from.y, to.x - from.x) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// The position clamped into the map; z is kept.
    /// </summary>
    public static Vector3 MapPosition(Vector3 pos)
    {
        pos.x = Mathf.Clamp(pos.x, -MAP_HALF_WIDTH, MAP_HALF_WIDTH);
        pos.y = Mathf.Clamp(pos.y, -MAP_HALF_HEIGHT, MAP_HALF_HEIGHT);
        return pos;
    }

    /// <summary>
    /// The living enemy nearest to the end of its path, that is with the fewest path points left.
    /// On a tie the earlier one in the list wins.
    /// </summary>
    public static EnemyBase FindNearestEnemy(List<EnemyBase> list)
    {
        EnemyBase nearest = null;
        for (int i = 0; i < list.Count; i++) {
            if (!list[i].IsDeath() && (nearest == null || list[i].PointDistance() < nearest.PointDistance()))
                nearest = list[i];
        }
        return nearest;
    }

    /// <summary>
    /// As FindNearestEnemy, over land units only.
    /// </summary>
    public static EnemyBase FindNearestEnemyGround(List<EnemyBase> list)
    {
        EnemyBase nearest = null;
        for (int i = 0; i < list.Count; i++) {
            if (list[i].unitType == EnemyBase.UNIT_TYPE.LAND && !list[i].IsDeath()
                && (nearest == null || list[i].PointDistance() < nearest.PointDistance()))
                nearest = list[i];
        }
        return nearest;
    }

    /// <summary>
    /// A kill drops gems with a chance of price / 200, so enemies worth 200 oil or more always drop.
    /// </summary>
    public static bool CanSpawnGem(int price)
    {
        return HasChance(price / 200f);
    }

    /// <summary>
    /// Half the price, at least 1.
    /// </summary>
    public static int GetGemValue(int price)
    {
        return Mathf.Max(1, price / 2);
    }
    #endregion

    #region Texts
    /// <summary>
    /// Enemy move speed in units per second.
    /// </summary>
    public static string GetSpeedStatus(float velocity)
    {
        if (velocity < 0.5f)
            return "Slow";
        if (velocity < 1f)
            return "Medium";
        return "Fast";
    }

    /// <summary>
    /// Armor is the share of physical damage taken off, 0 to 1.
    /// </summary>
    public static string GetArmorStatus(float armor)
    {
        if (armor <= 0)
            return "None";
        if (armor < 0.3f)
            return "Low";
        if (armor < 0.6f)
            return "Medium";
        return "High";
    }

    /// <summary>
    /// fireRate is the delay between attacks in seconds.
    /// </summary>
    public static string GetFirerateStatus(float fireRate)
    {
        if (fireRate < 1f)
            return "Fast";
        if (fireRate <= 1.2f)
            return "Medium";
        return "Slow";
    }

    /// <summary>
    /// "hh:mm:ss"; hours run past 24.
    /// </summary>
    public static string SecondsToString(int seconds)
    {
        return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
    }

    /// <summary>
    /// Round-trip text form read back by ToDateTime.
    /// </summary>
    public static string DtToString(DateTime dt)
    {
        return dt.ToString("o", CultureInfo.InvariantCulture);
    }

    public static DateTime ToDateTime(string s)
    {
        return DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
    }
    #endregion

    #region Analytics
    /// <summary>
    /// One event named after the category, with the action, label and value as parameters.
    /// </summary>
    public static void LogAnalytics(string category, string action, string label, long value = 0, object extra = null)
    {
        FirebaseAnalytics.LogEvent(category, new Parameter("action", action), new Parameter("label", label), new Parameter("value", value));
    }

    public static void LogFirebaseEvent(string eventName, params Parameter[] p)
    {
        FirebaseAnalytics.LogEvent(eventName, p);
    }

    public static void LogUserProperty(string name, string value)
    {
        FirebaseAnalytics.SetUserProperty(name, value);
    }
    #endregion
}
