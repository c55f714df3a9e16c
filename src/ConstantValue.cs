using UnityEngine;

/// <summary>
/// Support-skill constants from Datas/otherdata. Arrays are indexed by upgrade level 0..5; the
/// defaults are used when the file is missing.
/// </summary>
[System.Serializable]
public class ConstantValue
{
	public float[] reforcementCooldown = new float[] { 20f, 20f, 20f, 20f, 15f, 15f };
	public int[] reforcementMinDamage = new int[] { 4, 6, 6, 10, 10, 12 };
	public int[] reforcementMaxDamage = new int[] { 8, 10, 10, 16, 16, 18 };
	public int[] reforcementHealth = new int[] { 50, 50, 80, 150, 150, 150 };
	public float[] reforcementArmors = new float[] { 0f, 0f, 0.1f, 0.2f, 0.2f, 0.2f };
	public float reforcementSpeed = 1f;
	public float reforcementFireRate = 1f;
	public int[] rocketDamage = new int[] { 40, 40, 40, 40, 60, 60 };
	public float[] rocketCooldown = new float[] { 40f, 40f, 40f, 30f, 30f, 30f };

	/// <summary>
	/// Reinforcement soldiers carry their level in place of damage; this rolls the damage of that
	/// level.
	/// </summary>
	public int GetReforcementDamage(int level)
	{
		// The integer Random.Range excludes its upper bound, so +1 makes the maximum reachable.
		return Random.Range(reforcementMinDamage[level], reforcementMaxDamage[level] + 1);
	}
}
