/*
 * Area effect that burns every enemy inside its trigger. Enemies are tracked as they enter and
 * leave. Every 0.1 s each tracked enemy is set on fire and takes a tenth of the damage value.
 */
using UnityEngine;
using System.Collections.Generic;

public class HammerFire : MonoBehaviour
{
    public List<EnemyBase> listEnemy;
    int damage = 150;
    float tickTime;

    // Use this for initialization
    void Start()
    {
        listEnemy = new List<EnemyBase>();
    }

    public void Init(float time)
    {
        Invoke("Deactive", time);
        tickTime = 0;
    }

    void Deactive()
    {
        if (gameObject.activeInHierarchy)
        {
            // Clearing matters on deactivation because Start, which creates the list, runs only
            // once per object.
            listEnemy.Clear();
            gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        tickTime += Time.deltaTime;
        if (tickTime > 0.1f)
        {
            // Subtracting keeps the leftover time, so ticks average ten per second: 150 × 0.1 = 15
            // damage per tick, about 150 per second.
            tickTime -= 0.1f;
            for (int i = 0; i < listEnemy.Count; i++)
            {
                listEnemy[i].InitFire();
                listEnemy[i].TakeDamage((int)(damage * 0.1f), SoundText.TEXT.MAX);
            }
        }
    }

    protected void OnTriggerEnter2D(Collider2D col)
    {
        EnemyBase aEnemy = col.GetComponent<EnemyBase>();
        if (aEnemy != null)
        {
            // The Contains check keeps an enemy from being hit twice in one tick.
            if (!listEnemy.Contains(aEnemy))
            {
                listEnemy.Add(aEnemy);
            }
        }
    }

    protected void OnTriggerExit2D(Collider2D col)
    {
        EnemyBase aEnemy = col.GetComponent<EnemyBase>();
        if (aEnemy != null)
        {
            if (listEnemy.Contains(aEnemy))
            {
                listEnemy.Remove(aEnemy);
            }
        }
    }
}
