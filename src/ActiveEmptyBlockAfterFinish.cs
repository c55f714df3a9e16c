/*
 * Waits timSpawn seconds after Init (7 by default), then spawns the Fx_EmptySummon effect from the
 * Effects pool at this object's position and passes it the stored target.
 */
using System.Collections;
using UnityEngine;

public class ActiveEmptyBlockAfterFinish : MonoBehaviour {
	private GameObject target;
	public float timSpawn = 7f;

	public void Init(GameObject pTarget) {
		target = pTarget;
		StartCoroutine(WaitForSpawnEmptyBlock());
	}

	IEnumerator WaitForSpawnEmptyBlock() {
		yield return new WaitForSeconds(timSpawn);

		Transform eff = MyPool.SpawnObj("Effects", "Fx_EmptySummon", transform.position, Quaternion.identity);
		eff.GetComponent<EmptySummon>().Init(target);
	}
}
