/*
 * Carries a finished level's outcome to the win page: the win flag, the ink used, the historical
 * best and current star counts, and whether to record video or show an interstitial ad.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class WinPageDialogContext : DialogContext
{
	public WinPageDialogContext (bool isWin, int usedInkVolumn,
		int highStar,
		int starCount,
        bool isRecordVideo,
        bool isShowIntAd,
        string from = null) : base(from)
	{
		this.IsWin = isWin;
		this.UsedInkVolumn = usedInkVolumn;
		this.HistoryHighStar = highStar;
		this.StarCount = starCount;
        this.IsRecordVideo = isRecordVideo;
        this.IsShowIntAd = isShowIntAd;
    }

	public bool IsWin {
		get;
		protected set;
	}

	/** 游戏实际消耗的墨量。 */
	public int UsedInkVolumn {
		get;
		protected set;
	}

	/** 历史最高星数。 */
	public int HistoryHighStar {
		get;
		private set;
	}

	public int StarCount {
		get;
		private set;
	}

    /// <summary>
    /// Unlike the other values, ShowGameCenter is not set by the constructor and stays false unless
    /// assigned.
    /// </summary>
    public bool ShowGameCenter { get; set; }

    public bool IsRecordVideo { get;  set; }

    public bool IsShowIntAd { get;  set; }
}
