/// <summary>
/// What a purchased SKU holds, as reported with a payment: its pack number and its coins.
/// </summary>
public class SkuInfo
{
    public int Pack { get; set; }

    public int Diamond { get; set; }
}
