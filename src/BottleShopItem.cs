using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One ink bottle of the bottle shop. A paid bottle is selected by a click on it; an unpaid one
/// shows its coin cost on the buy button, which InkBottlesShopDialog handles as OnVideoButtonClick.
/// </summary>
public class BottleShopItem : MonoBehaviour
{
    [SerializeField]
    private Image bottleImage;
    [SerializeField]
    private Button bottleButton;
    [SerializeField]
    private Button videoButton;
    [SerializeField]
    private Text costText;
    [SerializeField]
    private GameObject selectedMark;

    public Action<BottleShopItem> OnBottleSelected;
    public Action<BottleShopItem> OnVideoButtonClick;

    public InkBottleInfo BottleInfo { get; private set; }

    public void SetBottleInfo(InkBottleInfo bottleInfo)
    {
        BottleInfo = bottleInfo;
        bottleImage.sprite = Resources.Load<Sprite>("Images/InkBottles/" + GetBottleSpriteName(bottleInfo.ColorType));
        costText.text = bottleInfo.CostCoin.ToString();
        bottleButton.onClick.AddListener(OnBottleClicked);
        videoButton.onClick.AddListener(() => OnVideoButtonClick(this));
        SetSelected(bottleInfo.ColorType == InkColorManager.Instance.CurrentColorType);
        UpdateVideoButton();
    }

    private void OnBottleClicked()
    {
        if (BottleInfo.IsPaid)
        {
            OnBottleSelected(this);
        }
    }

    public InkColorType GetColorType()
    {
        return BottleInfo.ColorType;
    }

    public void SetSelected(bool isSelected)
    {
        selectedMark.SetActive(isSelected);
    }

    public void OnPaid()
    {
        BottleInfo.SetPaid(true);
        UpdateVideoButton();
    }

    /// <summary>
    /// The buy button shows only while the bottle is unpaid.
    /// </summary>
    public void UpdateVideoButton()
    {
        videoButton.gameObject.SetActive(!BottleInfo.IsPaid);
    }

    public static string GetBottleSpriteName(InkColorType colorType)
    {
        return "ink_bottle_" + colorType.ToString().ToLower();
    }
}
