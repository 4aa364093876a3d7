/*
 * Keeps at most one LevelElement as its child, moving the old one to the scene root before
 * parenting a new one; reassigning the same element does nothing.
 */
using UnityEngine;

public class LevelElementContainer : MonoBehaviour
{
    private LevelElement element;
    public LevelElement Element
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
