/*
 * Flies a projectile in a parabola to a target point over tMax seconds, then spawns an explosion
 * and poison at the spot and returns itself to the pool.
 */
using UnityEngine;

public class BossExplosionBullet : MonoBehaviour
{
    public float tMax;
    public float g;

    public Vector3 target;
    private float v0;
    private float vx;
    private float timecount;

    private Vector3 currentPos;

    public void Init(Vector3 pos)
    {
        target = pos;
        timecount = 0;

        // This is the vertical offset to the target.
        float deltaY = target.y - transform.position.y;

        // Solves v0·tMax − g·tMax²/2 = deltaY so the arc lands at the target height. With tMax 1,
        // g 2 and deltaY 0, v0 is 1 and the arc peaks 0.25 up at half time.
        v0 = (deltaY + tMax * tMax * g / 2) / tMax;
        // The x distance is covered evenly over tMax.
        vx = (target.x - transform.position.x) / tMax;

        timecount = 0;

        currentPos = transform.position;
    }

    private void Update()
    {
        if (timecount < tMax)
        {
            timecount += Time.deltaTime;

            currentPos += Vector3.right * vx * Time.deltaTime;

            transform.position = currentPos + Vector3.up * (v0 * timecount - Mathf.Pow(timecount, 2) * g / 2);
        }
        else
        {
            // This runs on the first frame after the flight time is used up.
            MyPool.SpawnObj("World1", "SandBossExplosion", transform.position, Quaternion.identity);
            MyPool.SpawnObj("World1", "SandBossPoison", transform.position, Quaternion.identity);
            MyPool.DespawnObj("World1", transform);
        }

        transform.position = Constant.MapPosition(transform.position);
    }
}
