/*
 * Drives the main menu's credit economy. The player's balance lives in PlayerPrefs under credito
 * and grows from daily server grants, a five-step daily reward streak, in-app purchases and Tapjoy
 * currency, with each outcome reported in the shared pgtScreen dialog. At startup a server request
 * returns a '#'-separated reply carrying the server time and an optional bonus. Update then
 * advances that time each second to drive the two-hour collect countdown, and CheckRewards
 * compares it with the last daily claim. Panels slide with iTween while fadeIn and fadeOut animate
 * the shared fadeCanvas overlay.
 */
using GoogleMobileAds.Api;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

using TapjoyUnity;

public class painelScript : MonoBehaviour
{

    // Variaveis
    // usadas para representar os objetos do plano de fundo
    private GameObject pgtScreen;
    private Text texto;
    private Text pgtCredito;
    private Text txtTempo;
    private Text txtScore;
    private Text txtLevel;
    private long score;
    /// <summary>
    /// Loaded from PlayerPrefs in Awake, with a default of 100, and otherwise only logged in Start.
    /// </summary>
    private long meta = 100;

    // subpainel para pedir mais dinheiro
    public GameObject ObterCreditos;
    public GameObject fadeCanvas;
    // Barra de progresso
    public GameObject nivel;
    public GameObject RecompensaDiaria;
    public GameObject Destaque;
    public GameObject btColetar;
    public GameObject btOfertas;
    private Text txtGanho;
    private BannerView bannerView;
    /// <summary>
    /// Cached balance; IncrementaCredito and SolicitarDiario re-read PlayerPrefs before using it,
    /// and PlayerPrefs holds the value that persists.
    /// </summary>
    private int credito;
    /// <summary>
    /// Amount that ColetarRecompensa pays, set by ShowRecompensa from the current streak step.
    /// </summary>
    private int recompensa;
    private long scoreCloud;
    private const string leaderBoardId = "highscore";
    /// <summary>
    /// Credits for a daily server grant; also the step-4 streak reward.
    /// </summary>
    private const int valorDiario = 2000;
    /// <summary>
    /// Step-1 streak reward.
    /// </summary>
    private const int valorVideo = 500;
    /// <summary>
    /// SolicitarDiario refuses a daily grant when the balance is at or above this amount.
    /// </summary>
    private const int minimo = 5000;

    public GainCoinsFX gainCoinsFX;
	public RectTransform dailyRewardCoinsStartPosition;

    public List<Sprite> levelProgressSprites;

    //Daily reward
    public DateTime timer;
    public DateTime lastRewardTime;
    /// <summary>
    /// Copy of the server time, advanced together with timer; CheckRewards compares it with the
    /// last daily-reward claim.
    /// </summary>
    public DateTime Daytimer;
    public DateTime lastDayRewardTime;

    /// <summary>
    /// Streak step from 1 to 5 that can be claimed now, or 0 when none is due; set by CheckRewards.
    /// </summary>
    public int availableReward;
    public int lastReward;

    /// <summary>
    /// Fraction of a second not yet added to timer and Daytimer.
    /// </summary>
    private float t;
    /// <summary>
    /// Round-trip date format used to store and parse claim times in PlayerPrefs.
    /// </summary>
    private const string FMT = "O";
    /// <summary>
    /// Last collect time; read in Awake, written by setTime, and parsed by Update's countdown.
    /// </summary>
    private string lastClaimedTimeStr;
    private TJPlacement offersPlacement;
    private TJPlacement avisoPlacement;
    /// <summary>
    /// True only after the server replies with enough fields; while false, Update shows Offline and
    /// ShowRecompensa does nothing.
    /// </summary>
    private bool conected;
    /// <summary>
    /// True while the pgtScreen dialog is open, so that ExitObterCreditos does not also open the
    /// offer wall.
    /// </summary>
    private bool popupShow;

    public AudioClip rewardClip;

    void Awake()
    {

        lastClaimedTimeStr = PlayerPrefs.GetString("LAST_REWARD_TIME");
        credito = PlayerPrefs.GetInt("credito", 0);
        meta = PlayerPrefs.GetInt("meta", 100);


        // Keeps the screen awake while this menu exists.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        RequestBanner();    

        // atribui os objetos da tela aos objetos do codigo	
        pgtScreen = GameObject.Find("pgtc");
        texto = GameObject.Find("texto").GetComponent<Text>();
        pgtCredito = GameObject.Find("pgt_Credito").GetComponent<Text>();
        ObterCreditos = GameObject.Find("GetCredits");
        fadeCanvas = GameObject.Find("fadeCanvas");
        RecompensaDiaria = GameObject.Find("RecompensaDiaria");
        Destaque = GameObject.Find("destaque");
        txtGanho = GameObject.Find("txtGanho").GetComponent<Text>();
        txtTempo = GameObject.Find("txtTempo").GetComponent<Text>();
        txtScore = GameObject.Find("txtScore").GetComponent<Text>();
        txtLevel = GameObject.Find("txtLevel").GetComponent<Text>();

        // Connect only when needed; HandleConnectSuccess then creates the placements.
        if (!Tapjoy.IsConnected)
        {
            Tapjoy.Connect();
        }

        Tapjoy.OnConnectSuccess += HandleConnectSuccess;

        // Static events, removed again in OnDestroy.
        SwipeDetector.OnSwipeLeft += new SwipeDetector.SwipeLeft(HandleOnSwipeLeft);
        SwipeDetector.OnSwipeRight += new SwipeDetector.SwipeRight(HandleOnSwipeRight);

        PurchaseManager.Instance.OnPurchaseSuccess += OnPurchaseSuccess;
        PurchaseManager.Instance.OnPurchaseFail += OnPurchaseFail;
    }

    private void RequestBanner()
    {
        string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/NNNNNNNNNN";
        // Create a smart banner at the top of the screen.
        bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Top);
        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        bannerView.LoadAd(request);
        bannerView.Show();
    }

    void UpdateLevel(int level)
    {
        txtLevel.text = level.ToString();
    }

    /// <summary>
    /// Picks one of the evenly spaced progress sprites and writes the percentage, treating a full
    /// bar (1) as the start of a new level. The loop counts steps of 1/(Count-1) up to progress,
    /// then backs off one step. Example: with 5 sprites the step is 0.25; for progress 0.6 it
    /// passes 0, 0.25 and 0.5, meets 0.75, and settles on index 2, shown as 60%.
    /// </summary>
    void UpdateLevelProgress(float progress)
    {
        if (progress == 1f) progress = 0f;

        Sprite levelSprite;
        if (progress == 0f)
            levelSprite = levelProgressSprites[0];
        else
        {
            float multiplier = 1f / (levelProgressSprites.Count - 1);
            int spriteIndex = 0;
            for (float i = 0f; i <= 1f; i += multiplier)
            {
                if (i > progress)
                {
                    spriteIndex--;
                    break;
                }
                spriteIndex++;
            }
            // Clamps the index in case the loop runs past the last step without finding a larger
            // i.
            spriteIndex = Mathf.Min(spriteIndex, levelProgressSprites.Count - 1);
            levelSprite = levelProgressSprites[spriteIndex];
        }

        txtScore.text = Mathf.FloorToInt(progress * 100f).ToString() + "%";
        nivel.GetComponent<SpriteRenderer>().sprite = levelSprite;
    }

    /// <summary>
    /// Swiping right moves to the previous menu item; swiping left moves to the next.
    /// </summary>
    void HandleOnSwipeRight()
    {
        LevelMenu2D.I.gotoBackItem();
    }

    void HandleOnSwipeLeft()
    {
        LevelMenu2D.I.gotoNextItem();
    }

    /// <summary>
    /// Opens the offer wall if its placement has loaded; otherwise explains the failure in the
    /// dialog.
    /// </summary>
    public void ShowOffers()
    {
        if (offersPlacement != null && offersPlacement.IsContentReady())
        {
            offersPlacement.ShowContent();
        }
        else
        {
            texto.text = "Falha ao solicitar ofertas da TapJoy";
            pgtCredito.text = "Verifique sua conexao ou tente novamente mais tarde";
            ExitObterCreditos();
            ShowDialog();
        }
    }

    /// <summary>
    /// Asks for the currency balance, which comes back in HandleGetCurrencyBalanceResponse, and
    /// preloads both the offer wall and the ShowReward notice. HandlePlacementContentReady displays
    /// the notice once it is ready.
    /// </summary>
    public void HandleConnectSuccess()
    {

        Debug.Log("Connect Success");
        Tapjoy.GetCurrencyBalance();

        // Cria e requere o conteudo
        offersPlacement = TJPlacement.CreatePlacement("ShowOffers");
        offersPlacement.RequestContent(); // will trigger HandlePlacementRequestSuccess on success

        avisoPlacement = TJPlacement.CreatePlacement("ShowReward");
        avisoPlacement.RequestContent(); // will trigger HandlePlacementRequestSuccess on success

    }

    /// <summary>
    /// SDK placement and score events follow the enabled state. The connect, swipe and purchase
    /// events stay subscribed until OnDestroy.
    /// </summary>
    void OnEnable()
    {
        Tapjoy.OnEarnedCurrency += HandleEarnedCurrency;
        Tapjoy.OnGetCurrencyBalanceResponse += HandleGetCurrencyBalanceResponse;
        Tapjoy.OnGetCurrencyBalanceResponseFailure += HandleGetCurrencyBalanceResponseFailure;
        Tapjoy.OnSpendCurrencyResponse += HandleSpendCurrencyResponse;
        Tapjoy.OnSpendCurrencyResponseFailure += HandleSpendCurrencyResponseFailure;

        // Register all the placement events, recommended for all situations
        TJPlacement.OnPurchaseRequest += HandleOnPurchaseRequest;
        TJPlacement.OnRewardRequest += HandleOnRewardRequest;
        TJPlacement.OnContentReady += HandlePlacementContentReady;
        TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;

        ScoreManager.Instance.OnLevelUpdate += UpdateLevel;
        ScoreManager.Instance.OnLevelProgressUpdate += UpdateLevelProgress;
    }

    void OnDisable()
    {
        Tapjoy.OnEarnedCurrency -= HandleEarnedCurrency;
        Tapjoy.OnGetCurrencyBalanceResponse -= HandleGetCurrencyBalanceResponse;
        Tapjoy.OnGetCurrencyBalanceResponseFailure -= HandleGetCurrencyBalanceResponseFailure;
        Tapjoy.OnSpendCurrencyResponse -= HandleSpendCurrencyResponse;
        Tapjoy.OnSpendCurrencyResponseFailure -= HandleSpendCurrencyResponseFailure;

        // Unregister all the placement events
        TJPlacement.OnContentReady -= HandlePlacementContentReady;
        TJPlacement.OnPurchaseRequest -= HandleOnPurchaseRequest;
        TJPlacement.OnRewardRequest -= HandleOnRewardRequest;
        TJPlacement.OnContentDismiss -= HandlePlacementContentDismiss;

        // The Unity null check skips unsubscribing when ScoreManager has already been destroyed,
        // for example during teardown.
        if (ScoreManager.Instance)
        {
            ScoreManager.Instance.OnLevelUpdate -= UpdateLevel;
            ScoreManager.Instance.OnLevelProgressUpdate -= UpdateLevelProgress;
        }
    }

    //Event Handler for GetCurrencyBalance Response
    public void HandleGetCurrencyBalanceResponse(string currencyName, int balance)
    {
        Debug.Log("C#: HandleGetCurrencyBalanceResponse: currencyName: " + currencyName + ", balance: " + balance);
        // Turns any pending balance into game credits, then spends the same amount back. The coin
        // effect gets the balance before it is raised, and txtGanho is left to the effect.
        if (balance > 0)
        {
gainCoinsFX.Run(PlayerPrefs.GetInt("credito", 0), balance, dailyRewardCoinsStartPosition);
            IncrementaCredito(balance, false);
            texto.text = "Parabéns ganhou  " + balance + "  créditos da TapJoy";
            pgtCredito.text = "Boa diversão e aproveite também as outras opções de conquistar seus créditos";
            ExitObterCreditos();
            ShowDialog();
            Tapjoy.SpendCurrency(balance);
        }
    }


    //Event Handler for Placement Content Ready event
    public void HandlePlacementContentReady(TJPlacement placement)
    {
        // Checks the ShowReward placement whichever placement fired, and shows it only while
        // neither the daily reward panel nor the dialog is up.
        if (avisoPlacement.IsContentReady() && !RecompensaDiaria.activeInHierarchy && !pgtScreen.activeInHierarchy)
        {
            avisoPlacement.ShowContent();
        }
    }

    //Event Handler for Placement Dismiss event
    public void HandlePlacementContentDismiss(TJPlacement placement)
    {
    }

    //Event Handler for Placement OnPurchaseRequest event
    public void HandleOnPurchaseRequest(TJPlacement placement, TJActionRequest request, string productId)
    {
        // Purchases started from Tapjoy content take the same PurchaseManager path and end in
        // OnPurchaseSuccess or OnPurchaseFail.
        Purchase(productId);
    }

    //Event Handler for Placement OnRewardRequest event
    public void HandleOnRewardRequest(TJPlacement placement, TJActionRequest request, string itemId, int quantity)
    {
    }

    //Event Handler for GetCurrencyBalance Response Failure
    public void HandleGetCurrencyBalanceResponseFailure(string error)
    {
        Debug.Log("C#: HandleGetCurrencyBalanceResponseFailure: " + error);
    }

    //Event Handler for EarnedCurrency
    public void HandleEarnedCurrency(string currencyName, int amount)
    {
        Debug.Log("C#: HandleEarnedCurrency: currencyName: " + currencyName + ", amount: " + amount);
        // Unlike the balance handler, this updates txtGanho directly and plays no coin effect.
        IncrementaCredito(amount);
        texto.text = "Parabéns ganhou  " + amount + "  créditos por completar a tarefa da TapJoy";
        pgtCredito.text = "Boa diversão e aproveite também as outras opções de conquistar seus créditos";
        ExitObterCreditos();
        ShowDialog();
        Tapjoy.SpendCurrency(amount);
    }

    //Event Handler for SpendCurrency Response
    public void HandleSpendCurrencyResponse(string currencyName, int balance)
    {
        Debug.Log("C#: HandleSpendCurrencyResponse: currencyName: " + currencyName + ", balance: " + balance);
    }

    //Event Handler for SpendCurrency Response Failure
    public void HandleSpendCurrencyResponseFailure(string error)
    {
        Debug.Log("C#: HandleSpendCurrencyResponseFailure: " + error);
    }    

    // Use this for initialization
    void Start()
    {
        // Inicializa objetos importantes
        btColetar = GameObject.Find("frameTime");
		nivel = GameObject.Find("nivel");


        Debug.Log("META : " + meta);
        // Shows the current level right away; later changes arrive through the ScoreManager events
        // subscribed in OnEnable.
        UpdateLevel(ScoreManager.Instance.Level);
        UpdateLevelProgress(ScoreManager.Instance.LevelProgress);

        // Oculta janelas da tela
        pgtScreen.SetActive(false);
        fadeCanvas.SetActive(false);
        RecompensaDiaria.SetActive(false);
        btColetar.SetActive(false);



        //Sincronismo das configuraçoes 
        sincronismoConfig();
    }

    public void ShowObterCreditos()
    {
        StartCoroutine(fadeIn(ObterCreditos, 1f));
    }

    public void ExitObterCreditos()
    {
        StartCoroutine(fadeOut(ObterCreditos, 1f));

        // Closing the credits panel also opens the offer wall when it is ready and no dialog is
        // flagged as open.
        if (Tapjoy.IsConnected && offersPlacement != null && offersPlacement.IsContentReady() && !popupShow)
        {
            offersPlacement.ShowContent();
        }

    }

    //Executa configuraçoes
    private void sincronismoConfig()
    {

        // Sends the device identifier as idprod; WaitForRequest parses the reply. This also runs
        // on every resume.
        String url = "http://game-server.example/play/verificar_halloween.php?idprod=" + GetUniqueIdentifier() + "&emails=KING OF BINGO";
        WWW doc = new WWW(url);

        StartCoroutine(WaitForRequest(doc));

    }


    public void SolicitarDiario()
    {
        // Re-reads the stored balance so credits added elsewhere are counted.
        credito = PlayerPrefs.GetInt("credito", 0);

        // Example: at 4,800 credits the request goes to the server; at 5,000 the dialog explains
        // the limit and the 12-hour interval instead.
        if (credito >= minimo)
        {
            texto.text = "Você possui " + credito + " créditos";
            pgtCredito.text = "Quando seus créditos estiverem abaixo de " + minimo + " créditos, poderá solicitar mais " + valorDiario + " créditos a cada 12 horas";
            ExitObterCreditos();
            ShowDialog();
        }
        else
        {
            String url = "http://game-server.example/play/verificar_diario.php?idprod=" + GetUniqueIdentifier();
            WWW doc = new WWW(url);
            StartCoroutine(WaitForDiarioRequest(doc));
        }

    }


    public void ShowLeaderBoard()
    {


    }


    public void OnPurchaseSuccess(PurchaseEventArgs args)
    {
        AudioManager.Instance.Play(rewardClip);

		// The product id is matched exactly to a credit amount. An unrecognized id leaves 0, so
		// nothing is added, although the dialog still appears.
		int purchaseCoins = 0;
        // A consumable product has been purchased by this user.
        if (String.Equals(args.purchasedProduct.definition.id, "creditos_200000", StringComparison.Ordinal))
        {
			purchaseCoins = 200000;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, "creditos_100000", StringComparison.Ordinal))
        {
			purchaseCoins = 100000;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, "creditos_50000", StringComparison.Ordinal))
        {
			purchaseCoins = 50000;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, "creditos_10000", StringComparison.Ordinal))
        {
			purchaseCoins = 10000;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, "creditos_5000", StringComparison.Ordinal))
        {
			purchaseCoins = 5000;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, "creditos_2000", StringComparison.Ordinal))
        {
			purchaseCoins = 2000;
        }
        // Or an unknown product has been purchased by this user.
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

		IncrementaCredito(purchaseCoins);
		texto.text = "Parabéns comprou  " + purchaseCoins + " créditos";
		pgtCredito.text = "Boa diversão";
        // Set before ExitObterCreditos so the offer wall stays closed while the purchase message
        // is on screen.
        popupShow = true;
        ExitObterCreditos();
        ShowDialog();
    }

    public void OnPurchaseFail(Product product, PurchaseFailureReason failureReason)
    {
        texto.text = "Falha ao comprar créditos";
        pgtCredito.text = "Verifique sua conexao ou tente novamente mais tarde";
        ExitObterCreditos();
        ShowDialog();

        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

    // Update is called once per frame
    void Update()
    {
        // Runs only after a successful server sync; offline, the label just reads Offline.
        if (conected)
        {
            t += Time.deltaTime;

            // Advances both server-based clocks in whole seconds and keeps the leftover fraction
            // in t for the next frame.
            if (t >= 1)
            {
                timer = timer.AddSeconds(1);
                Daytimer = Daytimer.AddSeconds(1);
                t -= 1;
            }

            if (!string.IsNullOrEmpty(lastClaimedTimeStr))
            {
                lastRewardTime = DateTime.ParseExact(lastClaimedTimeStr, FMT, System.Globalization.CultureInfo.InvariantCulture);

                // Time left until the next collect, computed as last claim plus two hours minus
                // now. Example: a claim at 10:00 with timer at 11:30 leaves 30 minutes, shown as
                // 00:30:00.
                TimeSpan elapsedTime = (lastRewardTime - timer).Add(new TimeSpan(0, 2, 0, 0));

                // When the two hours are up, the collect button appears and the label keeps its
                // last value.
                if (elapsedTime.TotalSeconds <= 0)
                {
                    btColetar.SetActive(true);
                    return;
                }
                else
                    btColetar.SetActive(false);

                String time = string.Format("{0:D2}:{1:D2}:{2:D2}", elapsedTime.Hours, elapsedTime.Minutes, elapsedTime.Seconds);

                txtTempo.text = time;
            }
            else
            {
                // No claim has been stored yet, so collecting is allowed at once.
                btColetar.SetActive(true);
            }
        }
        else
        {
            txtTempo.text = "Offline";
        }
    }

    void OnDestroy()
    {
        // Releases the banner and the subscriptions made in Awake; PurchaseManager is checked
        // first because it may already be destroyed.
        bannerView.Destroy();
        SwipeDetector.OnSwipeLeft -= HandleOnSwipeLeft;
        SwipeDetector.OnSwipeRight -= HandleOnSwipeRight;
        Tapjoy.OnConnectSuccess -= HandleConnectSuccess;
        if (PurchaseManager.Instance)
        {
            PurchaseManager.Instance.OnPurchaseSuccess -= OnPurchaseSuccess;
            PurchaseManager.Instance.OnPurchaseFail -= OnPurchaseFail;
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
        }else{
            // On resume, reconnects if needed and resyncs with the server. Removing the handler
            // before adding it keeps exactly one subscription however many times the app resumes.
            if (!Tapjoy.IsConnected)
            {
                Tapjoy.Connect();
            }
            Tapjoy.OnConnectSuccess -= HandleConnectSuccess;
            Tapjoy.OnConnectSuccess += HandleConnectSuccess;
            sincronismoConfig();
        }
    }

    /// <summary>
    /// Stores the current server-based time as the last collect, which restarts the two-hour
    /// countdown shown by Update.
    /// </summary>
    public void setTime()
    {
        lastClaimedTimeStr = timer.ToString(FMT);

        PlayerPrefs.SetString("LAST_REWARD_TIME", lastClaimedTimeStr);

        Debug.Log("TIMER: " + timer.ToString(FMT));

        Debug.Log("SET TIME EXECUTADO");
    }

    /// <summary>
    /// Works out the claimable streak step from whole days since the last daily claim. Example: 30
    /// hours after claiming step 3, days is 1 and step 4 is offered, while after step 5 the streak
    /// wraps back to 1. At 48 hours or more it resets to step 1, and under 24 hours nothing is due.
    /// </summary>
    public void CheckRewards()
    {
        // This local variable uses its own key and is separate from the field of the same name
        // that feeds the collect countdown.
        var lastClaimedTimeStr = PlayerPrefs.GetString("LAST_DAY_REWARD_TIME");
        lastReward = PlayerPrefs.GetInt("LAST_REWARD");
        if (!string.IsNullOrEmpty(lastClaimedTimeStr))
        {
            lastDayRewardTime = DateTime.ParseExact(lastClaimedTimeStr, FMT, System.Globalization.CultureInfo.InvariantCulture);

            var deltaTime = Daytimer - lastDayRewardTime;

            Debug.Log("Last claim was " + (long)deltaTime.TotalHours + " hours ago.");

            // Whole days, truncated; the absolute value treats a claim time later than Daytimer
            // the same as an earlier one.
            int days = (int)(Math.Abs(deltaTime.TotalHours) / 24);

            if (days == 0)
            {
                availableReward = 0;
            }
            else if (days >= 1 && days < 2)
            {
                if (lastReward == 5)
                {
                    availableReward = 1;
                    lastReward = 5;
                }
                else
                {
                    availableReward = lastReward + 1;

                    Debug.Log("Player can claim prize " + availableReward);
                }
            }
            else if (days >= 2)
            {
                availableReward = 1;
                lastReward = 0;
                Debug.Log("Prize reset ");
            }
        }
        else
        {
            //Primeira vez que está coletando as recompensas.
            availableReward = 1;
        }

    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public string GetUniqueIdentifier()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    /// <summary>
    /// Slides obj onto the screen and fades the shared fadeCanvas in at speed alpha units per
    /// second, so speed 1 takes about one second. Overlapping fades all act on the same
    /// CanvasGroup.
    /// </summary>
    private IEnumerator fadeIn(GameObject obj, float speed)
    {
        obj.SetActive(true);
        iTween.MoveTo(obj, new Vector3(0, -0.1f, 0), 1);

        fadeCanvas.SetActive(true);

        CanvasGroup cv = fadeCanvas.GetComponent<CanvasGroup>();

        while (cv.alpha < 1)
        {
            float increment = speed * Time.deltaTime;

            // Clamps alpha so it ends at exactly 1 and the loop stops.
            if (cv.alpha + increment > 1)
            {
                cv.alpha = 1;
            }
            else
            {
                cv.alpha += speed * Time.deltaTime;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Slides obj off the screen and fades the overlay out. obj itself stays active; only
    /// fadeCanvas is deactivated at the end.
    /// </summary>
    private IEnumerator fadeOut(GameObject obj, float speed)
    {
        iTween.MoveTo(obj, new Vector3(0, -6.2f, 0), 1);

        CanvasGroup cv = fadeCanvas.GetComponent<CanvasGroup>();

        while (cv.alpha > 0)
        {
            float increment = speed * Time.deltaTime;

            if (cv.alpha - increment < 0)
            {
                cv.alpha = 0;
            }
            else
            {
                cv.alpha -= speed * Time.deltaTime;
            }
            yield return null;
        }

        fadeCanvas.SetActive(false);
    }

    /// <summary>
    /// Handles the startup sync reply, a '#'-separated string that needs at least 13 fields. Field
    /// 12 is the server time. When field 0 is OK, field 1 holds bonus credits and fields 2 and 3
    /// hold the dialog texts.
    /// </summary>
    IEnumerator WaitForRequest(WWW www)
    {
        yield return www;

        // check for errors
        if (www.error == null && www.text.Split(new char[] { '#' }).Length > 12)
        {
            //Marca como conectado
            conected = true;

            String output = www.text;

            Debug.Log("WWW Ok!: " + output);

            Debug.Log("String: " + output);

            //Sincronismo e obtençao do creditos de uma unica vez
            string[] campos = output.Split(new char[] { '#' });

            //Obtem o timer para a recompensa diaria
            String tServer = campos[12];

            Debug.Log("tempo server: " + tServer);

            // Parsed as a 12-hour clock with an AM/PM marker, using the invariant culture.
            timer = DateTime.ParseExact(tServer, "dd/MM/yyyy hh:mm:ss tt", CultureInfo.InvariantCulture);
            // Daytimer starts from the same instant, and Update advances both.
            Daytimer = timer;

            Debug.Log("TIME NOW: " + timer);

            // conected and the clocks must be set before this call, because ShowRecompensa returns
            // when offline and CheckRewards reads Daytimer.
            ShowRecompensa();

            if (campos[0].Equals("OK"))
            {
                IncrementaCredito(int.Parse(campos[1]));
                texto.text = campos[2];
                pgtCredito.text = campos[3];
                ExitObterCreditos();
                ShowDialog();
            }
        }
        else
        {
            //Marca como desconectado
            conected = false;
            // An error or a short reply switches to offline mode, which stops the countdown and
            // the daily reward panel.
            texto.text = "Sem conexão com o servidor" + Environment.NewLine + "(Modo Offline)";
            pgtCredito.text = "Você pode jogar com os créditos que já possui, para obter créditos e acessar todas as funções do jogo, Conecte-se a Internet!";
            ExitObterCreditos();
            ShowDialog();

            Debug.Log("WWW Error: " + www.error);
        }

    }

    /// <summary>
    /// Adds valor to the stored balance and saves it, building on the PlayerPrefs value rather than
    /// the cached field. Callers that run gainCoinsFX pass false so txtGanho is not set here.
    /// </summary>
    public void IncrementaCredito(int valor, bool updateUI = true)
    {
        credito = PlayerPrefs.GetInt("credito", 0) + valor;
        PlayerPrefs.SetInt("credito", credito);

        if (updateUI)
        {
            txtGanho.text = credito + "";
        }
    }

    /// <summary>
    /// Grants the fixed daily amount when the first field of the reply is OK. Any other reply means
    /// the grant was already claimed, and a transport error shows a connection message.
    /// </summary>
    IEnumerator WaitForDiarioRequest(WWW www)
    {
        yield return www;

        // check for errors
        if (www.error == null)
        {
            String output = www.text;

            Debug.Log("WWW Ok!: " + output);

            string[] campos = output.Split(new char[] { '#' });

            if (campos[0].Equals("OK"))
            {
                IncrementaCredito(valorDiario);
                texto.text = "Parabéns ganhou  " + valorDiario + "  créditos diários";
                pgtCredito.text = "Boa diversão e aproveite também as outras opções de conquistar seus créditos";
                ExitObterCreditos();
                ShowDialog();
            }
            else
            {
                texto.text = "Você já solicitou hoje";
                pgtCredito.text = "Solicite mais amanhã ou complete as tarefas em Créditos Grátis";
                ExitObterCreditos();
                ShowDialog();
            }
        }
        else
        {
            Debug.Log("WWW Error: " + www.error);
            texto.text = "Erro de comunicação com o servidor";
            pgtCredito.text = "Verique sua conexão ou tente novamente mais tarde";
            ExitObterCreditos();
            ShowDialog();


        }

    }

    /// <summary>
    /// Opens the daily reward panel when a step is due and the game is online. It moves the
    /// Destaque highlight over that step's slot and sets the reward to 500, 1000, 1500, 2000 or
    /// 3000 credits for steps 1 to 5.
    /// </summary>
    public void ShowRecompensa()
    {
        CheckRewards();

        if (availableReward == 0 || !conected)
        {
            return;
        }

        StartCoroutine(fadeIn(RecompensaDiaria, 1));

        switch (availableReward)
        {
            case 1:
                iTween.MoveTo(Destaque, new Vector3(-1.5f, -0.55f, 0), 1);
                recompensa = valorVideo;
                break;
            case 2:
                iTween.MoveTo(Destaque, new Vector3(-0.3f, -0.55f, 0), 1);
                recompensa = 1000;
                break;
            case 3:
                iTween.MoveTo(Destaque, new Vector3(0.87f, -0.55f, 0), 1);
                recompensa = 1500;
                break;
            case 4:
                iTween.MoveTo(Destaque, new Vector3(2.05f, -0.55f, 0), 1);
                recompensa = valorDiario;
                break;
            case 5:
                iTween.MoveTo(Destaque, new Vector3(3.27f, -0.55f, 0), 1);
                recompensa = 3000;
                break;
        }
    }

    /// <summary>
    /// Pays the amount chosen by ShowRecompensa, closes the panel, and records the step and the
    /// server-based time so the next CheckRewards continues the streak from here.
    /// </summary>
    public void ColetarRecompensa()
    {
        AudioManager.Instance.Play(rewardClip);
        
        // The effect receives the balance from before IncrementaCredito adds to it.
        gainCoinsFX.Run(PlayerPrefs.GetInt("credito", 0), recompensa, dailyRewardCoinsStartPosition);
        IncrementaCredito(recompensa, false);

        StartCoroutine(fadeOut(RecompensaDiaria, 1));
        StartCoroutine(fadeOut(Destaque, 1));

        PlayerPrefs.SetInt("LAST_REWARD", availableReward);

        var lastClaimedTimeStr = timer.ToString(FMT);
        PlayerPrefs.SetString("LAST_DAY_REWARD_TIME", lastClaimedTimeStr);
    }


    public void Purchase(string productId)
    {
        PurchaseManager.Instance.Purchase(productId);
    }

    //Avisos na tela
    public void HideDialog()
    {
        // Clearing popupShow lets ExitObterCreditos open the offer wall again.
        StartCoroutine(fadeOut(pgtScreen, 1));
        popupShow = false;
    }

	public void ShowDialog()
	{
		// Marks the dialog as open before it fades in, so ExitObterCreditos calls made afterwards
		// do not open the offer wall.
		popupShow = true;
		StartCoroutine(fadeIn(pgtScreen, 1));
	}
}
