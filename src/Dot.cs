/*
 * Shows a non-negative count on a badge, with a green sprite while positive and a gray one at
 * zero; Add changes the count relative to its current value through SetCount.
 */
using UnityEngine;
using UnityEngine.UI;

public class Dot : MonoBehaviour
{
    [SerializeField]
    protected Image bgImage;

    [SerializeField]
    protected Text countText;

    protected int count;

    public void SetCount(int value)
    {
        int oldVal = count;
        // Negative values are clamped, e.g. Add(-5) on a count of 3 gives 0.
        count = value >= 0 ? value : 0;
        if (count > 0)
        {
            countText.text = string.Format("{0}", count);
            // Green is loaded only on a change from zero to positive, e.g. 0 to 2, not 2 to 5.
            if (oldVal <= 0)
            {
                bgImage.sprite = Resources.Load<Sprite>("Images/ic_dot_green");
            }
        }
        else
        {
            countText.text = "0";
            if (oldVal >= 0)
            {
                bgImage.sprite = Resources.Load<Sprite>("Images/ic_dot_gray");
            }
        }
    }

    public void Add(int value)
    {
        SetCount(count + value);
    }
}
