/*
 * Grows a sea bug stomach in steps. Every two seconds it bumps a counter and tweens the object's
 * scale up by 0.1. It switches sprite from step 7 and stops at step 9.
 */
using UnityEngine;

public class SeaBugStomach : MonoBehaviour {

	int pathIndex;
	int count;
	float timeCount;
	bool isExplosion;

	public Sprite[] seeBugSpr;
	public SpriteRenderer spr;
	public SpriteRenderer sprWater;

	public void Init(int _pathIndex){
		pathIndex = _pathIndex;
		count = 0;
		timeCount = 0;
		spr.transform.localScale = new Vector3 (0.2f,0.2f,0.2f);
		isExplosion = false;
		spr.sprite = seeBugSpr [0];
	}
	void Start () {
	Init(1);
	}
 
	void Update () {
		if (!isExplosion) {
			timeCount += Time.deltaTime;
			if (timeCount > 2) {
				count += 1;
				if(count >= 9){
					isExplosion = true;
				}else{
					if (count >= 7) {
						spr.sprite = seeBugSpr [1];
					}
					timeCount = 0;
					// Scale is 0.2 + 0.1 × count. For example, count 8 tweens to 1.0 over 0.3 s.
					LeanTween.scale (gameObject, new Vector3 (0.2f+0.1f*count, 0.2f+0.1f*count, 0.2f+0.1f*count), 0.3f);
				}
			}
		}
	}
}
