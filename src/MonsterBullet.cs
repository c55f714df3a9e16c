/*
 * A projectile that flies forward at constant speed while turning. For 0.1 s after Init it flies
 * on its start heading. It then picks a random UnitBody and steers toward it; on contact it deals
 * 100000 damage, spawns an explosion and reports the MONSTER_CAVE mission action. After a hit it
 * waits 0.3 s, then flies to endPoint and returns to the "World1" pool once within 0.08 units.
 * While no UnitBody exists it keeps its heading.
 */
using System;
using UnityEngine;

public class MonsterBullet : MonoBehaviour
{
    public float velocity = 10f;
    public float startAngel = 90f;
    public float angel;
    int direction = 1;
    float vRorate = 360;
    UnitBody target;
    bool isStart;
    bool isDone;
    Transform endPoint;
    float timeCount;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void Init(Transform pEndPoint) {
        // The integer Random.Range gives a start heading of 0 to 359 degrees.
        startAngel = UnityEngine.Random.Range(0, 360);
        vRorate = 360;
        transform.eulerAngles = Vector3.forward * startAngel;
        isStart = false;
        isDone = false;
        Invoke("Active", 0.1f);
        target = null;
        endPoint = pEndPoint;
        timeCount = 0;
    }

    public void Active() {
        isStart = true;
    }

    void FindEnemy() {
        if (target != null && target.Health <= 0) {
            target = null;
            vRorate = 360;
        }
        // The target is chosen at random. The bullet turns counterclockwise, toward increasing
        // angles, when the target lies to its right, and clockwise otherwise; this direction stays
        // fixed until the target changes.
        if (target == null && UnitBody.listBody.Count > 0) {
            target = UnitBody.listBody[UnityEngine.Random.Range(0, UnitBody.listBody.Count)];
            if (transform.position.x < target.transform.position.x) {
                direction = 1;
            }
            else
                direction = -1;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isDone) {
            // timeCount only runs after a hit, giving a 0.3 s coast before the bullet heads for
            // endPoint.
            if (timeCount > 0.3f) {
                angel = Constant.GetAngel(transform.position, endPoint.position);
                transform.eulerAngles = Vector3.forward * angel;
                transform.position += transform.right * velocity * Time.deltaTime;
                if (Vector2.Distance(transform.position, endPoint.position) < 0.08f) {
                    Deactive();                    
                }
            } else {
                timeCount += Time.deltaTime;
            }
            return;
        }
        
        if (isStart) {
            FindEnemy();
            if (target != null) {
                ForcusTarget(target.transform);
                if (Vector2.Distance(transform.position, target.transform.position) < 0.08f) {
                    isDone = true;
                    target.TakeDamage(100000, 0, null);
                    target = null;
                    MyPool.SpawnObj("World1", "MonsterBulletExplosion", transform.position, Quaternion.identity);
                    if (MissionController.instance != null)
                        MissionController.instance.OnMissionAction(MissionData.MISSION_ID.MONSTER_CAVE);
                }
            }
            else {
                startAngel += Time.deltaTime * direction * vRorate;
            }
        }        
        // This runs every frame until the hit, including before Active, so the bullet moves along
        // startAngel from its first frame.
        transform.eulerAngles = Vector3.forward * startAngel;
        transform.position += transform.right * velocity * Time.deltaTime;
    }

    public void ForcusTarget(Transform targetTransform) {
        angel = Constant.GetAngel(transform.position, targetTransform.position);
        // Both angles are brought into 0 to 360 before the 5-degree snap, so -30 becomes 330 and
        // the values compare like for like.
        if (angel < 0)
            angel += 360;
        if (startAngel < 0)
            startAngel += 360;
        if (startAngel > 360)
            startAngel -= 360;
        if (Mathf.Abs(startAngel - angel) <= 5) {
            startAngel = angel;
        } else {
            float curAngel = startAngel;
            startAngel += Time.deltaTime * direction * vRorate;
            // Turn speed rises by 90 degrees per second for every second spent off target; it
            // returns to 360 only when the target dies or on Init.
            vRorate += Time.deltaTime * 90;
            // The product is negative when the target angle lies between the old and new headings.
            // For example, angle 100, old 90 and new 104 give 10 × -4 < 0, so the heading snaps to
            // 100 instead of overshooting.
            if ((angel - curAngel)*(angel - startAngel) < 0) {
                startAngel = angel;
            }
        }
    }

    void Deactive() {
        MyPool.DespawnObj("World1", transform);
    }
}
