/*
 * Drives the start menu. Start registers the static instance, wipes PlayerPrefs when the stored
 * version is not "1.0", logs analytics, increments the play counter and shows the ready prompt
 * after three seconds. Normal and Impossible store the chosen mode and then call StartGame, which
 * logs the mode and hands control to the story controller. Escape toggles the exit popup.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;

public class MenuController : MonoBehaviour {
    public static MenuController instance;
    public GameObject ready;
    public GameObject gameMode;
    public LoadingController loading;
    public StoryController storyControl;
    public GameObject exitPopup;
    // Use this for initialization
    void Start() {
        instance = this;
        // The wipe clears every pref, including play_count; the version is then stored, so the
        // wipe happens only once.
        if (Constant.GetStringPref("version", string.Empty) != "1.0") {
            PlayerPrefs.DeleteAll();
            Constant.SetStringPref("version", "1.0");
        }
        Invoke("Ready",3);
        Constant.LogAnalytics("Splash", "information", "active user", 0);

        int playCount = Constant.GetIntPref("play_count", 0);
        playCount++;
        Constant.SetIntPref("play_count", playCount);
        Constant.LogUserProperty("Play_count", playCount.ToString());
    }


    void Ready() {        
        ready.SetActive(true);
    }

    public void OnStart() {
        // The prompt only reacts after Ready has shown it, and only on the frame the mouse is
        // released. Disabling the component afterwards also stops the Escape handling in Update.
        if (ready.activeInHierarchy && Input.GetMouseButtonUp(0)) {
            StartGame();
            enabled = false;
        }
    }

    public void Normal() {
        Constant.SetIntPref("game_mode", (int)GAME_MODE.NORMAL);
        StartGame();
    }

    public void Impossible() {
        Constant.SetIntPref("game_mode", (int)GAME_MODE.IMPOSSIBLE);
        StartGame();
    }

    void StartGame() {
        // Any mode value other than 1 is logged as hard mode.
        if (Constant.GetGameMode() == 1)
            Constant.LogAnalytics("Splash", "information", "normal mode", 0);
        else
            Constant.LogAnalytics("Splash", "information", "hard mode", 0);

        storyControl.Active();
    }

    private void Update() {
        if (Input.GetKeyUp(KeyCode.Escape)) {
            if (!exitPopup.activeInHierarchy) {
                exitPopup.SetActive(true);
            } else {
                exitPopup.SetActive(false);
            }
        }
    }
}
