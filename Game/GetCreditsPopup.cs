/*
 * Shows a credits popup that offers either a rewarded video ad or in-app purchases, and adds the
 * credits earned to the stored balance. Awake subscribes to PurchaseManager and RewardBasedVideoAd
 * events, requests an ad and picks which canvas to show. A reward or a successful purchase sets
 * valuePurchased, hides this popup and shows messagePopup. When that message is hidden, the amount
 * is added to the "credito" PlayerPrefs value and sent through databaseHandler. valuePurchased is
 * the state shared between the event that earns credits and the message-hide handler that stores
 * them.
 */
using GoogleMobileAds.Api;
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class GetCreditsPopup : Popup
{
    /// <summary>
    /// Selects which heading the TitleToShow setter writes into titleText.
    /// </summary>
    public enum Title { GetCredits, InsufficientCredits }
    private const string PF_CREDITS = "credito";
    private const string PF_COMPRADOR = "comprador";

    [SerializeField]
    private Text titleText;
    [SerializeField]
    private GameObject canvasPurchase;
    [SerializeField]
    private GameObject canvasReward;
    [SerializeField]
    private MessagePopup messagePopup;
    [SerializeField]
    private DatabaseHandler databaseHandler;
    /// <summary>
    /// Amount most recently earned, set by the reward or purchase handler and read later by
    /// MessagePopup_OnHide, so it must be set before the message popup is hidden.
    /// </summary>
    private int valuePurchased;
    private RewardBasedVideoAd rewardBasedVideo;

    /// <summary>
    /// Write-only; any value outside the two enum cases leaves the current heading unchanged.
    /// </summary>
    public Title TitleToShow
    {
        set
        {
            switch (value)
            {
                case Title.GetCredits:
                    titleText.text = "OBTER CRÉDITOS";
                    break;

                case Title.InsufficientCredits:
                    titleText.text = "CRÉDITOS INSUFICIENTES";
                    break;
            }
        }
    }

    protected override void Awake()
    {

        base.Awake();

        // PurchaseManager.Instance may be absent, in which case purchase results are never
        // received by this popup.
        if (PurchaseManager.Instance)
        {
            PurchaseManager.Instance.OnPurchaseSuccess += PurchaseManager_OnPurchaseSuccess;
            PurchaseManager.Instance.OnPurchaseFail += PurchaseManager_OnPurchaseFail;
        }
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
        RequestRewardedVideo();
        // The reward canvas is offered only if an ad is already loaded at this point, the stored
        // balance is below 40 and the last recorded purchase is at most 50000; e.g. a balance of
        // 30 with no purchase shows the reward canvas, and a balance of 40 shows the purchase
        // canvas.
        if (rewardBasedVideo.IsLoaded() && PlayerPrefs.GetInt(PF_CREDITS, 0) < 40 && PlayerPrefs.GetInt(PF_COMPRADOR, 0) <= 50000)
        {
            canvasReward.SetActive(true);
            canvasPurchase.SetActive(false);
        }
        else
        {
            canvasPurchase.SetActive(true);
            canvasReward.SetActive(false);
        }

    }
    private void RequestRewardedVideo()
    {
        string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
        AdRequest request = new AdRequest.Builder().Build();
        rewardBasedVideo.LoadAd(request, adUnitId);
    }
    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLoaded event received");
        
    }

    /// <summary>
    /// A failed load falls back to the purchase canvas, so the reward option is not left on screen
    /// without an ad behind it.
    /// </summary>
    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print(
            "HandleRewardBasedVideoFailedToLoad event received with message: "
                             + args.Message);
        canvasPurchase.SetActive(true);
        canvasReward.SetActive(false);
    }

    /// <summary>
    /// Swaps to the purchase canvas as soon as the ad opens, so the reward option is not shown
    /// again for the same ad.
    /// </summary>
    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoOpened event received");
        canvasPurchase.SetActive(true);
        canvasReward.SetActive(false);
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoStarted event received");
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoClosed event received");
    }

    /// <summary>
    /// The SDK amount is a double and is truncated by the int cast; args.Type is read but not used.
    /// ShowMessage hides this popup, and the handler added after it credits the amount only when
    /// the message is dismissed.
    /// </summary>
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;
        valuePurchased = (int)amount;
        ShowMessage("Parabéns ganhou  " + valuePurchased + " créditos", "Boa diversão");
        messagePopup.OnHide += MessagePopup_OnHide;
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLeftApplication event received");
        
    }
    /// <summary>
    /// Does nothing when no ad is loaded.
    /// </summary>
    public void showRewardVideo()
    {
        if (this.rewardBasedVideo.IsLoaded())
        {
            this.rewardBasedVideo.Show();
        }
    }
    
    /// <summary>
    /// Unhooks the same handlers Awake added; the PurchaseManager ones only if the instance still
    /// exists.
    /// </summary>
    private void OnDestroy()
    {
        if (PurchaseManager.Instance)
        {
            PurchaseManager.Instance.OnPurchaseSuccess -= PurchaseManager_OnPurchaseSuccess;
            PurchaseManager.Instance.OnPurchaseFail -= PurchaseManager_OnPurchaseFail;
        }


        this.rewardBasedVideo.OnAdLoaded -= this.HandleRewardBasedVideoLoaded;
        this.rewardBasedVideo.OnAdFailedToLoad -= this.HandleRewardBasedVideoFailedToLoad;
        this.rewardBasedVideo.OnAdOpening -= this.HandleRewardBasedVideoOpened;
        this.rewardBasedVideo.OnAdStarted -= this.HandleRewardBasedVideoStarted;
        this.rewardBasedVideo.OnAdRewarded -= this.HandleRewardBasedVideoRewarded;
        this.rewardBasedVideo.OnAdClosed -= this.HandleRewardBasedVideoClosed;
        this.rewardBasedVideo.OnAdLeavingApplication -= this.HandleRewardBasedVideoLeftApplication;
    }
    /// <summary>
    /// Assumes PurchaseManager.Instance is present; unlike Awake, there is no check here.
    /// </summary>
    public void Purchase(string productId)
    {
        PurchaseManager.Instance.Purchase(productId);
    }

    /// <summary>
    /// Maps the product id to a credit amount. An unrecognised id leaves valuePurchased at 0, yet
    /// the message is still shown and 0 is stored.
    /// </summary>
    private void PurchaseManager_OnPurchaseSuccess(PurchaseEventArgs args)
    {
        valuePurchased = 0;

        switch (args.purchasedProduct.definition.id)
        {
            case "creditos_200000":
                valuePurchased = 200000;
                break;
                
                case "creditos_100000":
                valuePurchased = 100000;
                break;

                case "creditos_50000":
                valuePurchased = 50000;
                break;

                case "creditos_10000":
                valuePurchased = 10000;
                break;

                case "creditos_5000":
                valuePurchased = 5000;
                break;

            case "creditos_2000":
                valuePurchased = 2000;
                break;

            default:
                Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
                break;
        }
        ShowMessage("Parabéns comprou  " + valuePurchased + " créditos", "Boa diversão");
        // Overwrites rather than accumulates; e.g. buying 10000 and then 2000 leaves 2000, which
        // is the value the Awake check compares against 50000.
        PlayerPrefs.SetInt(PF_COMPRADOR, valuePurchased);
        messagePopup.OnHide += MessagePopup_OnHide;
    }

    private void PurchaseManager_OnPurchaseFail(Product product, PurchaseFailureReason reason)
    {
        ShowMessage("Falha ao comprar créditos", "Verifique sua conexao ou tente novamente mais tarde");
    }

    /// <summary>
    /// Shows the message at once through the popup manager and then hides this popup.
    /// </summary>
    private void ShowMessage(string topMessage, string bottomMessage)
    {
        messagePopup.TopMessage = topMessage;
        messagePopup.BottomMessage = bottomMessage;
        messagePopup.RegisterToShow(PopupManager.TimeToShow.Now);
        Hide();
    }

    /// <summary>
    /// e.g. a stored balance of 30 after buying creditos_5000 becomes 5030. The handler removes
    /// itself so later dismissals of the same message popup do not credit again.
    /// </summary>
    private void MessagePopup_OnHide(Popup popup)
    {
        int totalCredits = PlayerPrefs.GetInt(PF_CREDITS, 0);
        totalCredits += valuePurchased;
        // salva no cliente e envia para o banco de dados ao mesmo tempo
        PlayerPrefs.SetInt(PF_CREDITS, totalCredits);
        PlayerPrefs.Save();
        databaseHandler.RaiseOnSetCredits(this, totalCredits);

        messagePopup.OnHide -= MessagePopup_OnHide;
    }
}
