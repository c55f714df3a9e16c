/*
 * Serializable stats for one tower type and level, with getters that add bonuses from
 * GameManager's per-type levels when read. The base fields stay unchanged, and damage, fire rate,
 * cost and range are derived on each call.
 */
using UnityEngine;


[System.Serializable]
public class TowerData  
{
	public Constant.TOWER_TYPE type;	//used to check the slot that this tower be created on
	public int level;
	
	public int minDamage;
	public int maxDamage;
	public float fireRate;
	public float range;
	public int cost;

	public int health;
    public float armor;
	public int damage
	{
		get{
			// Integer Random.Range excludes its upper bound, hence the +1 so maxDamage can be
			// rolled; each read rolls again.
			int dmg = Random.Range(minDamage,maxDamage + 1);
			if(type == Constant.TOWER_TYPE.ARCHER && GameManager.instance.archerLevel >= 1)
			{
				dmg += Mathf.RoundToInt(dmg * 0.1f);
			}
			if(type == Constant.TOWER_TYPE.LASER && GameManager.instance.laserLevel >= 1 )
			{
				dmg += Mathf.RoundToInt(dmg * 0.1f);
			}
			// Bonuses stack on the running value: a laser roll of 80 becomes 88, then 88 + 4 = 92.
			if(type == Constant.TOWER_TYPE.LASER && GameManager.instance.laserLevel >= 3 )
			{
				dmg += Mathf.RoundToInt(dmg * 0.05f);
			}
			if(type == Constant.TOWER_TYPE.CANON && GameManager.instance.canonLevel >= 1)
			{
				dmg += Mathf.RoundToInt(dmg * 0.1f);
			}
			if(type == Constant.TOWER_TYPE.CANON && GameManager.instance.canonLevel >= 3 && Constant.HasChance(0.2f))
			{
				// On a 20% roll this replaces the earlier bonus: maxDamage 50 gives 55.
				dmg = Mathf.RoundToInt(maxDamage * 1.1f);
			}
			return dmg;
		}
	}
	// if breakLevel 4 of canon, fire rate will x1.2
	public float GetBattleFirerate()
	{
		float rate = fireRate;
		if(type == Constant.TOWER_TYPE.CANON && GameManager.instance.canonLevel >= 4)
		{	
			// A smaller rate means a shorter cooldown in TowerBase.Attack; 1.2 becomes 1.0.
			rate = fireRate * (1 / 1.2f);
		}
		return rate;
	}
	// if breakLevel 4 of barrack, cost 10%
	public int GetBattleCost()
	{
		int battleCost = cost;
		if (type == Constant.TOWER_TYPE.BARRACK && GameManager.instance.barrackLevel >= 4) {
			// Discounts stack on the already reduced cost: 100 becomes 90.
			battleCost -= Mathf.RoundToInt (battleCost * 0.1f);
		}
        if(type == Constant.TOWER_TYPE.ARCHER && GameManager.instance.archerLevel >= 2)
        {
            battleCost -= Mathf.RoundToInt(battleCost * 0.1f);
        }
        if (type == Constant.TOWER_TYPE.LASER && GameManager.instance.laserLevel >= 4)
        {
            battleCost -= Mathf.RoundToInt(battleCost * 0.15f);
        }
        return battleCost;
	}
	// if breakLevel 2 of barrack, increase 15% range.
	public float GetBattleRange()
	{
		float battleRange = range;
		if (type == Constant.TOWER_TYPE.BARRACK && GameManager.instance.barrackLevel >= 2) {
			// For a barrack at level 2 or above, range 4 becomes 4.6.
			battleRange += battleRange * 0.15f;
		}
		if (type == Constant.TOWER_TYPE.LASER && GameManager.instance.laserLevel >= 3) {
			battleRange += battleRange * 0.1f;
		}
		if (type == Constant.TOWER_TYPE.CANON && GameManager.instance.canonLevel >= 2) {
			battleRange += battleRange * 0.1f;
		}
		return battleRange;
	}
	public static string GetTowerSpeedText(float speed)
	{
		if (speed <= 0.5f) {
			return "Very fast";
		} else if (speed <= 1f) {
			return "Fast";
		} else if (speed <= 2f) {
			return "Slow";
		} else {
			return "Very slow";
		}
	}
	public static string GetTowerRangeText(float range)
	{
		// Above 6 is Huge, 4 to 6 is Large, above 3 and below 4 is Normal, and 3 or less is Small.
		if (range > 6) {
			return "Huge";
		} else if (range >= 4) {
			return "Large";
		} else if (range > 3) {
			return "Normal";
		}

		return "Small";
	}
}
