using DG.Tweening;
using Shop;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Coin reward popup loaded from "Dialogs/AddCoinsAnim". Callers set the fields right after
/// Instantiate, so the work starts in Start: it credits AddCoins unless isNotAddRecord, pops up
/// while its count goes from CurInk to CurInk + AddCoins, then sends "add_coins_anim_end" and
/// removes itself. It runs on unscaled time, as the dialogs showing it may pause the game.
/// </summary>
public class AddCoinAnimation : MonoBehaviour
{
    public int CurInk;
    public int AddCoins;
    public bool isInfiniteInk;
    public bool isNotAddRecord;
    public bool isPositionCenter;

    [SerializeField]
    private Text countText;

    void Start()
    {
        if (!isNotAddRecord)
        {
            GameRecord.AddCoins(AddCoins);
        }
        if (isPositionCenter)
        {
            transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        }
        countText.text = ShopHelper.FormatInk(isInfiniteInk, CurInk);
        transform.localScale = Vector3.zero;
        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack));
        seq.AppendCallback(() => countText.text = ShopHelper.FormatInk(isInfiniteInk, CurInk + AddCoins));
        seq.AppendInterval(0.6f);
        seq.Append(transform.DOScale(Vector3.zero, 0.2f));
        seq.OnComplete(() =>
        {
            Reg.EventDispatcher.DispatchEvent(new AppEvent("add_coins_anim_end"));
            Destroy(gameObject);
        });
        seq.SetUpdate(true);
    }
}
