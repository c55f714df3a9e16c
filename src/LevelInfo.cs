using UnityEngine;
using UnityEngine.U2D;

/// <summary>
/// Map-screen level launcher: remembers the chosen map in selectedLevel, which the level scene
/// reads, loads the "Map" + number scene, and saves the main and support hero picks made on the
/// rows of hero buttons it fills with the unlocked heroes.
/// </summary>
public class LevelInfo : MonoBehaviour {
    public static int selectedLevel;
    public Transform heroRow, subHeroRow;
    public ButtonHeroSelect heroButton, subHeroButton;
    public SpriteAtlas heroAtlas;

    void Start() {
        foreach (HeroData.HERO_TYPE t in System.Enum.GetValues(typeof(HeroData.HERO_TYPE))) {
            if (Constant.IsUnlockHero(t)) {
                AddHeroButton(heroButton, heroRow, t, false);
                AddHeroButton(subHeroButton, subHeroRow, t, true);
            }
        }
    }

    void AddHeroButton(ButtonHeroSelect prefab, Transform row, HeroData.HERO_TYPE t, bool sub) {
        ButtonHeroSelect b = Instantiate(prefab, row);
        b.controller = this;
        b.Init(heroAtlas.GetSprite(t + "_icon"), t, sub);
    }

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
