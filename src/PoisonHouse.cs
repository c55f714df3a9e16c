/*
 * Destructible spawner placed on the map. From Start it runs a loop that waits timeSpawn seconds
 * and, while the wave is running and not yet won, sends a SAND_FAST enemy down a path and
 * registers it with WaveManager. Its collider is switched on only once the wave starts, so it can
 * be hit only from then on. When TakeDamage brings health to zero or below, it hides itself, shows
 * a building slot in its place and releases a SAND_BIG enemy that carries no coins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PoisonHouse : MonoBehaviour
{
    public Transform spawnPosition;
    public int health;
    public int timeSpawn;
    public int wayIndex;
    public int pathIndex;
    public EnemyData.ENEMY_TYPE enemyType;
    public GameObject emptySlot;

    private bool isStart;
    public bool includeCoins = true;

    void Start()
    {
        transform.position = Constant.MapPosition(transform.position);
        StartCoroutine(StartSpawn());
        isStart = false;
    }

    void Update()
    {
        if (!isStart && WaveManager.Instance.IsStart)
        {
            isStart = true;
            GetComponent<CircleCollider2D>().enabled = true;
        }
    }

    IEnumerator StartSpawn()
    {
        yield return new WaitForSeconds(timeSpawn);
        if (WaveManager.Instance.IsStart && !WaveManager.Instance.CheckWin)
        {
            Transform aEnemy = MyPool.SpawnObj("Enemy", EnemyData.ENEMY_TYPE.SAND_FAST.ToString(), spawnPosition.position, Quaternion.identity);
            string pathName = "path" + wayIndex;
            // A negative wayIndex picks one of four paths at random. For -2, realIndex becomes 8,
            // and the integer Random.Range(5, 9) yields path5 to path8.
            if (wayIndex < 0)
            {
                int realIndex = Mathf.Abs(wayIndex) * 4;
                realIndex = Random.Range(realIndex - 3, realIndex + 1);
                pathName = "path" + realIndex;
            }
            aEnemy.GetComponent<EnemyBase>().Init(pathName, null, pathIndex, includeCoins);
            aEnemy.position = spawnPosition.position;
            WaveManager.Instance.listEnemies.Add(aEnemy.GetComponent<EnemyBase>());
            // The first time this enemy type appears, the introduction popup is shown and the type
            // is recorded as seen.
            if (Constant.IsNewEnemy(EnemyData.ENEMY_TYPE.SAND_FAST))
            {
                GameManager.instance.ShowNewEnemy(EnemyData.ENEMY_TYPE.SAND_FAST);
                Constant.SetDoneEnemy(EnemyData.ENEMY_TYPE.SAND_FAST);
            }
        }
        // The loop restarts itself after each pass, whether or not an enemy was spawned.
        StartCoroutine(StartSpawn());
    }

    public void TakeDamage(int damage)
    {
        //health 0 la ko co mau
        if (health > 0)
        {
            health -= damage;
            if (health <= 0)
            {
                StopCoroutine("StartSpawn");
                gameObject.SetActive(false);
                // The slot is detached before it is shown, because a child of the now inactive
                // house would stay hidden.
                emptySlot.transform.parent = null;
                emptySlot.SetActive(true);

                Transform aEnemy = MyPool.SpawnObj("Enemy", EnemyData.ENEMY_TYPE.SAND_BIG.ToString(), spawnPosition.position, Quaternion.identity);
                string pathName = "path" + wayIndex;
                if (wayIndex < 0)
                {
                    int realIndex = Mathf.Abs(wayIndex) * 4;
                    realIndex = Random.Range(realIndex - 3, realIndex + 1);
                    pathName = "path" + realIndex;
                }
                // The big enemy uses the same path choice but never carries coins.
                aEnemy.GetComponent<EnemyBase>().Init(pathName, null, pathIndex, false);
                aEnemy.position = spawnPosition.position;
                WaveManager.Instance.listEnemies.Add(aEnemy.GetComponent<EnemyBase>());

                // The explosion effect, sound and mission update mark the house as destroyed.
                MyPool.SpawnObj("World1", "GroundExplosion", transform.position, Quaternion.identity);
                SoundManager.PlaySound("building_explosion");
                if(MissionController.instance != null) {
                    MissionController.instance.OnMissionAction(MissionData.MISSION_ID.DESTROY_HOUSE);
                }
            }
        }
    }
}
