using UnityEngine;

/// <summary>
/// Pays a coin reward; the shop, challenge and video rewards are credited only here.
/// </summary>
public static class AddCoinsAnimation
{
    /// <summary>
    /// Credits the coins once, then plays the "Dialogs/AddCoinsAnim" popup from the given position
    /// when that prefab exists, telling it not to credit them again.
    /// </summary>
    public static void AddCoins(int amount, Vector3 from)
    {
        GameRecord.AddCoins(amount);
        AddCoinAnimation prefab = Resources.Load<AddCoinAnimation>("Dialogs/AddCoinsAnim");
        if (prefab == null)
        {
            return;
        }
        AddCoinAnimation anim = GameObject.Instantiate(prefab);
        anim.gameObject.SetActive(true);
        anim.transform.position = from;
        anim.CurInk = GameRecord.CoinsVolume - amount;
        anim.AddCoins = amount;
        anim.isNotAddRecord = true;
    }
}
