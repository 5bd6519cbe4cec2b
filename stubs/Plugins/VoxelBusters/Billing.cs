// Stand-in for Voxel Busters Native Plugins billing: a local store that lists the game's configured products and answers every purchase unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;
using VoxelBusters.NativePlugins.Internal;

namespace VoxelBusters.NativePlugins
{
    public enum eBillingTransactionState { PURCHASED, FAILED, RESTORED, REFUNDED }
    public enum eBillingTransactionVerificationState { NOT_CHECKED, SUCCESS, FAILED }

    [Serializable]
    public partial class BillingProduct
    {
        public string Name;
        public string ProductIdentifier;
        public float Price;
        public string LocalizedPrice;
    }

    public partial class BillingTransaction
    {
        public string ProductIdentifier;
        public eBillingTransactionState TransactionState;
        public eBillingTransactionVerificationState VerificationState;
        public string Error;
    }

    // Answers arrive through the static events on the frame after the request, as the native store's callbacks do.
    public partial class Billing : MonoBehaviour
    {
        public static event Action<BillingProduct[], string> DidFinishRequestForBillingProductsEvent = delegate { };
        public static event Action<BillingTransaction> DidFinishProductPurchaseEvent = delegate { };

        // Test-only switch: the next BuyProduct is answered PURCHASED, then the store is unpaid again.
        public static bool payNextPurchase;

        readonly List<Action> answers = new List<Action>();

        public void RequestForBillingProducts(BillingProduct[] products)
        {
            var listed = new BillingProduct[products.Length];
            for (int i = 0; i < products.Length; i++)
            {
                BillingProduct p = products[i];
                // LocalizedPrice is always a dollar sign followed by Price with two decimals in
                // invariant culture, so a Price of 0.99 gives "$0.99" whatever the device's
                // region; the real plug-in takes this text from the store's answer instead.
                listed[i] = new BillingProduct { Name = p.Name, ProductIdentifier = p.ProductIdentifier, Price = p.Price,
                    LocalizedPrice = "$" + p.Price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) };
            }
            answers.Add(() => DidFinishRequestForBillingProductsEvent(listed, null));
        }

        public void BuyProduct(BillingProduct product)
        {
            bool paid = payNextPurchase;
            payNextPurchase = false;
            var transaction = new BillingTransaction
            {
                ProductIdentifier = product.ProductIdentifier,
                TransactionState = paid ? eBillingTransactionState.PURCHASED : eBillingTransactionState.FAILED,
                VerificationState = eBillingTransactionVerificationState.SUCCESS,
                Error = paid ? null : "Payment not made (local store)"
            };
            Debug.Log("[Billing] " + product.ProductIdentifier + ": " + transaction.TransactionState);
            answers.Add(() => DidFinishProductPurchaseEvent(transaction));
        }

        void Update()
        {
            Action[] due = answers.ToArray();
            answers.Clear();
            foreach (Action answer in due) answer();
        }
    }

    public static partial class NPBinding
    {
        static Billing billing;

        // The plug-in's own object, kept across scenes and made again after an engine reset.
        public static Billing Billing
        {
            get
            {
                if (billing == null)
                {
                    var go = new GameObject("NPBinding");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    billing = go.AddComponent<Billing>();
                }
                return billing;
            }
        }
    }

    public static partial class NPSettings
    {
        // The game's billing settings: Resources/BillingSettings.txt, JSON {"Products": [BillingProduct...]}.
        public static BillingSettings Billing
        {
            get { return JsonUtility.FromJson<BillingSettings>(Resources.Load<TextAsset>("BillingSettings").text); }
        }
    }
}

namespace VoxelBusters.NativePlugins.Internal
{
    [Serializable]
    public partial class BillingSettings
    {
        public VoxelBusters.NativePlugins.BillingProduct[] Products;
    }
}
