/// <summary>
/// 墨水瓶信息
/// </summary>
public class InkBottleInfo
{
    /// <summary>
    /// 墨水瓶的颜色
    /// </summary>
    public InkColorType ColorType { get; set; }

    /// <summary>
    /// 墨水瓶是否已购买
    /// </summary>
    public bool IsPaid { get; set; }

    /// <summary>
    /// 购买墨水瓶的花费金额
    /// </summary>
    public int CostCoin { get; set; }

    /// <summary>
    /// 购买墨水瓶
    /// </summary>
    public void SetPaid(bool isPaid)
    {
        // Changes only this object; the purchase is stored by InkColorManager.PaidForColor.
        IsPaid = isPaid;
    }
}
