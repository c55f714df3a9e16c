/*
 * Homing projectile that steers toward a target Transform each frame and, on contact, deals direct
 * damage, can poison the enemy and can spawn a slow effect, then returns itself to the "Bullets"
 * pool. One of the two Init overloads must run first to choose plain or poisoned mode and to reset
 * steering. InitSlow, if used, must come after Init, because both overloads clear the slow flag.
 * Update does nothing while the target is null.
 */
using UnityEngine;
using DG.Tweening;

public class PoisonBullet : MonoBehaviour 
{
    private int damage;
    private Transform target;
    private float velocity;
    private bool isPoison = false;
    private int _poisonDamge;
    private float _poisonDuration;
    private bool isSlow = false;
    private float slowDuration = 0f;

    private float rotationVelocity;
    private float direction = 90;

    /// <summary>
    /// Poison visual, shown only in poisoned mode.
    /// </summary>
    public GameObject posion;


    public void Init(Transform aTarget, float pvelocity, int pdamage)
    {
        target = aTarget;
        velocity = pvelocity;
        damage = pdamage;
        isPoison = false;
        isSlow = false;
        posion.SetActive(isPoison);

        direction = 90;
        rotationVelocity = 1;
    }

    public void Init(Transform aTarget, float pvelocity, int pdamage, int poisonDamge, float poisonDuration)
    {
        target = aTarget;
        velocity = pvelocity;
        damage = pdamage;
        isPoison = true;
        isSlow = false;
        _poisonDamge = poisonDamge;
        _poisonDuration = poisonDuration;
        transform.eulerAngles = Vector3.forward * direction;
        posion.SetActive(isPoison);

        direction = 90;
        rotationVelocity = 1;
    }

    public void InitSlow(float pduration)
    {
        isSlow = true;
        slowDuration = pduration;
    }

    void Update()
    {
        if (target != null)
        {
            var newDirection = Constant.GetAngel(transform.position, target.position);
            // The turn rate grows by 10 per second. At 60 fps the lerp factor starts near 0.017
            // and reaches about 0.18 after one second, so the curve tightens as the flight goes
            // on.
            direction = Mathf.LerpAngle(direction, newDirection, Time.deltaTime * rotationVelocity);
            rotationVelocity += Time.deltaTime * 10;
            transform.localEulerAngles = Vector3.forward * direction;
            transform.position += transform.right * Time.deltaTime * velocity;
            // A hit registers within 0.1 units of the target, and Attacked then sends the bullet
            // back to the pool.
            if (Vector2.Distance(transform.position, target.position) < 0.1f)
            {
                Attacked();
            }
        }
    }

    public void Attacked()
    {
        float critValue = 0;
        // From archer level 4, the hit carries a 0.1 crit value.
        if (GameManager.instance.archerLevel >= 4)
        {
            critValue = 0.1f;
        }
        target.GetComponent<EnemyBase>().TakeDamage(damage, SoundText.TEXT.EECC, critValue);
        if (isPoison)
        {
            target.GetComponent<EnemyBase>().InitPoison(_poisonDamge, _poisonDuration);
        }
        if (isSlow)
        {
            // The slow effect is a separate pooled object placed at the target, which runs for the
            // duration given to InitSlow.
            Transform aEff = MyPool.SpawnObj("Bullets", "SlowEff", target.position, Quaternion.identity);
            aEff.GetComponent<NucleiPoison>().Init(slowDuration);
        }

        Deactive();
    }

    void Deactive()
    {
        MyPool.SpawnObj("Bullets", "PoisonBulletImpact0", transform.position, Quaternion.identity);
        MyPool.DespawnObj("Bullets", transform);
    }
}
