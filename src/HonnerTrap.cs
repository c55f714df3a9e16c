/*
 * Deals the damage set by Init to an EnemyBase each time its collider enters the trap's trigger.
 */
using UnityEngine;

public class HonnerTrap : MonoBehaviour
{
	int damage;
	
	public void Init(int pdamage)
	{
		damage = pdamage;
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		EnemyBase enemy = col.GetComponent<EnemyBase>();
		if (enemy != null)
		{
			enemy.TakeDamage(damage, SoundText.TEXT.MAX, 0);
		}
	}
}
