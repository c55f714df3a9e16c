/*
 * Shows a floating "+N" gem popup on the battle canvas, replays its animation from the start and
 * returns itself to the "Effects" pool after 1.5 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class GemText : MonoBehaviour
{
    public Text gemText;
    public Animator anim;
    public void Init(int gems)
    {
        gemText.text = "+" + gems.ToString();
        anim.Play("GemShow", 0, 0);
        Invoke("Deactive", 1.5f);
        transform.SetParent(GameManager.instance.canvasUI);
        transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
    }

    public void Deactive()
    {
        MyPool.DespawnObj("Effects", transform);
    }
}
