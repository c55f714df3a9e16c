/*
 * Hides its children at start. Once a WaveManager exists and is enabled, or when Spawn is called,
 * it summons them one at a time through a pooled effect. isSpawn keeps the automatic start from
 * firing twice.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class SlotSummon : MonoBehaviour
{
	public float delay;
	private bool isSpawn;

	public bool autoSpawn = true;

	void Start ()
	{
		for (int i = 0; i < transform.childCount; i++) {
			transform.GetChild (i).gameObject.SetActive (false);	
		}
		
	}

	void Update ()
	{
		if (autoSpawn && !isSpawn && WaveManager.Instance != null && WaveManager.Instance.enabled) {
			StartCoroutine (SummonDeploy ());
			isSpawn = true;
		}
	}

	public void Spawn() {
		StartCoroutine (SummonDeploy ());
		isSpawn = true;
	}

	IEnumerator SummonDeploy ()
	{
		yield return new WaitForSeconds (delay);
		for (int i = 0; i < transform.childCount; i++) {
			Summon (transform.GetChild (i).gameObject);
			// After delay seconds, children are summoned 0.2 seconds apart; disabling the
			// component at the end stops Update.
			yield return new WaitForSeconds (0.2f);
		}
		enabled = false;
	}

	void Summon (GameObject child)
	{
		var effect = MyPool.SpawnObj ("Effects", "Fx_EmptySummon", child.transform.position);
		effect.GetComponent<EmptySummon>().Init(child);
	}
}
