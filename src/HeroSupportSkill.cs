/*
 * Barrack skill that calls in a support hero dropped by a ship. Init reads the sub hero type and
 * locks the skill when none is set or when the current scene rules that type out. Otherwise it
 * pre-spawns the hero far off-screen and shows its icon. Deploy places the ship and the hero at
 * the chosen point and schedules SpawnHero half a second later; SpawnHero hurts and stuns nearby
 * enemies, then activates the hero. DoUpdate counts down the hero's lifetime and deactivates it
 * when that runs out.
 */
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public class HeroSupportSkill : BarrackSkill
{
	public Image imageHero;
	public SpriteAtlas atlasHero;
	public GameObject supportShip;
	HeroUnit supportHero;
	float timeExist;
	int heroSupportLevel;
	int supportHeroType;
	
	protected override void Init()
	{
		supportHeroType = Constant.GetSubHero();
		// The level is fixed at 5, so every level gate below (2, 3 and 5) passes.
		heroSupportLevel = 5;
		// Scenes whose name contains Map6 rule out type 2, and scenes containing Map11 rule out
		// type 3.
		if (Application.loadedLevelName.Contains("Map6") && supportHeroType == 2) {
			supportHeroType = -1;
		}
		if (Application.loadedLevelName.Contains("Map11") && supportHeroType == 3) {
			supportHeroType = -1;
		}
		timeCount = 0;
		timeMax = 10;
		// A negative type, whether it came from the source or from the scene checks above, locks
		// the skill and leaves supportHero unassigned.
		if (supportHeroType < 0) {
			isLock = true;
		} else {
			imageHero.sprite = atlasHero.GetSprite(((HeroData.HERO_TYPE)supportHeroType) + "_icon");
			// The hero is spawned at (2000, 2000), away from play, until Deploy moves it.
			GameObject heroObj = Instantiate(Resources.Load("Heroes/" + (HeroData.HERO_TYPE)supportHeroType), new Vector3(2000, 2000, 0), Quaternion.identity) as GameObject;
			supportHero = heroObj.GetComponent<HeroUnit>();
			supportHero.targetPoint.position = new Vector3(2000, 2000, 0);
			supportHero.autoInit = true;
			supportHero.isSupportHero = true;
		}
		if (lockImg != null) {
			lockImg.SetActive(isLock);
		}
	}

	public override void Deploy(Vector3 position)
	{
		supportShip.SetActive(true);
		supportShip.GetComponent<Animator>().Play("Fall", 0, 0);
		supportShip.transform.position = position;
		supportHero.model.position = position;
		supportHero.targetPoint.position = position;
		// SpawnHero runs 0.5 s later, once the ship's Fall animation has started.
		Invoke("SpawnHero", 0.5f);
		timeExist = 25;
		timeCount = timeMax;
		// With the level fixed at 5, the lifetime is 25 + 5 = 30 seconds.
		if (heroSupportLevel >= 3) {
			timeExist += 5;
		}
		if (MissionController.instance != null) {
			MissionController.instance.OnUseSupport(2);
		}
	}

	void SpawnHero()
	{
		if (heroSupportLevel >= 2) {
			//Damage each enemy in area
			for (int i = 0; i < WaveManager.Instance.listEnemies.Count; i++) {
				// Only enemies within 0.5 units of the landing point are hit.
				if (Vector2.Distance(WaveManager.Instance.listEnemies[i].transform.position, supportHero.model.position) < 0.5f) {
					if (supportHero.body == null) {
						// Without a body, the damage comes from hero data at the saved hero level;
						// either way it is tripled.
						WaveManager.Instance.listEnemies[i].TakeDamage(GameData.GetInstance().heroDic[((HeroData.HERO_TYPE)supportHeroType).ToString()].GetDamage(Constant.GetHeroLevel((HeroData.HERO_TYPE)supportHeroType)) * 3, SoundText.TEXT.MAX, 0);
					} else {
						WaveManager.Instance.listEnemies[i].TakeDamage(supportHero.body.damage * 3, SoundText.TEXT.MAX, 0);
					}
					if (heroSupportLevel >= 5) {
						WaveManager.Instance.listEnemies[i].InitStun(2);
					}
				}
			}
		}
		supportHero.Active();
		supportHero.Revive();
	}

	public override void DoUpdate()
	{
		if (timeExist > 0) {
			timeExist -= Time.deltaTime;
			// Crossing zero triggers the beam effect and deactivation once; timeExist then stays
			// at or below zero until the next Deploy.
			if (timeExist <= 0) {
				//Spawn sfx
				MyPool.SpawnObj("Effects", "YellowBeamUp", supportHero.model.position, Quaternion.Euler(Vector3.right * -90));
				supportHero.Deactive();
			}
		}
	}
}
