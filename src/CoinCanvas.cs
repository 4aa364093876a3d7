using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen-space canvas holding the coin image TargetCoin flies up when a coin is caught.
/// </summary>
public class CoinCanvas : MonoBehaviour
{
    public Image Coin;
}
