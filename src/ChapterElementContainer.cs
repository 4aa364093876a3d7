/*
 * Keeps at most one ChapterElement as its child: assigning Element moves the old element to the
 * scene root and parents the new one here, assigning the current element does nothing, and
 * assigning null only detaches.
 */
using UnityEngine;

public class ChapterElementContainer : MonoBehaviour
{
    private ChapterElement element;
    public ChapterElement Element
    {
        get
        {
            return element;
        }
        set
        {
            if (element == value)
            {
                return;
            }

            if (element != null)
            {
                element.gameObject.transform.SetParent(null);
            }

            element = value;

            if (element != null)
            {
                element.gameObject.transform.SetParent(gameObject.transform);
            }
        }
    }
}
