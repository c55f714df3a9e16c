/*
 * Rolls explosion damage into a referenced LightningExplosion, the integer range excluding
 * maxDamage, and activates it on OnExplosion.
 */
using UnityEngine;

public class LightingControl : MonoBehaviour
{
	public LightningExplosion explosionPref;

	public void InitialDamageExplosion (int minDamage, int maxDamage)
	{
		explosionPref.Init(Random.Range(minDamage, maxDamage));
	}

	public void OnExplosion()
	{
		explosionPref.gameObject.SetActive(true);
	}

}
