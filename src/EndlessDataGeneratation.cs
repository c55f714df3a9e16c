/*
 * Generates endless-mode waves by replaying a fixed list of wave configs in loops, scaling oil,
 * spawn time and monster health each time the wave index enters a new loop. Initial must run
 * first: it loads enemy data from XML and caches the entries the configs use, which later scaling
 * and boss creation read. GetWaveData turns one config into a Wave of weighted-random enemy groups
 * with accumulated start times, and remembers that index. When the wave manager raises its start
 * event, the config at the remembered index spawns boss groups through a coroutine that opens and
 * closes the gate animator.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class EndlessDataGeneratation : MonoBehaviour
{
	public WaveManager waveManager;
	public Animator gate;
	public List<WaveConfig> baseListWaveConfig;

	public float timeWaitEachStage = 15f;

	public float oilValueIncrease = 0.1f;
	public float timeValueIncrease = 1f;
	public float valueMonsterIncrease = 0.1f;

	public float healthbossValueMonster = 5f;
	public float bossValueMonsterIncrease = 0.2f;

	/// <summary>
	/// Loop number, found as wave index divided by config count; it is only ever raised.
	/// </summary>
	private int currentLoop = 0;
	public int GetLoopValue => currentLoop;
	private Wave _currentWave;

	/// <summary>
	/// Running start time handed to each new wave; grows by timeWaitEachStage plus the end time of
	/// that wave's last group.
	/// </summary>
	private float _lastTimeSpawn;
	
	
	private List<EnemyData> monsterDataList = new List<EnemyData>();
	/// <summary>
	/// Holds the same EnemyData objects as monsterDataList, so health scaled through this cache is
	/// also what GetDataMonster returns.
	/// </summary>
	private Dictionary<EnemyData.ENEMY_TYPE, EnemyData> cachedDataMonster = new Dictionary<EnemyData.ENEMY_TYPE, EnemyData>();

	private List<KeyValuePair<EnemyData, int>> _monsterGroup = 
		new List<KeyValuePair<EnemyData, int>>();
	private List<KeyValuePair<EnemyData, int>> _monsterBossGroup = 
		new List<KeyValuePair<EnemyData, int>>();
	
	/// <summary>
	/// Weighted pick list shared by GenerateWave and SpawnBossProcess; each clears and refills it
	/// before use.
	/// </summary>
	private List<EnemyData.ENEMY_TYPE> monsterRandomList = new List<EnemyData.ENEMY_TYPE>();
	private List<TypeGate> gateRandomList = new List<TypeGate>();

	// Use this for initialization
	public void Initial () 
	{
		monsterDataList = LoadData<EnemyData>();
		List<EnemyData.ENEMY_TYPE> _listTypeId = new List<EnemyData.ENEMY_TYPE>();
		// Collects each distinct type from the monster lists, and from the boss lists of boss
		// turns only.
		foreach (WaveConfig waveInConfig in baseListWaveConfig)
		{
			foreach (var monsterInWave in waveInConfig.monsterList)
			{
				if (!_listTypeId.Contains(monsterInWave.monsterType))
				{
					_listTypeId.Add(monsterInWave.monsterType);
				}
			}

			if (waveInConfig.isBossTurn)
			{
				foreach (var monsterBossInWave in waveInConfig.bossList)
				{
					if (!_listTypeId.Contains(monsterBossInWave.monsterType))
					{
						_listTypeId.Add(monsterBossInWave.monsterType);
					}
				}
			}
		}

		
		// The dictionary Add throws on an existing key, so Initial can run only once per
		// component.
		foreach (var typeMonster in _listTypeId)
		{
			cachedDataMonster.Add(typeMonster, GetDataMonster(typeMonster));
		}
	}

	private int _oldIndex = -1;
	public Wave GetWaveData (int indexWave)
	{
		// A repeated call with the same index returns the cached wave instead of rolling a new
		// random one.
		if (indexWave != _oldIndex)
		{
			// Integer division gives the loop: with 10 configs, index 23 gives loop 2, and the
			// configs are rescaled because the loop rose.
			if (currentLoop < Mathf.RoundToInt(indexWave / baseListWaveConfig.Count))
			{
				currentLoop = Mathf.RoundToInt(indexWave / baseListWaveConfig.Count);
				LoopWaveProcess(currentLoop);	

			}


			// Offset within the loop, e.g. 23 - 2*10 = 3; an index from an earlier loop than
			// currentLoop would make it negative.
			int indexGenerate = indexWave - currentLoop * baseListWaveConfig.Count;
			_oldIndex = indexWave;

			return _currentWave = GenerateWave(baseListWaveConfig[indexGenerate]);
		}

		return _currentWave;
	}

	/// <summary>
	/// Overwrites every entry of the public config list with a scaled copy, so each later loop
	/// scales from already scaled values.
	/// </summary>
	void LoopWaveProcess(int _currentLoop)
	{
		for (int i = 0; i < baseListWaveConfig.Count; i++)
		{
			WaveConfig waveConfig = new WaveConfig();
			waveConfig.totalOil = GetOilValueNewLoop(baseListWaveConfig[i].totalOil, _currentLoop);
			waveConfig.spawnTime = GetTimeValueNewLoop(baseListWaveConfig[i].spawnTime);
			waveConfig.gateList = baseListWaveConfig[i].gateList;
			waveConfig.isBossTurn = baseListWaveConfig[i].isBossTurn;
			waveConfig.monsterList = baseListWaveConfig[i].monsterList;
			waveConfig.bossList = baseListWaveConfig[i].bossList;
			waveConfig.totalOilBoss = baseListWaveConfig[i].totalOilBoss;

			baseListWaveConfig[i] = waveConfig;
		}
		MonsterStrongerInNewLoop(currentLoop);
	}

	// tang sinh luc cua moi monster di 10%
	void MonsterStrongerInNewLoop(int _currentLoop)
	{
		foreach (var dataMonster in cachedDataMonster) 
		{
			if (currentLoop != 0)
			{
				dataMonster.Value.health = Mathf.RoundToInt(dataMonster.Value.health *
				                                            (1f + valueMonsterIncrease / (1f + (_currentLoop - 1) * valueMonsterIncrease)));
			}
			else
			{
				dataMonster.Value.health += Mathf.RoundToInt(dataMonster.Value.health * valueMonsterIncrease);
			}
		}
	}

	/// <summary>
	/// Buys weighted-random groups until the oil budget is spent, then gives each group a delay, a
	/// spawn interval and a gate.
	/// </summary>
	private Wave GenerateWave(WaveConfig _waveConfig)
	{
		Wave wave = new Wave();
		wave.listSlot = new List<EnemySlot>();
		_monsterGroup.Clear();
		
		gateRandomList.Clear();
		
		// get list gate random
		foreach (var gate in _waveConfig.gateList)
		{
			// A gate with priority 3 is added three times, so its pick chance is proportional to
			// priority; monsters are weighted the same way below.
			for (int i = 0; i < gate.priority; i++)
			{
				gateRandomList.Add(gate.typeGate);
			}
		}
		
		
		// get list monster random
		monsterRandomList.Clear();
		for (int i = 0; i < _waveConfig.monsterList.Count; i++)
		{
			for (int j = 0; j < _waveConfig.monsterList[i].priority; j++)
			{
				monsterRandomList.Add(_waveConfig.monsterList[i].monsterType);
			}
		}
		
		
		int _totalOil = _waveConfig.totalOil;
		int _count = 0;
		// Needs at least one monster entry with positive priority, or the pick below indexes an
		// empty list; the last group may take the budget below zero, which ends the loop.
		while (_totalOil > 0)
		{
			var typeMonsterRandom = monsterRandomList[Random.Range(0, monsterRandomList.Count)];
			var monsterDataRandom = GetDataMonster(typeMonsterRandom);
			
			// The cap uses the whole wave oil, not what remains: oil 100, price 15, maxSizeGroup 5
			// gives min(5, 6) = 5, and the integer Random.Range excludes that max, so minSizeGroup
			// 2 gives sizes 2 to 4.
			var _maxSize = Mathf.Min(monsterDataRandom.maxSizeGroup, 
				Mathf.RoundToInt(_waveConfig.totalOil / monsterDataRandom.price));
			
			var _randomSize = Random.Range(monsterDataRandom.minSizeGroup,
				_maxSize);
					
			_count += _randomSize;
					
			_monsterGroup.Add(new KeyValuePair<EnemyData, int>(monsterDataRandom, _randomSize));
			_totalOil -= monsterDataRandom.price * _randomSize;
		}
		
		
		
		var _timeEachMonster = _waveConfig.spawnTime / _monsterGroup.Count;
		var _lastTime = 0f;
		string _getPath = string.Empty;
		for (int i = 0; i < _monsterGroup.Count; i++)
		{
			EnemySlot _enemySlot = new EnemySlot();

			// With t the per-group share, group i starts between t*i and (t+1)*i: with t 15, group
			// 2 starts between 30 and 32.
			var _timeDis = Random.Range(_timeEachMonster * i, (_timeEachMonster + 1) * i);
			var _spawnRate = Random.Range(0.3f, _timeEachMonster / _monsterGroup[i].Value);
			var pathChoice = gateRandomList[Random.Range(0, gateRandomList.Count)];
			// Values 0 to 2: one group in three spawns as one slot on a negative path index (gate
			// 2 gives -3); otherwise it splits into slots on gate*4+1 and gate*4+3 (9 and 11),
			// each at double the interval.
			switch (Random.Range(0, 3))
			{
				case 0:
					_enemySlot.type = _monsterGroup[i].Key.type;
					_enemySlot.pathIndex = -((int) pathChoice) -1;
					_enemySlot.timeSpawn = _spawnRate;
					_enemySlot.number = _monsterGroup[i].Value;
					_enemySlot.delay = _timeDis;
					wave.listSlot.Add(_enemySlot);
					
					_lastTime = _timeDis + (_spawnRate * _monsterGroup[i].Value);
					
					break;
				case 1:
				case 2:
					_enemySlot.type = _monsterGroup[i].Key.type;
					_enemySlot.pathIndex = ((int) pathChoice) * 4 + 1;
					_enemySlot.timeSpawn = _spawnRate * 2;
					// Integer halving: 5 monsters become 2 here and 3 in the second slot.
					_enemySlot.number = Mathf.RoundToInt(_monsterGroup[i].Value / 2);
					_enemySlot.delay = _timeDis;

					EnemySlot _enemySlotSplit = new EnemySlot();
					_enemySlotSplit.type = _monsterGroup[i].Key.type;
					_enemySlotSplit.pathIndex = ((int) pathChoice) * 4 + 3;
					_enemySlotSplit.timeSpawn = _spawnRate * 2;
					_enemySlotSplit.number = _monsterGroup[i].Value - _enemySlot.number;
					_enemySlotSplit.delay = _timeDis;
					
					wave.listSlot.Add(_enemySlot);
					wave.listSlot.Add(_enemySlotSplit);

					// End time uses the larger half, since both halves start together at the same
					// interval.
					_lastTime = _timeDis + (_enemySlot.timeSpawn * (Mathf.Max(_enemySlotSplit.number, _enemySlot.number)));
					
					break;
			}

			// Builds a comma-separated text of chosen gate numbers, such as "2,0,".
			if (!_getPath.Contains("" + (int) pathChoice))
			{
				_getPath += (int) pathChoice + ",";
			}
		}

		// Waves run back to back: if this wave starts at 0 and its last group ends at 40, the next
		// starts at 40 + 15 = 55 with the default wait.
		wave.timeSpawn = _lastTimeSpawn;
		_lastTimeSpawn += timeWaitEachStage + _lastTime;

		wave.listPath = _getPath;

		return wave;
	}

	/// <summary>
	/// Linear search returning the first entry of that type, or null after logging an error.
	/// </summary>
	EnemyData GetDataMonster(EnemyData.ENEMY_TYPE typeMonster)
	{
		foreach (var monsterData in monsterDataList)
		{
			if (monsterData.type == typeMonster)
			{
				return monsterData;
			}
		}
		
		Debug.LogError("Don't find Data Monster!");
		return null;
	}

	/// <summary>
	/// Chooses a Resources text asset by T and XML-deserializes it as List&lt;T&gt;; for other
	/// types or a missing asset the empty string still goes to the deserializer.
	/// </summary>
	List<T> LoadData<T>()
	{
		string xml = string.Empty;
		string pathTowers = "Datas/towerdata";
		string pathEnemy = "Datas/enemydata";
		string pathHero = "Datas/herodata";
		if (xml == string.Empty)
		{
			TextAsset textAsset = null;
			if (typeof(T) == typeof(TowerData))
			{
				textAsset = (TextAsset)Resources.Load(pathTowers, typeof(TextAsset));
			}
			else if (typeof(T) == typeof(EnemyData))
			{
				textAsset = (TextAsset)Resources.Load(pathEnemy, typeof(TextAsset));
			}
			else if (typeof(T) == typeof(HeroData))
			{
				textAsset = (TextAsset)Resources.Load(pathHero, typeof(TextAsset));
			}

			if (textAsset != null)
			{
				xml = textAsset.text;
			}
		}
		List<T> listData = new List<T>();
		var serializer = new XmlSerializer(typeof(List<T>));
		using (var reader = new StringReader(xml))
		{
			listData = (List<T>)serializer.Deserialize(reader);
		}
		return listData;
	}

	void OnEnable()
	{
		// Paired with the removal in OnDisable, so the manager stops calling this component while
		// it is disabled.
		waveManager.OnStartWave += OnStartWave;
	}

	void OnDisable()
	{
		waveManager.OnStartWave -= OnStartWave;
	}
	void OnStartWave()
	{
		// Uses the index remembered by GetWaveData, so that wave must be generated before the
		// manager starts it.
		SpawnBossProcess(baseListWaveConfig[_oldIndex - currentLoop * baseListWaveConfig.Count]);
	}

	/// <summary>
	/// Only boss turns spawn; boss groups are bought from totalOilBoss the same way normal groups
	/// are bought from totalOil.
	/// </summary>
	void SpawnBossProcess(WaveConfig _waveConfig)
	{
		if (!_waveConfig.isBossTurn)
		{
			return;
		}

		monsterRandomList.Clear();
		for (int i = 0; i < _waveConfig.bossList.Count; i++)
		{
			for (int j = 0; j < _waveConfig.bossList[i].priority; j++)
			{
				monsterRandomList.Add(_waveConfig.bossList[i].monsterType);
			}
		}
		
		
		_monsterBossGroup.Clear();
		int _totalOil = _waveConfig.totalOilBoss;
		int _count = 0;
		while (_totalOil > 0)
		{
			var typeMonsterRandom = monsterRandomList[Random.Range(0, monsterRandomList.Count)];
			var monsterDataRandom = GetDataMonster(typeMonsterRandom);
			
			var _maxSize = Mathf.Min(monsterDataRandom.maxSizeGroup, 
				Mathf.RoundToInt(_waveConfig.totalOilBoss / monsterDataRandom.price));
			
			var _randomSize = Random.Range(monsterDataRandom.minSizeGroup,
				_maxSize);
					
			_count += _randomSize;
					
			_monsterBossGroup.Add(new KeyValuePair<EnemyData, int>(monsterDataRandom, _randomSize));
			_totalOil -= monsterDataRandom.price * _randomSize;

		}

		// The coroutine reads the shared _monsterBossGroup field itself, not a copy.
		StartCoroutine(SpawnGroupBoss(_monsterBossGroup, _waveConfig));
	}

	IEnumerator SpawnGroupBoss (List<KeyValuePair<EnemyData, int>> _bossDataGenerate, WaveConfig _waveConfig)
	{
		
		// Half of each group's share: 60 seconds with 3 groups gives 10.
		var _timeDis = _waveConfig.spawnTime / (_bossDataGenerate.Count * 2);
		for (int i = 0; i < _bossDataGenerate.Count; i++)
		{
			EnemySlot _enemySlot = new EnemySlot();
			
			gate.Play("open");
			// The first group waits 0; group i waits between d*i and (d+1)*i seconds after the
			// gate opens.
			yield return new WaitForSeconds(Random.Range(_timeDis * i, (_timeDis + 1) * i));

			// The integer range excludes 25, so the path is one of path21 to path24.
			var path = Random.Range(21, 25);

			var _spawnRate = Random.Range(0.5f, _timeDis / _bossDataGenerate[i].Value);

			for (int j = 0; j < _bossDataGenerate[i].Value; j++)
			{
				yield return new WaitForSeconds(_spawnRate);

				EnemyBase aEnemy = waveManager.SpawnEnemy(_bossDataGenerate[i].Key.type, true);
				EnemyData _normalData = cachedDataMonster[_bossDataGenerate[i].Key.type];
				EnemyData dataBoss = new EnemyData();
                // Multiplier 5 at loop 1 and 5.2 at loop 2 with default values: cached health 120
                // becomes 624 at loop 2, and loop health scaling carries over.
                var _healthBoss = Mathf.RoundToInt(_normalData.health * (healthbossValueMonster + 
                                                                        (currentLoop - 1) * bossValueMonsterIncrease));
				// Price and skull are multiplied by five and damage by two; armor and velocity
				// stay as in the normal data.
				var _price = _normalData.price * 5;
				var _bounty = _normalData.skull * 5;
				var _minDamage = _normalData.minDamage * 2;
				var _maxDamage = _normalData.maxDamage * 2;
				dataBoss.Init(_healthBoss, 
					_minDamage, 
					_maxDamage, 
					_normalData.physicArmor, 
					_normalData.velocity, 
					_price, 
					_bounty);
				aEnemy.Init("path" + path, dataBoss, 0, true);

				aEnemy.gameObject.AddComponent<BossEffector>();
			}
			
			yield return new WaitForSeconds(3f);
			gate.Play("close");
			yield return new WaitForSeconds(1.5f);
		}
	}

	/// <summary>
	/// Same telescoping as health: oil 200 with increase 0.1 becomes 220 at loop 1 and 240 at loop
	/// 2.
	/// </summary>
	int GetOilValueNewLoop(int currentOil, int loopValue)
	{
		if (loopValue != 0)
		{
			return Mathf.RoundToInt(currentOil * (1f + oilValueIncrease / (1f + (loopValue - 1) * oilValueIncrease)));
		}

		return Mathf.RoundToInt(currentOil + currentOil * oilValueIncrease);
	}

	/// <summary>
	/// Adds currentLoop times the increase to an already raised time, so with loops reached one by
	/// one the total addition is 1, 3, 6 steps for loops 1, 2, 3.
	/// </summary>
	float GetTimeValueNewLoop(float currentTime)
	{
		return currentTime + currentLoop * timeValueIncrease;
	}
}
