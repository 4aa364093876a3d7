/*
 * Lazily created singleton that tracks the selected ink colour and which bottle colours have been
 * bought. The selection is kept in PlayerPrefs and defaults to Black; each purchase is a
 * CPlayerPrefs flag keyed by PREF_PAID_COLOR_TYPE plus the colour's enum name. GetBottleInfos
 * builds a fresh list on each call, priced from GameRecord.HINT_COST.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 墨水颜色管理
/// </summary>
public class InkColorManager
{
    public const string PREF_CURRENT_COLOR_TYPE = "current_color_type";
    public const string PREF_PAID_COLOR_TYPE = "paid_color_type_";

    private static InkColorManager instance = null;

    /// <summary>
    /// 获取墨水颜色管理实例
    /// </summary>
    public static InkColorManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new InkColorManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// LineColor is derived from the stored type here so the two agree from the start.
    /// </summary>
    private InkColorManager()
    {
        var colorType = (InkColorType)PlayerPrefs.GetInt(PREF_CURRENT_COLOR_TYPE, (int)InkColorType.Black);
        CurrentColorType = colorType;
        LineColor = GetColor(colorType);
    }

    public Color LineColor { get; private set; }

    public InkColorType CurrentColorType { get; private set; }

    /// <summary>
    /// 设置墨水颜色
    /// </summary>
    /// <param name="colorType"></param>
    public void SelectColor(InkColorType colorType)
    {
        // Reselecting the current colour writes nothing and raises no event. Ownership is not
        // checked here, so a caller offering only bought colours must test IsPaidForColor first.
        if (CurrentColorType == colorType)
        {
            return;
        }

        CurrentColorType = colorType;
        LineColor = GetColor(colorType);
        PlayerPrefs.SetInt(PREF_CURRENT_COLOR_TYPE, (int) colorType);
        Reg.OnBottleColorChanged.Invoke();
    }

    public List<InkBottleInfo> GetBottleInfos()
    {
        // Black is always owned and keeps the default CostCoin of 0. Red costs HINT_COST (200),
        // Green and Purple (int)(200 × 2.4f) = 480, and Blue and Orange 1.8 times it, truncated to
        // an int.
        var bottleInfos = new List<InkBottleInfo>();
        // 黑色是已解锁的
        bottleInfos.Add(new InkBottleInfo {ColorType = InkColorType.Black, IsPaid = true});
        bottleInfos.Add(new InkBottleInfo
            {ColorType = InkColorType.Red, IsPaid = IsPaidForColor(InkColorType.Red), CostCoin = GameRecord.HINT_COST});
        bottleInfos.Add(new InkBottleInfo
            {ColorType = InkColorType.Blue, IsPaid = IsPaidForColor(InkColorType.Blue), CostCoin = (int) (GameRecord.HINT_COST * 1.8f)});
        bottleInfos.Add(new InkBottleInfo
            {ColorType = InkColorType.Orange, IsPaid = IsPaidForColor(InkColorType.Orange), CostCoin = (int) (GameRecord.HINT_COST * 1.8f)});
        bottleInfos.Add(new InkBottleInfo
            {ColorType = InkColorType.Green, IsPaid = IsPaidForColor(InkColorType.Green), CostCoin = (int) (GameRecord.HINT_COST * 2.4f)});
        bottleInfos.Add(new InkBottleInfo
            {ColorType = InkColorType.Purple, IsPaid = IsPaidForColor(InkColorType.Purple), CostCoin = (int) (GameRecord.HINT_COST * 2.4f)});
        return bottleInfos;
    }

    /// <summary>
    /// 获取颜色
    /// </summary>
    /// <param name="colorType">墨水瓶的颜色类型</param>
    /// <returns>颜色</returns>
    private Color GetColor(InkColorType colorType)
    {
        // Components are 0–255 values divided by 255; any type without a case falls back to
        // Black's colour.
        switch (colorType)
        {
            case InkColorType.Black:
                return new Color(26f/255, 26f/255, 26f/255, 1);
            case InkColorType.Red:
                return new Color(153f/255f, 34f/255, 37f/255f, 1);
            case InkColorType.Blue:
                return new Color(0f, 80f/255f, 212f/255f, 1);
            case InkColorType.Orange:
                return new Color(236f/255, 106f/255, 23f/255, 1);
            case InkColorType.Green:
                return new Color(47f/255, 174f/255, 54f/255, 1);
            case InkColorType.Purple:
                return new Color(183f/255, 69f/255, 149f/255, 1);
            default:
                return new Color(26f/255, 26f/255, 26f/255, 1);
        }
    }

    public bool IsPaidForColor(InkColorType colorType)
    {
        // Reads false for any colour never bought; Black is not looked up this way, as
        // GetBottleInfos marks it owned directly.
        return CPlayerPrefs.GetBool(PREF_PAID_COLOR_TYPE + colorType, false);
    }

    public void PaidForColor(InkColorType colorType)
    {
        // Only sets the flag; coins and the current selection are left untouched.
        CPlayerPrefs.SetBool(PREF_PAID_COLOR_TYPE + colorType, true);
    }
}
