/*
 * Runs one battle scene. It resets shared state on load, delivers the selected hero and any hired
 * support heroes by ship, and lets the player drag the camera vertically. It also routes taps on
 * tower slots and tracks lives, speed, pause, wave text and the end-of-level result. A static
 * instance exposes tower upgrade levels, the hero list and UI hooks to other scripts. Hero
 * delivery runs as coroutines with fixed waits in scaled time, so it spans several seconds of
 * play.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using HedgehogTeam.EasyTouch;
using System.Collections.Generic;
using UnityEngine.UI;
using Firebase.Analytics;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Currently selected world UI; ChangeSelectedUI tells the previous one to deselect.
    /// </summary>
    GameObject selectedUI;
    List<HeroUnit> listHeroes;

    public static GameManager instance;
    public Transform canvasUI;
    const float HeightMax = 9.6f;
    public MapIndicator[] listIndicator;
    /// <summary>
    /// Starting value comes from the scene; Start copies it into heartMax for star grading.
    /// </summary>
    public int heart;
    int heartMax;
    public Text txtHeart;
    public Text txtWave;
    public GameObject speedUp;
    public GameObject speedDown;
    public GameObject gameOver;
    public GameObject victory;
    public Animator btStart;
    public HeroInfo[] heroInfos;
    public GameObject[] intros;
    public NewEnemyButton newEnemybutton;
    public PopupNewEnemy newEnemyPopup;
    public GameObject notiSpeedup;
    public GameObject oilIcon;
    public GameObject heartIcon;

    [System.NonSerialized]
    public int gameMode;
    [System.NonSerialized]
    public int archerLevel;
    [System.NonSerialized]
    public int canonLevel;
    [System.NonSerialized]
    public int barrackLevel;
    [System.NonSerialized]
    public int laserLevel;
    [System.NonSerialized]
    public int reforcementLevel;
    [System.NonSerialized]
    public int rocketLevel;
    [System.NonSerialized]
    public HeroUnit mainHero;
    public GameObject ship;
    [System.NonSerialized]
    public int rocketCount;
    [System.NonSerialized]
    public int reforcementCount;
    [System.NonSerialized]
    public bool useBarrack;
    public List<HeroUnit> ListHeroes
    {
        get
        {
            return listHeroes;
        }
    }

    /// <summary>
    /// yMax is the limit for the camera centre's vertical travel, computed in Start.
    /// </summary>
    float yMax, yMin;
    Camera mainCam;

    [System.NonSerialized]
    public bool canDragcam = true;

    private void Awake()
    {
        // Restores normal speed, since timeScale is global and an earlier scene may have left it
        // at 0 or 1.5.
        Time.timeScale = 1f;
        instance = this;
        // A fresh static list, so bodies from an earlier scene load are not carried over.
        UnitBody.listBody = new List<UnitBody>();
        listHeroes = new List<HeroUnit>();
        archerLevel = Constant.GetUpgradeLevel(Constant.TOWER_TYPE.ARCHER);
        canonLevel = Constant.GetUpgradeLevel(Constant.TOWER_TYPE.CANON);
        barrackLevel = Constant.GetUpgradeLevel(Constant.TOWER_TYPE.BARRACK);
        laserLevel = Constant.GetUpgradeLevel(Constant.TOWER_TYPE.LASER);
        reforcementLevel = Constant.GetUpgradeLevel(Constant.TOWER_TYPE.REFORCEMENT);
        rocketLevel = Constant.GetUpgradeLevel(Constant.TOWER_TYPE.ROCKET);
        SoundManager.PlayMusic("bg");
        gameMode = Constant.GetGameMode();
        // Stars already earned on this level; a positive count means a replay, which is logged.
        lastStar = Constant.GetLevelStars(LevelInfo.selectedLevel);
        if (lastStar > 0)
        {
            Constant.LogAnalytics(Application.loadedLevelName, "replay", string.Empty, 0);
        }
    }

    /// <summary>
    /// -1 means use the saved hero choice; any other negative value spawns nothing.
    /// </summary>
    public void SpawnHero(int heroIndex = -1)
    {
        if (heroIndex == -1)
            heroIndex = Constant.GetSelectedHero();
        if (heroIndex >= 0)
        {
            StartCoroutine(DeployHero(heroIndex));
        }
    }

    /// <summary>
    /// Unlike SpawnHero, -1 is not resolved to the saved hero; the call just returns.
    /// </summary>
    public void SpawnHeroSupply(int heroIndex = -1, int hireLevel = 4)
    {
        if (heroIndex == -1)
            return;
        if (heroIndex >= 0)
        {
            StartCoroutine(DeployHeroSupply(heroIndex, hireLevel));
        }
    }

    IEnumerator DeployHeroSupply(int heroIndex = -1, int hireLevel = 4)
    {
        if (heroIndex < 0)
            yield break;
        SoundManager.PlaySound("airplane");
        yield return new WaitForSeconds(1f);
        GameObject heroPoint = GameObject.FindWithTag("HeroPoint");
        if (heroPoint != null)
        {
            if (ship != null)
            {
                HeroUnit aHeroUnit = null;
                if (heroIndex >= 0)
                {
                    HeroData.HERO_TYPE aType = (HeroData.HERO_TYPE)heroIndex;
                    // Created far off-screen, so the hero exists during the ship's approach but
                    // stays out of view until placed.
                    GameObject heroObject = Instantiate(Resources.Load("Heroes/" + aType.ToString()), new Vector3(-1000, -1000, 0), Quaternion.identity) as GameObject;
                    aHeroUnit = heroObject.GetComponent<HeroUnit>();
                }
                // Detached from its parent, so the position set next is in world space.
                ship.transform.parent = null;
                ship.transform.position = heroPoint.transform.position + new Vector3(.15f, 1.2f, 0);
                ship.SetActive(true);
                // Timeline: 1 s sound lead, 2.1 s approach, hero placed, 1.5 s to a second sound,
                // then 4 s before the ship hides, about 8.6 s of scaled time in all.
                yield return new WaitForSeconds(2.1f);
                if (aHeroUnit != null)
                {
                    // Passes true and the hire level, where the main hero passes false and -1.
                    aHeroUnit.Init(true, hireLevel);
                    aHeroUnit.IsInit = true;
                    aHeroUnit.transform.position = heroPoint.transform.position + new Vector3(.75f, 0.65f, 0);
                    aHeroUnit.targetPoint.position = heroPoint.transform.position;
                }
                yield return new WaitForSeconds(1.5f);
                SoundManager.PlaySound("airplane");
                yield return new WaitForSeconds(4f);
                ship.SetActive(false);
            }
            else
            {
                MyPool.SpawnObj("Effects", "ShipDeliver", heroPoint.transform.position, Quaternion.Euler(Vector3.forward * 90));
                // Without a ship, a fallback delivery effect is shown and the hired hero is
                // spawned at the point.
                HeroUnit aHeroUnit = (Instantiate(Resources.Load("Heroes/" + ((HeroData.HERO_TYPE)heroIndex).ToString()), heroPoint.transform.position + new Vector3(.75f, 0.65f, 0), Quaternion.identity) as GameObject).GetComponent<HeroUnit>();
                yield return new WaitForSeconds(0.25f);
                aHeroUnit.Init(true, hireLevel);
                aHeroUnit.IsInit = true;
                aHeroUnit.targetPoint.position = heroPoint.transform.position;
            }

        }
    }

    IEnumerator DeployHero(int heroIndex = -1)
    {
        if (heroIndex < 0)
            yield break;
        SoundManager.PlaySound("airplane");
        yield return new WaitForSeconds(1f);
        GameObject heroPoint = GameObject.FindWithTag("HeroPoint");
        // The main hero is created off-screen and stored in mainHero before the HeroPoint check;
        // both branches below place that same object.
        SpawnHero(new Vector3(-1000, -1000, 0), heroIndex);
        if (heroPoint != null)
        {
            if (ship != null)
            {                
                ship.transform.parent = null;
                ship.transform.position = heroPoint.transform.position + new Vector3(.15f, 1.2f, 0);
                ship.SetActive(true);
                yield return new WaitForSeconds(2.1f);
                mainHero.Init(false, -1);
                mainHero.IsInit = true;
                mainHero.transform.position = heroPoint.transform.position + new Vector3(.75f, 0.65f, 0);
                mainHero.targetPoint.position = heroPoint.transform.position;
                yield return new WaitForSeconds(1.5f);
                SoundManager.PlaySound("airplane");
                yield return new WaitForSeconds(4f);
                ship.SetActive(false);
            }
            else
            {
                MyPool.SpawnObj("Effects", "ShipDeliver", heroPoint.transform.position, Quaternion.Euler(Vector3.forward * 90));
                yield return new WaitForSeconds(0.25f);
                // The off-screen hero made above is placed at the point.
                mainHero.Init(false, -1);
                mainHero.IsInit = true;
                mainHero.transform.position = heroPoint.transform.position + new Vector3(.75f, 0.65f, 0);
                mainHero.targetPoint.position = heroPoint.transform.position;
            }
        }
    }

    void SpawnHero(Vector3 pos, int heroIndex = -1)
    {
        if (heroIndex == -1)
            heroIndex = Constant.GetSelectedHero();
        if (heroIndex >= 0)
        {
            HeroData.HERO_TYPE aType = (HeroData.HERO_TYPE)heroIndex;
            GameObject heroObject = Instantiate(Resources.Load("Heroes/" + aType.ToString()), pos + new Vector3(0.75f, 0.65f, 0), Quaternion.identity) as GameObject;
            mainHero = heroObject.GetComponent<HeroUnit>();
            mainHero.targetPoint.position = pos;
            // Logs the chosen hero under the current scene name.
            Constant.LogFirebaseEvent(Application.loadedLevelName, new Parameter("Hero", aType.ToString()));
        }
    }

    // Use this for initialization
    void Start()
    {
        mainCam = Camera.main;
        if (mainCam.GetComponent<CameraShake>() == null)
        {
            mainCam.gameObject.AddComponent<CameraShake>();
        }
        // An orthographic camera shows its centre ± orthographicSize vertically, so clamping the
        // centre to ±yMax keeps the view inside ±4.8. Example: size 3.2 gives yMax 1.6.
        yMax = 4.8f - mainCam.orthographicSize;
        txtHeart.text = heart.ToString();
        heartMax = heart;
    }

    private void OnEnable()
    {
        // Static events: without removal in OnDisable and OnDestroy they would keep calling into
        // this object after it is gone.
        EasyTouch.On_SimpleTap += EasyTouch_On_SimpleTap;
        EasyTouch.On_TouchDown += EasyTouch_On_TouchDown;
    }

    private void EasyTouch_On_TouchDown(Gesture gesture)
    {
        if (!canDragcam)
            return;
        // The touch delta is divided by 100 to get world units; subtracting it makes the view
        // follow the finger.
        float camY = mainCam.transform.position.y - gesture.deltaPosition.y / 100f;
        camY = Mathf.Min(yMax, camY);
        camY = Mathf.Max(-yMax, camY);
        // x stays at 0 and z at -10, so the camera moves only vertically.
        mainCam.transform.position = camY * Vector3.up + Vector3.forward * -10;
    }

    private void OnDisable()
    {
        EasyTouch.On_SimpleTap -= EasyTouch_On_SimpleTap;
        EasyTouch.On_TouchDown -= EasyTouch_On_TouchDown;
    }

    private void OnDestroy()
    {
        // Removing a handler that is not attached does nothing, so unsubscribing again here is
        // harmless.
        EasyTouch.On_SimpleTap -= EasyTouch_On_SimpleTap;
        EasyTouch.On_TouchDown -= EasyTouch_On_TouchDown;
    }

    private void EasyTouch_On_SimpleTap(Gesture gesture)
    {
        // Only taps on objects carrying a SlotController do anything; other taps are ignored.
        if (gesture.pickedObject != null)
        {
            SlotController aSlotController = gesture.pickedObject.GetComponent<SlotController>();
            if (aSlotController != null)
            {
                aSlotController.OnClick();
            }
            else return;
        }
    }

    float pauseTimeScale = 1f;
    public void OnPause(bool pause)
    {
        if (pause)
        {
            // Saves the current speed, so resuming restores 1.5x if speed-up was on.
            pauseTimeScale = Time.timeScale;
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = pauseTimeScale;
        }
        SoundManager.PlaySound("touch");
    }

    public void SpeedUp()
    {
        speedDown.SetActive(true);
        speedUp.SetActive(false);
        Time.timeScale = 1.5f;
        SoundManager.PlaySound("touch");
    }

    public void SpeedDown()
    {
        speedDown.SetActive(false);
        speedUp.SetActive(true);
        Time.timeScale = 1f;
        SoundManager.PlaySound("touch");
    }

    public void OnChangeWave()
    {
        txtWave.text = WaveManager.Instance.CurrentWave + "/" + WaveManager.Instance.WaveMax;
    }

    public void DecreaseHeart(int value)
    {
        // Lives clamp at 0, and game over fires once a hit reaches or passes 0.
        heart -= value;
        if (heart <= 0)
        {
            heart = 0;
            OnGameOver();
        }
        txtHeart.text = heart.ToString();
    }

    public void OnGameOver()
    {
        gameOver.SetActive(true);
    }

    int lastStar;
    public int GetStars()
    {
        // Example with 20 lives: losing 0–2 gives 3 stars, 3–9 gives 2 (20/2 = 10, integer
        // division), and 10 or more gives 1. With 3 lives, losing all 3 gives 1 star.
        int heartsLost = heartMax - heart;
        if (heartsLost <= 2)
        {
            return 3;
        }
        if (heartsLost < heartMax / 2)
        {
            return 2;
        }
        return 1;
    }

    public void OnVictory()
    {
        // Delayed 2 s; ShowVictory checks lives again, so losing the last life in that gap shows
        // no victory.
        Invoke("ShowVictory", 2f);
    }

    void ShowVictory()
    {
        if (heart > 0)
        {
            // These maps show intros[0] instead of the victory panel.
            if (Application.loadedLevelName == "Map1" || Application.loadedLevelName.Contains("Map6"))
            {
                intros[0].SetActive(true);
            }
            else
            {
                victory.SetActive(true);
            }
        }
    }

    public void ChangeSelectedUI(GameObject obj)
    {
        if (selectedUI != null && selectedUI != obj && selectedUI.activeInHierarchy)
        {
            // SendMessage requires a receiver by default, so the previous object needs a Deselect
            // method.
            selectedUI.SendMessage("Deselect");
        }
        selectedUI = obj;
    }

    public GameObject GetSelectedUI()
    {
        return selectedUI;
    }

    public void SetSelectedObj(GameObject obj)
    {
        // Replaces the selection without deselecting the previous object.
        selectedUI = obj;
    }

    public void ShowNewEnemy(EnemyData.ENEMY_TYPE aType)
    {
        // Clones the template under the same parent; the clone copies the template's active state,
        // so it is activated explicitly.
        NewEnemyButton button = Instantiate(newEnemybutton, newEnemybutton.transform.parent);
        button.gameObject.SetActive(true);
        button.Init(aType);
    }
}
