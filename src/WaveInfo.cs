/*
 * Shows a grid of per-enemy entries for a wave, reusing entry objects created earlier and
 * instantiating new ones from the prefab only when the wave has more slots than are pooled. The
 * grid is hidden again when the wave manager raises its start-wave event.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaveInfo : MonoBehaviour {

	public GameObject prefenemyInfo;
	public Transform grid;
	private List<EnemyWaveInfo> listEnemyInfo;

	// Use this for initialization
	void Start () {
		WaveManager.Instance.OnStartWave += OnStartWave;
	}

	public void Init (Wave aWave)  {
		if (listEnemyInfo == null) {
			listEnemyInfo = new List<EnemyWaveInfo> ();
		}
		grid.gameObject.SetActive (true);
		// Hide every pooled entry first so leftovers stay hidden; e.g. 5 pooled entries and 3
		// slots leaves entries 3 and 4 off.
		for (int i = 0; i < listEnemyInfo.Count; i++) {
			listEnemyInfo [i].gameObject.SetActive (false);
		}

		List<EnemySlot> list = aWave.GetTotalEnemyInfo ();
		for (int i = 0; i < list.Count; i++) {
			if (i < listEnemyInfo.Count) {
				listEnemyInfo [i].Init (list[i]);
				listEnemyInfo [i].gameObject.SetActive (true);
			} else {
				// Pool too small: create under the grid and keep it for later calls.
				GameObject enemyInfo = Object.Instantiate (prefenemyInfo, grid);
				enemyInfo.SetActive (true);
				enemyInfo.GetComponent<EnemyWaveInfo> ().Init(list[i]);
				listEnemyInfo.Add (enemyInfo.GetComponent<EnemyWaveInfo> ());
			}
		}
	}


	void OnStartWave() {
		grid.gameObject.SetActive (false);
	}
}
