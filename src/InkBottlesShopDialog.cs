/*
 * Shows a scrolling shop of ink bottle colours where the player can select or buy them. Show
 * builds one item per bottle from InkColorManager, wires each item's callbacks back to this
 * dialog, then refreshes the items' video buttons. With enough coins, a purchase marks the item
 * paid, records it with InkColorManager and selects it; otherwise the coin shop opens. The
 * rewarded-video handlers do the same unlock when a reward arrives before the video closes.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class InkBottlesShopDialog : Dialog
{
    [SerializeField]
    protected Transform scrollContent;
    [SerializeField]
    protected BottleShopItem shopItemPrefab;
    private List<BottleShopItem> items;
    /// <summary>
    /// The item whose purchase button was pressed last; the video-close handler unlocks this one.
    /// </summary>
    private BottleShopItem clickedAdShopItem;
    private bool isRewarded;

    public override void Show()
    {
        base.Show();
        LoadShopItems();
        UpdateAdsButtonStates();
    }

    public override void Close()
    {
        base.Close();
        SoundHelper.Button();
    }

    private void LoadShopItems()
    {
        items = new List<BottleShopItem>();
        foreach (InkBottleInfo bottleInfo in InkColorManager.Instance.GetBottleInfos())
        {
            BottleShopItem shopItem = Instantiate(shopItemPrefab, scrollContent);
            shopItem.SetBottleInfo(bottleInfo);
            shopItem.OnBottleSelected = OnBottleSelected;
            shopItem.OnVideoButtonClick = OnVideoButtonClick;
            items.Add(shopItem);
        }
    }

    private void OnBottleSelected(BottleShopItem shopItem)
    {
        InkColorManager.Instance.SelectColor(shopItem.GetColorType());
        // Each item is marked selected only when its colour matches the chosen one, which clears
        // any earlier selection.
        foreach (BottleShopItem otherItem in items)
        {
            otherItem.SetSelected(otherItem.BottleInfo.ColorType == shopItem.GetColorType());
        }
        PlatformUtils.ReportRealTimeEvent("ink_bottles_shop", "selected_color", BottleShopItem.GetBottleSpriteName(shopItem.GetColorType()));
    }

    private void OnVideoButtonClick(BottleShopItem shopItem)
    {
        clickedAdShopItem = shopItem;

        // Example: 300 coins against a cost of 250 buys and selects the bottle; 200 coins opens
        // the shop and leaves the item locked.
        if (GameRecord.CoinsVolume >= shopItem.BottleInfo.CostCoin)
        {
            GameRecord.CostCoins(shopItem.BottleInfo.CostCoin);
            clickedAdShopItem.OnPaid();
            InkColorManager.Instance.PaidForColor(clickedAdShopItem.GetColorType());
            OnBottleSelected(clickedAdShopItem);
        }
        else
        {
            ShopDialog.ShowDialog(true);
        }
    }

    private void UpdateAdsButtonStates()
    {
        foreach (BottleShopItem shopItem in items)
        {
            shopItem.UpdateVideoButton();
        }
    }

    private void OnVideoLoaded(AppEvent evt)
    {
        UpdateAdsButtonStates();
    }

    private void OnVideoReward(AppEvent<string> evt)
    {
        // Only records the reward; the unlock waits until the video closes.
        isRewarded = true;
    }

    private void OnVideoClosed(AppEvent evt)
    {
        if (isRewarded)
        {
            // Cleared first so a later close without a reward does not unlock the item again.
            isRewarded = false;
            if (clickedAdShopItem != null)
            {
                clickedAdShopItem.OnPaid();
                InkColorManager.Instance.PaidForColor(clickedAdShopItem.GetColorType());
                OnBottleSelected(clickedAdShopItem);
            }
        }
    }
}
