/*
 * Brings its group of soldier units into play at a reinforcement level and withdraws them all 20
 * seconds later, returning itself to the Bullets pool.
 */
using UnityEngine;

public class SoliderPoint : MonoBehaviour
{
	public SoliderUnit[] soliders;

	public void Init ()
	{
		Init (Constant.GetCurrentReforcementLevel ());
	}

	public void Init (int pLevel)
	{
		for (int i = 0; i < soliders.Length; i++) {
			// The level is passed as the damage argument; SoliderUnit.GetDamage later turns
			// body.damage into a hit value through GetReforcementDamage.
			soliders [i].Init (pLevel, GameData.GetInstance ().listValues.reforcementFireRate, GameData.GetInstance ().listValues.reforcementHealth [pLevel], GameData.GetInstance ().listValues.reforcementSpeed,
				GameData.GetInstance ().listValues.reforcementArmors [pLevel]);
		}
		CancelInvoke ("Deactive");
		Invoke ("Deactive", 20);
	}

	public void Deactive ()
	{
		for (int i = 0; i < soliders.Length; i++) {
			soliders [i].Deactive ();
		}
		MyPool.DespawnObj ("Bullets", transform);
	}
}
