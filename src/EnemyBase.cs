/*
 * Runs one enemy as a per-frame state machine. Init loads stats, either from GameData by enemyType
 * or from the passed EnemyData, into UnitBody and sets up the FollowingPath; Update then
 * dispatches on State to walk the path, fight a melee target, count down a stun or swim. Every
 * change made through State records oldState and calls OnChangeState, which plays animations and
 * switches the stun effect and animator speed. Reaching the path end costs hearts and despawns at
 * once, while Death pays rewards a single time, leaves WaveManager's list and despawns two seconds
 * later.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(FollowingPath))]
public class EnemyBase : MonoBehaviour {
    
    public enum ATTACK_TYPE {
        MELEE,
        RANGE
    }
    public enum STATE {
        MOVE,
        ATTACK,
        DEATH,
        EAT,
        ENLARGE,
        STUN,
        SWIM,
        HIDE,
        DIVIDE,
    }
    public enum UNIT_TYPE
    {
        LAND,
        AIR,
        ALL
    }
	public EnemyData.ENEMY_TYPE enemyType;
	public string pathName;
	public Transform centerPoint;
    public Transform opponentPoint;
	public Animator anim;
	protected STATE oldState;
	private STATE _state;
    public ATTACK_TYPE attackType;
    public EnemyRange enemyRange;
    protected UnitBody rangeTarget;
    public UNIT_TYPE unitType;
    public UnitBody UnitBody {
        get {
            return unitBody;
        }
    }
    /// <summary>
    /// The setter does nothing when the value is unchanged, so OnChangeState runs only on a real
    /// transition and oldState always holds the state before the last one.
    /// </summary>
    public STATE State {
		get {
			return _state;
		}
		set {
			if(_state != value) { 
				oldState = _state;
				_state = value;
				OnChangeState();
			}
		}
	}
	/// <summary>
	/// Coming out of STUN, the animator speed and stun effect are restored before the new state's
	/// animation starts. MOVE does not restart "move" if it is already playing.
	/// </summary>
	protected virtual void OnChangeState(){
		if(oldState == STATE.STUN){
			anim.speed = 1;
            unitBody.stunEff.SetActive(false);
		}
		switch(State){
		case STATE.MOVE:
			if (gameObject.activeSelf && anim.runtimeAnimatorController != null && anim.gameObject.activeSelf)
			{
				if (!anim.GetCurrentAnimatorStateInfo(0).IsName("move"))
				{
					PlayAnimation("move");
				}
			}
			break;
		case STATE.DEATH:
			anim.speed = 1;
			PlayAnimation("die");
			break;
		case STATE.ATTACK:
			PlayAnimation("idle");
			break;
		case STATE.STUN:
			anim.speed = 0;
            unitBody.stunEff.SetActive(true);
            break;
		}
	}
	/// <summary>
	/// Does nothing when the enemy or its animator object is inactive or no controller is assigned.
	/// </summary>
	protected void PlayAnimation(string name){
		if (gameObject.activeSelf && anim.runtimeAnimatorController != null && anim.gameObject.activeSelf)
		{
			anim.Play(name);
		}
	}

    [NonSerialized]
    public int subtargetCount;
    public bool canAttack = true;
    [NonSerialized]
    public bool canFind = true;
	protected Transform target;
	protected FollowingPath path;
	protected EnemyData enemyData;
	protected float slowPercent;
	protected bool isSlow;
	protected float timeStun;
    protected UnitBody unitBody;
    protected float attackTime = 0;
	protected float attackRangeTime = 0;
    private float timeWaitTarget;

	void Start () {
		
	}
    protected bool spawnCoin;
	/// <summary>
	/// unitBody is fetched before State is set, because OnChangeState reads unitBody.stunEff when
	/// the old state was STUN. On a pooled enemy that is already in MOVE, setting MOVE again does
	/// not fire OnChangeState.
	/// </summary>
	public virtual void Init(string pathName, EnemyData aData = null, int index = 0, bool includeCoin = true) {
		if(target != null) { 
			target = null; 
		} 
		if (aData == null)
		{
            enemyData = GameData.GetInstance().enemyDic[enemyType.ToString()];
        }
        else {
            enemyData = aData;
        }
        unitBody = GetComponent<UnitBody>();
        unitBody.Init(gameObject, enemyData.GetDamage(), enemyData.fireRate, enemyData.GetHealth(), enemyData.velocity, enemyData.physicArmor);
        this.pathName = pathName;
		path = GetComponent<FollowingPath>();
		path.Init(pathName,index);
		State = STATE.MOVE;
		timeStun = 0;
		subtargetCount = 0;
        spawnCoin = includeCoin;
    }
	public virtual int PathIndex() {
		return path.CurrentIndex;
	}
	/// <summary>
	/// Counts the path points still ahead, e.g. MaxIndex 20 and CurrentIndex 5 give 15.
	/// </summary>
	public virtual int PointDistance() {
		return path.MaxIndex() - path.CurrentIndex;
	}
	/// <summary>
	/// Builds the path name from the number, e.g. 3 gives "path3", and takes stats from GameData.
	/// </summary>
	public void Init(int pathIndex) {
		Init("path"+pathIndex, null, 0);
	}

	// Update is called once per frame
	void Update () {
        DoUpdate();
    }
	public virtual void  Move() {
		
		// slowPercent multiplies the speed, e.g. velocity 2 with slowPercent 0.5 moves at 1.
		float speed = enemyData.velocity;
		if(isSlow)
			 speed *= slowPercent;
		float heading = path.Move(speed);

		// The heading returned by path.Move sets "direct": strictly between 45 and 135 gives 1,
		// strictly between -135 and -45 gives 0.5, and anything else, including exactly 45, gives
		// 0.
		if (enemyType == EnemyData.ENEMY_TYPE.EVILLY_DOG) {
			if (heading > 45f && heading < 135f)
			{
				anim.SetFloat("direct", 1);
			}
			else if (heading < -45f && heading > -135f)
			{
				anim.SetFloat("direct", 0.5f);
			}
			else { 
				anim.SetFloat("direct", 0);
			}
		}
	}
	public void SetTarget(Transform pTarget) {
		target = pTarget;
	}
	public Transform GetTarget() {
		return target;
	}
	public virtual void StartFight (){
        // Dead enemies ignore the request.
        if (!IsDeath())
        {
            // While eating, enlarging or stunned, the fight is queued by rewriting oldState instead
            // of interrupting the current state.
            if (State == STATE.EAT || State == STATE.ENLARGE || State == STATE.STUN)
            {
                oldState = STATE.ATTACK;
            }
            else {
                State = STATE.ATTACK;
            }
        }
	}
	/// <summary>
	/// EAT, ENLARGE, HIDE, DIVIDE and DEATH have no handler here. The single &amp; evaluates both
	/// sides, and the health check catches damage that did not go through TakeDamage.
	/// </summary>
	public virtual void DoUpdate() {
		switch(State){
		case STATE.MOVE:
			OnMoveUpdate ();
			break;
		case STATE.ATTACK:
			OnAttackUpdate();
			break;
		case STATE.STUN:
			OnStunUpdate ();
			break;
		case STATE.SWIM:
			OnSwimUpdate ();
			break;
		}
		if(unitBody.Health <= 0 & State != STATE.DEATH) {
			Death();
		}
	}
	/// <summary>
	/// When the stun expires, State returns to oldState. Because StartFight may have rewritten
	/// oldState during the stun, a fight that was queued then resumes as ATTACK.
	/// </summary>
	protected void OnStunUpdate(){
		timeStun -= Time.deltaTime;
		if(timeStun <= 0) {
			anim.speed = 1;
			State = oldState;
            unitBody.stunEff.SetActive(false);
        }
	}
	protected virtual void OnSwimUpdate() {
		Move ();
		if(path.IsEndPoint()){
			EndPoint();
		}
		return;
	}
	protected virtual void OnMoveUpdate (){
		// Walks only when it has neither a melee nor a ranged target.
		if(target == null &&  rangeTarget == null) {
			if (!anim.GetCurrentAnimatorStateInfo(0).IsName("move") && enemyData.type != EnemyData.ENEMY_TYPE.SAND_HIDE)
            {
                PlayAnimation("move");
            }
            Move ();
			if(path.IsEndPoint()){
				EndPoint();
			}
            timeWaitTarget = 0;
		}else if (rangeTarget != null && attackRangeTime >= unitBody.fireRate)
        {
            attackRangeTime -= unitBody.fireRate;
            AttackRange();
        }
        if (target != null)
        {
            // A melee target that never starts a fight is dropped after 3 seconds, so the enemy
            // walks on.
            timeWaitTarget += Time.deltaTime;
            if (timeWaitTarget >= 3)
            {
                target = null;
                timeWaitTarget = 0;
            }
        }
		if(attackType == ATTACK_TYPE.RANGE) {
			// The timer grows only while it is below fireRate, so it can overshoot by at most one
			// frame's deltaTime.
			if (attackRangeTime < unitBody.fireRate) {
				attackRangeTime += Time.deltaTime;
			}
			if (enemyRange != null)
			{
				if (rangeTarget != null)
				{
					// Faces right with no rotation when the target has a larger x, turns 180
					// degrees around Y when it has a smaller x, and keeps the current facing when
					// the x values are equal.
					if (centerPoint.position.x < rangeTarget.transform.position.x)
					{
						transform.eulerAngles = Vector3.zero;
					}
					else if (centerPoint.position.x > rangeTarget.transform.position.x)
					{
						transform.eulerAngles = Vector3.up * 180;
					}
					// A target that has left the range list or died is released, and the first
					// living opponent in list order replaces it.
					if (!enemyRange.listOpponent.Contains(rangeTarget))
					{
						rangeTarget = null;
					}
					else if (rangeTarget.Health <= 0) {
						rangeTarget = null;
					}
				}
				if (rangeTarget == null)
				{
					for (int i = 0; i < enemyRange.listOpponent.Count; i++)
					{
						if (enemyRange.listOpponent[i].Health>0)
                            {
                            rangeTarget = enemyRange.listOpponent[i];
                            break;
						}
					}
				}
			}
		}

        // Tells the animator whether any target, melee or ranged, is engaged.
        anim.SetBool("enemy",target!=null || rangeTarget!=null);
    }
    protected virtual void AttackRange() {
       
	}
	public virtual void InitPoison(int damage, float time) {
		unitBody.InitPoison (damage, time);
	}
	public bool IsPoison() {
		return unitBody.IsPoison ();
	}
    protected virtual void OnAttackUpdate() {
		// The switch back to MOVE waits until the animator is in idle, move or down, so an attack
		// clip plays to its end first.
		if(target == null || !target.gameObject.activeInHierarchy || target.GetComponent<UnitBody>().Health <= 0){
			target = null;
            if (anim.GetCurrentAnimatorStateInfo(0).IsName("idle") || anim.GetCurrentAnimatorStateInfo(0).IsName("move")|| anim.GetCurrentAnimatorStateInfo(0).IsName("down")) {
                State = STATE.MOVE;
            }
        }
		// The timer only grows in frames where no attack happens, up to one fire period, and it
		// carries its remainder the same way attackRangeTime does.
		if(attackTime >= enemyData.fireRate && target!=null) {
			attackTime -= enemyData.fireRate;
             Attack();
            if (centerPoint.position.x < target.transform.position.x) {
				transform.eulerAngles = Vector3.zero;
			}
			else if(centerPoint.position.x > target.transform.position.x) {
				transform.eulerAngles = Vector3.up * 180;
			}
		}else {
			attackTime = Mathf.Min(attackTime + Time.deltaTime, enemyData.fireRate);
		}
	}


	/// <summary>
	/// Deals enemyData's damage with no armor ignored and passes this body as the attacker. The
	/// caller has already checked that target is not null.
	/// </summary>
	protected virtual void Attack () {
        PlayAnimation("attack");
        UnitBody targetBody = target.GetComponent<UnitBody>();
		if(targetBody != null) {
			targetBody.TakeDamage(enemyData.GetDamage(), 0, unitBody);
		}
    }

	public virtual void EndPoint() {
		// Coins are paid here only in level mode and only when the enemy was spawned with coins.
		if (GameManager.instance.gameMode == GameMode.MOD_LEVEL && spawnCoin)
		{
			CoinManager.GetInstance().Coin += enemyData.price;
        }
        GameManager.instance.DecreaseHeart (enemyData.skull);
		WaveManager.Instance.listEnemies.Remove (this);
        // DEATH is set before despawning so that IsDeath reports true for anything that still
        // holds a reference.
        State = STATE.DEATH;
        MyPool.DespawnObj ("Enemy", transform);
    }

	public bool IsDeath() {
		return unitBody.Health <= 0 || State == STATE.DEATH;
	}

	/// <summary>
	/// Damage to a dead enemy is ignored. The floating text appears only when textSfx is not MAX,
	/// and aBody is forwarded so that the killer gets credit in Death.
	/// </summary>
	public virtual void TakeDamage(int damage, SoundText.TEXT textSfx = SoundText.TEXT.MAX, float ignoreArmor = 0, UnitBody aBody = null) {
		if(IsDeath()) {
			return;
		}
		unitBody.TakeDamage(damage, ignoreArmor, aBody);
		if(unitBody.Health <= 0){
			if (textSfx != SoundText.TEXT.MAX)
			{
				SoundText text = MyPool.SpawnObj("Effects", "SoundText", transform.position + Vector3.up * 0.5f, Quaternion.identity).GetComponent<SoundText>();
				text.Init(textSfx, transform.position + Vector3.up * 0.5f);
			}
			Death(aBody);
		}
	}

	public virtual void InitStun (float time) {
		if(IsDeath()) {
			return;
		}
		// Keeps the longer of the remaining and the new stun, e.g. 1.5 s left and a new 1 s stun
		// stays at 1.5 s.
		timeStun = Mathf.Max(time, timeStun);
		State = STATE.STUN;
	}

    public virtual void Death(UnitBody aBody = null)
    {
        // The guard makes rewards, list removal and effects happen a single time even when Death
        // is reached from both TakeDamage and DoUpdate.
        if (State != STATE.DEATH)
        {
            if (spawnCoin)
            {
                AddOil();
                if (Constant.CanSpawnGem(enemyData.price))
                {
                    int gem = Constant.GetGemValue(enemyData.price);
                    Transform aTransform = MyPool.SpawnObj("Effects", "GemText", transform.position + Vector3.up * 0.2f, Quaternion.identity);
                    aTransform.GetComponent<GemText>().Init(gem);
                    CoinManager.GetInstance().AddGem(gem);
                }
            }
            State = STATE.DEATH;
            WaveManager.Instance.listEnemies.Remove(this);
            Invoke("Deactive", 2f);

            for (int i = 0; i < GameManager.instance.ListHeroes.Count; i++)
            {
                // The hero whose body dealt the kill gains the full price as experience and one
                // Kill. Every other hero gains a quarter, rounded up, e.g. price 10 gives 3. With
                // a null aBody no hero body matches, so all heroes get the quarter share.
                if (GameManager.instance.ListHeroes[i].body == aBody)
                {
                    GameManager.instance.ListHeroes[i].ExpGain(enemyData.price);
                    GameManager.instance.ListHeroes[i].Kill++;
                }
                else
                {
                    GameManager.instance.ListHeroes[i].ExpGain(Mathf.CeilToInt(enemyData.price / 4f));
                }
            }
            DeathSound();
            unitBody.ClearEffects();
            SpawnBlood();
        }
    }
    /// <summary>
    /// Adds the price to coins and, when a MissionController exists, reports the oil collected and
    /// a monster kill.
    /// </summary>
    protected void AddOil() {
        CoinManager.GetInstance().Coin += enemyData.price;
        if (MissionController.instance != null)
        {
            MissionController.instance.OnCollectOil(enemyData.price);
            MissionController.instance.OnMissionAction(MissionData.MISSION_ID.KILL_MONSTER);
        }
    }
    protected virtual void DeathSound() {
        SoundManager.PlaySound("bug");
    }
    public virtual void SpawnBlood() {
        Transform pTransform = MyPool.SpawnObj("Effects", "Fx_BloodPuddle", transform.position, Quaternion.Euler(Vector3.right * 35));
        ParticleSystem.MainModule pModule = pTransform.GetComponent<ParticleSystem>().main;
        pModule.startSize = 0.25f;
        pModule.startColor = new Color(1, 0, 0, 0.6f);
    }
    /// <summary>
    /// Skips the despawn when the object is already inactive in the hierarchy.
    /// </summary>
    public void Deactive() {
        if (gameObject.activeInHierarchy)
        {
            MyPool.DespawnObj("Enemy", transform);
        }
    }

    /// <summary>
    /// A new slow replaces the previous percent instead of stacking with it.
    /// </summary>
    public void InitSlow(float percent) {
		isSlow = true;
		slowPercent = percent;
	}
	public void CancelSlow () {
		isSlow = false;
	}
	/// <summary>
	/// Clears the melee target and spawns a beam effect at the position before and after moving 15
	/// along the path.
	/// </summary>
	public virtual void Teleport () {
		target = null;
		MyPool.SpawnObj("Effects", "YellowBeamUp", transform.position,  Quaternion.Euler(Vector3.right * -90));
		path.Teleport (15);
		MyPool.SpawnObj("Effects", "YellowBeamUp", transform.position, Quaternion.Euler(Vector3.right * -90));
	}
	public virtual void InitDoubleDamage () {
		unitBody.InitDoubleDamageTake();
	}
	public virtual void InitShock () {
		unitBody.InitArmorDestroy();
	}
	public virtual void InitFire () {
		unitBody.InitFire();
	}
	public virtual void InitBleed() {
		unitBody.InitBleed();
	}
	/// <summary>
	/// Works like InitStun with a default of 3 seconds and also sets the freeze on UnitBody.
	/// </summary>
	public virtual void InitFreeze(float pTime = 3) {
		if (IsDeath())
        {
            return;
        }
        unitBody.InitFreeze(pTime);
        timeStun = Mathf.Max(pTime, timeStun);
        State = STATE.STUN;
    }
    public bool IsFreeze() {
        return unitBody.IsFreeze();
    }
    /// <summary>
    /// Swimming and dead enemies cannot be engaged.
    /// </summary>
    public bool CanFight() {
        return !IsDeath() && State != STATE.SWIM;
    }
}
