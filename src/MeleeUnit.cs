/*
 * A barrack melee unit whose behaviour follows its tower's skill levels. Once skill 3 is learned
 * it gets a special attack on a cooldown. Skill 2 above level 1 adds health regeneration each
 * second, and above level 2 a chance to revive instead of dying. timeCountAttack counts down in
 * DoUpdate, and Attack plays the special animation once it reaches zero. AttackSkillAct spawns the
 * shock wave, which can carry the true flag at skill 3 above level 2.
 */
using UnityEngine;

public class MeleeUnit : BarrackUnit {
    public float timeAttackSkill = 10;
    float timeCountAttack = 15;
    float timeCountRecovery;
    public override void ReSpawn() {
        base.ReSpawn();
        // The cooldown is refilled on respawn and on Init, so a unit never starts with the special
        // attack ready.
        timeCountAttack = timeAttackSkill;
    }

    public override void Init(BarrackTower _controller, int _damage, float _fireRate, int _healthMax, float _speed, float armor, float timeSpawn) {
        base.Init(_controller, _damage, _fireRate, _healthMax, _speed, armor, timeSpawn);
        timeCountAttack = timeAttackSkill;
    }

    public override void Attack() {
        // The cooldown is only used up when the special animation actually plays.
        if (controller.Skill3 > 0 && timeCountAttack <= 0) {
            anim.Play("danhskill");
            timeCountAttack = timeAttackSkill;
        } else {
            anim.Play("danh");
        }
    }

    private void AttackSkillAct() {
        var explosion = MyPool.SpawnObj("Effects", "ShockWave", anim.transform.position + anim.transform.right * 0.3f, Quaternion.Euler(new Vector3(45, 0, 0)));
        explosion.position = anim.transform.position + anim.transform.right * 0.3f;
        if (controller.Skill3 > 2) {
            int roll = Random.Range(0, 10000);
            // The roll runs from 0 to 9999; with value[2] = 0.25, rolls 0 to 2499 pass, which is a
            // 25% chance of Init with true.
            if (roll < 10000 * GameData.GetTowerSkillData(Constant.TOWER_SKILL.ARMOR, 3).value[2]) {
                explosion.GetComponent<Explosion>().Init(GetDamage(), true);
            } else {
                explosion.GetComponent<Explosion>().Init(GetDamage(), false);
            }
        } else {
            explosion.GetComponent<Explosion>().Init(GetDamage(), false);
        }
    }

    protected override void DoUpdate() {
        base.DoUpdate();
        if (controller.Skill3 > 0 && timeCountAttack > 0) {
            timeCountAttack -= Time.deltaTime;
        }

        if (controller.Skill2 > 1 ) {
            timeCountRecovery += Time.deltaTime;
            // Subtracting 1 instead of zeroing carries the leftover time forward, so the heal
            // stays at one tick per second even with uneven frame times.
            if (timeCountRecovery >= 1) {
                timeCountRecovery -= 1;
                body.Health += (int)GameData.GetTowerSkillData(Constant.TOWER_SKILL.ARMOR, 2).value[1];
            }
        }
    }

    public void OnUpgradeArmor(float percent) {
        body.armor += percent;
    }

    public override void CheckDeath() {
        if (body.Health <= 0 && State != STATE.DEATH) {
            if (controller.Skill2 > 2) {
                int roll = Random.Range(0, 10000);
                // The comparison uses <=, so a value of 0.1 passes on rolls 0 to 1000, which is
                // 1001 of 10000. A revive returns early and skips the target release and the
                // change to the death state.
                if (roll <= 10000 * GameData.GetTowerSkillData(Constant.TOWER_SKILL.ARMOR, 2).value[2]) {
                    body.Revive();
                    MyPool.SpawnObj("Effects", "LevelUp", transform.position, Quaternion.Euler(Vector3.forward * -62.86f));
                    return;
                }
            }
            // The engaged enemy's target is cleared before this unit enters the death state.
            if (_target != null) {
                _target.SetTarget(null);
            }
            State = STATE.DEATH;
        }
    }
}
