/*
 * Carousel of three gacha buttons. Left and right swipes step currentIndex with wraparound between
 * 0 and 2. ActiveList then centres the chosen button at full size, while the other two shrink to
 * 0.6 and sit 450 units right and left. The swipe handler is subscribed only while this component
 * is enabled.
 */
using UnityEngine;

public class GachaList : MonoBehaviour 
{
    public GameObject[] listButton;
    public GachaView view;
    private int currentIndex = 1;

    void OnEnable()
    {
        HedgehogTeam.EasyTouch.EasyTouch.On_SwipeEnd += EasyTouch_On_Swipe;
        Constant.LogAnalytics("Saga", "select", "gacha room", 0);
    }

    void OnDisable()
    {
        HedgehogTeam.EasyTouch.EasyTouch.On_SwipeEnd -= EasyTouch_On_Swipe;
    }

    void EasyTouch_On_Swipe(HedgehogTeam.EasyTouch.Gesture gesture)
    {
        if (gesture.swipe == HedgehogTeam.EasyTouch.EasyTouch.SwipeDirection.Right)
        {
            currentIndex--;
            if(currentIndex < 0)
            {
                currentIndex = 2;
            }
            ActiveList(listButton[currentIndex]);
        }
        else if (gesture.swipe == HedgehogTeam.EasyTouch.EasyTouch.SwipeDirection.Left)
        {
            currentIndex++;
            if (currentIndex >2)
            {
                currentIndex = 0;
            }
            ActiveList(listButton[currentIndex]);
        }
    }

    /// <summary>
    /// Neighbours are found by adding 1 and wrapping at 3: for obj at index 2, the right slot gets
    /// button 0 and the left slot gets button 1. If obj is not in listButton, index stays -1, so
    /// the right and left slots get buttons 0 and 1.
    /// </summary>
    public void ActiveList(GameObject obj)
    {
        // The field changes only when obj is found.
        int index =-1;
        for(int i=0; i<listButton.Length;i++)
        {
            if(obj == listButton[i])
            {
                index = i;
                currentIndex = index;
            }
        }
            LeanTween.scale(obj, new Vector3(1, 1, 1), 0.2f);
            LeanTween.moveLocal(obj, Vector3.zero, 0.2f);
            index++;
        if(index >= 3)
        {
            index -= 3;
        }
            LeanTween.scale(listButton[index], new Vector3(0.6f, 0.6f,1), 0.2f);
            LeanTween.moveLocal(listButton[index], Vector3.right*450, 0.2f);
            index ++;
        if (index >= 3)
        {
            index -= 3;
        }
            LeanTween.scale(listButton[index], new Vector3(0.6f, 0.6f, 1), 0.2f);
            LeanTween.moveLocal(listButton[index], Vector3.right * -450, 0.2f);
    }

    public bool IsCurrent(GameObject obj)
    {
        return  (obj == listButton[currentIndex]);
    }
}
