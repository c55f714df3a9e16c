/*
 * Runs the sand boss. Each frame, while moving or attacking, it checks the barrack range for a
 * dead scorpion to eat, and it enters a timed enlarge state each time health falls past a fifth of
 * its maximum. Both timed states last two seconds and then return to oldState. On death it pays
 * out rewards once, then plays a delayed laser-and-die sequence before leaving the wave list.
 */
using UnityEngine;
using System.Collections;

public class SandBoss : EnemyBase
{
	/// <summary>
	/// Set on every Init, so it refers to the most recently initialised boss. SandLava and SandScop
	/// read it.
	/// </summary>
	public static SandBoss instance;
	public BarrackRange barrackRange;

	public EnemyBase targetScop;
	private float stateTime;
	/// <summary>
	/// Counts down from 4. It sets the enrage thresholds (health below 80%, 60%, 40% and 20% of
	/// max) and the number of shots phundoc fires.
	/// </summary>
	private int poisonCount = 4;

	public override void Init (string pathName, EnemyData aData = null, int index = 0, bool includeCoin = true)
	{
		base.Init (pathName, aData, index, includeCoin);

		instance = this;
	}

	protected override void Attack ()
	{
		anim.Play ("attack");
	}

	void tancong()
	{
		if (target != null) {
			var body = target.GetComponent<UnitBody>();
			if (body != null){
				body.TakeDamage (enemyData.GetDamage (), 0, unitBody);
			}
		}
	}

	/// <summary>
	/// The empty overrides of poison, stun and shock below mean these effects do nothing to the
	/// boss.
	/// </summary>
	public override void InitPoison (int damage, float time)
	{
	}

	public override void InitStun(float time){

	}

	public override void DoUpdate ()
	{
		base.DoUpdate ();

		if ((State == STATE.MOVE) || (State == STATE.ATTACK)) {
			for(int i = 0; i < barrackRange.listEnemy.Count; i++){
				// A scorpion counts only once it is dead. SandScop.Death skips its own
				// deactivation while a boss exists, which leaves its body here to be eaten.
				if (barrackRange.listEnemy [i].enemyType == EnemyData.ENEMY_TYPE.SAND_SCOP && (barrackRange.listEnemy [i].IsDeath ()))
				{
					targetScop = barrackRange.listEnemy[i];
					State = STATE.EAT;
					// The scorpion is removed 0.2 s after the eat state begins. The loop breaks so
					// only one is taken per frame.
					Invoke ("GetScop", 0.2f);
					stateTime = 0;
					break;
				}
			}	
		}

		// Example: healthMax 1000 and poisonCount 4 give a threshold of 800. At 790 health the
		// count drops to 3, and the next threshold becomes 600. At most one threshold is consumed
		// per frame.
		if (poisonCount > 0 && unitBody.Health < (unitBody.healthMax*(poisonCount * 0.2f))
			&& ((State == STATE.MOVE) || (State == STATE.ATTACK))) {
			poisonCount--;
			State = STATE.ENLARGE;

		}
		if (State == STATE.EAT) {
			stateTime += Time.deltaTime;
			if (stateTime >= 2) {
				stateTime = 0;
				State = oldState;
			}
		} else if (State == STATE.ENLARGE) {
			stateTime += Time.deltaTime;
			if (stateTime >= 2) {
				stateTime = 0;
				State = oldState;
			}
		}

	}

	void GetScop()
	{
		targetScop.Deactive ();
	}

	protected override void OnChangeState ()
	{
		base.OnChangeState ();


		if (State == STATE.EAT) {
			anim.Play ("eat");
		} else if (State == STATE.ENLARGE) {
			anim.Play ("stun");
		}else if (State == STATE.DEATH) {
			anim.Play ("idle");
			anim.SetBool ("enemy", true);
			StartCoroutine (OnDeath ());
		}

	}

	/// <summary>
	/// Waits for the idle pose, moves the shared laser intro to the boss, and removes it from the
	/// wave list one second later. Deactivation follows two seconds after that.
	/// </summary>
	IEnumerator OnDeath(){
		yield return new WaitForSeconds (2);
		var lazeranim = GameManager.instance.intros [1].GetComponent<Animator> ();
		GameManager.instance.intros [1].SetActive (true);
		lazeranim.transform.position = transform.position;
		lazeranim.Play ("lazer",0,0);
		anim.Play ("die");
		SoundManager.PlaySound ("bug");
		yield return new WaitForSeconds (1);
		WaveManager.Instance.listEnemies.Remove (this);
		Invoke ("Deactive", 2);
		SpawnBlood ();
	}

	void phundoc(){
		// One shot at full count, rising to five after all four thresholds. Each shot lands on a
		// path point within ten indices of the current point, clamped to the ends of the path.
		int count = 5 - poisonCount;
		for (int i = 0; i < count; i++) {
			int index = Random.Range(path.CurrentIndex-10,path.CurrentIndex+10);
			index = Mathf.Max(0,index);
			index = Mathf.Min(index,path.MaxIndex());
			var bullet = MyPool.SpawnObj ("World1", "BossBullet", centerPoint.position, Quaternion.identity);
			bullet.GetComponent<BossExplosionBullet> ().Init (path.GetPosition (index));
		}

	}

	public override void Death (UnitBody aBody)
	{

		// The guard makes rewards and experience happen once, even if Death is called again.
		if (State != STATE.DEATH) {

			if (spawnCoin) {

				AddOil();

				if (Constant.CanSpawnGem (enemyData.price))
				{
					int value = Constant.GetGemValue (enemyData.price);
					var t = MyPool.SpawnObj ("Effects", "GemText", transform.position + Vector3.up * 0.2f, Quaternion.identity);
					t.GetComponent<GemText> ().Init (value);
					CoinManager.GetInstance().AddGem (value);
				}
			}
			State = STATE.DEATH;

			for (int i = 0; i < GameManager.instance.ListHeroes.Count; i++) {
				if (GameManager.instance.ListHeroes [i].body == aBody) {
					GameManager.instance.ListHeroes [i].ExpGain (enemyData.price);
					GameManager.instance.ListHeroes [i].Kill++;
				} else {
					// Heroes that did not land the kill get a quarter of the price, rounded up.
					// For example, a price of 150 gives 38.
					GameManager.instance.ListHeroes [i].ExpGain (Mathf.CeilToInt (enemyData.price / 4f));
				}
			}
			unitBody.ClearEffects ();

		}
	}

	void Eat(){
		// Heals a tenth of max health, capped at max.
		unitBody.Health = Mathf.Min (unitBody.Health + unitBody.healthMax / 10, unitBody.healthMax);
	}

	public override void InitShock ()
	{
	}
}
