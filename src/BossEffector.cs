using UnityEngine;

public class BossEffector : MonoBehaviour {

	Transform effect;
	SpriteRenderer render;

	// Use this for initialization
	void Start () {
		effect = MyPool.SpawnObj ("Effects", "BossEffect", transform);		
		effect.localPosition = Vector3.zero;		
		EnemyBase emb = GetComponent<EnemyBase> ();
		if (emb != null) {
			SpriteRenderer ser = emb.anim.GetComponent<SpriteRenderer> ();
			if (ser != null) {
				render = ser;
				ser.color = Color.red;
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
