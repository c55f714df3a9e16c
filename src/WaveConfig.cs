/*
 * Serializable settings for one wave: monsters, spawn time, oil, gates and optional boss set.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public struct WaveConfig  {

	public List<MonsterConfig> monsterList;

	public float spawnTime;
	public int   totalOil;
	public List<GateConfig> gateList;

	public bool isBossTurn;
	public List<MonsterConfig> bossList;
	public int totalOilBoss;
}
