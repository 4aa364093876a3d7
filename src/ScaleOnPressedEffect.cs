using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Makes a UI element grow to 110 percent of its base scale on press and return on release or when
/// the pointer leaves. Each change is a 0.1 second tween on unscaled time. Two private helpers look
/// for a GameObject named NextChapterButton and check whether its Button can be clicked.
/// </summary>
public class ScaleOnPressedEffect : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    private Vector3 scale;

    private void Awake()
    {
        // The base scale is read once here, so every tween aims at the original size and not at a
        // size left from an unfinished tween.
        scale = transform.localScale;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        transform.DOScale(1.1f * scale, 0.1f).SetUpdate(true);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        transform.DOScale(scale, 0.1f).SetUpdate(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Leaving the element while pressed also restores the base size, so it does not stay
        // enlarged if the release happens elsewhere.
        transform.DOScale(scale, 0.1f).SetUpdate(true);
    }

    private bool OnHandleNextChapterButtonClicked()
    {
        var nextChapterButton = GetNextChapterButton();
        if (nextChapterButton != null)
        {
            // Returns true only when the button exists and is not interactable. A missing or
            // clickable button gives false.
            if (nextChapterButton.interactable == false)
            {
                return true;
            }
        }
        return false;
    }

    private Button GetNextChapterButton()
    {
        var btnGo = GameObject.Find("NextChapterButton");
        if (btnGo != null)
        {
            return btnGo.GetComponent<Button>();
        }
        return null;
    }
}
