using UnityEngine;
using UnityEngine.Events;
using Utils;

/// <summary>
/// Static state shared by all scenes. The path fields are computed once, on first use of Reg, and
/// keep that value unless assigned again.
/// </summary>
public static class Reg
{
    /// <summary>
    /// 是否为登录状态
    /// </summary>
    public static bool mIsLogin = false;

    /// <summary>
    /// 通关成功
    /// </summary>
    public static bool isWin = false;

    /// <summary>
    /// 当前账号下通关图片的保存路径
    /// </summary>
    public static string passedImgSavedPath = PlatformUtils.GetPassedImageSavePath();

    /// <summary>
    /// 当前账号下图片的保存路径
    /// </summary>
    public static string imgSavedPath = PlatformUtils.GetImageSavePath();

    /// <summary>
    /// 当前账号下视频的保存路径
    /// </summary>
    public static string videoSavedPath = PlatformUtils.GetVideoSavePath();

    /// <summary>
    /// 当前账号下图片缓存的路径
    /// </summary>
    public static string imgCachePath = PlatformUtils.GetImageCachePath();

    /// <summary>
    /// 当前账号下视频的录制状态标示
    /// </summary>
    public static bool videoRecordStatus = false;

    /// <summary>
    /// 点击了重试按钮
    /// </summary>
    public static bool icClickRetry = false;

    /// <summary>
    /// 如果是“来自每日提示提醒点击”触发的页面刷新
    /// </summary>
    public static bool isFromHintNotify = false;

    /// <summary>
    /// 如果是“来自体力回复打开游戏”触发的页面刷新
    /// </summary>
    public static bool isFromGamePlayNotify = false;

    public static bool isFromLoginReward = false;

    /// <summary>
    /// 如果是“来自每日挑战提醒点击”触发的页面刷新
    /// </summary>
    public static bool isFromChallengeNotify = false;

    /// <summary>
    /// 如果是“来自视频评论”打开游戏，做相应的页面刷新
    /// </summary>
    public static bool isFromVideoCommentNotify = false;

    /// <summary>
    /// 加载屏幕截图前请判断是否为空,并根据该变量判断使用屏幕截图还是小程序头像
    /// isLoadScreenshotImages 标示是否加载往屏截图图片
    /// </summary>
    public static bool isLoadScreenshotImages = false;

    /// <summary>
    /// 显示新章节介绍
    /// </summary>
    public static bool isShowNewChapterInfo = false;

    /// <summary>
    /// 是否显示章节解锁对话框
    /// </summary>
    public static bool isShowUnlockChapterDialog = false;

    /// <summary>
    /// 是否显示新挑战关卡
    /// </summary>
    public static bool isShowNewChallenge = false;

    /// <summary>
    /// One dispatcher for the whole app that outlives scene objects. Components that add listeners
    /// in Start must remove them in OnDestroy, as the targets do.
    /// </summary>
    public static readonly AppEventDispatcher EventDispatcher = new AppEventDispatcher();

    /// <summary>
    /// 关卡星星数能够刷新
    /// </summary>
    public static readonly UnityEvent OnStarCountChanged = new UnityEvent();

    /// <summary>
    /// 关卡金币数能够刷新
    /// </summary>
    public static readonly UnityEvent OnCoinCountChanged = new UnityEvent();

    /// <summary>
    /// 回主页 水滴 瓶身默认的失焦颜色
    /// </summary>
    public static readonly UnityEvent OnBottleColorChanged = new UnityEvent();

    /// <summary>
    /// 获取提示消耗金币的事件
    /// </summary>
    public static readonly UnityEvent OnHintCost = new UnityEvent();

    /// <summary>
    /// 语言切换事件
    /// </summary>
    public static readonly UnityEvent OnLanguageChanged = new UnityEvent();
    /// <summary>
    /// 游戏中开始创建第一根线
    /// </summary>
    public static readonly UnityEvent OnLevelStartPainting = new UnityEvent();

    /// <summary>
    /// 关闭引导弹窗，进入挑战关卡
    /// </summary>
    public static readonly UnityEvent OnChallengeGuideDialogClose = new UnityEvent();
}
