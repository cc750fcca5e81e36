using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// In-app purchases through Unity IAP: stages and skins (kept) and coin packs (consumed). A store
/// product id is kProductPrefix + the item's id. Every result is posted as "iapResult" with
/// "productId" and "success"; the productId is empty when the store never initialised.
/// </summary>
public class IapController : IStoreListener
{
    private const string kProductPrefix = "com.game.item";
    private static IapController instance;
    private IStoreController controller;
    private IExtensionProvider extensions;

    /// <summary>
    /// Made and initialised on first use.
    /// </summary>
    public static IapController current
    {
        get
        {
            if (instance == null)
            {
                instance = new IapController();
                instance.init();
            }
            return instance;
        }
    }

    public static string getProductId(string id)
    {
        return kProductPrefix + id;
    }

    public static int getItemId(string productId)
    {
        return int.Parse(productId.Substring(kProductPrefix.Length));
    }

    public void init()
    {
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        addProducts(builder, StageManager.sharedManager().dataList, "stageId", ProductType.NonConsumable);
        addProducts(builder, SkinManager.sharedManager().dataList, "skinId", ProductType.NonConsumable);
        addProducts(builder, IapCoinManager.sharedManager().dataList, "coinId", ProductType.Consumable);
        UnityPurchasing.Initialize(this, builder);
    }

    void addProducts(ConfigurationBuilder builder, List<Hashtable> rows, string key, ProductType type)
    {
        foreach (var row in rows)
        {
            builder.AddProduct(getProductId(row.intForKey(key).ToString()), type);
        }
    }

    public void buyProduct(string productId)
    {
        if (controller == null)
        {
            finishPurchase(string.Empty, false);
            return;
        }
        controller.InitiatePurchase(productId);
    }

    /// <summary>
    /// The store's price text, or "" before the store is initialised.
    /// </summary>
    public string getProductPriceStr(string productId)
    {
        Product product = controller != null ? controller.products.WithID(productId) : null;
        return product != null ? product.metadata.localizedPriceString : string.Empty;
    }

    /// <summary>
    /// Restored products come back through ProcessPurchase.
    /// </summary>
    public void RestorePurchases()
    {
        if (extensions != null)
        {
            extensions.GetExtension<IAppleExtensions>().RestoreTransactions(result => Debug.Log("IapController=> restore: " + result));
        }
    }

    /// <summary>
    /// A paid product unlocks its stage or skin or credits its coin pack, and is saved; then the
    /// result is posted. Both payment paths end here.
    /// </summary>
    public static void finishPurchase(string productId, bool success)
    {
        if (success)
        {
            var ud = UserData.current;
            int id = getItemId(productId);
            StageInfo stage = ud.stageList.Find(s => s.stageId == id);
            SkinInfo skin = ud.skinList.Find(s => s.skinId == id);
            if (stage != null)
            {
                stage.unlock = true;
            }
            else if (skin != null)
            {
                skin.unlock = true;
            }
            else
            {
                ud.coin += IapCoinManager.sharedManager().getCoinReward(id);
            }
            ud.saveIntoFile();
            MoneyNode.refresh();
        }
        var userInfo = new Hashtable();
        userInfo["productId"] = productId;
        userInfo["success"] = success;
        NotificationCenter.DefaultCenter().postNotification("iapResult", userInfo);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
        this.extensions = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("IapController=> init failed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        finishPurchase(e.purchasedProduct.definition.id, true);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        finishPurchase(product.definition.id, false);
    }
}
