/*
 * Shows a brief, self-closing banner for arcade, chapter or challenge mode while the game is
 * paused. ArcadeModeDialogContext carries the mode type, and Show uses it to pick the title, icon
 * and background. Show then builds one DOTween sequence that opens the panel, slides the icon and
 * title in, holds, slides them out, collapses the panel and finally calls Close. Time.timeScale
 * stays at 0 for the banner's life and goes back to 1 in Close, or in OnDestroy if the object is
 * destroyed first.
 */
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine;

public class ArcadeModeDialogContext : DialogContext {
    public ArcadeModeDialogContext(ArcadeModeType type, string from = null) : base(from) {
        this.type = type;
    }

    public ArcadeModeType type { get; protected set; }
}

public class ArcadeModeDialog : Dialog<ArcadeModeDialogContext> {
    [SerializeField]
    private Transform dialogContainer;
    [SerializeField]
    private Image bgImage;
    [SerializeField]
    private Image image;
    [SerializeField]
    private Text title;

    private Sequence tweener;

    public override void Show() {
        base.Show();
        // The panel starts squashed to 0.6 of its height, so the first tween stretches it open to
        // 1.
        var scale = dialogContainer.localScale;
        scale.y = 0.6f;
        dialogContainer.localScale = scale;

      
        var iconTransform = image.GetComponent<RectTransform>();
        //x方向移动的最终坐标
        int moveX = -300;
        if (dialogContext.type == ArcadeModeType.Boss) {
            title.text = "ARCADE MODE";
            bgImage.sprite = Resources.Load<Sprite>("Images/arcade_mode_bg");
            image.sprite = Resources.Load<Sprite>("Images/ic_arcade_mode");
            iconTransform.sizeDelta = new Vector2(93f, 153f);
        } 
        else if(dialogContext.type == ArcadeModeType.Chapter) {
            // The number shown is the current chapter id minus one; for example, id 4 is titled as
            // chapter 3.
            title.text = LocalizedText.Text("chapter") + " " + (GameRecord.CurrentChapter.id - 1);
            string str = string.Format("CHALLENGE {0}", ChallengeInfos.Instance.GetCurrentChapter());
            image.sprite = Resources.Load<Sprite>("Images/ic_levels");
            iconTransform.sizeDelta = new Vector2(102f, 101f);
            // The chapter icon stops 60 units right of the default -300. No background sprite is
            // set in this branch, so bgImage keeps whatever it already shows.
            moveX = -240;
            
        }
        else if(dialogContext.type == ArcadeModeType.Challenge) {
            title.text = LocalizedText.Text("challenge") + " " + ChallengeInfos.Instance.GetCurrentChapter();
            bgImage.sprite = Resources.Load<Sprite>("Images/new_chapter_mode_bg");
            var challengeSprite = ChallengeInfos.GetChallengeSprite(ChallengeInfos.Instance.GetCurrentChallengeName());
            if(challengeSprite != null) {
                image.sprite = challengeSprite;
            } else {
                image.sprite = Resources.Load<Sprite>("Images/portal");
            }
            iconTransform.sizeDelta = new Vector2(102f, 101f);
        }
        
        

        tweener = DOTween.Sequence();
        tweener.Append(dialogContainer.DOScaleY(1, 0.25f).SetEase(Ease.OutBack));
        tweener.AppendInterval(0.1f);
        // Join lines up with the start of the last added item, the 0.1 s interval, so the icon and
        // title slide in together from 0.25 s. The 1.6 s hold begins only after the longer slide
        // ends at 0.43 s.
        tweener.Join(image.rectTransform.DOAnchorPosX(moveX, 0.18f, true).SetEase(Ease.InOutFlash));
        tweener.Join(title.rectTransform.DOAnchorPosX(60, 0.18f, true).SetEase(Ease.InOutFlash));
        tweener.AppendInterval(1.6f);
        tweener.Append(image.rectTransform.DOAnchorPosX(660, 0.25f, true).SetEase(Ease.InOutFlash));

        tweener.Join(title.rectTransform.DOAnchorPosX(-900, 0.25f, true).SetEase(Ease.InOutFlash));

        tweener.AppendInterval(0.15f);
        tweener.Join(dialogContainer.DOScaleY(0, 0.25f).SetEase(Ease.OutBack));
        // Close runs at about 2.53 s, once the joined collapse tween has finished, and that ends
        // the pause.
        tweener.AppendCallback(()=>{
            Close();
        });

        // An unscaled update lets the sequence play while timeScale is 0; without it the banner
        // would freeze and never reach Close.
        tweener.SetUpdate(true);

        Time.timeScale = 0.0f;
    }

    void OnDestroy() {
        // Restores normal time if the dialog is destroyed without Close having run.
        Time.timeScale = 1f;
    }


    public override void Close() {
        base.Close();
        // Killing the sequence stops the remaining tweens and the callback when Close is called
        // before the sequence ends.
        tweener.Kill();
        tweener = null;
        Time.timeScale = 1f;
    }
}
