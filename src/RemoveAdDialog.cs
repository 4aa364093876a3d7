/*
 * Shows a dialog that grants a limited ad-free period. The regular path asks the player to watch a
 * rewarded video, and a first-time path grants the time on a button press with no video. Show
 * scales the panel in, requests the NoAds ad, picks the layout from the first-time flag, registers
 * ad event listeners and builds the UI. Update then rewrites the countdown text every frame. A
 * reward is flagged by OnVideoRewarded and credited only when OnVideoClosed follows, through the
 * clock animation that extends the stored end time. In the first-time flow the close button stays
 * disabled until the free grant has played and the close-button guide appears 1.5s later.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RemoveAdDialog : Dialog
{
    [SerializeField]
    protected RectTransform dialogContainer;
    [SerializeField]
    private Button watchADButton; //看视频去水印的按钮
    [SerializeField]
    private Image watchADButtonLoading; //加载中图片
    [SerializeField]
    private Image watchADButtonIcon; //视频播放按钮iocn
    [SerializeField]
    private Text watchADButtonText; //视频播放按钮文字
    [SerializeField]
    private Text timeText; //去除广告时间
    [SerializeField]
    private Text msgText; //消息文本
    [SerializeField]
    private Image clockImage; //5分钟时钟图标
    [SerializeField]
    private Image guideMaskImage; //引导遮罩
    [SerializeField]
    private GameObject noAdForever; //永久去除广告
    [SerializeField]
    private Image guideCloseMaskImage; //引导去除遮罩
    [SerializeField]
    private Button closeBtn;
    [SerializeField]
    private Sprite closeIconGray;
    [SerializeField]
    private Sprite closeIconOrange;
    /// <summary>
    /// Set only in the first-time click path; once true, SetupButton keeps the watch button
    /// disabled for the rest of this dialog's life.
    /// </summary>
    private bool isFreeRewarded = false;//免费去除广告，前提要先看视频
    /// <summary>
    /// Raised by the reward event and consumed in OnVideoClosed, so time is credited once per
    /// rewarded viewing and only after the video closes.
    /// </summary>
    private bool isAdRewarded = false;

    /// <summary>
    /// Scale-in sequence started in Show and killed in Close.
    /// </summary>
    private Sequence tweener;
    /// <summary>
    /// Kept so StopVideoButtonAnim can kill the pulse.
    /// </summary>
    private Sequence videoBtnAnim;
    
    //节点
    private GameObject guideHand;
    
    public override void Show()
    {
        base.Show();
        // Vector3.forward is (0,0,1), so x and y start at zero and the panel grows to full size
        // with an OutBack overshoot.
        dialogContainer.localScale = Vector3.forward;
        tweener = DOTween.Sequence();
        tweener.Append(
            dialogContainer.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack)
        );
        // The ad is requested before the button is set up; OnVideoLoaded re-runs SetupButton once
        // it arrives.
        LoadAd();
        
        //按钮累积动画
        if (!CPlayerPrefs.IsNoAdsFirstTime())
        {
            PlayVideoButtonAnim(watchADButton);
            
            // Regular layout: permanent-removal section shown, taller 1358 panel, orange close
            // icon.
            noAdForever.SetActive(true);
            dialogContainer.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,1358);
            closeBtn.GetComponent<Image>().sprite = closeIconOrange;
        }
        else
        {
            // First-time layout: short 758 panel, close button grey with both interactable and the
            // component turned off until ShowCloseBtnGuide turns them back on.
            noAdForever.SetActive(false);
            dialogContainer.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,758);
            closeBtn.GetComponent<Image>().sprite = closeIconGray;
            closeBtn.interactable = false;
            closeBtn.enabled = false;
        }
        
        
        // Listeners are removed only in OnDestroy, not in Close.
        RegisterAdCallbacks();
        SetupUI();
    }

    private void Update()
    {
        // SetupText runs every frame, which also rewrites msgText each frame.
        RefreshTimeLeft();
    }

    //加时间动画
    private void PlayAddTimeAnim()
    {
        // Without a clock image the time is credited at once and only the text pop plays.
        if (clockImage != null)
        {
            // Each step is 179 degrees, under a half turn, so every tween turns the same way,
            // giving about two full turns in 0.8s after a 0.5s wait.
            Vector3 rotation1 = new Vector3(0, 0, 179f);
            Vector3 rotation2 = new Vector3(0, 0, 358f);
            Vector3 rotation3 = new Vector3(0, 0, 537f);
            Vector3 rotation4 = new Vector3(0, 0, 716f);

            RectTransform rectTransform = clockImage.GetComponent<RectTransform>();
            rectTransform.rotation = Quaternion.Euler(0, 0, 0);
            
            // 创建一个Sequence来管理动画
            Sequence sequence = DOTween.Sequence();
            sequence.AppendInterval(0.5f);
            sequence.Append(rectTransform.DORotate(rotation1, 0.2f));
            sequence.Append(rectTransform.DORotate(rotation2, 0.2f));
            sequence.Append(rectTransform.DORotate(rotation3, 0.2f));
            sequence.Append(rectTransform.DORotate(rotation4, 0.2f));
            // 添加 OnComplete 回调
            sequence.OnComplete(() =>
            {
                // 动画执行完毕后的操作
                PlayTimeTextAnim();
            });
            //因为在最后添加，所以会在OnComplete后准确执行
            sequence.OnKill(() =>
            {
                // Crediting in the kill callback adds the time even if the sequence is killed
                // before it completes.
                CPlayerPrefs.AddNoAdsEndTime();
            });
        }
        else
        {
            CPlayerPrefs.AddNoAdsEndTime();
            PlayTimeTextAnim();
        }
    }

    //文本缩放动画
    private void PlayTimeTextAnim()
    {
        if (timeText != null)
        {
            // The 0.3s delay matches the sequence's opening interval, so the text appears just as
            // its first pop starts.
            Timer.Schedule(0.3f, delegate () {
                timeText.gameObject.SetActive(true);
            }, this);
            // Two pops to 1.1 and back; 0.3 + 4 × 0.2 + 0.1 = 1.2s in all.
            Sequence seq = DOTween.Sequence();
            seq.AppendInterval(0.3f);
            seq.Append(timeText.GetComponent<RectTransform>().DOScale(1.1f, 0.2f));
            seq.Append(timeText.GetComponent<RectTransform>().DOScale(1f, 0.2f));
            seq.AppendInterval(0.1f);
            seq.Append(timeText.GetComponent<RectTransform>().DOScale(1.1f, 0.2f));
            seq.Append(timeText.GetComponent<RectTransform>().DOScale(1f, 0.2f));
        }
    }
    
    //视频按钮抖动
    private void PlayVideoButtonAnim(Button buttonObject)
    {
        // Resetting scale keeps a new pulse from starting at a leftover enlarged size.
        buttonObject.gameObject.transform.localScale = Vector3.one;
        videoBtnAnim = DOTween.Sequence();
        videoBtnAnim.AppendInterval(0.8f);
        videoBtnAnim.Append(buttonObject.gameObject.transform.DOScale(1.1f, 0.2f));
        videoBtnAnim.Append(buttonObject.gameObject.transform.DOScale(1f, 0.2f));
        videoBtnAnim.AppendInterval(0.1f);
        videoBtnAnim.Append(buttonObject.gameObject.transform.DOScale(1.1f, 0.2f));
        videoBtnAnim.Append(buttonObject.gameObject.transform.DOScale(1f, 0.2f));
        videoBtnAnim.AppendInterval(0.1f);
        // One loop is 0.8 + 0.2 + 0.2 + 0.1 + 0.2 + 0.2 + 0.1 = 1.8s, so two loops run about 3.6s.
        videoBtnAnim.SetLoops(2);
    }
    
    //去除视频按钮抖动
    private void StopVideoButtonAnim(Button buttonObject)
    {
        // The null check lets Close call this in the first-time flow, where no pulse was ever
        // started.
        if (videoBtnAnim != null)
        {
            videoBtnAnim.Kill();
            videoBtnAnim = null;
        }
    }
    
    //首次弹出引导
    private void ShowFreeBtnGuide()
    {
        // Realtime delay and unscaled tween; the mask fades from 0 to 0.8 over 0.8s before the
        // hand is added.
        Timer.ScheduleRealtime(0.5f, delegate () {
            UnityUtil.SetAlpha(guideMaskImage, 0f);
            guideMaskImage.gameObject.SetActive(true);
            Sequence seq = DOTween.Sequence();
            seq.Append(guideMaskImage.DOFade(0.8f, 0.8f));
            seq.Play();
            seq.OnComplete(() =>
            {
                GameObject prefab = Resources.Load<GameObject>("Prefabs/Guides/HintGuideHand");
                // The hand is parented to the watch button and lifted 100 units above its prefab
                // position.
                guideHand = Instantiate(prefab, watchADButton.transform);
                if (guideHand)
                {
                    Vector3 pos = guideHand.GetComponent<RectTransform>().anchoredPosition;
                    pos.y += 100;
                    guideHand.GetComponent<RectTransform>().anchoredPosition = pos;
                }
            });
            //不受Time.timeScale影响
            seq.SetUpdate(true);
        }, this);
    }
    
     //引导完成
    private void HideFreeBtnGuide()
    {
        // Clearing the flag first makes SetupText, SetupButton and the next Show take the regular
        // path.
        CPlayerPrefs.SetNoAdsFirstTime(false);
        PlayAddTimeAnim();
        guideMaskImage.gameObject.SetActive(false);
        if (guideHand != null)
        {
            guideHand.gameObject.SetActive(false);
            Destroy(guideHand);
            guideHand = null;
        }  
        // isFreeRewarded is already true from the click, so this only keeps the button disabled.
        SetupButton();
    }
    
    //首次看完引导关闭按钮
    private void ShowCloseBtnGuide()
    {
        // Reverses the disabling done in Show's first-time branch.
        closeBtn.interactable = true;
        closeBtn.enabled =  true;
        closeBtn.GetComponent<Image>().sprite = closeIconOrange;
        UnityUtil.SetAlpha(guideCloseMaskImage, 0f);
        // Expects a child named "WhiteBg" under the close mask; Find returns null otherwise and
        // GetComponent would then throw.
        Image guideWhiteBg = guideCloseMaskImage.transform.Find("WhiteBg").GetComponent<Image>();
        UnityUtil.SetAlpha(guideWhiteBg, 0f);
        guideCloseMaskImage.gameObject.SetActive(true);
        Sequence seq = DOTween.Sequence();
        seq.Append(guideCloseMaskImage.DOFade(0.8f, 0.8f));
        // Join fades the white background in parallel with the mask.
        seq.Join(guideWhiteBg.DOFade(1f, 0.8f));
        seq.Play();
        seq.OnComplete(() =>
        {
            GameObject prefab = Resources.Load<GameObject>("Prefabs/Guides/HintGuideHand");
            guideHand = Instantiate(prefab, closeBtn.transform);
            if (guideHand)
            {
                Vector3 pos = guideHand.GetComponent<RectTransform>().anchoredPosition;
                // Hand placed 15 right and 80 up from its prefab position on the close button.
                pos.x += 15;
                pos.y += 80;
                guideHand.GetComponent<RectTransform>().anchoredPosition = pos;
            }
        });
        //不受Time.timeScale影响
        seq.SetUpdate(true);
    }

    public void OnCloseBtnClicked()
    {
        Close();
    }
    
    public void OnPayBtnClicked()
    {
        PlatformUtils.PayRemoveAds();
        // The dialog closes right after the payment request, without waiting for its result.
        Close();
    }
    
    public override void Close()
    {
        // Removes a guide hand still alive so a reopened dialog starts without it.
        if (guideHand != null)
        {
            guideHand.gameObject.SetActive(false);
            Destroy(guideHand);
            guideHand = null;
        }  
        
        StopVideoButtonAnim(watchADButton);
        // tweener is assigned in Show, so Close expects Show to have run first.
        tweener.Kill();
        tweener = null;
        
        base.Close();
    }

    private void OnDestroy()
    {
        UnregisterAdCallbacks();
    }

    private void RegisterAdCallbacks()
    {
        // Event names must match the ones dispatched for the NoAds ad.
        Reg.EventDispatcher.AddEventListener<AppEvent>("NoAdsVideoLoaded", OnVideoLoaded);
        Reg.EventDispatcher.AddEventListener<AppEvent<string>>("NoAdsVideoRewarded", OnVideoRewarded);
        Reg.EventDispatcher.AddEventListener<AppEvent>("NoAdsVideoClosed", OnVideoClosed);
    }

    private void UnregisterAdCallbacks()
    {
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("NoAdsVideoLoaded", OnVideoLoaded);
        Reg.EventDispatcher.RemoveEventListener<AppEvent<string>>("NoAdsVideoRewarded", OnVideoRewarded);
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("NoAdsVideoClosed", OnVideoClosed);
    }

    private void SetupUI()
    {
        // Only the first-time state shows the free-grant guide; otherwise its mask is hidden.
        if (CPlayerPrefs.IsNoAdsFirstTime())
        {
            ShowFreeBtnGuide();
        }
        else
        {
            guideMaskImage.gameObject.SetActive(false);
        }
        
        SetupText();
        SetupButton();
    }

    //更新剩余时间
    private void SetupText()
    {
        bool isShowWithAdd = false;
        string timeLeft = CPlayerPrefs.GetNoAdsTimeLeft();
        // A left time of exactly "00:00" is treated as none and hides the text.
        if (CPlayerPrefs.IsNoAdsFirstTime() || "00:00".Equals(timeLeft))
        {
            timeText.gameObject.SetActive(false);
        }
        else
        {
            isShowWithAdd = true;
            timeText.gameObject.SetActive(true);
            timeText.text = LocalizedText.Text("limited") + " " + timeLeft;
        }
        // The "add" message is used only while a remaining time is shown.
        msgText.text = isShowWithAdd ? LocalizedText.Text("remove_ad_5_min_add") : LocalizedText.Text("remove_ad_5_min");
    }

    //更改按钮状态
    private void SetupButton()
    {
        // After the free grant the button stays locked whatever the ad state.
        if (isFreeRewarded)
        {
            watchADButton.interactable = false;
            return;
        }

        // First time: enabled without a loaded ad, icon and loader hidden, text centred.
        if (CPlayerPrefs.IsNoAdsFirstTime())
        {
            watchADButton.interactable = true;
            watchADButtonIcon.gameObject.SetActive(false);
            watchADButtonLoading.gameObject.SetActive(false);
            MoveWatchButtonTxtPosition(true);
        }
        else
        {
            // Loaded shows the play icon; otherwise a disabled button with a loader until
            // OnVideoLoaded runs this again.
            if (AppHintRewardAd.NoAds.IsLoadedWhenShow())
            {
                watchADButton.interactable = true;
                watchADButtonIcon.gameObject.SetActive(true);
                watchADButtonLoading.gameObject.SetActive(false);
            }
            else
            {
                watchADButton.interactable = false;
                watchADButtonIcon.gameObject.SetActive(false);
                watchADButtonLoading.gameObject.SetActive(true);
            }
            MoveWatchButtonTxtPosition(false);
        }
    }

    // 根据视频按钮图标的开闭，移动视频按钮文本的X坐标
    private void MoveWatchButtonTxtPosition(bool isMove)
    {
        Vector2 anchoredPos = watchADButtonText.rectTransform.anchoredPosition;
        // x is 0 when no icon shows and 40 to leave room for the icon.
        anchoredPos.x = isMove ? 0 : 40;
        watchADButtonText.rectTransform.anchoredPosition = anchoredPos;
    }

    private void RefreshTimeLeft()
    {
        SetupText();
    }

    private void LoadAd()
    {
        AppHintRewardAd.NoAds.LoadAd();
    }

    private void OnVideoLoaded(AppEvent evt)
    {
        SetupButton();
    }

    private void OnVideoRewarded(AppEvent<string> evt)
    {
        // Only flags the reward; crediting waits for the close event.
        isAdRewarded = true;
    }

    private void OnVideoClosed(AppEvent evt)
    {
        // A fully watched video sends Rewarded then Closed and gets credited; a video closed early
        // only refreshes the UI.
        if (isAdRewarded)
        {
            isAdRewarded = false;
            PlayAddTimeAnim();
        }
        // With the first-time flag cleared by then, this hides the guide mask and refreshes text
        // and button.
        SetupUI();
    }

    public void OnVideoBtnClicked()
    {
        // Hidden so the add-time text pop can show it again.
        timeText.gameObject.SetActive(false);
        
        SoundHelper.Button();
        // Disabled at once to block double taps; SetupButton turns it back on later.
        watchADButton.interactable = false;
        if (CPlayerPrefs.IsNoAdsFirstTime())
        {
            // First-time path grants time with no video.
            isFreeRewarded = true;
            HideFreeBtnGuide();
            // 1.5s lets the clock spin (0.5s wait plus 0.8s) finish before the close guide
            // appears.
            Timer.ScheduleRealtime(1.5f, delegate () {
                ShowCloseBtnGuide();
            }, this);
        }
        else
        {
            // The reward comes back through the NoAds events registered in Show.
            VideoController.Instance.TryLookVideo(AppHintRewardAd.NoAds);
        }
    }
}
