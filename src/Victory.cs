/*
 * Runs the victory screen after a map is won. Start records the result: mission checks, stars and
 * level progress saved through Constant, analytics, and hero unlocks on Map6 and Map11. It then
 * starts DrawStar, which reveals the stars one by one, lists finished missions and sets canCount.
 * From then on Update counts gems, exp and kills up to their totals and then shows the buttons. A
 * reward ad watched through X2Gem adds the game's gems a second time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Firebase.Analytics;
public class Victory : MonoBehaviour
{

    public GameObject[] stars;
    public Animator anim;

    public GameObject content;
    public GameObject board;

    public Text txtGems;
    public Text txtKill;
    public Text txtExp;
    public Text txtHero;
    public Image icon;

    public GameObject bts;

    public GameObject btX2Gem;

    public GameObject bgMission;
    public GameObject bgStars;

    public GameObject prefabMissionTag;

    /// <summary>
    /// Values shown during the count-up, rising toward CoinManager's GemGame and the main hero's
    /// ExpAcquire and Kill.
    /// </summary>
    float countGem;
    float countKill;
    float countExp;
    /// <summary>
    /// Set by DrawStar once missions are listed; Update does nothing before then and clears it when
    /// gems reach their total.
    /// </summary>
    bool canCount = false;

    // Use this for initialization
    void Start()
    {
        // Time scale is reset so that DrawStar's WaitForSeconds, which uses scaled time, runs at
        // normal speed.
        Time.timeScale = 1;
        int star = GameManager.instance.GetStars();

        if (MissionController.instance != null)
        {
            // Missions are credited only when a MissionController exists; the hero-alive checks
            // below also need it.
            MissionController.instance.OnClearMap(star);
            //Check not barrac;
            if (!GameManager.instance.useBarrack)
                MissionController.instance.OnMissionAction(MissionData.MISSION_ID.NO_BARRACK);

            //Check no lose heart
            if (GameManager.instance.heart >= 20)
                MissionController.instance.OnMissionAction(MissionData.MISSION_ID.NO_LOST_HEART);
        }
        if (LevelInfo.selectedLevel == 6)
        {
            // On map 6, NOVA_LIVE is credited only if a Nova is found in the scene and IsDie is
            // false; map 11 does the same for Podi and PODI_LIVE.
            Nova hero = FindObjectOfType<Nova>();
            if (hero != null && hero.IsDie == false)
                if (MissionController.instance != null)
                    MissionController.instance.OnMissionAction(MissionData.MISSION_ID.NOVA_LIVE);
        }
        else if (LevelInfo.selectedLevel == 11)
        {
            Podi hero = FindObjectOfType<Podi>();
            if (hero != null && hero.IsDie == false)
                if (MissionController.instance != null)
                    MissionController.instance.OnMissionAction(MissionData.MISSION_ID.PODI_LIVE);
        }
        // NOVA_LIVE belongs to map 6 alone, where the check above credits it only while Nova lives.
        if (MissionController.instance != null && LevelInfo.selectedLevel != 6)
            MissionController.instance.OnMissionAction(MissionData.MISSION_ID.NOVA_LIVE);

        anim.Play("play", 0, 0.0f);
        txtGems.text = "0";


        if (GameManager.instance.mainHero != null)
        {
            txtHero.text = GameManager.instance.mainHero.heroType.ToString();
            icon.sprite = GameManager.instance.mainHero.icon;
            Constant.LogAnalytics(Application.loadedLevelName, "victory", GameManager.instance.mainHero.heroType + " lv" + GameManager.instance.mainHero.Level, 0);
        }
        txtExp.text = "Exp: 0";
        txtKill.text = "Kill: 0";


        StartCoroutine(DrawStar(star));

        Constant.SetDoneGameMode(LevelInfo.selectedLevel);
        Constant.SetlevelStars(LevelInfo.selectedLevel, star);

        // Progress advances only when the won level is the newest unlocked one, so replaying an
        // older level does not move it.
        if (Constant.GetCurrentLevel() == LevelInfo.selectedLevel)
            Constant.SetCurrentLevel(LevelInfo.selectedLevel + 1);

        Constant.LogAnalytics(Application.loadedLevelName, "victory", "star: " + star, 0);
        Constant.LogAnalytics(Application.loadedLevelName, "victory", "health: " + GameManager.instance.heart, 0);
        Constant.LogAnalytics(Application.loadedLevelName, "victory", "gem: " + CoinManager.instance.GemGame, 0);
        Constant.LogAnalytics(Application.loadedLevelName, "victory", "call rocket: " + GameManager.instance.rocketCount, 0);
        Constant.LogAnalytics(Application.loadedLevelName, "victory", "call reforcement: " + GameManager.instance.reforcementCount, 0);
        Constant.LogFirebaseEvent(Application.loadedLevelName, new Parameter("Status", "victory"), new Parameter("Stars", star));

        // Heroes are unlocked by scene name, while the mission checks above use
        // LevelInfo.selectedLevel.
        if(Application.loadedLevelName == "Map6")
        {
            if (!Constant.IsUnlockHero(HeroData.HERO_TYPE.NOVA))
                Constant.UnlockHero(HeroData.HERO_TYPE.NOVA);
        }
        else if (Application.loadedLevelName == "Map11")
        {
            if (!Constant.IsUnlockHero(HeroData.HERO_TYPE.PODI))
                Constant.UnlockHero(HeroData.HERO_TYPE.PODI);
        }

        // The double-gem button appears only if AdManager reports an ad ready when the screen
        // opens.
        btX2Gem.SetActive(AdManager.IsReady());
        SoundManager.PlaySound("Victory");

        SoundManager.StopSound("bg");
    }
    public void ShakeCamera()
    {
        CameraShake.instance.ShakeCamera(0.7f, 0.1f);
    }

    public void X2Gem()
    {
        // The button is hidden before the ad plays, and within this class only Start shows it, so
        // the reward can be asked for once per screen.
        btX2Gem.SetActive(false);
        AdManager.ShowRewardVideo(OnCompleteAds);
    }

    /// <summary>
    /// Adds GemGame a second time, which is the doubling, and ends the count-up so the totals and
    /// buttons are shown at once.
    /// </summary>
    void OnCompleteAds()
    {
        CoinManager.instance.AddGem(CoinManager.instance.GemGame);
        countGem = CoinManager.instance.GemGame;
        txtGems.text = CoinManager.instance.GemGame.ToString();
    }

    /// <summary>
    /// star must not exceed stars.Length, since stars[i] is indexed for each earned star. With 2
    /// stars: a 1.5 s wait, all slots shown, two stars lit 0.2 s apart, then play1 and 0.5 s more
    /// before missions and counting begin.
    /// </summary>
    IEnumerator DrawStar(int star)
    {
        yield return new WaitForSeconds(1.5f);
        for (int i = 0; i < stars.Length; ++i)
            stars[i].transform.parent.gameObject.SetActive(true);
        for (int i = 0; i < star; ++i)
        {
            stars[i].SetActive(true);
            yield return new WaitForSeconds(0.2f);
        }
        anim.Play("play1", 0, 0.0f);
        yield return new WaitForSeconds(0.5f);
        bgMission.SetActive(true);
        GetMission();
        canCount = true;
    }

    /// <summary>
    /// Clones prefabMissionTag under the template's own parent for each mission whose status is not
    /// PROGRESSING, and activates each clone.
    /// </summary>
    void GetMission()
    {
        for (int i = 0; i < MissionController.instance.ListMission.Count; ++i)
        {
            if (MissionController.instance.ListMission[i].status != MissionData.MISSION_STATUS.PROGRESSING)
            {
                GameObject missionTag = Instantiate(prefabMissionTag, prefabMissionTag.transform.parent);
                missionTag.SetActive(true);
                missionTag.GetComponent<MissionTag>().Init(MissionController.instance.ListMission[i]);
            }
        }
    }

    void Update()
    {
        if (canCount)
        {
            if (countGem < CoinManager.instance.GemGame)
            {
                // Each counter gains half its total per unscaled second, so 40 gems climb at 20
                // per second and finish in about 2 seconds. Exp and kills advance only while gems
                // are still counting.
                countGem += (CoinManager.instance.GemGame / 2f)  * Time.unscaledDeltaTime;
                if (GameManager.instance.mainHero != null)
                {
                    if (countExp < GameManager.instance.mainHero.ExpAcquire)
                    {
                        countExp += (GameManager.instance.mainHero.ExpAcquire / 2f) * Time.unscaledDeltaTime;
                    }
                    if (countKill < GameManager.instance.mainHero.Kill)
                    {
                        countKill += (GameManager.instance.mainHero.Kill / 2f) * Time.unscaledDeltaTime;
                    }
                }

                txtGems.text = Mathf.Floor(countGem).ToString();
                txtExp.text = "Exp: " + Mathf.Floor(countExp).ToString();
                txtKill.text = "Kill: " + Mathf.Floor(countKill).ToString();
            }
            else
            {
                // Once gems reach their total, the counters snap to the exact totals and the
                // buttons appear; with 0 gems this happens on the first counting frame.
                canCount = false;
                if (GameManager.instance.mainHero != null)
                {
                    countExp = GameManager.instance.mainHero.ExpAcquire;
                    countKill = GameManager.instance.mainHero.Kill;
                }
                txtGems.text = CoinManager.instance.GemGame.ToString();
                txtExp.text = "Exp: " + Mathf.Floor(countExp).ToString();
                txtKill.text = "Kill: " + Mathf.Floor(countKill).ToString();
                bts.SetActive(true);
            }
        }
    }    
    /// <summary>
    /// Both exits reset time scale before loading: OnRestart reloads the current scene and
    /// OnContinue goes to MapSelect.
    /// </summary>
    public void OnRestart()
    {
        Time.timeScale = 1;
        Application.LoadLevel(Application.loadedLevelName);
    }
    public void OnContinue()
    {
        Time.timeScale = 1;
        Application.LoadLevel("MapSelect");
    }
}
