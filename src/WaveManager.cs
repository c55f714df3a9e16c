/*
 * Runs the level's wave schedule on one timer. StartWave, from the button or when timeCount
 * reaches the next wave's timeSpawn, pays a bonus for skipped time, starts one coroutine per slot
 * and locks the button. When the slot flagged last finishes, LoadIndicator shows the next wave and
 * unlocks the button, or, past the final wave, arms the win check that Update completes once
 * listEnemies is empty. Endless mode reads each Wave from EndlessDataGeneratation and has no
 * victory path here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WaveManager : MonoBehaviour {
	public static WaveManager Instance;

	public List<Wave> listWave = new List<Wave>(1);

	private bool isStart;

	public Action OnStartWave;

	private int currentWave;

	private int waveMax;

	private float timeCount;

	/// <summary>
	/// Every spawned enemy is added here; the win check waits for the list to empty, and nothing in
	/// this class removes entries.
	/// </summary>
	public List<EnemyBase> listEnemies;

	private bool checkWin;

	private bool endSpawn;

	/// <summary>
	/// Blocks StartWave from deploying a wave until its last slot ends; Update reopens it before a
	/// timed start.
	/// </summary>
	private bool canClick = true;

	public int firstCoin;

	public float baseRate;

	public bool isEndlessMode;

	private EndlessDataGeneratation endlessModeComponent;

	private BarrackSkill[] skills;

	public bool IsStart {
		get {
			return isStart;
		}
	}

	public float TimeCount {
		get {
			return timeCount;
		}
	}

	public bool CheckWin {
		get {
			return checkWin;
		}
	}

	public int CurrentWave {
		get {
			return currentWave;
		}
		set {
			currentWave = value;
		}
	}

	public int WaveMax {
		get {
			return waveMax;
		}
	}

	private void Awake() {
		Instance = this;
		listEnemies = new List<EnemyBase>();
		waveMax = listWave.Count;
		skills = FindObjectsOfType<BarrackSkill>();
		if (baseRate == 0f) {
			baseRate = 0.8f;
		}
		if (isEndlessMode) {
			endlessModeComponent = FindObjectOfType<EndlessDataGeneratation>();
			endlessModeComponent.Initial();
		}
	}

	private void Start() {
		// listPath holds indicator indices such as "1, 3"; splitting on both comma and space
		// leaves empty pieces, which are skipped.
		char[] separator = new char[2] { ',', ' ' };
		if (!isEndlessMode) {
			if (listWave.Count > 0) {
				foreach (string path in listWave[0].listPath.Split(separator)) {
					if (path != string.Empty) {
						GameManager.instance.listIndicator[int.Parse(path)].Active();
					}
				}
			}
		} else {
			Wave waveData = endlessModeComponent.GetWaveData(0);
			foreach (string path in waveData.listPath.Split(separator)) {
				if (path != string.Empty) {
					GameManager.instance.listIndicator[int.Parse(path)].Active();
				}
			}
		}
		GameManager.instance.OnChangeWave();
		CoinManager.GetInstance().Coin = firstCoin;
		if (!isEndlessMode) {
			GameManager.instance.btStart.GetComponent<WaveInfo>().Init(listWave[currentWave]);
		} else {
			GameManager.instance.btStart.GetComponent<WaveInfo>().Init(endlessModeComponent.GetWaveData(currentWave));
		}
		// Map1 starts the first wave at once with the button hidden; other maps spawn a hero and
		// wait.
		if (Application.loadedLevelName == "Map1") {
			GameManager.instance.btStart.gameObject.SetActive(false);
			StartWave();
		}
		if (Application.loadedLevelName != "Map1") {
			GameManager.instance.SpawnHero(-1);
		}
	}

	public void StartWave() {
		// isStart is set before the lock check, so the timer in Update starts even if this call is
		// refused.
		isStart = true;
		if (!canClick) {
			return;
		}
		if (!isEndlessMode) {
			if (currentWave >= listWave.Count) {
				return;
			}
			// Starting early turns the remaining time into coins at 30 per 20 seconds, capped at
			// 50: skipping 10 s pays 15, and about 33.4 s or more pays 50. Skill cooldowns are
			// shortened by the same amount.
			float skippedTime = listWave[currentWave].timeSpawn - timeCount;
			for (int i = 0; i < skills.Length; i++) {
				skills[i].DecreaseTime(skippedTime);
			}
			if (skippedTime > 0f) {
				int bonus = (int)(30f * (skippedTime / 20f));
				bonus = Mathf.Min(bonus, 50);
				CoinManager.GetInstance().Coin += bonus;
				if (MissionController.instance != null) {
					MissionController.instance.OnSkipTurn(bonus);
				}
			}
			// timeSpawn values are absolute times on a single clock, so the timer jumps to this
			// wave's start and keeps counting from there.
			timeCount = listWave[currentWave].timeSpawn;
			DeployWave(listWave[currentWave]);
			currentWave++;
			GameManager.instance.OnChangeWave();
			GameManager.instance.btStart.Play("deactive");
			canClick = false;
			for (int j = 0; j < GameManager.instance.listIndicator.Length; j++) {
				GameManager.instance.listIndicator[j].Disable();
			}
			if (OnStartWave != null) {
				OnStartWave();
			}
		} else {
			Wave waveData = endlessModeComponent.GetWaveData(currentWave);
			float skippedTime = waveData.timeSpawn - timeCount;
			for (int i = 0; i < skills.Length; i++) {
				skills[i].DecreaseTime(skippedTime);
			}
			if (skippedTime > 0f) {
				int bonus = (int)(30f * (skippedTime / 20f));
				bonus = Mathf.Min(bonus, 50);
				CoinManager.GetInstance().Coin += bonus;
				if (MissionController.instance != null) {
					MissionController.instance.OnSkipTurn(bonus);
				}
			}
			timeCount = waveData.timeSpawn;
			DeployWave(waveData);
			currentWave++;
			GameManager.instance.OnChangeWave();
			GameManager.instance.btStart.Play("deactive");
			canClick = false;
			for (int j = 0; j < GameManager.instance.listIndicator.Length; j++) {
				GameManager.instance.listIndicator[j].Disable();
			}
			if (OnStartWave != null) {
				OnStartWave();
			}
		}
	}

	/// <summary>
	/// Slots run at the same time; the one that ends last is flagged to finish the wave.
	/// </summary>
	public void DeployWave(Wave aWave) {
		endSpawn = false;
		// A slot ends at delay + number × timeSpawn: slot A with 2 + 5×1 = 7 and slot B with 0 +
		// 3×3 = 9 flag B, and ties go to the later slot because of >=.
		int last = 0;
		float lastEnd = float.MinValue;
		for (int i = 0; i < aWave.listSlot.Count; i++) {
			float end = aWave.listSlot[i].delay + aWave.listSlot[i].number * aWave.listSlot[i].timeSpawn;
			if (end >= lastEnd) {
				last = i;
				lastEnd = end;
			}
		}
		for (int i = 0; i < aWave.listSlot.Count; i++) {
			if (i != last) {
				StartCoroutine(SpawnEnemy(aWave.listSlot[i]));
			} else {
				StartCoroutine(SpawnEnemy(aWave.listSlot[i], true));
			}
		}
	}

	/// <summary>
	/// Runs when the flagged slot finishes; each indicator gets the seconds left until the next
	/// wave's timeSpawn. With no waves left, it sets checkWin instead.
	/// </summary>
	public void LoadIndicator() {
		char[] separator = new char[2] { ',', ' ' };
		if (!isEndlessMode) {
			if (currentWave < listWave.Count) {
				foreach (string path in listWave[currentWave].listPath.Split(separator)) {
					if (path != string.Empty) {
						GameManager.instance.listIndicator[int.Parse(path)].Active(listWave[currentWave].timeSpawn - timeCount);
					}
				}
				GameManager.instance.btStart.Play("active");
				GameManager.instance.btStart.GetComponent<WaveInfo>().Init(listWave[currentWave]);
				canClick = true;
			} else {
				checkWin = true;
			}
		} else {
			Wave waveData = endlessModeComponent.GetWaveData(currentWave);
			foreach (string path in waveData.listPath.Split(separator)) {
				if (path != string.Empty) {
					GameManager.instance.listIndicator[int.Parse(path)].Active(waveData.timeSpawn - timeCount);
				}
			}
			GameManager.instance.btStart.Play("active");
			GameManager.instance.btStart.GetComponent<WaveInfo>().Init(waveData);
			canClick = true;
		}
	}

	/// <summary>
	/// Announces a type not seen before (except on Map1), waits delay, then spawns number enemies
	/// timeSpawn apart.
	/// </summary>
	private IEnumerator SpawnEnemy(EnemySlot aSlot, bool isEnd = false) {
		if (Constant.IsNewEnemy(aSlot.type) && !Application.loadedLevelName.Equals("Map1")) {
			GameManager.instance.ShowNewEnemy(aSlot.type);
			Constant.SetDoneEnemy(aSlot.type);
		}
		yield return new WaitForSeconds(aSlot.delay);
		Transform aEnemy;
		for (int i = 0; i < aSlot.number; i++) {
			aEnemy = MyPool.SpawnObj("Enemy", aSlot.type.ToString());
			string pathName = "path" + aSlot.pathIndex;
			// A negative pathIndex picks a random path in its group of four: -2 gives 8, then
			// Random.Range(5, 9) yields path5 to path8.
			if (aSlot.pathIndex < 0) {
				int path = Mathf.Abs(aSlot.pathIndex) * 4;
				path = UnityEngine.Random.Range(path - 3, path + 1);
				pathName = "path" + path;
			}
			aEnemy.GetComponent<EnemyBase>().Init(pathName);
			listEnemies.Add(aEnemy.GetComponent<EnemyBase>());
			yield return new WaitForSeconds(aSlot.timeSpawn);
		}
		if (isEnd) {
			endSpawn = true;
			if (!isEndlessMode) {
				// StartWave has already advanced CurrentWave, so on Map6 the indicators stay off
				// after the second-to-last wave, and the final wave starts only from the timer.
				if (!(Application.loadedLevelName == "Map6") || CurrentWave != listWave.Count - 1) {
					LoadIndicator();
				}
			} else {
				LoadIndicator();
			}
		}
	}

	/// <summary>
	/// Takes the enemy from the pool and tracks it without calling Init; endless bosses use pool
	/// names prefixed ENDLESS_BOSS_.
	/// </summary>
	public EnemyBase SpawnEnemy(EnemyData.ENEMY_TYPE enemyType, bool isEndlessBoss = false) {
		string itemName;
		if (!isEndlessBoss) {
			itemName = enemyType.ToString();
		} else {
			itemName = "ENDLESS_BOSS_" + enemyType;
		}
		EnemyBase enemy = MyPool.SpawnObj("Enemy", itemName).GetComponent<EnemyBase>();
		listEnemies.Add(enemy);
		return enemy;
	}

	private void Update() {
		if (!isStart) {
			return;
		}
		timeCount += Time.deltaTime;
		if (!isEndlessMode) {
			if (currentWave < listWave.Count) {
				if (timeCount >= listWave[currentWave].timeSpawn) {
					canClick = true;
					StartWave();
				}
			} else if (checkWin && endSpawn && listEnemies.Count <= 0) {
				// Victory needs all waves started, the last slot finished and no tracked enemies;
				// clearing checkWin makes it fire once.
				checkWin = false;
				GameManager.instance.OnVictory();
			}
		} else if (timeCount >= endlessModeComponent.GetWaveData(currentWave).timeSpawn) {
			canClick = true;
			StartWave();
		}
	}
}
