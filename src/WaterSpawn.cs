/*
 * Water enemy carrying an egg that grows on a timer and bursts into tiny enemies. EggUpdate raises
 * count every timeScale seconds, which enlarges the sprites and slows Move. On the ninth step, or
 * on an earlier death, OnExplosion deals damage scaled by count and spawns count WATER_TINY
 * enemies on paths of the same group. Swimming drops armor to 0.2, and the value saved at Init
 * restores it.
 */
using UnityEngine;

public class WaterSpawn : WaterSmall {
	private int pathGroup;

	private int count;

	private float timeCount;

	private bool isExplosion;

	public Sprite[] seeBugSpr;

	public SpriteRenderer spr;

	public SpriteRenderer sprWater;

	public Animator effExplode;

	public Transform spawnPoint;

	public float timeScale = 2.5f;

	private float originalArmor;

	public override void Init(string pathName, EnemyData aData = null, int index = 0, bool includeCoin = true) {
		base.Init(pathName, aData, index, includeCoin);
		int pathNumber = 0;
		// The egg group comes from the path number: path1-4 -> 0, path5-8 -> 1. A name that is not
		// path0..path30 gives pathNumber 0, and (0-1)/4 is 0 in integer division.
		for (int i = 0; i <= 30; i++) {
			if ("path" + i == pathName) {
				pathNumber = i;
				break;
			}
		}
		InitEgg((pathNumber - 1) / 4);
		originalArmor = unitBody.armor;
	}

	protected override void OnChangeState() {
		base.OnChangeState();
		if (State == STATE.SWIM) {
			unitBody.armor = 0.2f;
		} else {
			unitBody.armor = originalArmor;
		}
	}

	public void InitEgg(int _pathGroup) {
		pathGroup = _pathGroup;
		count = 0;
		timeCount = 0f;
		spr.gameObject.SetActive(true);
		sprWater.gameObject.SetActive(false);
		spr.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
		sprWater.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
		isExplosion = false;
		spr.sprite = seeBugSpr[0];
		effExplode.gameObject.SetActive(false);
	}

	/// <summary>
	/// With timeScale 2.5, count reaches 1 at 2.5 s (scale 0.3) and 8 at 20 s (scale 1.0); the
	/// ninth tick at 22.5 s explodes with count held at 8. From count 7 the second sprite is used.
	/// </summary>
	private void EggUpdate() {
		if (!isExplosion) {
			timeCount += Time.deltaTime;
			if (timeCount < timeScale) {
				return;
			}
			count++;
			if (count >= 9) {
				isExplosion = true;
				count = 8;
				Explosion();
				return;
			}
			if (count >= 7) {
				spr.sprite = seeBugSpr[1];
			}
			timeCount = 0f;
			LeanTween.scale(spr.gameObject, new Vector3(0.2f + 0.1f * count, 0.2f + 0.1f * count, 0.2f + 0.1f * count), 0.3f);
			LeanTween.scale(sprWater.gameObject, new Vector3(0.2f + 0.1f * count, 0.2f + 0.1f * count, 0.2f + 0.1f * count), 0.3f);
		}
	}

	public override void DoUpdate() {
		base.DoUpdate();
		EggUpdate();
	}

	public override void Move() {
		// Each egg step costs 0.1 speed: velocity 1 with count 5 moves at 0.5 before any slow is
		// applied.
		float aSpeed = enemyData.velocity - count * 0.1f;
		if (isSlow) {
			aSpeed *= slowPercent;
		}
		path.Move(aSpeed);
	}

	public void Explosion() {
		Death(null);
	}

	/// <summary>
	/// Tiny enemies get a random path in the same group, pathGroup*4+1..4, and keep this enemy's
	/// path progress through CurrentIndex. They are added to listEnemies so the win check waits for
	/// them.
	/// </summary>
	public void OnExplosion() {
		spr.gameObject.SetActive(false);
		sprWater.gameObject.SetActive(false);
		unitBody.Health = 0;
		effExplode.gameObject.SetActive(true);
		if (State == STATE.SWIM) {
			effExplode.Play("explosion");
		} else {
			effExplode.Play("explosion1");
		}
		// An egg destroyed at count 3 deals triple damage and spawns three tiny enemies; at count
		// 0 none spawn.
		effExplode.GetComponent<EnemyExplosion>().Init(enemyData.GetDamage() * count);
		for (int i = 0; i < count; i++) {
			Vector3 spawnPos = new Vector3(spawnPoint.position.x + Random.Range(-0.5f, 0.5f), spawnPoint.position.y + Random.Range(-0.5f, 0.5f), 0f);
			Transform tiny = MyPool.SpawnObj("Enemy", EnemyData.ENEMY_TYPE.WATER_TINY.ToString(), spawnPos, Quaternion.identity);
			// Integer Random.Range excludes 5, so group 1 gives path5 to path8.
			int pathNumber = pathGroup * 4 + Random.Range(1, 5);
			tiny.GetComponent<EnemyBase>().Init("path" + pathNumber, null, path.CurrentIndex);
			tiny.position = spawnPos;
			WaveManager.Instance.listEnemies.Add(tiny.GetComponent<EnemyBase>());
		}
	}

	/// <summary>
	/// OnExplosion runs only while the state is not yet DEATH, and always before base.Death.
	/// </summary>
	public override void Death(UnitBody aBody = null) {
		if (State != STATE.DEATH) {
			OnExplosion();
		}
		base.Death(aBody);
	}

	public override void SpawnBlood() {
		if (!inWater) {
			// The puddle is placed at the explosion effect rather than at the enemy.
			Transform blood = MyPool.SpawnObj("Effects", "Fx_BloodPuddle", effExplode.transform.position, Quaternion.Euler(Vector3.right * 35f));
			ParticleSystem.MainModule main = blood.GetComponent<ParticleSystem>().main;
			main.startSize = 0.6f;
			main.startColor = new Color(0.16f, 0.26f, 0.235f, 0.6f);
		}
	}
}
