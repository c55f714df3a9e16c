/*
 * Runs a gacha draw screen. Init sets hero, item and gem counts by type, hides the in-game view,
 * clears old cards and slides the machine up. When the slide ends, StartSpawn starts the loading
 * effect and enables taps. Each mouse release in Update then spawns one card: heroes first, then
 * items, then a single gem card. Once nothing is left, the back button appears. Update also cycles
 * the screen image on a timer that speeds up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GachaView : MonoBehaviour 
{
    public enum GACHA_TYPE
    {
        DAILY = 0,
        GEM = 1,
        PREMIUM =2
    };
    private GACHA_TYPE gachaType;
    public GameObject gachaMachine;
    public Sprite[] listImg;
    public Sprite[] listGacha;
    public Image screenImg;
    public GameObject cardPrefab;
    public ParticleSystem loadingEff;
    public ParticleSystem spawnEff;
    public Transform spawnPoint;
    public GameObject inGame;
    public GameObject listCard;
    public GameObject backBt;
    private float timeCount;
    private int index;
    private int itemNumbers;
    private int heroNumbers;
    private int gems;

    private bool isReady;
    private bool isDone;
    private float timeMax =0.7f;

    /// <summary>
    /// isReady is set before the 2 s wait, so taps work at once; the wait only delays the end of
    /// the coroutine.
    /// </summary>
    IEnumerator StartSpawn()
    {
        loadingEff.Play();
        isReady = true;
        SoundManager.PlaySound("charge");
        yield return new WaitForSeconds(2f);
    }

    void SpawnItem()
    {
        loadingEff.Stop();
        if (heroNumbers > 0)
        {
            heroNumbers--;
            CardItem item = Instantiate(cardPrefab, transform).GetComponent<CardItem>();
            item.gameObject.SetActive(true);
            item.transform.position = spawnPoint.position;
            // Hero cards pass 1 first, with a random id from 0 to 7, since the int Random.Range
            // upper bound is exclusive.
            item.Init(1, Random.Range(0, 8), 0);
            spawnEff.Play();
            SoundManager.PlaySound("spawn");
        }
        else if (itemNumbers > 0)
        {
            itemNumbers--;
            CardItem item = Instantiate(cardPrefab, transform).GetComponent<CardItem>();
            item.gameObject.SetActive(true);
            item.transform.position = spawnPoint.position;
            ShopItem.ITEM_TYPE randomItem = ShopItem.GetRandomItem();
            item.Init(0, (int)randomItem, 0);
            spawnEff.Play();
            SoundManager.PlaySound("spawn");
        }
        else if(gems > 0)
        {
            CardItem item = Instantiate(cardPrefab, transform).GetComponent<CardItem>();
            item.gameObject.SetActive(true);
            item.transform.position = spawnPoint.position;
            // The whole gem total is carried by this one card.
            item.Init(2, 0, gems);
            spawnEff.Play();
            gems = 0;
            SoundManager.PlaySound("spawn");
            // After the gem card the back button waits 3 s so the card can be seen; taps are
            // ignored until then.
            isReady = false;
            Invoke("ShowBackBt", 3);
        }
        else
        {
            // Reached when a type has no gems left. For example, GEM has a gem count of 0, so
            // after 3 heroes and 5 items the next tap ends the draw.
            isDone = true;
            backBt.SetActive(true);
        }
        
    }
    void ShowBackBt()
    {
        isDone = true;
        backBt.SetActive(true);
    }
    public void OnBack()
    {
        backBt.SetActive(false);
        gameObject.SetActive(false);
        inGame.SetActive(true);
    }
    void OnDisable()
    {
        loadingEff.Stop();
        spawnEff.Stop();
    }

    // Update is called once per frame
    void Update () 
    {
        timeCount += Time.deltaTime;
        if(timeCount >= timeMax)
        {
            timeCount = 0;
            int randomIndex = index;
            // Rerolls until the image differs from the last one; listImg must hold at least two
            // sprites for this loop to end.
            while(randomIndex == index)
            {
                randomIndex = Random.Range(0, listImg.Length);
            }
            index = randomIndex;
            screenImg.sprite = listImg[randomIndex];
            // Sprites from index 6 on get a fixed 115 by 60 size instead of their native size.
            if(randomIndex >=6)
            {
                screenImg.rectTransform.sizeDelta = new Vector2(115f, 60);
            }
            else
            {
                screenImg.SetNativeSize();
            }
            // The interval drops by 0.1 s per image change and is floored at 0.1: starting from
            // 0.7, it goes 0.6, 0.5 and so on, reaching 0.1 after six changes.
            timeMax = Mathf.Max(0.1f, timeMax - 0.1f);
        }
	    if(Input.GetMouseButtonUp(0))
        {
            if(isReady && !isDone)
            SpawnItem();
        }
	}

    public void Init(GACHA_TYPE pType)
    {
        Image gachaImg = gachaMachine.GetComponent<Image>();
        gachaType = pType;
        switch (gachaType)
        {
            case GACHA_TYPE.DAILY:
                heroNumbers = 1;
                itemNumbers = 2;
                gems = Random.Range(100, 500);
                gachaImg.sprite = listGacha[0];
                break;
            case GACHA_TYPE.GEM:
                heroNumbers = 3;
                itemNumbers = 5;
                gems = 0;
                gachaImg.sprite = listGacha[1];
                break;
            case GACHA_TYPE.PREMIUM:
                heroNumbers = 20;
                itemNumbers = 0;
                gems = Random.Range(1000, 5000);
                gachaImg.sprite = listGacha[2];
                break;
        }

        gameObject.SetActive(true);
        isReady = false;
        isDone = false;
        // Cancels every LeanTween tween, not only this view's, before the machine slides from y
        // -630 to -330 over 1 s.
        LeanTween.cancelAll();
        gachaMachine.transform.localPosition = Vector3.up * -630;
        LeanTween.moveLocalY(gachaMachine, -330, 1).setOnComplete(() => 
        {
            StartCoroutine(StartSpawn());
        });

        inGame.SetActive(false);
        // Detaching each child first lowers childCount at once; Destroy alone is deferred to the
        // end of the frame, so the count would not drop and the loop would not end.
        while (listCard.transform.childCount >0)
        {
            Transform tran = listCard.transform.GetChild(0);
            tran.parent = null;
            Destroy(tran.gameObject);
        }
        Constant.LogAnalytics("Gacha", "draw", pType.ToString(), 0);
    }
}
