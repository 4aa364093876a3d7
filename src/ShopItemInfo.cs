/// <summary>
/// One entry of the coin shop.
/// </summary>
public class ShopItemInfo
{
    public ShopItemType Type { get; set; }

    /// <summary>
    /// The SKU sent to the platform's billing for a priced item; null for the others.
    /// </summary>
    public string SkuInfo { get; set; }

    /// <summary>
    /// Coins the item gives.
    /// </summary>
    public int Ink { get; set; }
}
