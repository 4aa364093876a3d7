using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shown after the free-coins video is watched; collecting pays the coins.
/// </summary>
public class CollectVideoFreeCoinsDialog : Dialog
{
    private const int FREE_COINS = 200;

    [SerializeField]
    private Text coinsText;
    [SerializeField]
    private Image coinImage;

    public override void Show()
    {
        base.Show();
        coinsText.text = "+" + FREE_COINS;
    }

    public void OnCollectClicked()
    {
        Close();
        AddCoinsAnimation.AddCoins(FREE_COINS, coinImage.transform.position);
    }
}
