/*
 * Gathers 35 string constants under readable names, each string value distinct and lowercase with
 * underscores. Only the string values reach the code that uses them, so a constant can be renamed
 * freely, while editing a string changes which entry is looked up. Some strings differ from their
 * constant names and are kept as written.
 */
using UnityEngine;

public static class PrefKeys
{
    public const string REPORT_FIELDS = "report_fields";
    public const string IS_INFINITE_INK = "is_infinite_ink";
    public const string PREF_KEY_FREE_INK = "free_ink";
    public const string PREF_KEY_USE_GIFT_INK_COUNT = "use_gift_ink_count";
    /// <summary>
    /// Gift ink has a count key paired with a last-time key; the two shop free ink keys below
    /// follow the same pattern.
    /// </summary>
    public const string PREF_KEY_LAST_GET_GIFT_INK_TIME = "last_get_gift_ink_time";
    public const string PREF_KEY_USE_SHOP_FREE_INK_COUNT = "use_shop_free_ink_count";
    public const string PREF_KEY_LAST_GET_SHOP_FREE_INK_TIME = "last_get_shop_free_ink_time";
   
    /// <summary>
    /// The string here is spelled differently from the constant name; the string is what counts.
    /// </summary>
    public const string PREF_KEY_LEVEL_FALIURE_TIMES = "level_failure_times";
    public const string PREF_KEY_HINT_REWARD_REMIND_DIALOG_SHOWN = "hint_reward_remind_dialog_shown";


    public const string PREF_KEY_INK_SUPPLY_REMIND = "ink_supply_remind";
    public const string PREF_KEY_SHOWN_MORE_INK_GUIDE = "shown_more_ink_guide";

    public const string PREF_KEY_SHOWN_COST_COINS_FOR_HINT = "shown_cost_coins_for_hint";
    public const string PREF_KEY_SHOWN_NAV_BAR_COST_COINS_FOR_HINT = "shown_nav_bar_cost_coins_for_hint";
    /// <summary>
    /// The constant says PORTAL, but the string reads protal, and code looks up the string.
    /// </summary>
    public const string PREF_KEY_SHOWN_PORTAL_TIP = "show_protal_tip";

    /// <summary>
    /// These two flag keys end in _1 and _2, unlike the _count keys below, so each string is
    /// separate.
    /// </summary>
    public const string PREF_KEY_SHOWN_CHALLENGE_GUIDE_1 = "show_challenge_guide_1";
	public const string PREF_KEY_SHOWN_CHALLENGE_GUIDE_2 = "show_challenge_guide_2";

	/// <summary>
	/// Three count keys, one for each challenge guide, each distinct from the two flag keys above.
	/// </summary>
	public const string PREF_KEY_SHOWN_CHALLENGE_GUIDE1_COUNT = "show_challenge_guide1_count";
	public const string PREF_KEY_SHOWN_CHALLENGE_GUIDE2_COUNT = "show_challenge_guide2_count";
	public const string PREF_KEY_SHOWN_CHALLENGE_GUIDE3_COUNT = "show_challenge_guide3_count";

	public const string PREF_KEY_IS_GOT_TUTORIA_COIN = "is_got_tutoria_coin";
	 
	 

	public const string PREF_KEY_CHALLENGE_NEW_BADGE = "challenge_new_badge";

	/// <summary>
	/// The no-ads start and end keys are a pair, separate from the two no-ads keys further down.
	/// </summary>
	public const string PREF_KEY_NO_ADS_FIRST_TIME = "no_ads_first_time";
    public const string PREF_KEY_NO_ADS_END_TIME = "no_ads_end_time";

    public const string PREF_KEY_IS_FIRST_PLAY = "is_first_play";
    public const string PREF_KEY_EVER_USED_HINT = "ever_used_hint";
    public const string PREF_KEY_EVER_SHOW_FREE_COIN_GUIDE = "ever_show_free_coin_guide";
    public const string PREF_KEY_EVER_SHOW_ERASER_GUIDE = "ever_show_eraser_guide";
    public const string PREF_KEY_IS_FIRST_OPEN_SHOP = "is_first_open_shop";

    public const string PREF_KEY_NO_ADS_ENTERY_IN_WIN_PAGE = "no_ads_entery_in_win_page";
    public const string PREF_KEY_NO_ADS_TUTORIAL = "no_ads_tutorial";
    public const string PREF_KEY_IS_SHOW_FIRST_FAIL_HINT_GUIDE = "is_show_first_fail_hint_guide";
    public const string PREF_KEY_IS_SHOW_NEXT_BTN_GUIDE = "is_show_next_btn_guide";
    public const string PREF_KEY_IS_SHOW_VIDEO_BTN_GUIDE = "is_show_video_btn_guide";
    public const string PREF_KEY_IS_SHOW_BEST_SOLUTION_GUIDE = "is_show_best_solution_guide";

    /// <summary>
    /// Distinct from the first-fail hint guide key above, so it holds its own value.
    /// </summary>
    public const string PREF_KEY_IS_FIRST_FAIL = "is_first_fail";
    
    
    
}
