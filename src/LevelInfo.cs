using UnityEngine;

/// <summary>
/// Map-screen level launcher: remembers the chosen map in selectedLevel, which the level scene
/// reads, loads the "Map" + number scene, and saves the main and support hero picks.
/// </summary>
public class LevelInfo : MonoBehaviour {
    public static int selectedLevel;

    public void Init(int level) {
        selectedLevel = level;
        LoadingController.instance.Close("Map" + level);
    }

    public void OnSelectHero(HeroData.HERO_TYPE t) {
        Constant.SetSelectedHero((int)t);
    }

    public void OnSelectSubHero(HeroData.HERO_TYPE t) {
        Constant.SetSubHero((int)t);
    }
}
