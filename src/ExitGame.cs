/*
 * Button handlers: one quits the application, the other hides this panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExitGame : MonoBehaviour 
{
    public void OnClickQUit()
    {
        Application.Quit();
    }

    public void OnClickBack()
    {
        gameObject.SetActive(false);
    }
}
