/*
 * Homing missile that steers like PoisonBullet and turns faster the longer it flies. Within 0.1
 * units of its target, it returns itself to the "Effects" pool, spawns an impact effect and an
 * explosion at the target, and also hits the target directly. Damage and speed come from Init,
 * which also resets the steering.
 */
using UnityEngine;
using DG.Tweening;

public class RobotMissile : MonoBehaviour
{
    private int damage;
    private Transform target;
    private float velocity;
    private bool isPoison = false;
    private int _poisonDamge;
    private float _poisonDuration;

    private float rotationVelocity;
    private float direction = 90;


    public void Init(Transform aTarget, float pvelocity, int pdamage)
    {
        target = aTarget;
        velocity = pvelocity;
        damage = pdamage;
        isPoison = false;
        direction = 90;
        rotationVelocity = 1;
    }

    void Update()
    {
        if (target != null)
        {
            var newDirection = Constant.GetAngel(transform.position, target.position);
            direction = Mathf.LerpAngle(direction, newDirection, Time.deltaTime * rotationVelocity);
            rotationVelocity += Time.deltaTime * 10;
            transform.localEulerAngles = Vector3.forward * direction;
            transform.position += transform.right * Time.deltaTime * velocity;
            if (Vector2.Distance(transform.position, target.position) < 0.1f)
            {
                Attacked();
            }
        }
    }

    public void Attacked()
    {
        float critValue = 0;
        // From archer level 4, the direct hit carries a 0.1 crit value.
        if(GameManager.instance.archerLevel >= 4)
        {
            critValue = 0.1f;
        }
        // The missile is despawned first, and the target Transform is read afterwards for the
        // explosion position and the damage.
        Deactive();
        Transform aExplosion = MyPool.SpawnObj("Bullets", "CanonBoomExplosion");
        aExplosion.position = target.position;
        aExplosion.GetComponent<Explosion>().Init(damage, false, 1);
        target.GetComponent<EnemyBase>().TakeDamage(damage, SoundText.TEXT.BOOM, critValue);
    }

    void Deactive()
    {
        MyPool.SpawnObj("Bullets", "PoisonBulletImpact0", transform.position, Quaternion.identity);
        MyPool.DespawnObj("Effects", transform);
    }
}
