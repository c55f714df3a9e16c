/*
 * Plays an intro made of animator states named "step" plus a number. Each step advances every
 * timeStep seconds or on each mouse release, until step reaches totalStep. After that, the next
 * release calls OnDone. By default OnDone fades the black overlay, moves and zooms the intro
 * camera onto the main camera, enables the wave manager and destroys the intro. Subclasses
 * override OnDone to end differently, and isTap keeps the finish from starting twice.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class Intro1 : MonoBehaviour
{
    public Image black;

    public WaveManager wavemanager;

    public Camera introCam;

    public Map1Tutorial tut;

    public Animator anim;

    private float timeCount;

    public float timeStep = 2f;

    public int totalStep = 5;

    private int step = 1;

    private bool isDone;

    protected bool isTap;
    void Start()
    {
        if (anim == null) LoadStep();
    }

    protected void LoadStep()
    {
        if(anim != null)
        {
            anim.Play("step" + step);
        }
    }
    void Update()
    {
        if (isDone)
        {
            // Once done, only the first release starts the finish.
            if (!isTap && Input.GetMouseButtonUp(0))
            {
                OnDone();
            }
            return;
        }
        timeCount += Time.deltaTime;

        // One frame can advance twice, once by the timer and once by a click.
        if(timeCount >= timeStep)
        {
            NextStep();
        }

        if (Input.GetMouseButtonUp(0))
        {
            NextStep();
        }
    }

    void NextStep()
    {
        timeCount = 0;
        step += 1;
        LoadStep();
        // Finishing needs an animator. With step starting at 1 and totalStep 5, isDone is set
        // after four advances.
        if(anim != null && step >= totalStep)
        {
            isDone = true;
        }
    }
    
    public virtual void OnDone()
    {
        isTap = true;
        StartCoroutine(StartGame());
        
    }

    IEnumerator StartGame()
    {
        if (anim != null)
        {
            anim.Play("end");
        }
        LeanTween.color(black.GetComponent<RectTransform>(), new Color(0f, 0f, 0f, 0f), 1f);
        // Waits past the 1 second fade. The waves are enabled as the 3 second camera move and zoom
        // begins.
        yield return new WaitForSeconds(1.5f);
        LeanTween.move(introCam.gameObject, Camera.main.transform.position, 3f);
        LeanTween.value(introCam.orthographicSize, Camera.main.orthographicSize, 3f).setOnUpdate(delegate (float value) {
            introCam.orthographicSize = value;
        });
        wavemanager.enabled = true;
        // Matches the 3 second tween; after it, the overlay and intro camera are turned off and
        // this object is removed.
        yield return new WaitForSeconds(3f);
        black.gameObject.SetActive(false);
        introCam.gameObject.SetActive(false);
        Destroy(gameObject);
    }
}
