/*
 * Runs the settings and pause panel. Sound and music toggles mirror SoundManager and log
 * analytics. It also fills a mission list, and the buttons resume, restart or quit through
 * GameManager and LoadingController.
 */
using UnityEngine;
using Firebase.Analytics;

public class SettingController : MonoBehaviour {

	public Animator soundAnim;
	public Animator musicAnim;
	public Animator popup;
    public GameObject prefabMission;
    public GameObject grid;

	bool isMusic;
	bool isSound;

	void Start () {
		isMusic = SoundManager.IsMusic;
		isSound = SoundManager.IsSound;

		if (isMusic) {
			// Normalized time 1 jumps straight to the end of the clip, so the toggle shows its
			// state without animating.
			musicAnim.Play ("TurnOn",0,1);
		} else {
			musicAnim.Play ("TurnOff",0,1);
		}
		if (isSound) {
			soundAnim.Play ("TurnOn",0,1);
		} else {
			soundAnim.Play ("TurnOff",0,1);
		}

        // One tag is made per mission. They are built only in Start, so the list is filled once.
        if (grid != null)
        {
            for (int i = 0; i < MissionController.instance.ListMission.Count; i++)
            {
                var missionTag = Instantiate(prefabMission, grid.transform);
                missionTag.SetActive(true);
                missionTag.GetComponent<MissionTag>().Init(MissionController.instance.ListMission[i]);
            }
        }
	}

	/// <summary>
	/// Runs before Start on the first enable, while both flags still default to false. Start then
	/// sets the correct poses.
	/// </summary>
	void OnEnable(){
		if (isMusic) {
			musicAnim.Play ("TurnOn",0,1);
		} else {
			musicAnim.Play ("TurnOff",0,1);
		}
		if (isSound) {
			soundAnim.Play ("TurnOn",0,1);
		} else {
			soundAnim.Play ("TurnOff",0,1);
		}

		if (popup != null) {
			popup.Play ("play", 0, 0);
		}
    }

    public void SwitchSound()
    {
		isSound = SoundManager.SwitchSound ();

		if (isSound) {
			// Normalized time 0 plays the switch animation from its start.
			soundAnim.Play ("TurnOn",0,0);
            Constant.LogAnalytics("Setting", "select", "sound_on", 0);
        } else {
			soundAnim.Play ("TurnOff",0,0);
            Constant.LogAnalytics("Setting", "select", "sound_off",0);
        }
		SoundManager.PlaySound ("touch");
    }

    public void SwitchMusic()
    {
		isMusic = SoundManager.SwitchMusic ();

		if (isMusic) {
			musicAnim.Play ("TurnOn",0,0);
			// Restarts the track that fits the current scene: the map music in MapSelect and the
			// battle music elsewhere.
			if (Application.loadedLevelName == "MapSelect") {
				SoundManager.PlayMusic ("map_bg");
			} else {
				SoundManager.PlayMusic ("bg");
			}
			Constant.LogAnalytics("Setting", "select", "music_on",0);
        } else {
			musicAnim.Play ("TurnOff",0,0);
            Constant.LogAnalytics("Setting", "select", "music_off",0);
        }
		SoundManager.PlaySound ("touch");
    }
		
    public void OnResume()
    {
        gameObject.SetActive(false);
        GameManager.instance.OnPause(false);
		SoundManager.PlaySound ("touch");
    }

    public void OnRestart()
    {
        // Time scale is set back to 1 before the scene is closed, here and in OnQuit.
        Time.timeScale = 1;
		LoadingController.instance.Close(Application.loadedLevelName);
        Constant.LogFirebaseEvent(Application.loadedLevelName, new Parameter[]
        {
            new Parameter("Status","replay")
        });
		SoundManager.PlaySound ("touch");
    }

	public void OnQuit(){
		Time.timeScale = 1;
		LoadingController.instance.Close("MapSelect");
	}

	public void OnPause(){
		GameManager.instance.OnPause(true);
		gameObject.SetActive (true);
	}

}
