using UnityEngine;

/// <summary>
/// The cave of a map's monster: once the waves have started, it sends a MonsterBullet every
/// timeSpawn seconds, which flies back to the cave after its hit.
/// </summary>
public class MonsterCave : MonoBehaviour
{
    public float timeSpawn;
    float timeCount;

    void Update()
    {
        if (WaveManager.Instance.IsStart)
        {
            timeCount += Time.deltaTime;
            if (timeCount >= timeSpawn)
            {
                timeCount = 0;
                MyPool.SpawnObj("World1", "MonsterBullet", transform.position, Quaternion.identity).GetComponent<MonsterBullet>().Init(transform);
            }
        }
    }
}
