/*
 * Keeps reporting counters persisted as JSON in CPlayerPrefs and builds hyphen-joined labels for
 * purchase events sent through PlatformUtils. Initiazlize must run first. It loads or recreates
 * Strategy, derives upgrade by comparing the stored app version with the running one, stamps the
 * current version and saves. The payment methods read Strategy without changing it.
 */
using System.Text;
using UnityEngine;

public class ReportHelper
{
    /// <summary>
    /// Marked serializable with public fields so that JsonUtility can round-trip it.
    /// </summary>
    [System.Serializable]
    public class StrategyFields
    {
        public string version;
        public int upgrade;
        public int ad_fill;
        public int ad_impression;
        public int ad_complete;
        public int ad_click;
        public int purchase_amount;
        public int purchase_count;
        public int last_purchase_level;
    }

    public static StrategyFields Strategy { get; private set; }
    public static int PlayLevels = 0;
    public static int PlayMissCount { get; set; }
    public static int PlayHintCount { get; set; }
    public static int SpinShowCount { get; set; }
    public static int SpinClaimedCount { get; set; }

    public static void Initiazlize()
    {
        SpinShowCount = 0;
        SpinClaimedCount = 0;
        try
        {
            // A missing, empty or unparsable stored value leaves Strategy as a fresh instance with
            // all fields at their defaults.
            string text = CPlayerPrefs.GetString("report_fields", null);
            if (string.IsNullOrEmpty(text))
            {
                Strategy = new StrategyFields();
            }
            else
            {
                Strategy = JsonUtility.FromJson<StrategyFields>(text);
            }
        }
        catch (System.Exception)
        {
            Strategy = new StrategyFields();
        }

        try
        {
            if (string.IsNullOrEmpty(Strategy.version))
            {
                Strategy.upgrade = 0;
            }
            else
            {
                System.Version save = new System.Version(Strategy.version);
                System.Version appVersion = new System.Version(Application.version);
                // upgrade is 0 when the stored version is older, 1 when it is equal and 2 when it
                // is newer. For example, stored "1.2" against app "1.3" compares as -1 and gives
                // 0. A non-numeric version throws and gives 2.
                switch (save.CompareTo(appVersion))
                {
                    case -1:
                        Strategy.upgrade = 0;
                        break;
                    case 0:
                        Strategy.upgrade = 1;
                        break;
                    case 1:
                        Strategy.upgrade = 2;
                        break;
                }
            }
        }
        catch (System.Exception)
        {
            Strategy.upgrade = 2;
        }
        // Overwriting version before saving means the next launch of the same build compares equal
        // and gets upgrade 1.
        Strategy.version = Application.version;
        Save();
    }

    /// <summary>
    /// Passing false writes the JSON without flushing, so several writes can share one later
    /// CPlayerPrefs.Save.
    /// </summary>
    public static void Save(bool autoSave = true)
    {
        string text = JsonUtility.ToJson(Strategy);
        CPlayerPrefs.SetString("report_fields", text);
        if (autoSave)
            CPlayerPrefs.Save();
    }

    public static void PaymentSuccess(string action, SkuInfo skuInfo, bool videoAdsLoaded)
    {
        // Nine fields become one label. For example, ink 120, level 15, 2 purchases totalling 5,
        // last at level 10, pack 3, diamond 100, ads loaded and 4 completed ads give
        // "120-15-2-5-10-3-100-1-4".
        string label = Format(GameRecord.InkVolume, GameRecord.CurrentLevel, Strategy.purchase_count, Strategy.purchase_amount, Strategy.last_purchase_level, skuInfo.Pack, skuInfo.Diamond, videoAdsLoaded ? 1 : 0, Strategy.ad_complete);
        PlatformUtils.ReportEvent("purchase", action, label);
    }

    public static void PaymentFailed(string action, SkuInfo skuInfo, bool videoAdsLoaded)
    {
        string label = Format(GameRecord.InkVolume, GameRecord.CurrentLevel, Strategy.purchase_count, Strategy.purchase_amount, Strategy.last_purchase_level, skuInfo.Pack, skuInfo.Diamond, videoAdsLoaded ? 1 : 0, Strategy.ad_complete);
        PlatformUtils.ReportEvent("purchase", action, label);
    }

    public static void AdShowFailure(string action, string label)
    {
        PlatformUtils.ReportRealTimeEvent("ad_show_failure", action, label);
    }

    /// <summary>
    /// A hyphen is appended only between elements, so an empty array gives an empty string.
    /// </summary>
    private static string Format(params object[] fields)
    {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < fields.Length; i++)
        {
            builder.Append(fields[i]);
            if (i + 1 < fields.Length)
                builder.Append('-');
        }
        return builder.ToString();
    }

}
