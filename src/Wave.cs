/*
 * Serializable wave data: a Wave has a start time, a comma- or space-separated list of indicator
 * indices and EnemySlots. Each slot spawns number enemies of one type on a path after delay,
 * timeSpawn seconds apart.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EnemySlot {
	public int pathIndex;

	public int number;

	public float timeSpawn;

	public float delay;

	public EnemyData.ENEMY_TYPE type;

	public bool expand;
}

[Serializable]
public class Wave {
	public float timeSpawn;

	public bool expand;

	public List<EnemySlot> listSlot = new List<EnemySlot>(1);

	public string listPath;

	public Wave() {
		expand = true;
	}

	/// <summary>
	/// Merges slots by type and copies only type and number: slots of 3 and 5 of one type give one
	/// entry of 8, kept in order of first appearance.
	/// </summary>
	public List<EnemySlot> GetTotalEnemyInfo() {
		List<EnemySlot> list = new List<EnemySlot>();
		for (int i = 0; i < listSlot.Count; i++) {
			bool found = false;
			for (int j = 0; j < list.Count; j++) {
				if (listSlot[i].type == list[j].type) {
					list[j].number += listSlot[i].number;
					found = true;
					break;
				}
			}
			if (!found) {
				EnemySlot enemySlot = new EnemySlot();
				enemySlot.type = listSlot[i].type;
				enemySlot.number = listSlot[i].number;
				list.Add(enemySlot);
			}
		}
		return list;
	}
}
