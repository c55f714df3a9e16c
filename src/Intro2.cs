/*
 * Intro variant for a closing sequence. It resets time scale to 1, fades the black overlay in over
 * 0.5 seconds and steps like the base class. On finish it fades out and shows the victory screen
 * instead of starting waves.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class Intro2 : Intro1
{
    void Start()
    {
        Time.timeScale = 1f;
        LoadStep();
        black.gameObject.SetActive(true);
        LeanTween.alpha(black.GetComponent<RectTransform>(), 1f, 0.5f);
    }
    public override void OnDone()
    {
        isTap = true;
        StartCoroutine(EndGame());
    }

    IEnumerator EndGame()
    {
        if(anim != null)
        {
            anim.Play("end");
        }
        LeanTween.color(black.GetComponent<RectTransform>(), new Color(0f, 0f, 0f, 0f), 1f);
        yield return new WaitForSeconds(1.5f);
        GameManager.instance.victory.SetActive(true);
        black.gameObject.SetActive(false);
    }

}
