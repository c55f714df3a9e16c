/*
 * Flies a homing missile that launches at a steep angle, starts steering after a 0.4 second delay
 * and explodes on reaching an enemy from WaveManager's list. Init picks the starting angle and
 * damage and resets the state. Active sets isStart so that Update begins calling FindEnemy and
 * turning toward the chosen target. On impact the missile hides the rocket, stops the trail,
 * spawns a pooled cannon explosion carrying the damage and despawns itself two seconds later.
 */
using System.Collections.Generic;
using UnityEngine;

public class TargerMissile : MonoBehaviour
{
    public float angel;
    public float velocity = 10;

    public float startAngel = 90;

    public ParticleSystem trail;

    public GameObject rocket;

    EnemyBase target;

    public string poolName = "Bullets";

    private int direction = 1;

    /// <summary>
    /// Turning speed in degrees per second, reset to 360 at Init and whenever the target dies, and
    /// increased while steering.
    /// </summary>
    private float vRorate = 360f;

    private bool isStart = false;
    private bool isDone = false;

    private int damage;

    private bool isRandom;

    void Start()
    {
       
        
    }

    public void Init(bool random = false)
    {
        // Random.Range with integers excludes the upper bound, so the angle is 80 to 99 degrees
        // and the damage stays below 600.
        startAngel = Random.Range(80, 100);
        vRorate = 360f;
        transform.eulerAngles = Vector3.forward * startAngel;
        isStart = false;
        isDone = false;
        // Until Active runs, the missile flies straight along its start angle.
        Invoke("Active", 0.4f);
        rocket.SetActive(true);
        trail.Play();
        target = null;
        damage = Random.Range(400, 600);
        isRandom = random;
    }

    public void Init(int pDamage, bool random = false)
    {
        startAngel = 90;
        vRorate = 360f;
        transform.eulerAngles = Vector3.forward * startAngel;
        isStart = false;
        isDone = false;
        Invoke("Active", 0.4f);
        rocket.SetActive(true);
        trail.Play();
        target = null;
        damage = pDamage;
        isRandom = random;
    }

    public void Active()
    {
        isStart = true;
    }

    void FindEnemy()
    {
        if(target != null && target.IsDeath())
        {
            target = null;
            vRorate = 360f;
        }
        if (target == null)
        {
            if (!isRandom)
            {
                // Non-random mode takes the first findable, living enemy in list order.
                for (int i = 0; i < WaveManager.Instance.listEnemies.Count; i++)
                {
                    if (WaveManager.Instance.listEnemies[i].canFind && WaveManager.Instance.listEnemies[i].State != EnemyBase.STATE.DEATH)
                    {
                        target = WaveManager.Instance.listEnemies[i];
                        // The turn direction is fixed when the enemy is chosen: 1, which raises
                        // the angle, if the enemy lies to the right, otherwise -1.
                        if (transform.position.x < target.transform.position.x)
                        {
                            direction = 1;
                        }
                        else
                        {
                            direction = -1;
                        }
                        break;
                    }
                }
            }
            else
            {
                List<EnemyBase> candidates = new List<EnemyBase>();
                for (int i = 0; i < WaveManager.Instance.listEnemies.Count; i++)
                {
                    if (WaveManager.Instance.listEnemies[i].canFind && WaveManager.Instance.listEnemies[i].State != EnemyBase.STATE.DEATH)
                    {
                        candidates.Add(WaveManager.Instance.listEnemies[i]);
                    }
                }

                if(candidates.Count > 0)
                {
                    // Random mode picks uniformly among all eligible enemies; with none, the
                    // missile stays without a target and keeps circling.
                    target = candidates[Random.Range(0, candidates.Count)];
                    if (transform.position.x < target.transform.position.x)
                    {
                        direction = 1;
                    }
                    else
                    {
                        direction = -1;
                    }
                }
                
            }
        }
    }

    void Update()
    {
        
        if(isDone)
        {
            return;
        }
        if (isStart)
        {
            FindEnemy();

            if (target != null)
            {
                // Both angles are brought into the 0 to 360 range before comparing, and startAngel
                // is wrapped by at most one turn per frame.
                angel = Constant.GetAngel(transform.position, target.transform.position);
                if (angel < 0f)
                {
                    angel += 360;
                }
                if (startAngel < 0)
                {
                    startAngel += 360;
                }

                if (startAngel > 360)
                {
                    startAngel -= 360;
                }
                if (Mathf.Abs(startAngel - angel) <= 5)
                {
                    startAngel = angel;
                }
                else
                {
                    float previousAngel = startAngel;
                    startAngel += Time.deltaTime * direction * vRorate;
                    // Turning speed rises by 90 degrees per second for each second of steering, so
                    // a missile that keeps missing turns ever tighter.
                    vRorate += Time.deltaTime * 90;


                    // A negative product means the target angle lay between the old and new
                    // heading, so the step overshot and the heading snaps onto it. Example:
                    // turning from 70 toward 80 with a 15 degree step gives 85, and (80 - 70) *
                    // (80 - 85) = -50.
                    if ((angel - previousAngel) * (angel - startAngel) < 0)
                    {
                        startAngel = angel;
                    }

                }


                // Impact needs the centres within 0.1 units. isDone then makes Update return
                // early, so the missile stays put while its trail fades before the delayed
                // despawn.
                if (Vector2.Distance(transform.position, target.transform.position) < 0.1f)
                {
                    isDone = true;

                    rocket.SetActive(false);
                    trail.Stop();

                    Invoke("Deactive", 2f);
                    Transform boom = MyPool.SpawnObj("Bullets", "CanonBoomExplosion");
                    boom.position = target.transform.position;
                    boom.GetComponent<Explosion>().Init(damage, false, 1f);

                    target = null;
                }
            }else
            {
                startAngel += Time.deltaTime * direction * vRorate;
            }
        }


        transform.eulerAngles = Vector3.forward * startAngel;
        transform.position += transform.right * velocity * Time.deltaTime;
        
    }



    void Deactive()
    {
        MyPool.DespawnObj(poolName, transform);
    }
}
