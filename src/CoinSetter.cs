using UnityEngine;

/// <summary>
/// The coin counter; each page sets on which side it sits.
/// </summary>
public class CoinSetter : MonoBehaviour
{
    public static bool isPositionRight;
}
