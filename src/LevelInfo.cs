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
        FillHeroRows();
    }

    /// <summary>
    /// Drops the rows' old buttons and adds one per unlocked hero to each; the hero room calls it
    /// on closing, so a hero unlocked there can be picked at once.
    /// </summary>
    public void FillHeroRows() {
        foreach (Transform row in new[] { heroRow, subHeroRow }) {
            foreach (Transform old in row) {
                Destroy(old.gameObject);
            }
        }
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
