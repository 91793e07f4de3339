// Stand-in for the Tapjoy offers plug-in (TapjoyUnity) with a service that is never reached: it
// never connects, currency calls fail as not connected, and no placement ever has content.
namespace TapjoyUnity
{
    public static class Tapjoy
    {
        public delegate void OnConnectSuccessHandler();
        public delegate void OnEarnedCurrencyHandler(string currencyName, int amount);
        public delegate void OnGetCurrencyBalanceResponseHandler(string currencyName, int balance);
        public delegate void OnGetCurrencyBalanceResponseFailureHandler(string error);
        public delegate void OnSpendCurrencyResponseHandler(string currencyName, int balance);
        public delegate void OnSpendCurrencyResponseFailureHandler(string error);

        public static event OnConnectSuccessHandler OnConnectSuccess;
        public static event OnEarnedCurrencyHandler OnEarnedCurrency;
        public static event OnGetCurrencyBalanceResponseHandler OnGetCurrencyBalanceResponse;
        public static event OnGetCurrencyBalanceResponseFailureHandler OnGetCurrencyBalanceResponseFailure;
        public static event OnSpendCurrencyResponseHandler OnSpendCurrencyResponse;
        public static event OnSpendCurrencyResponseFailureHandler OnSpendCurrencyResponseFailure;

        public static bool IsConnected
        {
            get { return false; }
        }

        /// <summary>The service is out of reach: the connection never succeeds.</summary>
        public static void Connect() { }

        public static void GetCurrencyBalance()
        {
            // The failure arrives before the call returns; the Tapjoy plug-in reports balance and
            // spending results later, through these same events.
            OnGetCurrencyBalanceResponseFailure?.Invoke("not connected");
        }

        public static void SpendCurrency(int amount)
        {
            OnSpendCurrencyResponseFailure?.Invoke("not connected");
        }
    }

    public class TJActionRequest
    {
    }

    public class TJPlacement
    {
        public delegate void OnContentReadyHandler(TJPlacement placement);
        public delegate void OnContentDismissHandler(TJPlacement placement);
        public delegate void OnPurchaseRequestHandler(TJPlacement placement, TJActionRequest request, string productId);
        public delegate void OnRewardRequestHandler(TJPlacement placement, TJActionRequest request, string itemId, int quantity);

        public static event OnContentReadyHandler OnContentReady;
        public static event OnContentDismissHandler OnContentDismiss;
        public static event OnPurchaseRequestHandler OnPurchaseRequest;
        public static event OnRewardRequestHandler OnRewardRequest;

        private TJPlacement() { }

        /// <summary>
        /// The placement name is ignored, so every placement behaves the same.
        /// </summary>
        public static TJPlacement CreatePlacement(string placementName) { return new TJPlacement(); }

        /// <summary>No content is ever offered, so the placement never becomes ready.</summary>
        public void RequestContent() { }

        public bool IsContentReady() { return false; }

        public void ShowContent() { }
    }
}
