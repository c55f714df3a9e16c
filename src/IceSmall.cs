/*
 * Melee enemy with two animator models that turns red once its health drops below half. Turning
 * red points anim at the second model, copies the enemy flag and the current idle, die, attack or
 * move state across, hides the first model and plays the red effect. While red it moves twice as
 * fast, deals double melee damage and attacks at half the interval. Init sets it back to the first
 * model.
 */
using UnityEngine;

public class IceSmall : EnemyBase
{
    public Animator[] modelAnim;
    bool isRed;
    public ParticleSystem redEff;
    public bool IsRed
    {
        get { return isRed; }
        set
        {
            isRed = value;
            if (isRed)
            {
                // anim is switched to the red model before the states are copied, so the calls
                // below drive the model that stays visible.
                anim = modelAnim[1];
                modelAnim[1].gameObject.SetActive(true);
                modelAnim[1].SetBool("enemy", modelAnim[0].GetBool("enemy"));
                AnimatorStateInfo asInfo = modelAnim[0].GetCurrentAnimatorStateInfo(0);
                if (asInfo.IsName("idle"))
                {
                    PlayAnimation("idle");
                }
                else if (asInfo.IsName("die"))
                {
                    PlayAnimation("die");
                }
                else if (asInfo.IsName("attack"))
                {
                    PlayAnimation("attack");
                }
                else if (asInfo.IsName("move"))
                {
                    PlayAnimation("move");
                }

                // A dead enemy always ends on die, whatever state the first model was in.
                if (IsDeath())
                {
                    PlayAnimation("die");
                }
                modelAnim[0].gameObject.SetActive(false);
                redEff.Play();
            }
            else
            {
                anim = modelAnim[0];
                modelAnim[0].gameObject.SetActive(true);
                modelAnim[1].gameObject.SetActive(false);
                PlayAnimation("idle");
            }
        }
    }

    public override void Move()
    {
        float velocity = enemyData.velocity;
        // The multipliers stack: velocity 1, red, slowed with slowPercent 0.5 gives 1 × 2 × 0.5 =
        // 1.
        if (IsRed)
        {
            velocity *= 2;
        }
        if (isSlow)
        {
            velocity *= slowPercent;
        }
        path.Move(velocity);
    }

    public override void Init(string pathName, EnemyData aData = null, int index = 0, bool includeCoin = true)
    {
        base.Init(pathName, aData, index, includeCoin);
        IsRed = false;
    }

    protected override void Attack()
    {
        PlayAnimation("attack");
    }

    void MeleeAttack()
    {
        if (target != null)
        {
            UnitBody body = target.GetComponent<UnitBody>();
            int dmg = enemyData.GetDamage();
            if (isRed)
            {
                dmg *= 2;
            }
            if (body != null)
            {
                body.TakeDamage(dmg, 0, unitBody);
            }
        }
    }

    public override void DoUpdate()
    {
        base.DoUpdate();
        // This is checked every update but switches only once, since isRed stays true until Init
        // resets it; with healthMax 100 the enemy turns red below 50.
        if (!isRed && unitBody.Health < unitBody.healthMax / 2)
        {
            IsRed = true;
        }
    }

    protected override void OnAttackUpdate()
    {
        // A missing, inactive or dead target is dropped; the return to MOVE waits until the
        // current animation is idle, move or down, so an attack animation in progress can finish.
        if (target == null || !target.gameObject.activeInHierarchy || target.GetComponent<UnitBody>().Health <= 0)
        {
            target = null;
            if (anim.GetCurrentAnimatorStateInfo(0).IsName("idle") || anim.GetCurrentAnimatorStateInfo(0).IsName("move") || anim.GetCurrentAnimatorStateInfo(0).IsName("down") )
            {
                State = STATE.MOVE;
            }
        }
        // fireRate acts as the number of seconds between attacks; red halves it, for example from
        // 2 to 1.
        float attackInterval = enemyData.fireRate;
        if (isRed)
        {
            attackInterval *= 0.5f;
        }
        if (attackTime >= attackInterval && target != null)
        {
            // Subtracting the interval instead of zeroing keeps leftover time for the next one.
            attackTime -= attackInterval;
            Attack();
            if (centerPoint.position.x < target.transform.position.x)
            {
                transform.eulerAngles = Vector3.zero;
            }
            else if (centerPoint.position.x > target.transform.position.x)
            {
                transform.eulerAngles = Vector3.up * 180;
            }
        }
        else
        {
            // Time builds up on every frame without an attack, including frames with no target, so
            // the first attack after a target is found can fire at once.
            attackTime += Time.deltaTime;
        }
    }
}
