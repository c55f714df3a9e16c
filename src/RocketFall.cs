/*
 * Rocket strike dropped on a point. Init sets the rocket count and damage from the rocket level
 * and starts a coroutine that launches rockets 0.2 s apart. Each rocket is tweened over one second
 * from above onto a small random spot near the point, where it spawns a RocketExplosion and
 * returns to the pool. Level 1 raises the count from 5 to 7, level 2 adds a RocketFlame effect at
 * each impact, and level 5 adds five more rockets aimed at random points on the map's paths. Each
 * launch coroutine shows the target marker when it starts and hides it when it finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mr1;

public class RocketFall : MonoBehaviour
{
    public GameObject targetIcon;
    int damage;
    int rocketNumber = 5;
    int level;

    void Start()
    {
        // The level used by the one-argument Init is read once, at Start.
        level = Constant.GetCurrentRocketLevel();
    }

    public void Init(Vector3 pos)
    {
        Init(pos, level);
    }

    public void Init(Vector3 pos, int pLevel)
    {
        transform.position = pos;
        rocketNumber = 5;
        if(pLevel >= 1)
        {
            rocketNumber = 7;
        }
        // pLevel indexes the damage table, so it must be within the table's bounds.
        damage = GameData.GetInstance().listValues.rocketDamage[pLevel];
        StartCoroutine(StartMissile(pLevel));
        if(pLevel >= 5)
        {
            StartCoroutine(StartMissileRamdom(pLevel));
        }
        SoundManager.PlaySound("rocket_call");
    }

    IEnumerator StartMissile(int pLevel)
    {
        targetIcon.SetActive(true);
        for(int i = 0; i < rocketNumber; i++)
        {
            Transform aRocket = MyPool.SpawnObj("Effects", "RocketSkill", transform);
            // Rockets start 11 units above the strike point and up to 5 units to either side, in
            // local space, and land within 0.3 units of it.
            aRocket.localPosition = new Vector3(Random.Range(-5f, 5f), 11, 0);
            Vector3 targetPos = new Vector3(Random.Range(-.3f, .3f), Random.Range(-.3f, .3f), 0);
            aRocket.eulerAngles = Vector3.forward * Constant.GetAngel(aRocket.localPosition, targetPos);
            LeanTween.moveLocal(aRocket.gameObject, targetPos, 1f).setEase(LeanTweenType.easeInQuad).setOnComplete(
                delegate () {
                    Transform aExplosion = MyPool.SpawnObj("Effects", "RocketExplosion", aRocket.position, Quaternion.identity);
                    aExplosion.GetComponent<RocketExplosion>().Init(damage);
                    if(pLevel >= 2)
                    {
                        Transform aFlame = MyPool.SpawnObj("Effects", "RocketFlame", aRocket.position, Quaternion.identity);
                        // Flames from these rockets get 6, while those from the random rockets get
                        // 5.
                        aFlame.GetComponent<HammerFire>().Init(6);
                    }
                    MyPool.DespawnObj("Effects", aRocket);
                }
            );
            yield return new WaitForSeconds(.2f);
        }
        targetIcon.SetActive(false);
    }

    IEnumerator StartMissileRamdom(int pLevel)
    {
        targetIcon.SetActive(true);
        // The loop runs five times. The index itself is not used for anything else.
        for (int i = rocketNumber; i < rocketNumber + 5; i++)
        {
            Transform aRocket = MyPool.SpawnObj("Effects", "RocketSkill", transform);
            aRocket.localPosition = new Vector3(Random.Range(-5f, 5f), 11, 0);
            Vector3 targetPos = new Vector3(Random.Range(-.3f, .3f), Random.Range(-.3f, .3f), 0);
            PathData aPath = WaypointManager.instance.pathList[Random.Range(0, WaypointManager.instance.pathList.Count)];
            // A random path, then a random point on it, in world space. For that reason, this
            // coroutine uses move rather than moveLocal.
            targetPos = aPath.linePoints[Random.Range(0, aPath.linePoints.Count)];
            aRocket.eulerAngles = Vector3.forward * Constant.GetAngel(aRocket.position, targetPos);
            LeanTween.move(aRocket.gameObject, targetPos, 1f).setEase(LeanTweenType.easeInQuad).setOnComplete(
                delegate () {
                    Transform aExplosion = MyPool.SpawnObj("Effects", "RocketExplosion", aRocket.position, Quaternion.identity);
                    aExplosion.GetComponent<RocketExplosion>().Init(damage);
                    if (pLevel >= 2)
                    {
                        Transform aFlame = MyPool.SpawnObj("Effects", "RocketFlame", aRocket.position, Quaternion.identity);
                        aFlame.GetComponent<HammerFire>().Init(5);
                    }
                    MyPool.DespawnObj("Effects", aRocket);
                }
            );
            yield return new WaitForSeconds(.2f);
        }
        targetIcon.SetActive(false);
    }
}
