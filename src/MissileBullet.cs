/*
 * A missile fired by a MissileTower. Init lifts it one unit over one second. Update then spins it
 * while it waits, and once the lift has finished and the tower's range holds an enemy, it aims at
 * the nearest ground enemy and tweens there in 0.2 s. On arrival OnDeactive spawns an explosion,
 * returns the missile to the "Bullets" pool and plays a sound. Clearing controller.missile at
 * launch lets the tower prepare its next missile.
 */
using UnityEngine;

public class MissileBullet : MonoBehaviour {
    public GameObject trail;
    MissileTower controller;
    int damage;
    bool isInit;
    bool isAttack;
    float timeCount;
    public void Init(MissileTower tower, int pDamage) {
        trail.SetActive(false);
        controller = tower;
        damage = pDamage;
        isInit = false;
        isAttack = false;
        timeCount = 0;
        // Tweens left over from an earlier pooled use are cancelled, so an old completion cannot
        // set isInit or move the missile.
        LeanTween.cancel(gameObject);
        LeanTween.moveY(gameObject, transform.position.y + 1f, 1).setEase(LeanTweenType.easeOutCubic).setOnComplete(() => {
            isInit = true;
        });
    }

    void Update() {
        if (isAttack)
            return;
        timeCount += Time.deltaTime;
        // After half a second of waiting, the missile turns clockwise at 180 degrees per second.
        if (timeCount > 0.5f) {
            transform.eulerAngles -= Vector3.forward * Time.deltaTime * 180;
        }
        if (isInit && controller.AttackRange.listEnemy.Count > 0) {
            var target = Constant.FindNearestEnemyGround(controller.AttackRange.listEnemy);
            if (target != null) {
                float angel = Constant.GetAngel(transform.position, target.transform.position);
                transform.eulerAngles = Vector3.forward * angel;
                LeanTween.move(gameObject, target.transform.position, 0.2f).setOnComplete(OnDeactive);
                isAttack = true;
                controller.missile = null;
                trail.SetActive(true);
            }
        }
    }

    void OnDeactive() {
        var explosion = MyPool.SpawnObj("Effects", "RocketsImpact", transform.position, Quaternion.identity);
        // At cannon level 5 or higher there is a 30% chance of an explosion with the true flag and
        // the extra 0.5 argument.
        if (GameManager.instance.canonLevel >= 5) {
            if (Constant.HasChance(0.3f))
                explosion.GetComponent<Explosion>().Init(damage, true, 0.5f);
            else
                explosion.GetComponent<Explosion>().Init(damage, false);
        }
        else {
            explosion.GetComponent<Explosion>().Init(damage, false);
        }        
        MyPool.DespawnObj("Bullets", transform);
        SoundManager.PlaySound("rocket_impact");
    }
}
