/*
 * A shop button that shows a price, either the store's localized price for in-app items or the
 * alternate currency price for other items; a click hands the item to ShopManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItem : MonoBehaviour
{
    public ItemType type;
    public string itemID;

    public BoosterType boosterType;
    public int alternateCurrencyPrice;

    /// <summary>
    /// Set by ShopManager when the store returns products.
    /// </summary>
    internal string localizedPrice;

    public Text label;

    private void Start()
    {
        if (type == ItemType.IAP)
        {
            label.text = localizedPrice;
        }
        else
        {
            label.text = alternateCurrencyPrice.ToString();
        }
    }

    public void Clicked()
    {
        ShopManager.instance.BuyItem(this);
    }

    /// <summary>
    /// Same as Start; it is called again each time the price or the localized text changes.
    /// </summary>
    public void SetLabel()
    {
        if (type == ItemType.IAP)
        {
            label.text = localizedPrice;
        }
        else
        {
            label.text = alternateCurrencyPrice.ToString();
        }
    }
}
