/*
 * Floating orb of an InfernoTower. It waits at its spot under the tower and picks a random living
 * enemy from the tower's range. Once its one-second timer fills, it detaches from the tower,
 * hovers above the target and fires BarrackBullet shots. When the range is empty, it reattaches
 * and drifts back to its original local position. Update changes state, target and timeAttack
 * together every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class BallBeam : MonoBehaviour
{
    private enum STATE
    {
        IDLE,
        ATTACK,
    }

    public InfernoTower controller;

    /// <summary>
    /// Local position captured in Start; the orb eases back to it whenever no enemies are in range.
    /// </summary>
    Vector3 originalPosition;
    Transform parent;
    Vector3 hoverPosition;
    Vector3 lastPos;

    STATE state;
    public float timeAttack;

    EnemyBase target;
    void Start()
    {
        parent = transform.parent;
        state = STATE.IDLE;
        originalPosition = transform.localPosition;
    }
    void Update()
    {
        transform.eulerAngles = Vector3.zero;
        // Scale shrinks as z grows: z of 0.2 gives 0.8 on each axis.
        transform.localScale = new Vector3(1, 1, 1) - new Vector3(1, 1, 1) * transform.position.z;
        if (state == STATE.IDLE)
        {
            if (controller.AttackRange.listEnemy.Count > 0)
            {
                if (target == null)
                {
                    // Only enemies that are not dead are candidates, and one is chosen at random
                    // rather than the nearest.
                    List<EnemyBase> livingEnemies = new List<EnemyBase>();
                    for (int i = 0; i < controller.AttackRange.listEnemy.Count; i++)
                    {
                        if (!controller.AttackRange.listEnemy[i].IsDeath())
                        {
                            livingEnemies.Add(controller.AttackRange.listEnemy[i]);
                        }
                    }
                    if (livingEnemies.Count > 0)
                    {
                        target = livingEnemies[Random.Range(0, livingEnemies.Count)];
                    }
                }
                else
                {
                    if ((!controller.AttackRange.listEnemy.Contains(target)) || (target.IsDeath()))
                    {
                        target = null;
                    }
                }
            }
            else
            {
                target = null;
                // Restores the parent saved in Start, because entering the attack state set the
                // parent to null.
                if (transform.parent == null)
                {
                    transform.parent = parent;
                }
                transform.localPosition = Vector3.Lerp(transform.localPosition, originalPosition, 2 * Time.deltaTime);
            }
        }
        else
        {
            if ((!controller.AttackRange.listEnemy.Contains(target)) || (target.IsDeath()))
            {
                target = null;
                state = STATE.IDLE;
            }
            else
            {
                // The orb eases toward the hover point at four times frame time and only fires
                // once it is within 0.1 units of it.
                if (Vector2.Distance(transform.position, hoverPosition) > 0.1f)
                {
                    transform.position = Vector3.Lerp(transform.position, hoverPosition, Time.deltaTime * 4);
                }
                else
                {
                    if (!target.IsDeath())
                    {
                        if (timeAttack > 1)
                        {
                            Attack();
                        }
                        // The hover point moves only after the target has travelled more than 1
                        // unit, so the orb ignores small steps.
                        if (Vector2.Distance(lastPos, target.transform.position) > 1)
                        {
                            lastPos = target.transform.position;
                            hoverPosition = lastPos + Vector3.up * (Random.Range(0.5f, 1)) + Vector3.right * Random.Range(-0.5f, 0.5f);
                        }
                    }
                    else
                    {
                        target = null;
                        state = STATE.IDLE;
                    }
                }
            }
        }
        // timeAttack counts up to 1 second and then stops. Attack resets it to 0, so shots are at
        // least about a second apart.
        if (timeAttack < 1f)
        {
            timeAttack += Time.deltaTime;
        }
        else
        {
            // Switching to attack detaches the orb so it moves in world space. It then sets a
            // hover point 0.5 to 1 units above the target and up to 0.5 units to either side.
            if (target != null && !target.IsDeath() && state == STATE.IDLE)
            {
                state = STATE.ATTACK;
                transform.parent = null;
                lastPos = target.transform.position;
                hoverPosition = lastPos + Vector3.up * (Random.Range(0.5f, 1)) + Vector3.right * Random.Range(-0.5f, 0.5f);
            }
        }
    }

    void OnMoveDone()
    {
        if (target != null && !target.IsDeath())
        {
            Attack();
        }
        else
        {
            target = null;
            state = STATE.IDLE;
        }
    }

    void Attack()
    {
        var bullet = MyPool.SpawnObj("Bullets", "BarrackBullet", transform.position, Quaternion.identity);
        // Damage is a random integer from 120 to 179, because integer Random.Range excludes its
        // upper bound.
        bullet.GetComponent<BarrackBullet>().Init(Random.Range(120, 180), target, "Pow");

        timeAttack = 0;
    }

    void ReturnIdle()
    {
        state = STATE.IDLE;
    }
}
