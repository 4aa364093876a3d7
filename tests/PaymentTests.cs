/*
 * Sends a priced shop item to PaymentController, then plays the platform's failure answer by
 * sending PaymentFailure to the controller's object. Until that answer arrives, the loading panel
 * stays up and neither payment event fires. Afterwards the panel closes, payment_failed fires once
 * and the coin balance is unchanged.
 */
using System;
using Controllers;
using Shop;
using UnityEngine;
using Xunit;

public class PaymentTests
{
    [Fact]
    public void PaymentWaitsForThePlatformAndAFailureEndsLoading()
    {
        Fresh.Install();
        Host.Prefab("Dialogs/LoadingPanel").AddComponent<LoadingDialog>();
        int failed = 0, paid = 0;
        Action<AppEvent> onFailed = e => failed++;
        Action<AppEvent<string>> onPaid = e => paid++;
        Reg.EventDispatcher.AddEventListener("payment_failed", onFailed);
        Reg.EventDispatcher.AddEventListener("payment_successed", onPaid);
        int coins = GameRecord.CoinsVolume;

        PaymentController.Instance.GotoPayment(ShopHelper.GetShopInfos().Find(i => i.Type == ShopItemType.Price));
        Host.Run(5f);
        Assert.NotNull(GameObject.Find("LoadingPanel(Clone)"));
        Assert.Equal(0, failed + paid);

        GameObject.Find("PaymentController").SendMessage("PaymentFailure", "user cancelled");
        Host.Frame();
        // The listeners come off the shared dispatcher before the asserts, so a failing assert
        // cannot leave them attached.
        Reg.EventDispatcher.RemoveEventListener("payment_failed", onFailed);
        Reg.EventDispatcher.RemoveEventListener("payment_successed", onPaid);

        Assert.Null(GameObject.Find("LoadingPanel(Clone)"));
        Assert.Equal(1, failed);
        Assert.Equal(0, paid);
        Assert.Equal(coins, GameRecord.CoinsVolume);
    }
}
