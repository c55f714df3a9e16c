/*
 * Creates the price and value arrays with three entries each.
 */
using UnityEngine;

[System.Serializable]
public class TowerSkill {
	public Constant.TOWER_SKILL type;
	public int index;
	public int[] price;
	public float[] value;

	public TowerSkill()
	{
		price = new int[3];
		value = new float[3];
	}
}
