using GameAnalyticsSDK.Wrapper;

namespace GameAnalyticsSDK.Events
{
    /// <summary>
    /// Business event class containing all business events for backwards compablity
    /// </summary>
	public static class GA_Business
    {
		/// <summary>
		/// Send a business event to the GameAnalytics
		/// </summary>
		/// <param name="currency">A valid currency specified by the GA_API_Currency class.</param>
		/// <param name="amount">The amount fo virtual currency spent.</param>
		/// <param name="itemType">GA based Item type tag, needs to comply to our naming convention.</param>
		/// <param name="itemId">Item specific id, needs to comply to our naming convention.</param>
		/// <param name="cartType">GA based Cart type, needs to comply to our naming convention.</param>
		/// <param name="receipt">A receipt value from the IAP provider.</param>
		/// <param name="signature">The signature to verify receipts, only for Google Play.</param>
		public static void NewEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
		{
			// The store is fixed to "google_play", so receipts from any other store need a
			// different call. The signature travels with the receipt.
			GA_Wrapper.AddBusinessEventWithReceipt(currency, amount, itemType, itemId, cartType, receipt, "google_play", signature);
		}

		/// <summary>
		/// Send a business event to the GameAnalytics
		/// </summary>
		/// <param name="currency">A valid currency specified by the GA_API_Currency class.</param>
		/// <param name="amount">The amount fo virtual currency spent.</param>
		/// <param name="itemType">GA based Item type tag, needs to comply to our naming convention.</param>
		/// <param name="itemId">Item specific id, needs to comply to our naming convention.</param>
		/// <param name="cartType">GA based Cart type, needs to comply to our naming convention.</param>
		public static void NewEvent(string currency, int amount, string itemType, string itemId, string cartType)
		{
			// Reports the same business event with no receipt, store or signature attached.
			GA_Wrapper.AddBusinessEvent(currency, amount, itemType, itemId, cartType);
		}
	}
}
