/*
 * A tower that keeps one waiting missile at a time and, once skill 2 is learned, launches salvos
 * of targeted missiles on a timer. Attack keeps the current target unless it is gone or dead, and
 * spawns a missile only while missile is null; the missile clears that reference when it launches.
 * DoUpdate drops a target that has left the range and runs the salvo timer. UpgradeSkill widens
 * the range and starts the radar for skill 1, and shows the launcher for skill 2.
 */
using UnityEngine;
using System.Collections;

public class MissileTower : TowerBase {
    EnemyBase target;
    public Transform AttackPoint;
    public Animator anim;
    public MissileBullet missile;
    public GameObject radar;
    public GameObject missileLauncher;
    public Transform missilePoint;

    const int MISSILE_COOLDOWN = 8;
    float timeMissile = MISSILE_COOLDOWN;
    public EnemyBase Target {
        get {
            return target;
        }
    }

    public override void Init() {
        base.Init();
        radar.SetActive(false);
        missileLauncher.SetActive(false);
    }

    public override void Attack() {
        base.Attack();
        if (target == null || target.IsDeath()) {
            target = Constant.FindNearestEnemy(AttackRange.listEnemy);
        }

        if (missile == null) {
            anim.gameObject.SetActive(true);
            anim.Play("Play", 0,0);
            missile = MyPool.SpawnObj("Bullets", "Missile", AttackPoint.position, Quaternion.Euler(Vector3.forward * 90)).GetComponent<MissileBullet>();
            missile.Init(this, GetDamage());
        }
    }

    public override void DoUpdate() {
        if (IsReady()) {
            Attack();
        }
        // Dropping a target that has left the range lets the next Attack pick a new one.
        if (target != null && !AttackRange.listEnemy.Contains(target)) {
            target = null;
        }
        if (skill2 > 0) {
            timeMissile -= Time.deltaTime;
            if (timeMissile <= 0) {
                // With no enemies the timer stays at or below zero, so a salvo fires on the first
                // frame an enemy appears; the cooldown resets only when a salvo fires.
                if (WaveManager.Instance.listEnemies.Count > 0) {
                    timeMissile = MISSILE_COOLDOWN;
                    StartCoroutine(DrawMissile());
                }                
            }            
        }
    }

    public IEnumerator DrawMissile() {
        // The count comes from the ROCKET skill 2 table at index skill2 - 1. Missiles are spaced
        // 0.1 s apart, each at a random whole angle from 80 to 99 degrees.
        for (int i = 0; i < GameData.GetTowerSkillData(Constant.TOWER_SKILL.ROCKET, 2).value[skill2-1]; i++) {
            var aMissile = MyPool.SpawnObj("Bullets", "TargetMissile", missilePoint.position, Quaternion.Euler(Vector3.forward * Random.Range(80, 100))).GetComponent<TargerMissile>();
            aMissile.Init(false);
            yield return new WaitForSeconds(0.1f);
        }        
    }

    protected override void OnDestroyTower() {
        base.OnDestroyTower();
        if (missile != null) {
            // A missile still waiting to launch is returned to the pool, so it does not outlive
            // the tower.
            MyPool.DespawnObj("Bullets", missile.transform);
            missile = null;
        }
    }

    public override void UpgradeSkill(int index) {
        base.UpgradeSkill(index);

        if (Skill1 > 0) {
            // Range grows by 20% per skill 1 level; with a base of 3 and skill 1 at 2, the scale
            // is 4.2. It is computed from the base each time, so it does not compound. The radar
            // Init runs again on every upgrade once skill 1 is learned.
            float range = data.GetBattleRange() * (1 + (0.2f * skill1));
            AttackRange.transform.localScale = new Vector3(range, range, range);
            radar.SetActive(true);
            radar.GetComponent<RadarController>().Init();
        }

        if (skill2 > 0) {
            missileLauncher.SetActive(true);
        }
    }
}
