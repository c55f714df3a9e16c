/*
 * A lobbed shell that reaches its target in exactly tMax seconds along a gravity arc. When the
 * time runs out, it spawns a pooled explosion at the target and despawns itself.
 */
using UnityEngine;

public class CanonBoom : MonoBehaviour
{
	public float tMax;
	public float g;
	private Vector3 target;
	private float v0;
	private float vx;
	private float timecount;
	public Sprite[] listImg;
	private int damage;
	public string poolName = "Bullets";
	public string effects = "CanonBoomExplosion";
	private Vector3 currentPos;
	public void Init(int pDamage, Vector3 pos, int level)
	{
		GetComponent<SpriteRenderer>().sprite = listImg[level];
		damage = pDamage;
		target = pos;
		timecount = 0f;
		float dy = target.y - transform.position.y;
		// v0 solves dy = v0·t − g·t²/2 at t = tMax. For example, with tMax 1, g 10 and dy 0, v0 is
		// 5 and the shell peaks 1.25 units up at t 0.5.
		v0 = (dy + tMax * tMax * g * 0.5f) / tMax;
		// The x distance is covered evenly over tMax.
		vx = (target.x - transform.position.x) / tMax;
		timecount = 0f;
		currentPos = transform.position;
		GetComponent<Rigidbody2D>().AddTorque(Random.Range(-500f, 500f));
	}

	private void Update()
	{
		if (timecount < tMax)
		{
			timecount += Time.deltaTime;
			// currentPos moves only in x and keeps the launch height. The vertical arc is added on
			// top of it each frame.
			currentPos += Vector3.right * vx * Time.deltaTime;
			transform.position = currentPos + Vector3.up * (v0 * timecount - Mathf.Pow(timecount, 2f) * g * 0.5f);
		}
		else
		{
			Transform explosion = MyPool.SpawnObj(poolName, effects);
			// timecount can overshoot tMax by one frame, so the explosion is placed on the exact
			// target, not on the shell.
			explosion.position = target;
			// From canon level 5, 30% of explosions use the alternate Init arguments (true, 0.5f).
			if (GameManager.instance.canonLevel >= 5)
			{
				if (Constant.HasChance(0.3f))
				{
					explosion.GetComponent<Explosion>().Init(damage, true, 0.5f);
				}
				else
				{
					explosion.GetComponent<Explosion>().Init(damage, false, 1f);
				}
			}
			else
			{
				explosion.GetComponent<Explosion>().Init(damage, false, 1f);
			}
			MyPool.DespawnObj(poolName, transform);
			SoundManager.PlaySound("canon_boom_explosion");
		}
		// The position goes through Constant.MapPosition every frame, including the frame that
		// despawns the shell.
		transform.position = Constant.MapPosition(transform.position);
	}
}
