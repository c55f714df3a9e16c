/*
 * Holds inspector-set values such as a gem amount, hero level, selected hero type and a reset
 * flag; it has no behaviour of its own.
 */
using UnityEngine;

public class MobileChestData : MonoBehaviour {
    public int gemChest = 99999;
    public int levelHero;
    public HeroData.HERO_TYPE currentHeroSelected;
    public int numberLevelUnlock;
    public bool isResetData;
    public void Awake() {        
    }
}
