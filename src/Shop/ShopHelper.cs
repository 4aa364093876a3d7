using System.Collections.Generic;

namespace Shop
{
    public static class ShopHelper
    {
        /// <summary>
        /// The coin shop's items: a supply video, a reward video and one priced pack.
        /// </summary>
        public static List<ShopItemInfo> GetShopInfos()
        {
            return new List<ShopItemInfo>
            {
                new ShopItemInfo { Type = ShopItemType.Video_Supply, Ink = 200 },
                new ShopItemInfo { Type = ShopItemType.Video, Ink = 200 },
                new ShopItemInfo { Type = ShopItemType.Price, SkuInfo = "coins_pack_1", Ink = 1000 },
            };
        }

        public static string FormatInk(bool isInfinite, int ink)
        {
            return isInfinite ? "∞" : ink.ToString();
        }
    }
}
