/*
 * Intro variant whose finish fades out the black overlay and then enables the wave manager,
 * without moving the camera or destroying itself.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class Intro3 : Intro1
{
    public override void OnDone()
    {
        isTap = true;
        StartCoroutine(EndGame());
    }

    IEnumerator EndGame()
    {
        if (anim != null)
        {
            anim.Play("end");
        }
        LeanTween.color(black.GetComponent<RectTransform>(), new Color(0f, 0f, 0f, 0f), 1f);
        yield return new WaitForSeconds(1.5f);
        black.gameObject.SetActive(false);
        wavemanager.enabled = true;
    }

}
