/*
 * Area blast that damages whatever enters its trigger during the 0.1 s the collider stays on after
 * Init. Enemies take damage directly. Objects tagged House get a TakeDamage message, such as the
 * one PoisonHouse defines.
 */
using UnityEngine;

public class RocketExplosion : MonoBehaviour
{
    int damage;
    float timeStun = 1;

    public void Init(int _damage)
    {
        damage = _damage;

        GetComponent<Collider2D>().enabled = true;
        Invoke("HideCollider", 0.1f);
        timeStun = -timeStun;
        // The integer Random.Range(0, 2) yields 0 or 1, so the blast is mirrored half the time.
        transform.localEulerAngles = Vector3.up * 180f * Random.Range(0, 2);
        SoundManager.PlaySound("rocket_impact");
    }

    public void HideCollider()
    {
        GetComponent<Collider2D>().enabled = false;
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        EnemyBase aEnemy = col.GetComponent<EnemyBase>();
        if (aEnemy != null)
        {
            aEnemy.TakeDamage(damage, SoundText.TEXT.MAX, 0);
        }
        else if (col.tag == "House")
        {
            col.gameObject.SendMessage("TakeDamage", damage);
        }
    }
}
