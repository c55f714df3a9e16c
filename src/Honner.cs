/*
 * Melee hero with timed skills and passive bonuses, each indexed by TOWER_SKILL_TYPE. The first
 * skill adds flat damage and reflected damage, and the fourth adds health at Init. The second
 * burrows the model, resurfaces under the target to damage and stun it, then returns to attacking.
 * The third and fifth switch to their own state and play Dam, and ActiveSkill acts on whichever of
 * those states is current by firing drills or placing a trap. A timed skill triggers when its
 * level is above zero and its cooldown is at or below zero; DoUpdate counts the cooldowns down.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Honner : HeroUnit
{
    public Animator up;
    public Animator down;
    public GameObject upPoint;
    float originalArmor;
    public GameObject rockEff;
    public Animator honnerTrap;

    void tancong()
    {
        MeleeAttack();
    }

    public override void OnAttackUpdate()
    {
        // When skill 5 is ready it takes the attack turn instead of a normal attack; BackToIdle,
        // two seconds later, ends the SKILL5 state.
        if (skillLevel[(int)TOWER_SKILL_TYPE.FIFTH] > 0 && skillTimeCount[(int)TOWER_SKILL_TYPE.FIFTH] <= 0)
        {
            State = STATE.SKILL5;
            anim.Play("Dam");
            Invoke("BackToIdle", 2);
        }
        else
        {
            base.OnAttackUpdate();
        }
    }

    public override int GetDamage()
    {
        int dmg = data.GetDamage(level);
        if (skillLevel[(int)TOWER_SKILL_TYPE.FIRST] > 0)
        {
            // Skill levels are 1-based, so level n reads value[n - 1]; for example, level 2 adds
            // value[1] to the base damage.
            dmg += (int)data.heroSkills[(int)TOWER_SKILL_TYPE.FIRST].value[skillLevel[(int)TOWER_SKILL_TYPE.FIRST] - 1];
        }
        return dmg;
    }

    public override void Init(bool pisHire = false, int hireLevel = -1)
    {
        base.Init(pisHire, hireLevel);
        int health = data.GetHealth(level);
        if (skillLevel[(int)TOWER_SKILL_TYPE.FOURTH] > 0)
        {
            health += (int)data.heroSkills[(int)TOWER_SKILL_TYPE.FOURTH].value[skillLevel[(int)TOWER_SKILL_TYPE.FOURTH] - 1];
        }
        // The body is reinitialized with the boosted health while keeping the damage it already
        // had.
        body.Init(gameObject, body.damage, data.fireRate, health, data.velocity, data.GetArmor(level));
        originalArmor = body.armor;
        if (skillLevel[(int)TOWER_SKILL_TYPE.FIRST] > 0)
        {
            // The same skill-1 value serves both as the flat damage bonus in GetDamage and as
            // ReflectDamage.
            body.ReflectDamage = data.heroSkills[(int)TOWER_SKILL_TYPE.FIRST].value[skillLevel[(int)TOWER_SKILL_TYPE.FIRST] - 1];
        }
    }

    public override void OnIdleUpdate()
    {
        base.OnIdleUpdate();
        if (_target != null)
        {
            // Skill 2 takes priority over skill 3 when both are ready.
            if (skillLevel[(int)TOWER_SKILL_TYPE.SECOND] > 0 && skillTimeCount[(int)TOWER_SKILL_TYPE.SECOND] <= 0)
            {
                State = STATE.SKILL2;
                StartCoroutine(Skill2Active());
            }
            else if (skillLevel[(int)TOWER_SKILL_TYPE.THIRD] > 0 && skillTimeCount[(int)TOWER_SKILL_TYPE.THIRD] <= 0)
            {
                // Faces the target: 0 degrees when it is to the right, 180 degrees around Y when
                // it is to the left, unchanged when both share the same x.
                if (model.position.x < _target.transform.position.x)
                {
                    anim.transform.eulerAngles = Vector3.zero;
                }
                else if (model.position.x > _target.transform.position.x)
                {
                    anim.transform.eulerAngles = Vector3.up * 180;
                }
                State = STATE.SKILL3;
                anim.Play("Dam");
                Invoke("BackToIdle", 2);
            }
        }
    }

    IEnumerator Skill2Active()
    {
        // The model is hidden while the separate down and up animators play the burrow: 0.7 s of
        // digging, 0.7 s with the rock effect, then 0.8 s of surfacing.
        model.gameObject.SetActive(false);
        down.transform.eulerAngles = model.eulerAngles;
        down.transform.position = model.position;
        down.gameObject.SetActive(true);
        down.Play("down", 0, 0);
        yield return new WaitForSeconds(0.7f);
        rockEff.transform.position = down.transform.position;
        rockEff.SetActive(true);
        rockEff.GetComponent<ParticleSystem>().Play();
        yield return new WaitForSeconds(0.7f);
        down.gameObject.SetActive(false);
        // If the target is gone after the dig, the hero surfaces where it went down and no damage
        // is dealt.
        if (_target != null)
        {
            up.transform.position = _target.transform.position;
            up.transform.eulerAngles = _target.transform.eulerAngles;
            // The damage is the skill-2 value at the current level, truncated to int, followed by
            // a 2-second stun.
            _target.TakeDamage((int)data.heroSkills[(int)TOWER_SKILL_TYPE.SECOND].value[skillLevel[(int)TOWER_SKILL_TYPE.SECOND] - 1], SoundText.TEXT.MAX, 0);
            _target.InitStun(2);
        }
        else
        {
            up.transform.position = model.position;
            up.transform.eulerAngles = model.eulerAngles;
        }
        rockEff.transform.position = up.transform.position;
        rockEff.GetComponent<ParticleSystem>().Play();
        up.gameObject.SetActive(true);
        up.Play("up", 0, 0);
        yield return new WaitForSeconds(0.8f);
        // The model comes back at upPoint's position, not where it went down.
        model.position = upPoint.transform.position;
        model.gameObject.SetActive(true);
        up.gameObject.SetActive(false);
        // A missing or dead target leaves the hero IDLE; otherwise it turns toward the target and
        // resumes ATTACK.
        if (_target != null && !_target.IsDeath())
        {
            if (model.position.x < _target.transform.position.x)
            {
                anim.transform.eulerAngles = Vector3.zero;
            }
            else if (model.position.x > _target.transform.position.x)
            {
                anim.transform.eulerAngles = Vector3.up * 180;
            }
            if (_target != null)
            {
                _target.StartFight();
            }
            State = STATE.ATTACK;
        }
        else
        {
            State = STATE.IDLE;
        }

        // The cooldown starts only after the whole 2.2-second sequence (0.7 + 0.7 + 0.8), not when
        // the skill triggers.
        skillTimeCount[(int)TOWER_SKILL_TYPE.SECOND] = data.heroSkills[(int)TOWER_SKILL_TYPE.SECOND].timeSpawn[skillLevel[(int)TOWER_SKILL_TYPE.SECOND] - 1];
    }

    void BackToIdle()
    {
        State = STATE.IDLE;
    }

    public override void DoUpdate()
    {
        base.DoUpdate();
        // Each timer counts down only while above zero, so it can end slightly negative; the
        // trigger checks use <= 0 to allow for that.
        if (skillLevel[(int)TOWER_SKILL_TYPE.SECOND] > 0 && skillTimeCount[(int)TOWER_SKILL_TYPE.SECOND] > 0)
        {
            skillTimeCount[(int)TOWER_SKILL_TYPE.SECOND] -= Time.deltaTime;
        }
        if (skillLevel[(int)TOWER_SKILL_TYPE.THIRD] > 0 && skillTimeCount[(int)TOWER_SKILL_TYPE.THIRD] > 0)
        {
            skillTimeCount[(int)TOWER_SKILL_TYPE.THIRD] -= Time.deltaTime;
        }
        if (skillLevel[(int)TOWER_SKILL_TYPE.FIFTH] > 0 && skillTimeCount[(int)TOWER_SKILL_TYPE.FIFTH] > 0)
        {
            skillTimeCount[(int)TOWER_SKILL_TYPE.FIFTH] -= Time.deltaTime;
        }
    }

    void ActiveSkill()
    {
        // In any state other than SKILL3 or SKILL5, only the sound at the end plays.
        if (State == STATE.SKILL3)
        {
            int count = 0;
            for (int i = 0; i < barrackRange.listEnemy.Count; i++)
            {
                // The skill-3 value caps how many drills spawn; dead enemies are skipped and do
                // not count toward it.
                if (count >= data.heroSkills[(int)TOWER_SKILL_TYPE.THIRD].value[skillLevel[(int)TOWER_SKILL_TYPE.THIRD] - 1])
                {
                    break;
                }
                if (barrackRange.listEnemy[i].IsDeath())
                {
                    continue;
                }
                Drill drill = MyPool.SpawnObj("HONNER", "Drill", model.position, Quaternion.Euler(Vector3.forward * 90)).GetComponent<Drill>();
                // The drill value is a random 100 to 499 plus 200 for each skill level above 1;
                // for example, level 3 gives 500 to 899.
                drill.Init(barrackRange.listEnemy[i], Random.Range(100, 500) + (skillLevel[(int)TOWER_SKILL_TYPE.THIRD] - 1) * 200, body);
                count++;
            }
            // The cooldown resets even if no drill was spawned.
            skillTimeCount[(int)TOWER_SKILL_TYPE.THIRD] = data.heroSkills[(int)TOWER_SKILL_TYPE.THIRD].timeSpawn[skillLevel[(int)TOWER_SKILL_TYPE.THIRD] - 1];
        }
        else if (State == STATE.SKILL5)
        {
            rockEff.transform.position = model.position;
            rockEff.GetComponent<ParticleSystem>().Play();
            honnerTrap.transform.position = model.transform.position;
            honnerTrap.gameObject.SetActive(true);
            // The trap's damage is the skill-5 value truncated to int.
            honnerTrap.GetComponent<HonnerTrap>().Init((int)data.heroSkills[(int)TOWER_SKILL_TYPE.FIFTH].value[skillLevel[(int)TOWER_SKILL_TYPE.FIFTH] - 1]);
            skillTimeCount[(int)TOWER_SKILL_TYPE.FIFTH] = data.heroSkills[(int)TOWER_SKILL_TYPE.FIFTH].timeSpawn[skillLevel[(int)TOWER_SKILL_TYPE.FIFTH] - 1];
        }
        SoundManager.PlaySound("sniper_explosion");
    }
}
