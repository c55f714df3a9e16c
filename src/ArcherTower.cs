/*
 * Archer tower that fires when DoUpdate finds it ready and enemies in range. It keeps or picks a
 * target, turns its gun sprite toward it, and shows a muzzle flash and ricochet effect. Damage is
 * applied straight to the enemy, with no projectile. The target is cleared after each tick in
 * which it died or left AttackRange, so the next shot searches again.
 * GameManager.instance.archerLevel changes both the damage and the extra argument passed to
 * TakeDamage.
 */
using UnityEngine;

public class ArcherTower : TowerBase
{

    private EnemyBase target;
    public Transform AttackPoint;

    public Animator anim;
    public SpriteRenderer gun;
    public Sprite[] listAngle;

    
    public override void Attack()
    {
        base.Attack();
        // A dead or missing target is replaced by the nearest enemy in range. A living one is kept
        // even if another enemy is closer.
        if (target == null || target.IsDeath())
        {
            target = Constant.FindNearestEnemy(AttackRange.listEnemy);
        }
        if (target != null)
        {
           
            SetGunAngel();
            // The gun's children are named after the direction sprites. The child whose name
            // matches the current sprite marks where the muzzle flash and AttackPoint go.
            for (int i = 0; i < gun.transform.childCount; i++)
            {
                if (gun.transform.GetChild(i).name == gun.sprite.name)
                {
                    Transform muzzle = MyPool.SpawnObj("Effects", "ArcherMuzzle");
                    muzzle.position = gun.transform.GetChild(i).position;
                    muzzle.eulerAngles = gun.transform.GetChild(i).eulerAngles;
                    AttackPoint.position = gun.transform.GetChild(i).position;
                    string sortingLayer = "Explosions";
                    // Sprites named 90 and 135 draw the flash on the Dust sorting layer instead of
                    // Explosions. The layer is set on the muzzle and on each of its child
                    // renderers.
                    if (gun.sprite.name.Equals("90") || gun.sprite.name.Equals("135"))
                    {
                        sortingLayer = "Dust";
                    }
                    for (int j = 0; j < muzzle.childCount; j++)
                    {
                        Renderer ren = muzzle.GetChild(j).GetComponent<Renderer>();
                        if (ren != null)
                        {
                            ren.sortingLayerName = sortingLayer;
                        }

                    }
                    Renderer muzzleRenderer = muzzle.GetComponent<Renderer>();
                    if (muzzleRenderer != null)
                    {
                        muzzleRenderer.sortingLayerName = sortingLayer;
                    }
                }
            }
            MyPool.SpawnObj("Effects", "rikochet", target.centerPoint.position, Quaternion.Euler(Vector3.forward * 100));
            int damage = GetDamage();
            // From archer level 5, each shot has a 20% chance to deal double damage, so 40 becomes
            // 80. From level 4, the third TakeDamage argument is 0.1 instead of 0.
            if (GameManager.instance.archerLevel >= 5 && Constant.HasChance(0.2f))
            {
                damage *= 2;
            }
            target.TakeDamage(damage, SoundText.TEXT.KEEE, GameManager.instance.archerLevel >= 4 ? 0.1f : 0);
            SoundManager.PlaySound("archer_shoot");
        }
    }

    void OnEnable()
    {
        anim.Play("open", 0, 0);
    }

    public override void DoUpdate()
    {
        if (IsReady())
        {
            if (AttackRange.listEnemy.Count > 0)
            {
                Attack();
            }
        }
        // Runs after the shot, so a target that died or left range is dropped and the next Attack
        // looks for the nearest enemy again.
        if (target != null)
        {
            if (target.IsDeath() || !AttackRange.listEnemy.Contains(target))
            {
                target = null;
            }
        }
    }

    /// <summary>
    /// Picks one of five sprites by the 45-degree sector of the angle to the target. Sectors
    /// between -67.5 and 67.5 degrees are mirrored with a 180-degree Y rotation. For example, 30
    /// degrees gives listAngle[1] rotated 180, while 120 degrees gives listAngle[1] unrotated.
    /// </summary>
    private void SetGunAngel()
    {
        float angel = Constant.GetAngel(gun.transform.position, target.centerPoint.position);
        if (angel > 0 && angel < 22.5f || angel > -22.5 && angel < 0)
        {
            gun.sprite = listAngle[2];
            gun.transform.eulerAngles = Vector3.up * 180;
        }
        else
             if (angel >= 22.5f && angel < 67.5f)
        {
            gun.sprite = listAngle[1];
            gun.transform.eulerAngles = Vector3.up * 180;
        }
        else
             if (angel >= 67.5f && angel < 112.5f)
        {
            gun.sprite = listAngle[0];
            gun.transform.eulerAngles = Vector3.zero;
        }
        else
             if (angel >= 112.5f && angel < 157.5f)
        {
            gun.sprite = listAngle[1];
            gun.transform.eulerAngles = Vector3.zero;
        }
        else
             if ((angel >= 157.5f && angel <= 180)
            || (angel > -180 && angel < -157.5f))
        {
            gun.sprite = listAngle[2];
            gun.transform.eulerAngles = Vector3.zero;
        }
        else
             if ((angel >= -157.5f && angel < -112.5f))
        {
            gun.sprite = listAngle[3];
            gun.transform.eulerAngles = Vector3.zero;
        }
        else
             if ((angel >= -112.5f && angel < -67.5f))
        {
            gun.sprite = listAngle[4];
            gun.transform.eulerAngles = Vector3.zero;
        }
        else
             if ((angel >= -67.5f && angel < -22.5f))
        {
            gun.sprite = listAngle[3];
            gun.transform.eulerAngles = Vector3.up * 180;
        }
    }
}
