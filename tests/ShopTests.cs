/*
 * Exercises ShopDialog with prefabs built in code. PutShopDialog registers the shop cell and the
 * dialog with children for the fields that Show, the cells and the video reward touch. OpenShop
 * shows the dialog over a kept scene and returns its cells after one frame. The tests follow both
 * ways to get coins. A priced item hands over to PaymentController and waits behind a loading
 * panel without changing coins. A rewarded video is credited once and played as an
 * AddCoinAnimation.
 */
using System.Collections.Generic;
using System.Linq;
using Controllers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Scene;

public class ShopTests
{
    /// <summary>The ShopDialog prefab with the parts its Show, cells and video reward use.</summary>
    internal static void PutShopDialog()
    {
        // The cell prefab is built first because the dialog's shopItemPrefab field points at it.
        GameObject cell = Host.Prefab("Cells/ShopItem");
        ShopItem item = cell.AddComponent<ShopItem>();
        Set(item, "inkText", Child<Text>(cell, "Ink"));
        Set(item, "buyButton", Child<Button>(cell, "Buy"));
        item.freeButton = Child<Button>(cell, "Free");
        item.coinsImage = Child<Image>(cell, "Coins");

        GameObject root = Host.Prefab("Dialogs/ShopDialog");
        ShopDialog dialog = root.AddComponent<ShopDialog>();
        Set(dialog, "dialogContainer", root.AddComponent<RectTransform>());
        Set(dialog, "scrollContent", Child<RectTransform>(root, "Content"));
        Set(dialog, "shopItemPrefab", item);
        Set(dialog, "closeButton", Child<Button>(root, "Close"));
        Set(dialog, "supplyAmoutCommon", Child<Text>(root, "SupplyAmount"));
        Button video = Child<Button>(root, "SupplyVideo");
        video.gameObject.AddComponent<Image>();
        Set(dialog, "supplyVideoButton", video);
        Set(dialog, "supplyVideoText", Child<Text>(root, "SupplyVideoText"));
        Set(dialog, "videoIconImage", Child<Image>(root, "VideoIcon"));
        Set(dialog, "videoLoadingImage", Child<Image>(root, "VideoLoading"));
        Set(dialog, "adCoin", Child<Image>(root, "AdCoin").transform);
    }

    static List<ShopItem> OpenShop()
    {
        Scene.Kept();
        PutShopDialog();
        Host.Prefab("Dialogs/LoadingPanel").AddComponent<LoadingDialog>();
        ShopDialog.ShowDialog(true);
        // One frame lets the dialog build its cells.
        Host.Frame();
        return Object.FindObjectsOfType<ShopItem>().ToList();
    }

    [Fact]
    public void ShopListsEveryKindAndAPricedItemGoesToPaymentWithoutPaying()
    {
        Fresh.Install();
        List<ShopItem> cells = OpenShop();
        int coins = GameRecord.CoinsVolume;

        var kinds = cells.Select(c => c.info.Type).OrderBy(k => k).ToArray();
        // Sorting by enum value keeps the check independent of the order cells were created in,
        // and exactly one cell of each kind is expected.
        Assert.Equal(new[] { ShopItemType.Video, ShopItemType.Video_Supply, ShopItemType.Price }, kinds);
        ShopItem priced = cells.Single(c => c.info.Type == ShopItemType.Price);
        Assert.False(string.IsNullOrEmpty(priced.info.SkuInfo));
        Assert.True(priced.transform.Find("Buy").gameObject.activeSelf);
        // A priced item shows its Buy button and hides its Free button.
        Assert.False(priced.freeButton.gameObject.activeSelf);

        priced.transform.Find("Buy").GetComponent<Button>().onClick.Invoke();
        Host.Frame();
        Assert.NotNull(Object.FindObjectOfType<PaymentController>());
        Assert.NotNull(Object.FindObjectOfType<LoadingDialog>());
        // The back key reaches the loading panel, which stays until the platform answers.
        Assert.True(Dialog.TryCloseDialog());
        Host.Frame();
        Assert.NotNull(Object.FindObjectOfType<LoadingDialog>());
        Assert.NotNull(Object.FindObjectOfType<ShopDialog>());
        Assert.Equal(coins, GameRecord.CoinsVolume);
    }

    [Fact]
    public void VideoRewardIsCreditedOnceWithItsAnimation()
    {
        Fresh.Install();
        OpenShop();
        AddCoinAnimation anim = Host.Prefab("Dialogs/AddCoinsAnim").AddComponent<AddCoinAnimation>();
        Set(anim, "countText", Child<Text>(anim.gameObject, "Count"));
        // VideoController is set up before the reward callbacks are driven by hand below.
        VideoController.Instance.Setup();
        int coins = GameRecord.CoinsVolume;

        // A reward followed by a close shows the animation, and it is gone after two seconds of
        // host time.
        AppHintRewardAd.GetInk.OnVideoRewarded();
        AppHintRewardAd.GetInk.OnVideoClosed();
        Assert.NotNull(Object.FindObjectOfType<AddCoinAnimation>());
        Host.Run(2);
        Assert.Null(Object.FindObjectOfType<AddCoinAnimation>());
        // A later close without a reward pays nothing.
        AppHintRewardAd.GetInk.OnVideoClosed();
        Host.Run(2);
        // Only the rewarded close paid, and it paid 200 coins.
        Assert.Equal(coins + 200, GameRecord.CoinsVolume);
    }
}
