using UnityEngine;

/// <summary>
/// Stats of one enemy type, one row of Datas/enemydata. Damage is rolled on each GetDamage call.
/// </summary>
[System.Serializable]
public class EnemyData
{
	// Names are pool prefab names, atlas sprite names and localization keys.
	public enum ENEMY_TYPE
	{
		SAND_SMALL,
		SAND_NORMAL,
		SAND_FAST,
		SAND_BIG,
		SAND_HIDE,
		SAND_SCOP,
		SAND_FLY,
		SAND_BOSS,
		EVILLY_DOG,
		WATER_SMALL,
		WATER_TINY,
		WATER_NORMAL,
		WATER_RANGE,
		WATER_CRAB,
		WATER_SNAIL,
		WATER_SLEM,
		WATER_DIVIDE,
		WATER_SPAWN,
		WATER_FLY,
		WATER_BOSS,
		TENTACLE,
		ICE_SMALL,
		ICE_BIG,
		ICE_HIDE,
	}

	public enum ENEMY_UNIT_TYPE
	{
		NORMAL,
	}

	public ENEMY_TYPE type;
	public int health;
	public int minDamage;
	public int maxDamage;
	public float physicArmor;
	public float velocity;
	// Delay between attacks. Init sets no fire rate, so an endless boss built with it keeps this one.
	public float fireRate = 1f;
	// Oil paid for a kill.
	public int price;
	// Hearts lost when it reaches the end.
	public int skull;
	public int minSizeGroup;
	public int maxSizeGroup;

	public void Init(int _health, int _minDamage, int _maxDamage, float _physicArmor, float _velocity, int _price, int _skull)
	{
		health = _health;
		minDamage = _minDamage;
		maxDamage = _maxDamage;
		physicArmor = _physicArmor;
		velocity = _velocity;
		price = _price;
		skull = _skull;
	}

	public int GetDamage()
	{
		// The integer Random.Range excludes its upper bound, so +1 makes maxDamage reachable.
		return Random.Range(minDamage, maxDamage + 1);
	}

	public int GetHealth()
	{
		return health;
	}
}
