/*
 * Drives a summoned melee unit through idle, move, attack and death states each frame, using a
 * UnitBody for its stats and an Animator for its clips. Init must run first, because it fetches
 * the UnitBody that movement, attacks and the death check read. Fight hands enemies in: it either
 * claims an enemy as the primary target by setting that enemy's target to this unit, or keeps it
 * as a secondary target. The unit then walks to the enemy's opponentPoint and attacks until both
 * targets are gone, after which it walks back to defaultPoint.
 */
using UnityEngine;

public class SummonUnit : MonoBehaviour
{
    public Animator anim;

    private BarrackUnit.STATE _state = BarrackUnit.STATE.IDLE;
    /// <summary>
    /// The setter calls OnChangeState only when the value actually changes, so assigning the
    /// current state replays no animation.
    /// </summary>
    public BarrackUnit.STATE State
    {
        get { return _state; }
        set
        {
            if (_state != value)
            {
                _state = value;
                OnChangeState();
            }
        }
    }

    public virtual void OnChangeState()
    {
        switch (State) {
            case BarrackUnit.STATE.IDLE:
            case BarrackUnit.STATE.MOVE:
                anim.Play("idle");
                // Cancels every pending Invoke on this component when the unit goes idle or starts
                // moving.
                CancelInvoke();
            break;

            case BarrackUnit.STATE.DEATH:
                anim.Play("die");
            break;
        }

    }

    public Vector3 defaultPoint;
    protected EnemyBase target;
    protected EnemyBase subTarget;

    public EnemyBase SubTarget { get{  return subTarget ; } }
    public EnemyBase Target { get { return target; } }

    protected UnitBody body;
    protected float attackTime;

    public virtual void Init(int _damage, float _fireRate, int _healthMax, float _speed, float armor)
    {
        body = GetComponent<UnitBody>();

        body.Init(gameObject, _damage, _fireRate, _healthMax, _speed, armor);
        State = BarrackUnit.STATE.IDLE;

        target = null;
        subTarget = null;
        MyPool.SpawnObj("Effects", "YellowBeamUp", transform.position, Quaternion.Euler(Vector3.right * -90));
        // The spawn position becomes the rally point the unit returns to when it has no target.
        defaultPoint = transform.position;
    }

    public void SetDefaultPoint(Vector3 _defaultPoint)
    {
        defaultPoint = _defaultPoint;
    }

    public void ChangePoint()
    {
        if(target != null)
        {
            target.SetTarget(null);
        }
        target = null;
        subTarget = null;
        State = BarrackUnit.STATE.MOVE;
    }

    public void ChangeHeart(int pHealth)
    {
        body.healthMax = pHealth;
        // Raises the maximum and also refills current health to it.
        body.Health = body.healthMax;
    }


    void Update()
    {

        DoUpdate();
    }

    protected virtual void OnIdle()
    {

    }

   
    protected virtual void DoUpdate()
    {
        switch (State)
        {
            case BarrackUnit.STATE.MOVE:
                {
                    if (MoveToPosition(defaultPoint, 0.05f))
                    {
                        State = BarrackUnit.STATE.IDLE;
                    }
                }
                break;
            case BarrackUnit.STATE.IDLE:
                {
                    // With no target the unit walks back to defaultPoint and calls OnIdle on each
                    // frame it stands there.
                    if (target == null && subTarget == null)
                    {
                        if (MoveToPosition(defaultPoint, 0.05f))
                        {
                            OnIdle();
                        }

                    }
                    else
                    {
                        EnemyBase enemy = null;
                        if (target != null)
                        {
                            enemy = target;
                        }
                        else
                        {
                            enemy = subTarget;
                        }
                        // The primary target is preferred over the secondary one, and only the
                        // primary is told to start fighting, because the secondary enemy already
                        // had a target when it was assigned.
                        if (MoveToPosition(enemy.opponentPoint.position, 0.05f))
                        {
                            if (transform.position.x < enemy.transform.position.x)
                                anim.transform.eulerAngles = Vector3.zero;
                            else if (transform.position.x > enemy.transform.position.x)
                                anim.transform.eulerAngles = Vector3.up * 180f;

                            if (target != null)
                            {
                                target.StartFight();
                            }
                            State = BarrackUnit.STATE.ATTACK;
                        }
                    }


                }
                break;
            case BarrackUnit.STATE.ATTACK:
                {
                    // attackTime keeps its value across states, so a unit whose timer already ran
                    // out strikes on its first attack frame and then every fireRate seconds.
                    attackTime -= Time.deltaTime;
                    if (attackTime <= 0)
                    {
                        attackTime = body.fireRate;
                        Attack();
                    }

                    // Dead targets are dropped after the attack, and the unit goes idle once
                    // neither target remains.
                    CheckTarget();
                    if (target == null && subTarget == null)
                    {
                        State = BarrackUnit.STATE.IDLE;
                    }
                }
                break;
            case BarrackUnit.STATE.DEATH:
                {
                    OnDeathUpdate();
                }

                break;
        }

        transform.position = Constant.MapPosition(transform.position);

        // The death check runs after the state logic, so the unit still acts in the frame its
        // health reaches zero and then frees its primary target before switching to DEATH.
        if (body.Health <= 0 && State != BarrackUnit.STATE.DEATH)
        {
            if (target != null)
            {
                target.SetTarget(null);
            }
            State = BarrackUnit.STATE.DEATH;
        }
    }

    public virtual void OnDeathUpdate()
    {
        
    }

    public void OnChangePosition(Vector3 pos)
    {
        if (State != BarrackUnit.STATE.DEATH)
        {
            if (target != null)
            {
                target.SetTarget(null);
            }
            target = null;
            subTarget = null;

            defaultPoint = pos;
            State = BarrackUnit.STATE.MOVE;
        }
    }

   
    
    public void Fight(EnemyBase aEnemy)
    {
        // Ignored while dead or while a primary target is held, and a new secondary enemy replaces
        // the previous one.
        if(State != BarrackUnit.STATE.DEATH && target == null)
        {
            
            if(aEnemy.GetTarget() == null)
            {
                aEnemy.SetTarget(transform);
                target = aEnemy;
                State = BarrackUnit.STATE.IDLE;
            }
            else
            {
                subTarget = aEnemy;
                State = BarrackUnit.STATE.IDLE;
            }
            
          
        }
    }

    public virtual void Attack()
    {
        anim.Play("melee_attack");
    }

    protected virtual void MeleeAttack()
    {
        if(target != null)
        {
            target.TakeDamage(body.damage, SoundText.TEXT.POW, 0f, body);
        }else if(subTarget != null)
        {
            subTarget.TakeDamage(body.damage, SoundText.TEXT.POW, 0f, body);
        }
        
    }

    public bool MoveToPosition(Vector3 pos, float distance)
    {
        // Distance is measured on x and y only, while the step direction uses the full vector.
        // Example: with speed 2 and a 0.02 s frame the unit moves 0.04 units toward pos. Once it
        // is within distance it snaps onto pos, sets velocity to 0 and returns true.
        if (Vector2.Distance(transform.position, pos) > distance)
        {
             if(!anim.GetCurrentAnimatorStateInfo(0).IsName("move"))
                {
                     anim.Play("move");
                }
            Vector3 direction = pos - transform.position;
            direction.Normalize();
            transform.position += direction * Time.deltaTime * body.speed;
            anim.SetFloat("velocity", 1);

            // Faces right by default and turns 180 degrees about y when the destination lies to
            // the left.
            if (transform.position.x < pos.x)
                anim.transform.eulerAngles = Vector3.zero;
            else if (transform.position.x > pos.x)
                anim.transform.eulerAngles = Vector3.up * 180f;
            return false;
        }
        transform.position = pos;
        anim.SetFloat("velocity", 0);
        return true;
    }

    void CheckTarget()
    {
        if(target != null && target.IsDeath())
        {
            target = null;
        }

        if(subTarget != null && subTarget.IsDeath())
        {
            subTarget = null;
        }
    }


    public virtual void Deactive()
    {
        if(target != null)
        {
            target.SetTarget(null);
        }
        target = null;
        subTarget = null;

        State = BarrackUnit.STATE.IDLE;
        MyPool.SpawnObj("Effects", "YellowBeamUp", transform.position, Quaternion.Euler(Vector3.right * -90));
    }
}
