/*
 * Hides the remove-ads button right away for ad-free users. Otherwise it waits for the payment
 * success event and hides itself once the purchased product is remove_ads.
 */
using UnityEngine;

/// <summary>
/// 移除广告按钮
/// </summary>
public class RemoveAdsButton : MonoBehaviour
{
    void Start()
    {
        if (PlatformUtils.IsAdFreeUser())
        {
            gameObject.SetActive(false);
        }
        else
        {
            Reg.EventDispatcher.AddEventListener<AppEvent<string>>("payment_successed", OnPaySuccess);
        }
    }

    void OnDestroy()
    {
        // Runs on every destroy, including when Start never registered the listener or
        // OnPaySuccess already removed it.
        Reg.EventDispatcher.RemoveEventListener<AppEvent<string>>("payment_successed", OnPaySuccess);
    }

    public void OnPaySuccess(AppEvent<string> appEvent)
    {
        string productId = appEvent.data;
        if (productId == "remove_ads")
        {
            // Unregisters before deactivating, so later purchase events no longer reach this
            // hidden button.
            Reg.EventDispatcher.RemoveEventListener<AppEvent<string>>("payment_successed", OnPaySuccess);
            gameObject.SetActive(false);
        }
    }
}
