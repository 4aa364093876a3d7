/*
 * Fills one coin-shop cell from a ShopItemInfo and forwards clicks on its visible button to a
 * single listener, passing that info.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Shop;

/// <summary>
/// One cell of the coin shop: the coins it gives, and a free (video) or buy button by its type.
/// </summary>
public class ShopItem : MonoBehaviour
{
    [SerializeField]
    private Text inkText;
    [SerializeField]
    private Button buyButton;

    public Button freeButton;
    public Image coinsImage;
    public ShopItemInfo info;

    private Action<ShopItemInfo> clickListener;

    public void SetShopListInfo(ShopItemInfo info)
    {
        this.info = info;
        inkText.text = ShopHelper.FormatInk(false, info.Ink);
        // Every non-Price type, both video kinds included, shows the free button; only Price shows
        // the buy button.
        bool isVideo = info.Type != ShopItemType.Price;
        freeButton.gameObject.SetActive(isVideo);
        buyButton.gameObject.SetActive(!isVideo);
    }

    public void RegisterClickListener(Action<ShopItemInfo> listener)
    {
        clickListener = listener;
        // Each call adds OnClicked to both buttons again, so calling this twice makes one click
        // run the latest listener twice until Dispose clears them.
        freeButton.onClick.AddListener(OnClicked);
        buyButton.onClick.AddListener(OnClicked);
    }

    private void OnClicked()
    {
        clickListener(info);
    }

    public void Dispose()
    {
        freeButton.onClick.RemoveAllListeners();
        buyButton.onClick.RemoveAllListeners();
        clickListener = null;
    }
}
