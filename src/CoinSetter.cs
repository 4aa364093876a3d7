using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The coin counter on a page's coin Text: shows the balance and follows Reg.OnCoinCountChanged;
/// each page sets on which side it sits.
/// </summary>
public class CoinSetter : MonoBehaviour
{
    public static bool isPositionRight;

    private void Start()
    {
        ShowCoins();
        Reg.OnCoinCountChanged.AddListener(ShowCoins);
    }

    private void OnDestroy()
    {
        Reg.OnCoinCountChanged.RemoveListener(ShowCoins);
    }

    private void ShowCoins()
    {
        GetComponent<Text>().text = GameRecord.CoinsVolume.ToString();
    }
}
