/*
 * Shows a UI indicator that stays pinned inside the main camera's vertical view and, in timed
 * mode, fills a progress image over a countdown before hiding itself. Active(float) starts a
 * countdown and plays the open animation. Active() shows the indicator untimed with a scale tween.
 * StartWave hides it and asks WaveManager to begin the wave. Update clamps the position first,
 * then runs the countdown only while neither isLoading nor isStart is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapIndicator : MonoBehaviour {
    public float distance = 0.4f;
    public Image progress;
    private float timeCount;
    private float waitTime;
    private bool isLoading;
    private bool isStart;
    private Animator anim;
    private Vector3 originalPosition;
    private Camera mainCam;

    void Awake() {
        anim = GetComponent<Animator>();        
        originalPosition = transform.position;
        mainCam = Camera.main;
    }

    public void Active(float timeDisplay) {
        // isStart is cleared before the early return, so an indicator already shown by Active()
        // switches to countdown mode using whatever waitTime and timeCount it already holds.
        isStart = false;
        if (gameObject.activeInHierarchy)
            return;
        
        waitTime = timeDisplay;
        timeCount = waitTime;
        progress.fillAmount = 0;
        gameObject.SetActive(true);
        isLoading = false;
        anim.Play("IndicatorOpen");
    }

    public void Active() {        
        progress.fillAmount = 0;
        gameObject.SetActive(true);
        isStart = true;
        LeanTween.scale(gameObject, new Vector3(1, 1, 1), 0.3f).setEase(LeanTweenType.easeOutBack).setOnComplete(() => {
            
        });
    }
    public void StartWave() {        
        if (isLoading)
            return;
        Disable();
        WaveManager.Instance.StartWave();
    }

    public void Update() {
        // originalPosition is checked against the view's top and bottom edges inset by distance;
        // with camera y 0, orthographicSize 5 and distance 0.4, anything above 4.6 is held at 4.6.
        // Any other case restores the original position.
        if (originalPosition.y > mainCam.transform.position.y + mainCam.orthographicSize - distance){
             transform.position = new Vector3(transform.position.x, mainCam.transform.position.y + mainCam.orthographicSize - distance, 0);
        } else if(originalPosition.y < mainCam.transform.position.y - mainCam.orthographicSize + distance) {
            transform.position = new Vector3(transform.position.x, mainCam.transform.position.y - mainCam.orthographicSize + distance, 0);
        } else {
            transform.position = originalPosition;    
        }

        if (isLoading || isStart)
            return;
        if (timeCount > 0) {
            timeCount -= Time.deltaTime;
            // With waitTime 10 and timeCount 7.5 the fill is 0.25; Max keeps the fill at or below
            // 1 when timeCount drops below zero on the last frame.
            progress.fillAmount = 1 - Mathf.Max(0, timeCount / waitTime);
        } else {
            progress.fillAmount = 1;
            Disable();
        }
    }

    public void Disable() {
        isLoading = true;
        Hide();
    }

    void Hide() {
        gameObject.SetActive(false);
        isLoading = false;
    }
}
