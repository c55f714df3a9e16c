/*
 * A summoned unit that belongs to a Nova controller and deals random damage scaled by its level.
 * When it enters the death state it clears the controller's robot reference. Two seconds after
 * dying it returns itself to the "NOVA" pool. Init must run before it attacks, because the level
 * and the controller come only from Init.
 */
using UnityEngine;

public class MegaTone : SummonUnit {
    public Nova controller;
    float deathTime;
    int level;
    public void Init(Nova _controller, int _level) {
        controller = _controller;
        level = _level;
    }

    int GetDamage() {
        // Any level other than 1 to 3, including the 0 that remains before Init, keeps the flat
        // 100. The integer Random.Range excludes its upper bound, so level 1 gives 50 to 99.
        int damage = 100;
        switch (level) {
            case 1:
                damage = Random.Range(50, 100);
                break;
            case 2:
                damage = Random.Range(100, 200);
                break;
            case 3:
                damage = Random.Range(150, 400);
                break;
        }
        return damage;
    }

    protected override void MeleeAttack() {
        if (target != null) {
            // The main target takes priority; subTarget is hit only when there is no main target.
            target.TakeDamage(GetDamage(), SoundText.TEXT.ZEEE, 0, body);
        } else if (subTarget != null) {
            subTarget.TakeDamage(GetDamage(), SoundText.TEXT.ZEEE, 0, body);
        }
    }

    public override void OnDeathUpdate() {
        base.OnDeathUpdate();
        deathTime += Time.deltaTime;
        // deathTime is reset in Deactive, so a pooled instance that is spawned again starts its
        // two-second count from zero.
        if (deathTime > 2) {
            Deactive();
        }
    }

    public override void OnChangeState() {
        base.OnChangeState();
        if (State == BarrackUnit.STATE.DEATH) {
            controller.robot = null;
        }
    }

    public override void Deactive() {
        base.Deactive();
        deathTime = 0;
        MyPool.DespawnObj("NOVA", transform);
    }
}
