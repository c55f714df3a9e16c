/*
 * Drives the game-over panel. On start it freezes the game and logs the run's rocket and
 * reinforcement calls, wave and hero level. It then picks one hint and, for some hints, a button
 * action. The buttons share an isClickBt guard so only the first tap acts, and each restores the
 * time scale before loading another scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;

public class GameOver : MonoBehaviour
{

    bool isClickBt;
    public Text guide;
    System.Action actionClick;
    public Text buttonText;
    // Use this for initialization
    void Start()
    {
        Time.timeScale = 0;
        Constant.LogAnalytics(Application.loadedLevelName, "gameover", "call rocket: " + GameManager.instance.rocketCount, 0);
        Constant.LogAnalytics(Application.loadedLevelName, "gameover", "call reforcement: " + GameManager.instance.reforcementCount, 0);
        Constant.LogAnalytics(Application.loadedLevelName, "gameover", "current wave: " + WaveManager.Instance.CurrentWave, 0);
        if (GameManager.instance.mainHero != null)
            Constant.LogAnalytics(Application.loadedLevelName, "gameover", GameManager.instance.mainHero.heroType + " lv" + GameManager.instance.mainHero.Level, 0);
        Constant.LogFirebaseEvent(Application.loadedLevelName, new Parameter("Status", "game_over"));

        //Gameover guide
        int star = 0;
        // Sum of stars on every level before the current one.
        for (int i = 1; i < LevelInfo.selectedLevel; i++)
        {
            star += Constant.GetLevelStars(i);
        }
        // Hints are checked in priority order, and only the first match applies.
        if (UpgradeRoom.current_points >= 2)
        {
            guide.text = "*You may need to upgrade towers by using upgrade points.\nYour current points: " + UpgradeRoom.current_points;
            buttonText.text = "Upgrade towers";
            actionClick = UpgradeClick;
        }
        else if (star < (LevelInfo.selectedLevel - 1) * 3 - 3)
        {
            // Reached when earlier levels fall more than 3 stars short of the maximum; e.g. on
            // level 5 the four earlier levels allow 12, so fewer than 9 stars.
            guide.text = "*Your towers may not stronger enough.\nYou can get more upgrade points by achieve 3 stars";
        }
        else if (GameManager.instance.gameMode == 1)
        {
            // In game mode 1 the chain ends here, so with items in stock no hint or action is set
            // and the guide text stays unchanged.
            if (ButtonGameItem.instance.itemCount <= 0)
            {
                guide.text = "*Use items will help you blast monsters.";
                buttonText.text = "Item shop";
                actionClick = ItemShopClick;
            }
        }
        else if (ButtonGameItem.instance.itemCount <= 0)
        {
            guide.text = "*Use items will help you blast monsters.";
            buttonText.text = "Item shop";
            actionClick = ItemShopClick;
        }
        else if (!Constant.IsDoneLevel(LevelInfo.selectedLevel))
        {
            guide.text = "*You can change game mode in setting to reduce difficulty.";
        }
        SoundManager.PlaySound("GameOver");
        SoundManager.StopSound("bg");
    }

    public void OnMoreHeroes()
    {
        if (!isClickBt)
        {
            // With no hint action chosen, the button falls back to MoreHeroClick.
            if (actionClick != null)
            {
                actionClick();
            }
            else
            {
                MoreHeroClick();
            }
            // Start set timeScale to 0, and it stays global across scene loads, so it is restored
            // before leaving.
            Time.timeScale = 1;
            LoadingController.instance.Close("MapSelect");
            isClickBt = true;
            SoundManager.PlaySound("touch");
        }
    }

    void ItemShopClick()
    {
        // Sets the value MapController reads as firstIndex when MapSelect loads.
        MapController.firstIndex = 3;
    }

    void UpgradeClick()
    {
        MapController.firstIndex = 2;
    }

    void MoreHeroClick()
    {
        MapController.firstIndex = 1;
    }

    public void OnRestarts()
    {
        if (!isClickBt)
        {
            Time.timeScale = 1;
            LoadingController.instance.Close(Application.loadedLevelName);
            Constant.LogAnalytics(Application.loadedLevelName, "gameover", "replay", 0);
            isClickBt = true;
            SoundManager.PlaySound("touch");
        }
    }

    public void OnQuit()
    {
        if (!isClickBt)
        {
            Time.timeScale = 1;
            LoadingController.instance.Close("MapSelect");
            Constant.LogAnalytics(Application.loadedLevelName, "gameover", "quit", 0);
            isClickBt = true;
            SoundManager.PlaySound("touch");
        }
    }
}
