/*
 * Sells the shop's cash packages through the app store. InitializePurchasing registers the store
 * package of every Iap row of the shop table; BuyProductID asks the store, and only a paid purchase
 * credits the package through CPlayerData.BuyIAPSuccess.
 */
using System.Collections.Generic;
using Services;

public class IAPManager
{
    public static IAPManager instance = new IAPManager();

    private Dictionary<string, ShopItemInfo> packages = new Dictionary<string, ShopItemInfo>();

    public void InitializePurchasing()
    {
        packages.Clear();
        foreach (ShopItemInfo info in SystemController.instance.ConfigManager.GetShopItems().Values)
        {
            if (info.Type == ShopItemInfo.ItemType.Iap && info.IAPPackage.Length > 0)
            {
                packages[info.IAPPackage] = info;
                AppStore.RegisterProduct(info.IAPPackage);
            }
        }
    }

    public void BuyProductID(string productId)
    {
        // The store answers paid only for registered products, which are the keys of packages.
        if (AppStore.Purchase(productId))
        {
            CPlayerController.instance.PlayerData.BuyIAPSuccess(packages[productId]);
        }
    }
}
