/*
 * Starts a platform purchase for a shop item's sku and shows a loading dialog. The private success
 * and failure handlers end that loading and broadcast the result through the event dispatcher:
 * success with the sku, failure after logging the message.
 */
namespace Controllers
{
    public class PaymentController : MonoSingleton<PaymentController>
    {
        private ShopItemInfo curShopItemInfo;

        public void GotoPayment(ShopItemInfo shopItemInfo, string source = null)
        {
            curShopItemInfo = shopItemInfo;
            PlatformUtils.BuyInk(curShopItemInfo.SkuInfo);
            LoadingDialog.StartLoading();
        }

        private void PaymentSuccess(string sku)
        {
            LoadingDialog.EndLoading();
            Reg.EventDispatcher.DispatchEventWith("payment_successed", sku);
        }
        
        private void PaymentFailure(string msg)
        {
            AndroidAdBridge.Instance.logMsg("PaymentFailure msg:" + msg);
            LoadingDialog.EndLoading();
            Reg.EventDispatcher.DispatchEvent("payment_failed");
        }
    }
}
