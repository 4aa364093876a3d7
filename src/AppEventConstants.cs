/// <summary>
/// Defines three string constants used as event names for reporting.
/// </summary>
public class AppEventConstants
{
    public const string EVENT_LEVEL_WIN = "level_win";
    public const string EVENT_DAILY_WIN = "daily_win";
    public const string EVENT_IAP = "iap";
}
