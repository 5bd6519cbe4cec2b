/*
 * Handles shop purchases through the VoxelBusters native billing plugin and the player's alternate
 * currency. Start requests the products configured in NPSettings; the reply replaces products and
 * writes localized prices into the matching inApps items. BuyItem sends in-app items to the store,
 * showing the blockAll overlay until the purchase event arrives, and spends alternate currency on
 * boosters. A successful purchase grants coins or alternate currency according to the product id.
 * Booster prices drop by one for each DecreasedBoosterCost event, and again for each earned tier
 * after player data loads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using VoxelBusters.NativePlugins.Internal;

public class ShopManager : MonoBehaviour
{
    /// <summary>
    /// Both events start as empty delegates, so raising them with no subscribers does not throw.
    /// </summary>
    public static event EventHandler CompletedPurchase = delegate {};
    public static event EventHandler PurchaseItem = delegate { };

    public static ShopManager instance;

    [Header("IAP")]
    public BillingProduct[] products;

    [Header("IAP ShopItems")]
    public List<ShopItem> inApps;

    [Header("Boosters ShopItems")]
    public List<ShopItem> boosters;

    [Header("Blocker")]
    public Image blockAll;

    private void Awake()
    {
        if(instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
        }

        RewardManager.DecreasedBoosterCost += OnDecreasedBoosterCost;
        Persistence.FinishedLoadingPlayerData += OnLoadedData;
        Billing.DidFinishRequestForBillingProductsEvent += OnRequestProductsComplete;
        Billing.DidFinishProductPurchaseEvent += OnBoughtItem;
    }

    private void OnDestroy()
    {
        RewardManager.DecreasedBoosterCost -= OnDecreasedBoosterCost;
        Persistence.FinishedLoadingPlayerData -= OnLoadedData;
        Billing.DidFinishRequestForBillingProductsEvent -= OnRequestProductsComplete;
        Billing.DidFinishProductPurchaseEvent -= OnBoughtItem;
    }

    // Start is called before the first frame update
    void Start()
    {
        LoadProducts();
    }

    public void BuyItem(ShopItem item)
    {
        switch(item.type)
        {
            case ItemType.IAP:
                BuyIAP(item);
            break;

            case ItemType.AlternateCurrency:
                BuyBooster(item);
            break;
        }
    }

    private void BuyIAP(ShopItem item)
    {
        // Raised with the ShopItem as sender before the product lookup, even when no product
        // matches.
        PurchaseItem(item, null);

        for (int i = 0; i < products.Length; i++)
        {
            if (products[i].ProductIdentifier == item.itemID)
            {
                // Only the first matching product is bought, and the overlay is shown only when a
                // match is found.
                NPBinding.Billing.BuyProduct(products[i]);
                blockAll.gameObject.SetActive(true);
                return;
            }
        }
    }

    public void LoadProducts()
    {
        // Holds the configured list until the store's reply replaces it.
        products = NPSettings.Billing.Products;
        NPBinding.Billing.RequestForBillingProducts(products);
    }

    private void OnRequestProductsComplete(BillingProduct[] _regProductsList, string _error)
    {
        // Assigned before the error check, so products takes the returned list in both cases.
        products = _regProductsList;

        if(_error != null)
        {
            Debug.Log(_error);
        }
        else
        {
            Debug.Log("Loaded " + products.Length + " IAP");
            // Every inApps item whose itemID equals a returned identifier gets that product's
            // localized price.
            for (int i = 0; i < inApps.Count; i++)
            {
                for (int z = 0; z < _regProductsList.Length; z++)
                {
                    if(inApps[i].itemID == _regProductsList[z].ProductIdentifier)
                    {
                        inApps[i].localizedPrice = _regProductsList[z].LocalizedPrice;
                        inApps[i].SetLabel();
                    }
                }
            }
        }
    }

    private void OnBoughtItem(BillingTransaction _transaction)
    {
        // Only verified transactions are handled; others return here before any change.
        if (_transaction == null || _transaction.VerificationState != eBillingTransactionVerificationState.SUCCESS)
        {
            return;
        }

        if(_transaction.TransactionState == eBillingTransactionState.PURCHASED)
        {
            Debug.Log("Bought " + _transaction.ProductIdentifier);

            for (int i = 0; i < products.Length; i++)
            {
                if (_transaction.ProductIdentifier == products[i].ProductIdentifier)
                {
                    int coins = 0;
                    int alternate = 0;

                    // Each known id grants one currency; a matching id not listed here grants 0 of
                    // both but still hides the overlay and raises CompletedPurchase.
                    switch (products[i].ProductIdentifier)
                    {
                        case "coins1":
                            coins = 100;
                            break;
                        case "coins2":
                            coins = 600;
                            break;
                        case "coins3":
                            coins = 1500;
                            break;
                        case "coins4":
                            coins = 3000;
                            break;

                        case "alternate1":
                            alternate = 20;
                            break;
                        case "alternate2":
                            alternate = 120;
                            break;
                        case "alternate3":
                            alternate = 400;
                            break;
                        case "alternate4":
                            alternate = 1000;
                        break;
                    }

                    blockAll.gameObject.SetActive(false);
                    Player.instance.IncreaseReduceCoins(coins);
                    Player.instance.IncreaseReduceAlternateCurrency(alternate);
                    // The sender is the matched BillingProduct.
                    CompletedPurchase(products[i], null);
                }
            }
        }
        else
        {
            // Any state other than PURCHASED only removes the overlay.
            blockAll.gameObject.SetActive(false);
        }
    }

    private void BuyBooster(ShopItem item)
    {
        // On success the price is deducted, the booster is activated and the booster menu is
        // closed.
        if (Player.instance.CanAfford(item.alternateCurrencyPrice))
        {
            Player.instance.IncreaseReduceAlternateCurrency(-item.alternateCurrencyPrice);
            BoosterManager.instance.ActivateBooster(item.boosterType);
            UIManager.instance.HideBoosterMenu();
        }
        else
        {
            // On failure the currency labels pulse and the shop opens so the player can buy more.
            UIManager.instance.PulseAllAlternateCurrencyLabels();
            UIManager.instance.ShowShop(true);
        }
    }

    /// <summary>
    /// The booster discount is kept only in the prices, so after a load each completed tier that
    /// gave it lowers them again.
    /// </summary>
    private void OnLoadedData(object sender, EventArgs e)
    {
        // For example, a collection at currentTier 3 whose tiers 0 and 2 give DecreaseBoosterCost
        // lowers every booster price by 2.
        for (int i = 0; i < CollectionsManager.instance.Collections.Count; i++)
        {
            Collection collection = CollectionsManager.instance.Collections[i];
            for (int z = 0; z < collection.currentTier; z++)
            {
                if (collection.Tiers[z].CollectionReward == CollectionReward.DecreaseBoosterCost)
                {
                    OnDecreasedBoosterCost(this, null);
                }
            }
        }
    }

    /// <summary>
    /// Each call lowers every booster price by one and refreshes its label; for example, 10 becomes
    /// 7 after three calls.
    /// </summary>
    private void OnDecreasedBoosterCost(object sender, EventArgs e)
    {
        for (int i = 0; i < boosters.Count; i++)
        {
            boosters[i].alternateCurrencyPrice--;
            boosters[i].SetLabel();
        }
    }
}
