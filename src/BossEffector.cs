/*
 * Marks an enemy as a boss while this component lives: it attaches a pooled BossEffect and tints
 * the enemy sprite red. On disable it returns the effect, restores white and removes itself.
 */
using UnityEngine;

public class BossEffector : MonoBehaviour {

	Transform effect;
	SpriteRenderer render;

	// Use this for initialization
	void Start () {
		effect = MyPool.SpawnObj ("Effects", "BossEffect", transform);		
		effect.localPosition = Vector3.zero;		
		EnemyBase enemy = GetComponent<EnemyBase> ();
		if (enemy != null) {
			SpriteRenderer sprite = enemy.anim.GetComponent<SpriteRenderer> ();
			if (sprite != null) {
				render = sprite;
				sprite.color = Color.red;
			}
		}
	}

	void OnDisable(){
		MyPool.DespawnObj ("Effects", effect);
		if (render != null) {
			render.color = Color.white;
		}
		Object.Destroy (this);
	}
}
