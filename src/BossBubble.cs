/*
 * Flies a boss-launched bubble to a randomly offset point on a waypoint path, then bursts it. The
 * burst spawns an explosion effect, returns the bubble to its pool, spawns enemies at the landing
 * spot and damages nearby soldiers and heroes. Init must be called each time the pooled object is
 * reused. It starts the tweens whose completion triggers OnCompleteMove, which then calls Deploy.
 */
using UnityEngine;
using Mr1;

public class BossBubble : MonoBehaviour {

	public string poolName = "Bullets";
	public string effects = "CanonBoomExplosion";

	public float tMax;              // quãng đường
	public float g;                 // gia tốc

	public Vector3 target;

	int damage;
	Vector3 currentPos;

	public Transform shadow;
	public Transform bubbleImage;

	int pathIndex;
	int pathGroup;

	BubbleSlot bubble;

	public void Init(BubbleSlot aBubble, int _pathGroup, int _pathIndex, int pDamage){		
		pathIndex = _pathIndex;
		pathGroup = _pathGroup;
		bubble = aBubble;
		damage = pDamage;

		// The path name is "path" plus (group*4 + 1..4), since Random.Range(1,5) excludes 5; e.g.
		// group 2 picks path9 to path12. The point at pathIndex is shifted by up to 0.25 in x and
		// y.
		target = WaypointManager.instance.GetPathData ("path" + (_pathGroup * 4 + Random.Range(1,5))).linePoints [_pathIndex] + new Vector3 (Random.Range(-0.25f, 0.25f), Random.Range(-0.25f, 0.25f), 0);
		bubbleImage.localPosition = Vector3.zero;
		shadow.localScale = new Vector3 (1f, 1f,1f);
		LeanTween.moveLocalY (bubbleImage.gameObject, 30f, 0.3f);
        LeanTween.move(gameObject, target, 3f).setEase(LeanTweenType.easeInOutQuad);
        LeanTween.scale (shadow.gameObject, new Vector3(2f,2f,2f), 3f).setOnComplete (OnCompleteMove).setEase(LeanTweenType.easeInQuad);

		transform.localScale = new Vector3 (0.1f,0.1f,0.1f);
		LeanTween.scale (gameObject, new Vector3 (0.3f,0.3f,0.3f), 0.5f);
	}

	void OnCompleteMove()
	{		
		LeanTween.moveLocalY (bubbleImage.gameObject, 0f, 0.2f);
		Invoke ("Deploy", 0.2f);
	}

	void Deploy(){
        bubbleImage.localPosition = Vector3.up * 30f;
        Transform effect = MyPool.SpawnObj ("BOSS2", effects);
		effect.position = target + Vector3.up * -0.4f;

		MyPool.DespawnObj(poolName, transform);
		SoundManager.PlaySound ("canon_boom_explosion");

		SpawnEnemy();

		// Only units tagged soldier or Hero that are closer than 0.5 units to the bubble's
		// position take damage.
		for (int i = 0; i < UnitBody.listBody.Count; i++) {
			if (UnitBody.listBody [i].tag == "soldier" || UnitBody.listBody [i].tag == "Hero") {
				if (Vector2.Distance (UnitBody.listBody[i].transform.position, transform.position) < 0.5f) {
					UnitBody.listBody [i].TakeDamage (damage, 0, null);
				}
			}
		}

	}

	void SpawnEnemy(){
		for (int i = 0; i < bubble.number; i++) {

			int pathNumber = pathGroup * 4 + Random.Range(1,5);

			Vector3 spawnPos = target + new Vector3 (Random.Range (-0.25f, 0.25f), Random.Range (-0.25f, 0.25f), 0);
			Transform enemy = MyPool.SpawnObj ("Enemy", bubble.type.ToString(), spawnPos, Quaternion.identity);
			// Each spawned enemy starts at the same pathIndex as the landing point, on its own
			// randomly chosen path of the group.
			enemy.GetComponent<EnemyBase> ().Init ("path" + pathNumber, null, pathIndex,true);
			enemy.position = spawnPos;

			WaveManager.Instance.listEnemies.Add (enemy.GetComponent<EnemyBase>());

		}
	}
}
