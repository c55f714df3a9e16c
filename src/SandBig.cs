/*
 * Large enemy that, while not engaged, pauses every timeSpawnEgg seconds for half a second to play
 * its egg-laying animation, then resumes moving. SpawnEgg places an egg on the same path at its
 * current index. tancong deals melee damage to a target that has a UnitBody.
 */
using UnityEngine;

public class SandBig : EnemyBase
{
    public Transform spawnPoint;
    float spawnCount = 0;
    bool isSpawn = false;
    public float timeSpawnEgg = 3;

    protected override void OnMoveUpdate()
    {
        if (target == null)
        {
            spawnCount += Time.deltaTime;
            if (spawnCount >= timeSpawnEgg)
            {
                // Subtracting keeps the overshoot, so 3.02 leaves 0.02 toward the next cycle.
                spawnCount -= timeSpawnEgg;
                isSpawn = true;
                anim.Play("detrung");
                Invoke("EndSpawn", 0.5f);
            }

            if(!isSpawn)
            {
                Move();
            }
            // The end of the path is checked even while the enemy is paused.
            if (path.IsEndPoint())
            {
                EndPoint();
            }
        }
    }

    void EndSpawn()
    {
        isSpawn = false;
        // The move animation is restored only if the enemy is still in the move state.
        if(State == STATE.MOVE)
        {
            anim.Play("move");
        }
    }

    public void SpawnEgg()
    {
        Transform aEgg = MyPool.SpawnObj("World1", "Egg", spawnPoint.position, Quaternion.identity);
        aEgg.GetComponent<SandEgg>().Init(pathName, path.CurrentIndex);
    }


    protected override void Attack() {
        anim.Play("attack");
    }

    void tancong() {
        if (target != null) {
            var body = target.GetComponent<UnitBody>();
            if (body != null) {
                body.TakeDamage(enemyData.GetDamage(), 0, unitBody);
            }
        }
    }

    public override void SpawnBlood() {
        Transform aBlood = MyPool.SpawnObj("Effects", "Fx_BloodPuddle", transform.position, Quaternion.Euler(Vector3.right * 35));
        var main = aBlood.GetComponent<ParticleSystem>().main;
        main.startSize = 0.35f;
        main.startColor =  new Color(1, 0, 0, 0.5f);
    }

    protected override void DeathSound() {
        SoundManager.PlaySound("monster1");
    }
}
