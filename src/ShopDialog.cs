/*
 * Runs a shop dialog that pauses game time while open and lists one cell per ShopHelper entry.
 * Show builds the cells, registers listeners for ink-video and payment events, sets timeScale to 0
 * and plays an unscaled scale-in. A cell click routes by type to the GetInk video, the payment
 * flow or the SupplyInk video. A video reward is flagged and paid out as 200 coins when the video
 * closes. A payment success flies the bought item's ink amount. Close disposes the cells and
 * announces the closing, while OnDestroy restores time and removes the event listeners.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Shop;
using Utils;
using Controllers;

public class ShopDialog : Dialog
{
    [SerializeField]
    protected RectTransform dialogContainer;
    [SerializeField]
    protected Transform scrollContent;
    [SerializeField]
    public ScrollRect scrollRect;
    [SerializeField]
    protected ShopItem shopItemPrefab;
    [SerializeField]
    protected Button closeButton;
    [SerializeField]
    protected Text supplyAmoutCommon;
    [SerializeField]
    protected Button supplyVideoButton;
    [SerializeField]
    protected Text supplyVideoText;
    [SerializeField]
    protected Image videoIconImage;
    [SerializeField]
    protected Image videoLoadingImage;
    [SerializeField]
    protected RectTransform supplyGroup;
    [SerializeField]
    protected Transform adCoin;
    [SerializeField]
    protected Image freeBtnGuideMask;//首次弹出去水印引导遮罩
    [SerializeField]
    protected Image closeBtnGuideMask1;//首次看完关闭按钮引导遮罩
    [SerializeField]
    protected Image closeBtnGuideMask2;//首次看完取消广告引导弹窗按钮遮罩
    [SerializeField]
    protected Sprite closeIconGray;
    [SerializeField]
    protected Sprite closeIconOrange;

    /// <summary>
    /// Every built cell; searched on payment success and disposed in Close.
    /// </summary>
    private List<ShopItem> items = new List<ShopItem>();
    /// <summary>
    /// Sequences here are killed in DestroyAnim.
    /// </summary>
    private List<Sequence> addInkAnimList = new List<Sequence>();
    private ShopItem videoItem;
    private ShopItem supplyItem;

    /// <summary>
    /// Set by the reward event and consumed in OnVideoClosed.
    /// </summary>
    private bool isRewarded = false;
    /// <summary>
    /// Last clicked cell, used to match payment events; null until a click.
    /// </summary>
    private ShopItemInfo mCurShopItemInfo = null;

    private Sequence tweener;
    /// <summary>
    /// Static so ShowDialog can set it before the dialog instance exists.
    /// </summary>
    public static bool mIsPositionCenter = false;

    private void OnDestroy()
    {
        // Show stops game time, and it is restored here, when the object is destroyed.
        Time.timeScale = 1;
        DestroyAnim();
        Reg.EventDispatcher.RemoveEventListener<AppEvent<string>>("getInkVideoRewarded", OnVideoReward);//获取墨水-视频类型奖励
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("getInkVideoLoaded", OnVideoLoaded);
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("getInkVideoClosed", OnVideoClosed);
        Reg.EventDispatcher.RemoveEventListener<AppEvent<string>>("payment_successed", OnPaySuccess);
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("payment_failed", OnPayFailure);
    }
    private void DestroyAnim()
    {
        if (addInkAnimList.Count > 0) {
            foreach(Sequence seq in addInkAnimList)
            {
                seq.Kill();
            }
            addInkAnimList.Clear();
        }
        // The list is left null, so this is meant to run once during teardown.
        addInkAnimList = null;
    }
    public override void Show()
    {
        base.Show();
        dialogContainer.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 1494);
        LoadShopItems();
        // Added on each Show and removed by RemoveAllListeners in Close, so it is not doubled.
        closeButton.onClick.AddListener(OnCloseClicked);
        Reg.EventDispatcher.AddEventListener<AppEvent<string>>("getInkVideoRewarded", OnVideoReward);
        Reg.EventDispatcher.AddEventListener<AppEvent>("getInkVideoLoaded", OnVideoLoaded);
        Reg.EventDispatcher.AddEventListener<AppEvent>("getInkVideoClosed", OnVideoClosed);
        Reg.EventDispatcher.AddEventListener<AppEvent<string>>("payment_successed", OnPaySuccess);
        Reg.EventDispatcher.AddEventListener<AppEvent>("payment_failed", OnPayFailure);
        dialogContainer.localScale = Vector3.forward;
        tweener = DOTween.Sequence();
        tweener.Append(
            dialogContainer.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack)
        );
        // Needed because the next line sets timeScale to 0; a scaled tween would stay frozen at
        // zero size.
        tweener.SetUpdate(true);
        Time.timeScale = 0;
        UpdateSupplyInfo();
    }

    private void ClearShopItems()
    {
        // Destroy is deferred to the end of the frame, so the children can be walked while being
        // destroyed.
        foreach (Transform child in scrollContent) {
            Destroy(child.gameObject);
        }
        videoItem = null;
        supplyItem = null;
    }

    // Load shop items from the shop helper list
    private void LoadShopItems()
    {
        List<ShopItemInfo> shopCells = ShopHelper.GetShopInfos();
        foreach (ShopItemInfo info in shopCells)
        {
            ShopItem shopItem = null;
            shopItem = Instantiate(shopItemPrefab, scrollContent);
            shopItem.SetShopListInfo(info);
            shopItem.RegisterClickListener(OnCellClicked);
            if (info.Type == ShopItemType.Video)
            {
                videoItem = shopItem;
            }else if (info.Type == ShopItemType.Video_Supply)
            {
                supplyItem = shopItem;
                // A ready supply ad enables the cell's free button; otherwise a load is requested.
                if (AppHintRewardAd.SupplyInk.IsLoadedWhenShow())
                {
                    supplyItem.freeButton.interactable =  true;
                }
                else
                {
                    //加载视频类型墨水
                    AppHintRewardAd.SupplyInk.LoadAd();
                }
            }
            items.Add(shopItem);
        }
    }

    // Cell被点击回调处理
    private void OnCellClicked(ShopItemInfo cellInfo)
    {
        SoundHelper.Button();
        this.mCurShopItemInfo = cellInfo;
        // Video cells use the GetInk ad, with a toast when it is not loaded.
        if (cellInfo.Type == ShopItemType.Video)   //看视频得相应奖励类型
        {
            if (AppHintRewardAd.GetInk.IsLoadedWhenShow())
            {
                AppHintRewardAd.GetInk.ShowAd();
            }
            else
            {
                PlatformUtils.showToastNoAds();
            }
        }
        else if (cellInfo.Type == ShopItemType.Price)       //应用商店得相应奖励类型
        {
            // The result arrives later through the payment events registered in Show.
            PaymentController.Instance.GotoPayment(cellInfo, null);
        }
        else if(cellInfo.Type == ShopItemType.Video_Supply)
        {
            if (AppHintRewardAd.SupplyInk.IsLoadedWhenShow())
            {
                AppHintRewardAd.SupplyInk.ShowAd();  //视频类型墨水
            }
            else
            {
                PlatformUtils.showToastNoAds();
            }
        }
    }

    private void OnCloseClicked()
    {
        SoundHelper.Button();
        Close();
    }

   public void onValueChanged(Vector2 value)
    {
        //计算可见行范围
        CalculateVisibleRowRange(value);

    }

    private void CalculateVisibleRowRange(Vector2 value)
    {
        float viewportHeight = scrollRect.viewport.rect.height;
        float scrollPosition = scrollRect.content.anchoredPosition.y;
        float contentHeight = scrollRect.content.rect.height;

        //计算锚偏移
        UpdateListHeaderPosition(viewportHeight, scrollPosition, contentHeight);
    }

    private void UpdateListHeaderPosition(float viewportHeight, float offset, float contentHeight)
    {
        //根据上标题保持悬停修改列表标题的位置
        float yPos = offset - supplyGroup.rect.height / 2;
        supplyGroup.anchoredPosition = new Vector2(0, yPos);
    }
    private void OnVideoClosed(AppEvent evt)
    {
        if (isRewarded) {
            isRewarded = false;
            // 200 coins fly from the adCoin position.
            AddCoinsAnimation.AddCoins(200, adCoin.position);
        }
        UpdateSupplyInfo();
    }
    private void OnVideoReward(AppEvent<string> evt)
    {
        isRewarded = true;
    }
    private void OnVideoLoaded(AppEvent evt)
    {
        UpdateSupplyInfo();
    }
    public void OnPaySuccess(AppEvent<string> appEvent)
    {
        // Ignores payments for other SKUs; mCurShopItemInfo must already be set by a click.
        if (appEvent.data != mCurShopItemInfo.SkuInfo) {
            return;
        }
        // Falls back to the origin if no cell matches or it has no coins image.
        Vector3 pos = Vector3.zero;
        foreach (ShopItem item in items)
        {
            if (item.info.SkuInfo == mCurShopItemInfo.SkuInfo)
            {
                if (item.coinsImage != null) {
                    pos = item.coinsImage.transform.position;
                }
                break;
            }
        }
        // The animation is given the Ink amount from the clicked cell's info.
        AddCoinsAnimation.AddCoins(mCurShopItemInfo.Ink, pos);
    }

    public void OnPayFailure(AppEvent appEvent)
    {
        Debug.LogError("Shop OnPayFailure ");
    }
    public static void ShowDialog(bool isPositionRight)
    {
        // Stored inverted: a right position means not centred.
        mIsPositionCenter = !isPositionRight;
        DialogUtil.ShowDialog("ShopDialog");
    }

    public void OnInkCountDownStatusChanged(bool isCountDownShowing)
    {
        UpdateSupplyInfo();
    }
    public void OnSupplyVideoButtonClick() {
        // Uses the GetInk ad, the same as Video cells.
        if (AppHintRewardAd.GetInk.IsLoadedWhenShow())
        {
            AppHintRewardAd.GetInk.ShowAd();  //视频类型墨水
        }
        else
        {
            PlatformUtils.showToastNoAds();
        }
    }

    private void UpdateSupplyInfo()
    {
        supplyAmoutCommon.gameObject.SetActive(true);
        supplyVideoText.text = LocalizedText.Text("free");
        supplyVideoText.fontSize = 54;
        UpdateSupplyVideoButton();
    }

    private void UpdateSupplyVideoButton()
    {
        bool isLoaded = AppHintRewardAd.GetInk.IsLoadedWhenShow();
        // Orange sprite when the ad is loaded, the disabled sprite otherwise; icon and loader swap
        // to match.
        supplyVideoButton.image.sprite = ImageUtil.GetButtonImage(isLoaded ? ButtonImageType.ORANGE : ButtonImageType.DISABLE);
        videoIconImage.gameObject.SetActive(isLoaded);
        videoLoadingImage.gameObject.SetActive(!isLoaded);
    }

    public override void Close()
    {
        //第一次打开商店或者首次跳转观看视频时候不允许关闭商店入口，等同于允许点击关闭按钮
        CPlayerPrefs.SetFirstTimeOpenShop(false);
      
        if (tweener != null) {
            tweener.Kill();
            tweener = null;
        }
        
        base.Close();       //关闭UI
        // Cells are disposed and the list cleared so the next Show's LoadShopItems starts from an
        // empty list.
        foreach (var item in items)
        {
            item.Dispose();
        }
        items.Clear();
        closeButton.onClick.RemoveAllListeners();

        // Lets other code react once the shop has closed.
        Reg.EventDispatcher.DispatchEvent(new AppEvent("shop_dialog_closed"));
    }
}
