/*
 * Shows a feedback prompt only past level 4 and only when no feedback was recorded. Start hides
 * the panel unless Constant.HasChance(0.3f) passes. When it passes, the static isShow flag blocks
 * the prompt in every later instance. FeedBack stores the preference, hides the panel and spawns a
 * copy of the web view.
 */
using UnityEngine;
using UnityEngine.UI;

public class FeedBackView : MonoBehaviour 
{
    private bool isFeedBack;
    private static bool isShow = false;

    public GameObject webView;
    // Use this for initialization
    void Start () 
    {
        isFeedBack = Constant.GetBoolPref("feedback", false);
        if(MapController.instance.current_level >4)
        {
            if(!isFeedBack && !isShow)
            {
                if(Constant.HasChance(0.3f))
                {
                    isShow = true;
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        else
        {
            gameObject.SetActive(false);   
        }
    }

    public void Cancel()
    {
        gameObject.SetActive(false);
    }

    public void FeedBack()
    {
        Constant.SetBoolPref("feedback", true);
        gameObject.SetActive(false);
        GameObject web = Instantiate(webView);
        web.SetActive(true);
    }
}
