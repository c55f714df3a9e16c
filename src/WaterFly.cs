/*
 * Flying enemy that, on death, drops its sprite and then spawns an explosion whose damage is a
 * share of its max health.
 */
using UnityEngine;

public class WaterFly : EnemyBase
{
    /// <summary>
    /// Share of healthMax, truncated to int. Example: healthMax 300 at 0.5 gives a 150-damage
    /// explosion.
    /// </summary>
    public float explosionDamage = 0.5f;

    protected override void OnChangeState()
    {
        base.OnChangeState();
        if (State == STATE.DEATH)
        { 
            LeanTween.moveLocalY(anim.gameObject, -0.08f, 0.3f).setEase(LeanTweenType.easeInQuad).setOnComplete(() =>
            {
                Transform explosion = MyPool.SpawnObj("World2", "SplammerExplosion", transform.position, Quaternion.identity);
                explosion.GetComponent<EnemyExplosion>().Init((int)(unitBody.healthMax * explosionDamage));
                anim.gameObject.SetActive(false);
            });
        }
    }

	public override void Init(string pathName, EnemyData aData = null, int index = 0, bool includeCoin = true)
	{
		base.Init(pathName, aData, index, includeCoin);
		// Undoes the death tween's drop and the hide done in its callback.
		anim.transform.localPosition = new Vector3(0.07f, 0.5f, 0f);
        anim.gameObject.SetActive(true);
	}
}
