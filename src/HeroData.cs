using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stats of one hero, one row of Datas/herodata. Damage, health and armor grow by a fixed step per
/// hero level above 1; damage is rolled on each GetDamage call.
/// </summary>
[System.Serializable]
public class HeroData
{
	// Values are stored as ints (selected hero, sub hero) and index listCard and HERO_CARD.
	public enum HERO_TYPE
	{
		ZACK = 0,
		HONNER = 1,
		NOVA = 2,
		PODI = 3,
		TIN = 4,
		MINER = 5,
		ADA = 6,
		CAPTAIN_LEO = 7,
	}

	// Cards needed to unlock each hero, indexed by HERO_TYPE.
	public static int[] HERO_CARD = new int[] { 10, 10, 10, 10, 10, 10, 10, 10 };

	public HERO_TYPE type;
	public int minDamage;
	public int maxDamage;
	public int damageStep;
	public int health;
	public int healthStep;
	public float armor;
	public float armorStep;
	// Delay between attacks.
	public float fireRate;
	public float velocity;
	// Skills 0..4.
	public List<HeroSkill> heroSkills;

	public int GetMinDamage(int level)
	{
		return minDamage + damageStep * (level - 1);
	}

	public int GetMaxDamage(int level)
	{
		return maxDamage + damageStep * (level - 1);
	}

	public int GetDamage(int level)
	{
		// The integer Random.Range excludes its upper bound, so +1 makes the maximum reachable.
		return Random.Range(GetMinDamage(level), GetMaxDamage(level) + 1);
	}

	public int GetHealth(int level)
	{
		return health + healthStep * (level - 1);
	}

	public float GetArmor(int level)
	{
		return armor + armorStep * (level - 1);
	}

	public int GetLevel()
	{
		return Constant.GetHeroLevel(type);
	}

	public bool IsUnlock()
	{
		return Constant.IsUnlockHero(type);
	}
}
