/*
 * Runs a bingo-style ball draw for up to four cards in a Unity scene, from the stake through the
 * paid-out prize. joga charges the stake and starts sortea, which takes a ball sequence from
 * raffleManager, shows 30 balls and checks each one against the active cards. check_Premio then
 * sums the cards' wins and either opens an extra-ball phase, leaves a prize to collect, or lets
 * the round be reset. Extras are bought through doExtra, and through doFila when a card reports
 * filar or the last ball is bought. cancelaCompra_extra or paga closes the round and ends in
 * reset. The coroutines and button handlers share one set of fields: curBall, sorteadas and
 * extraIndex count balls, and flags such as limpo, temExtra, temPremio, filando and comprou decide
 * what each button press does.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A single component holds all game and UI state; Unity calls Start once and Update every frame,
/// and the UI buttons call the public handlers.
/// </summary>
[Serializable]
public class ShowBall3 : MonoBehaviour
{
    /// <summary>
    /// Shown with an insufficient-credits title by joga (outside auto mode) and by doExtra.
    /// </summary>
    public GetCreditsPopup getCreditsPopup;
    public Animator autoAnim;
    public GameObject fundo1;
    public GameObject fundo2;
    public GameObject fundo3;
    public GameObject fundo4;
    public GameObject btnJoga;
    public GameObject btnTurbo;
    public GameObject btnAposta;
    public GameObject btnTroca;
    public GameObject btnAuto;
    public GameObject btnMenu;
    /// <summary>
    /// Set by cancelaCompra_extra, so doExtra, doExtra_Turbo and a second cancel are ignored until
    /// reset clears it.
    /// </summary>
    public bool anular;
    public Text txtAcumulado;
    public GameObject tampaAcumulado;
    /// <summary>
    /// Culture used by FixEntrada to format the date and time stamp of each credit entry.
    /// </summary>
    public CultureInfo ci = CultureInfo.CreateSpecificCulture("PT-BR");
    public Text txtPosPremio;
    /// <summary>
    /// Sum of the four cards' posPremio values, written to txtPosPremio by check_Premio.
    /// </summary>
    private int posPremio;
    public AudioSource sndFilar;
    public GameObject Filar;
    public Animator filaAni;
    /// <summary>
    /// Step of the filar animation: doFila advances it by one per press up to 10, then runs it on
    /// to 17 by itself.
    /// </summary>
    private int filaIndex;
    /// <summary>
    /// True while a filar sequence is pending; while it is set, doExtra_Turbo sends presses to
    /// doFila instead of buying another extra.
    /// </summary>
    private bool filando;
    public AudioSource sndPGContinua;
    /// <summary>
    /// One marker per extra slot; cancelaCompra_extra uses indices extraIndex through 9, so at
    /// least ten entries are needed.
    /// </summary>
    public GameObject[] xExtra;
    public GameObject bolaExtra3;
    public GameObject fundoExtra;
    public Animator infAni;
    public Text txtEprice2;
    public Text txtGanho;
    public GameObject eg;
    public GameObject tampaExtra;
    public Text txtEprice;
    public Text txtTurbo;
    public Text txtJoga;
    public Text txtPremio;
    public Text txtAuto;
    public Text txtAposta;
    public Text txtCreditos;
    /// <summary>
    /// Eleven purchase flags: slots 0 to 9 for extra balls and slot 10 for the final ball bought at
    /// curBall 40, which decides whether cancelaCompra_extra shows a next ball; reset replaces the
    /// array.
    /// </summary>
    private bool[] comprada = new bool[11];
    /// <summary>
    /// Blocks doFila while its automatic run-out plays and for one second after it.
    /// </summary>
    private bool podeFilar = true;
    public AudioSource sndAbreExtra;
    public AudioSource sndIniPg;
    public Text[] txtPremios;
    /// <summary>
    /// Update shows the extra price only while both temExtra and showPrice are true, so clearing
    /// this hides the price during a purchase.
    /// </summary>
    private bool showPrice;
    public GameObject Bolao;
    /// <summary>
    /// Targets whose x coordinates Start records in fimx1 to fimx5 and reset puts back.
    /// </summary>
    public Transform fim1;
    public Transform fim2;
    public Transform fim3;
    public Transform fim4;
    public Transform fim5;
    public Text txtBolas;
    /// <summary>
    /// Set when an extra press is accepted and cleared when that purchase step ends; doExtra_Turbo
    /// ignores presses while it is set.
    /// </summary>
    private bool comprou;
    private bool turbo;
    /// <summary>
    /// Chosen by daGratis; while it holds and GratisPos equals curBall, extraPrice makes the next
    /// extra cost 0.
    /// </summary>
    private bool temGratis;
    private int GratisPos;
    private int creditos;
    /// <summary>
    /// Written as a side effect of extraPrice; doExtra calls extraPrice first so the charge matches
    /// the shown price.
    /// </summary>
    private int Price;
    /// <summary>
    /// Number of active cards, kept between 1 and 4 by onClick.
    /// </summary>
    private int cartelas = 4;
    /// <summary>
    /// Total stake of one round, aposta times cartelas, which joga charges.
    /// </summary>
    private int ValorAposta;
    /// <summary>
    /// Total won, set by check_Premio from the cards and recomputed by paga before paying.
    /// </summary>
    private int premio;
    /// <summary>
    /// Base prize table; each shown prize is the entry times aposta, e.g. 1500 at stake 5 shows
    /// 7500. txtPremios must not have more than 12 entries.
    /// </summary>
    private int[] premios = new int[12] { 3, 3, 8, 10, 40, 40, 100, 100, 200, 500, 750, 1500 };
    private bool modoAuto;
    private Database dbase;
    /// <summary>
    /// Jackpot value, kept as a double so that fractional stake shares add up; Update shows it
    /// rounded up.
    /// </summary>
    private double acumMin;
    /// <summary>
    /// Countdown that poeCredito resets to 33 and the preFix chain counts down before FixEntrada
    /// writes.
    /// </summary>
    private int waiter;
    private DataContainer es;
    private DataContainer2 es2;
    /// <summary>
    /// Percentage of each stake or extra price that SetAcumulado adds to the jackpot.
    /// </summary>
    private double acupor;
    /// <summary>
    /// Credit-in total, 100 per poeCredito, that is waiting to be written as a single entry by
    /// FixEntrada.
    /// </summary>
    private double eFix;
    /// <summary>
    /// True while paga counts up; piscaGanho then leaves txtPremio to paga.
    /// </summary>
    private bool pagando;
    public GameObject bola1;
    public GameObject bola2;
    public GameObject bola3;
    public GameObject bolaExtra1;
    public GameObject bolaExtra2;
    public Transform stpos;
    public Animator speedBar;
    public GameObject anic;
    /// <summary>
    /// Speed level 1 to 3 and its matching ball path speed (1, 5 or 9), changed together by
    /// setSpeed.
    /// </summary>
    private int speed = 2;
    private int ballSpeed = 5;
    private Animator bolaoCor;
    private GameObject clone;
    /// <summary>
    /// Number of balls drawn so far, including extras; curBall is the index in bolas of the current
    /// ball.
    /// </summary>
    private int sorteadas;
    private int curBall;
    /// <summary>
    /// Number of extra balls shown so far (0 to 10); it picks the prefab and the purchase slot.
    /// </summary>
    private int extraIndex;
    /// <summary>
    /// Stake per card; setAposta cycles it through 1 to 10, then 15, then 20.
    /// </summary>
    private int aposta = 1;
    /// <summary>
    /// Draw sequence; sortea and cancelaCompra_extra replace it with arrays from raffleManager.
    /// </summary>
    private int[] bolas = new int[60];
    /// <summary>
    /// Pool of the numbers 1 to 90 (filled in Start), shuffled in place to deal the cards.
    /// </summary>
    private int[] numeros = new int[90];
    /// <summary>
    /// Whether each card takes part; inactive cards are skipped when balls are checked.
    /// </summary>
    private bool cart1a = true;
    private bool cart2a = true;
    private bool cart3a = true;
    private bool cart4a = true;
    /// <summary>
    /// Cleared when a round starts and set again by reset; joga starts a round only while it is
    /// true.
    /// </summary>
    private bool podeJogar = true;
    private bool temExtra;
    private bool temPremio;
    /// <summary>
    /// Set only at the end of sortea, so joga and cancelaCompra_extra cannot reset a round that is
    /// still drawing.
    /// </summary>
    private bool podeResetar;
    /// <summary>
    /// True between rounds; it gates stake, speed and renumbering changes and the start of a round.
    /// </summary>
    private bool limpo = true;
    private float fimx1;
    private float fimx2;
    private float fimx3;
    private float fimx4;
    private float fimx5;
    private bool clonando;
    public GameObject Cartela1;
    public GameObject Cartela2;
    public GameObject Cartela3;
    public GameObject Cartela4;
    public CartelaSB Cartela1_s;
    public CartelaSB Cartela2_s;
    public CartelaSB Cartela3_s;
    public CartelaSB Cartela4_s;
    public RaffleManager raffleManager;
    /// <summary>
    /// The four dealt cards of 15 numbers each, handed to raffleManager by setNumeros.
    /// </summary>
    public List<List<int>> cards = new List<List<int>>();
    /// <summary>
    /// cnt and canTouch form a roughly one-second input lock run by doDelay and timer.
    /// </summary>
    private int cnt;
    private bool canTouch = true;

    /// <summary>
    /// Shuffles in place with the Fisher–Yates scheme: each position swaps with a random position
    /// from itself to the end (Random.Range with ints excludes the upper bound), so the last
    /// position swaps with itself.
    /// </summary>
    public virtual void shuffle(int[] valores)
    {
        int index = 0;
        for (; index < valores.Length; index++)
        {
            int value = valores[index];
            int troca = UnityEngine.Random.Range(index, valores.Length);
            valores[index] = valores[troca];
            valores[troca] = value;
        }
    }

    /// <summary>
    /// The auto button stays enabled in auto mode so that auto play can still be switched off.
    /// </summary>
    public virtual void desableButton()
    {
        btnAposta.GetComponent<Button>().interactable = false;
        btnTroca.GetComponent<Button>().interactable = false;
        if (!modoAuto)
            btnAuto.GetComponent<Button>().interactable = false;
    }

    /// <summary>
    /// In auto mode only the auto button comes back; the stake and renumber buttons stay disabled.
    /// </summary>
    public virtual void enableButton()
    {
        btnAuto.GetComponent<Button>().interactable = true;
        if (modoAuto)
            return;
        btnAposta.GetComponent<Button>().interactable = true;
        btnTroca.GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// Between rounds only, cycles speed 1→2→3→1; e.g. from 2 it sets speed 3 and ballSpeed 9, then
    /// tells speedBar the new state.
    /// </summary>
    public virtual void setSpeed()
    {
        if (!limpo)
            return;
        if (speed == 1)
        {
            speed = 2;
            ballSpeed = 5;
        }
        else if (speed == 2)
        {
            speed = 3;
            ballSpeed = 9;
        }
        else
        {
            speed = 1;
            ballSpeed = 1;
        }
        speedBar.SetInteger("state", speed);
    }

    /// <summary>
    /// Draws the 30 main balls of a round: it fetches the whole sequence first, then shows and
    /// checks one ball per step and calls check_Premio at the end.
    /// </summary>
    public IEnumerator sortea()
    {
        desableButton();
        somaAposta();
        // The raffle manager gets the total stake and the card count, e.g. 12 and 4 for four cards
        // at stake 3.
        bolas = raffleManager.StartRaffle(ValorAposta, cartelas).ToArray();
        Cartela1_s.limpaCor();
        Cartela2_s.limpaCor();
        Cartela3_s.limpaCor();
        Cartela4_s.limpaCor();
        txtGanho.text = string.Empty;
        // The draw runs only from curBall 0; otherwise the coroutine stops here, after the card
        // colors and the gain text are cleared and the buttons disabled.
        if (curBall > 0)
            yield break;
        sorteadas = 0;
        podeJogar = false;
        anic.SetActive(false);
        podeResetar = false;
        infAni.Play("st", 0);
        Bolao.SetActive(true);
        bolaoCor.Play("b" + bolas[curBall], 0);
        while (curBall < 30)
        {
            // Polls every 0.2 s until no card is playing a sound, so that each ball waits for the
            // previous ball's effects.
            while (Cartela1_s.anySound() || Cartela2_s.anySound() || (Cartela3_s.anySound() || Cartela4_s.anySound()))
                yield return new WaitForSeconds(0.2f);
            bolaoCor.Play("b" + bolas[curBall], 0);
            doClone();
            txtBolas.text = (curBall + 1).ToString();
            if (cart1a)
                Cartela1_s.check(bolas[curBall]);
            if (cart2a)
                Cartela2_s.check(bolas[curBall]);
            if (cart3a)
                Cartela3_s.check(bolas[curBall]);
            if (cart4a)
                Cartela4_s.check(bolas[curBall]);
            // Delay per ball is 0.08 s in turbo, otherwise 1.1, 0.2 or 0.1 s by speed level; at
            // speed 1, thirty balls take at least 33 s.
            if (turbo)
                yield return new WaitForSeconds(0.08f);
            else if (speed == 1)
                yield return new WaitForSeconds(1.1f);
            else if (speed == 2)
                yield return new WaitForSeconds(0.2f);
            else if (speed == 3)
                yield return new WaitForSeconds(0.1f);
            ++curBall;
            ++sorteadas;
        }
        // With sorteadas at 30, check_Premio opens the extra panel if any card reports temExtra.
        check_Premio();
        if (sorteadas > 30)
        {
            Cartela1_s.desativaAcumulado(false);
            Cartela2_s.desativaAcumulado(false);
            Cartela3_s.desativaAcumulado(false);
            Cartela4_s.desativaAcumulado(false);
            yield return new WaitForSeconds(0.1f);
        }
        Bolao.SetActive(false);
        anic.SetActive(true);
        turbo = false;
        // From here joga may reset the round when nothing was won.
        podeResetar = true;
        // The play and turbo buttons come back two seconds after the draw.
        yield return new WaitForSeconds(2f);
        btnJoga.GetComponent<Button>().interactable = true;
        btnTurbo.GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// Between rounds only, advances the stake (9→10, 10→15, 15→20, 20→1), then pushes it to the
    /// cards, the prize table and the total.
    /// </summary>
    public virtual void setAposta()
    {
        if (!limpo)
            return;
        if (aposta < 10)
            ++aposta;
        else if (aposta == 10)
            aposta = 15;
        else if (aposta == 15)
            aposta = 20;
        else
            aposta = 1;
        Cartela1_s.setAposta(aposta);
        Cartela2_s.setAposta(aposta);
        Cartela3_s.setAposta(aposta);
        Cartela4_s.setAposta(aposta);
        for (int index = 0; index < txtPremios.Length; ++index)
        {
            txtPremios[index].text = (premios[index] * aposta).ToString();
        }
        somaAposta();
    }

    /// <summary>
    /// The jackpot is live only with all four cards and a stake above 2: four cards at 3 give a
    /// total of 12 and the jackpot is on, while three cards at 20 give 60 and it stays off.
    /// </summary>
    public virtual void somaAposta()
    {
        ValorAposta = aposta * cartelas;
        txtAposta.text = ValorAposta.ToString();
        if (cartelas == 4 && aposta > 2)
        {
            tampaAcumulado.SetActive(false);
            raffleManager.AccumulatedActive = true;
            Cartela1_s.desativaAcumulado(true);
            Cartela2_s.desativaAcumulado(true);
            Cartela3_s.desativaAcumulado(true);
            Cartela4_s.desativaAcumulado(true);
        }
        else
        {
            tampaAcumulado.SetActive(true);
            raffleManager.AccumulatedActive = false;
            Cartela1_s.desativaAcumulado(false);
            Cartela2_s.desativaAcumulado(false);
            Cartela3_s.desativaAcumulado(false);
            Cartela4_s.desativaAcumulado(false);
        }
    }

    /// <summary>
    /// Buys one extra ball: after a credit check it either starts a filar sequence for the bought
    /// ball or shows it at once and checks the cards, and it closes the extra phase once curBall
    /// reaches 41.
    /// </summary>
    public IEnumerator doExtra()
    {
        if (anular)
            yield break;
        extraPrice();
        // Affordability counts the unpaid prize together with the credits.
        if (creditos + premio < Price)
        {
            getCreditsPopup.TitleToShow = GetCreditsPopup.Title.InsufficientCredits;
            getCreditsPopup.RegisterToShow();
            infAni.Play("sc", 0);
            txtEprice2.text = string.Empty;
            showPrice = false;
            // The "sc" state flashes for one second, then the extra panel and price return and
            // presses are accepted again.
            yield return new WaitForSeconds(1f);
            comprou = false;
            infAni.Play("ex", 0);
            txtEprice2.text = txtEprice.text;
            showPrice = true;
            yield break;
        }
        else if (melada() && !filando)
        {
            // Credits are debited and saved and the jackpot is fed before the draw; the ball index
            // moves first, and the new ball is stored at the moved index, where doFila's check
            // reads it after the run-out.
            creditos -= Price;
            SetAcumulado(Price);
            SetDbValues();
            ++curBall;
            bolas[curBall] = raffleManager.RaffleExtra(Price);
            ++sorteadas;
            Filar.SetActive(true);
            filaIndex = 0;
            filaAni.Play("filar_1", 0);
            showPrice = false;
            tampaExtra.SetActive(false);
            Bolao.SetActive(true);
            bolaoCor.Play("b" + bolas[curBall], 0);
            infAni.Play("st", 0);
            comprou = false;
            filando = true;
            yield break;
        }
        else
        {
            if (melada())
                yield break;
        }
        // The normal extra path: the ball goes to bolas[curBall] (index 30 for the first extra)
        // and curBall < 40 allows at most ten this way.
        if (creditos + premio >= Price && curBall < 40 && !melada())
        {
            showPrice = false;
            creditos -= Price;
            SetAcumulado(Price);
            SetDbValues();
            bolas[curBall] = raffleManager.RaffleExtra(Price);
            int bni = bolas[curBall];
            // Extras 0 to 4 use bolaExtra1 and extras 5 to 9 use bolaExtra2.
            if (extraIndex < 5)
                clone = Instantiate(bolaExtra1, stpos.position, stpos.rotation);
            else if (extraIndex < 10)
                clone = Instantiate(bolaExtra2, stpos.position, stpos.rotation);
            if (extraIndex < 10)
            {
                clone.tag = "clone";
                anic.SetActive(false);
                txtEprice.text = string.Empty;
                showPrice = false;
                tampaExtra.SetActive(false);
                Bolao.SetActive(true);
                bolaoCor.Play("b" + bolas[curBall], 0);
                myPathShowBall psb = (myPathShowBall)clone.GetComponent("myPathShowBall");
                psb.speed = 30;
                comprada[extraIndex] = true;
                psb.setCor(bni);
                psb.terminou = false;
                if (cart1a)
                    Cartela1_s.check(bolas[curBall]);
                if (cart2a)
                    Cartela2_s.check(bolas[curBall]);
                if (cart3a)
                    Cartela3_s.check(bolas[curBall]);
                if (cart4a)
                    Cartela4_s.check(bolas[curBall]);
                ++curBall;
                ++sorteadas;
                txtBolas.color = Color.red;
                txtBolas.text = curBall.ToString();
                ++extraIndex;
                // Half a second passes before another purchase press is accepted.
                yield return new WaitForSeconds(0.5f);
                comprou = false;
                tampaExtra.SetActive(true);
                showPrice = true;
            }
            // Recomputes the prize and whether any card still offers extras after this ball.
            check_Premio();
        }
        else if (creditos + premio >= Price && curBall == 40 && !filando)
        {
            creditos -= Price;
            SetAcumulado(Price);
            SetDbValues();
            ++curBall;
            bolas[curBall] = raffleManager.RaffleExtra(Price);
            ++sorteadas;
            Filar.SetActive(true);
            filando = true;
            showPrice = false;
            tampaExtra.SetActive(false);
            Bolao.SetActive(true);
            bolaoCor.Play("b" + bolas[curBall], 0);
            infAni.Play("st", 0);
            filaIndex = 0;
            filaAni.Play("filar_1", 0);
            comprou = false;
            comprada[10] = true;
        }
        else if (creditos + premio >= Price && curBall < 40 && (!filando && melada()))
        {
            creditos -= Price;
            SetAcumulado(Price);
            SetDbValues();
            ++curBall;
            bolas[curBall] = raffleManager.RaffleExtra(Price);
            ++sorteadas;
            Filar.SetActive(true);
            filando = true;
            showPrice = false;
            tampaExtra.SetActive(false);
            Bolao.SetActive(true);
            bolaoCor.Play("b" + bolas[curBall], 0);
            infAni.Play("st", 0);
            filaIndex = 0;
            filaAni.Play("fila_1", 0);
            comprou = false;
            comprada[extraIndex] = true;
            ++extraIndex;
        }
        // Once curBall is 41 the extra phase ends: the price is cleared and the panel closes.
        if (curBall != 41)
            yield break;
        temExtra = false;
        txtEprice.text = string.Empty;
        txtEprice2.text = string.Empty;
        infAni.Play("tj", 0);
        showPrice = false;
        tampaExtra.SetActive(false);
    }

    /// <summary>
    /// Spawns the path ball for the current main ball: indices 0–9 use bola1, 10–19 bola2 and 20–29
    /// bola3. The "clone" tag lets reset destroy it, and turbo forces path speed 30.
    /// </summary>
    public virtual void doClone()
    {
        int bni = bolas[curBall];
        if (curBall < 10)
            clone = Instantiate(bola1, stpos.position, stpos.rotation);
        else if (curBall < 20)
            clone = Instantiate(bola2, stpos.position, stpos.rotation);
        else if (curBall < 30)
            clone = Instantiate(bola3, stpos.position, stpos.rotation);
        clone.tag = "clone";
        myPathShowBall psb = (myPathShowBall)clone.GetComponent("myPathShowBall");
        if (turbo)
            psb.speed = 30;
        else
            psb.speed = ballSpeed;
        psb.setCor(bni);
        psb.terminou = false;
    }

    /// <summary>
    /// Declines further extras: it reveals the balls the unbought slots would have held, then after
    /// two seconds pays the prize or resets.
    /// </summary>
    public IEnumerator cancelaCompra_extra()
    {
        if (anular)
            yield break;
        anular = true;
        // Replaces bolas with every number the raffle manager drew, so the unbought slots can show
        // balls that were never bought.
        bolas = raffleManager.GetAllRaffledNumbers().ToArray();
        int gbc;
        for (gbc = extraIndex; gbc < 10; ++gbc)
        {
            clone = Instantiate(bolaExtra3, xExtra[gbc].transform.position, xExtra[gbc].transform.rotation);
            yield return new WaitForSeconds(0.03f);
            clone.transform.eulerAngles = new Vector3(0.0f, 0.0f, 45f);
            xExtra[gbc].SetActive(true);
            myPathShowBall psb = (myPathShowBall)clone.GetComponent("myPathShowBall");
            // Unbought slot gbc shows the ball drawn at position sorteadas + gbc - extraIndex:
            // bolas holds the bought extras before sorteadas, so the first unbought slot shows the
            // first ball not drawn.
            psb.setCor(bolas[sorteadas + gbc - extraIndex]);
            clone.tag = "clone";
        }
        // Unless the final ball was bought, the big ball shows the next ball after the slots. With
        // sorteadas 33 and extraIndex 3, slots 3–9 show bolas[33..39] and the big ball shows
        // bolas[40].
        if (!comprada[10])
        {
            showPrice = false;
            anic.SetActive(false);
            Bolao.SetActive(true);
            bolaoCor.Play("b" + bolas[sorteadas + gbc - extraIndex], 0);
            tampaExtra.SetActive(false);
        }
        yield return new WaitForSeconds(2f);
        // With a prize, paga pays and resets by itself; without one, the round resets only if
        // sortea has finished.
        if (temPremio)
        {
            pagando = true;
            StartCoroutine(paga());
            temExtra = false;
            showPrice = false;
            Bolao.SetActive(false);
            tampaExtra.SetActive(false);
            txtJoga.text = "Joga";
            txtTurbo.text = "Turbo";
            anic.SetActive(true);
            temGratis = false;
        }
        else
        {
            temExtra = false;
            showPrice = false;
            Bolao.SetActive(false);
            tampaExtra.SetActive(false);
            txtJoga.text = "Joga";
            txtTurbo.text = "Turbo";
            anic.SetActive(true);
            temGratis = false;
            if (podeResetar)
                reset();
            infAni.Play("tj", 0);
            enableButton();
        }
    }

    /// <summary>
    /// Main button; by state it starts a round, cancels extras, collects a prize or resets. In auto
    /// mode, presses within about a second of the last one are dropped.
    /// </summary>
    public virtual void joga()
    {
        if (tocando())
            return;
        desableJoga();
        if (modoAuto)
        {
            if (!canTouch)
                return;
            doDelay();
        }
        // A round starts only while podeJogar and limpo are set and no ball has been drawn.
        if (podeJogar && limpo && curBall == 0)
        {
            // E.g. a stake of 12 with 10 credits shows the popup (outside auto mode) and brings
            // back the buttons without starting.
            if (ValorAposta <= creditos)
            {
                podeResetar = false;
                // Credits are debited and saved, and the stake feeds the jackpot, before any ball
                // is drawn.
                creditos -= ValorAposta;
                dbase.SetCredito(creditos);
                podeJogar = false;
                limpo = false;
                SetAcumulado(ValorAposta);
                StartCoroutine(sortea());
            }
            else
            {
                if (!modoAuto)
                {
                    getCreditsPopup.TitleToShow = GetCreditsPopup.Title.InsufficientCredits;
                    getCreditsPopup.RegisterToShow();
                }
                enableJoga();
            }
        }
        else if (temExtra)
        {
            StartCoroutine(cancelaCompra_extra());
            // The raffle manager is told the round's prize when the round closes by cancelling,
            // paying or resetting.
            raffleManager.FinishGame(premio);
        }
        else if (temPremio)
        {
            StartCoroutine(paga());
            raffleManager.FinishGame(premio);
        }
        else
        {
            // Does nothing until sortea has finished.
            if (!podeResetar)
                return;
            reset();
            raffleManager.FinishGame(premio);
        }
    }

    /// <summary>
    /// Locks input for about one second. timer runs every 0.1 s from now and counts cnt from 10 to
    /// 0 by 0.9 s, and the tick at 1.0 s unlocks. The CancelInvoke keeps two timers from stacking.
    /// </summary>
    public virtual void doDelay()
    {
        canTouch = false;
        cnt = 10;
        CancelInvoke("timer");
        InvokeRepeating("timer", 0f, 0.1f);
    }

    /// <summary>
    /// After unlocking it keeps firing until the next doDelay, leaving canTouch true.
    /// </summary>
    public virtual void timer()
    {
        if (cnt > 0 && !canTouch)
            --cnt;
        else
            canTouch = true;
    }

    /// <summary>
    /// Returns the table to its between-rounds state: it destroys every "clone" object, resets the
    /// cards and the targets, zeroes the counters, picks a new free-ball position, and sets
    /// podeJogar and limpo again.
    /// </summary>
    public virtual void reset()
    {
        txtTurbo.text = "Turbo";
        txtJoga.text = "Joga";
        anular = false;
        GameObject[] gameObjectsWithTag = GameObject.FindGameObjectsWithTag("clone");
        int length = gameObjectsWithTag.Length;
        txtBolas.text = "0";
        txtBolas.color = Color.green;
        foreach (GameObject gameObject in gameObjectsWithTag)
        {
            Destroy(gameObject);
            --length;
        }
        Cartela1_s.Reset();
        Cartela2_s.Reset();
        Cartela3_s.Reset();
        Cartela4_s.Reset();
        Vector3 pos1 = fim1.position;
        pos1.x = fimx1;
        fim1.position = pos1;
        Vector3 pos2 = fim2.position;
        pos2.x = fimx2;
        fim2.position = pos2;
        Vector3 pos3 = fim3.position;
        pos3.x = fimx3;
        fim3.position = pos3;
        Vector3 pos4 = fim4.position;
        pos4.x = fimx4;
        fim4.position = pos4;
        Vector3 pos5 = fim5.position;
        pos5.x = fimx5;
        fim5.position = pos5;
        txtGanho.text = string.Empty;
        curBall = 0;
        sorteadas = 0;
        extraIndex = 0;
        fundoExtra.SetActive(false);
        eg.SetActive(false);
        comprada = new bool[11];
        for (int index = 0; index < xExtra.Length; ++index)
            xExtra[index].SetActive(false);
        Filar.SetActive(false);
        filando = false;
        infAni.Play("tj", 0);
        txtPosPremio.text = string.Empty;
        daGratis();
        podeJogar = true;
        limpo = true;
        enableJoga();
        Bolao.SetActive(false);
        anic.SetActive(true);
        enableButton();
    }

    /// <summary>
    /// Adds n/100 × acupor to the jackpot, e.g. 1.2 for a stake of 12 at 10 percent. The limit is
    /// checked before adding, so the total can pass acum1max by one contribution. The raffle
    /// manager and the cards get the integer part.
    /// </summary>
    public virtual void SetAcumulado(int n)
    {
        if (acumMin < dbase.acum1max)
            acumMin += n / 100.0 * acupor;
        dbase.SetAcumulado(0, acumMin);
        raffleManager.AccumulatedReward = (int)acumMin;
        Cartela1_s.setAcumulado((int)acumMin);
        Cartela2_s.setAcumulado((int)acumMin);
        Cartela3_s.setAcumulado((int)acumMin);
        Cartela4_s.setAcumulado((int)acumMin);
    }

    /// <summary>
    /// Loads credits, the jackpot and its percentage from the database; Start calls it before any
    /// SetAcumulado needs acupor.
    /// </summary>
    public virtual void GetDbValues()
    {
        dbase.GetAdmin();
        creditos = dbase.GetCredito();
        acumMin = dbase.GetAcumulado(0);
        acupor = dbase.acupor;
        raffleManager.AccumulatedReward = (int)acumMin;
    }

    /// <summary>
    /// paga uses it to log a payout of kind 3 with the prize amount.
    /// </summary>
    public virtual void SetDbLeitura(int n, int n2)
    {
        dbase.SetLeitura(n, n2);
    }

    /// <summary>
    /// Saves credits after each extra purchase.
    /// </summary>
    public virtual void SetDbValues()
    {
        dbase.SetCredito(creditos);
    }

    /// <summary>
    /// The play and turbo buttons are always enabled and disabled together.
    /// </summary>
    public virtual void enableJoga()
    {
        btnJoga.GetComponent<Button>().interactable = true;
        btnTurbo.GetComponent<Button>().interactable = true;
    }

    public virtual void desableJoga()
    {
        btnJoga.GetComponent<Button>().interactable = false;
        btnTurbo.GetComponent<Button>().interactable = false;
    }

    /// <summary>
    /// Setup order matters: the raffle manager and database exist before GetDbValues sets the
    /// jackpot, the card components are fetched before setNumeros and somaAposta use them, and the
    /// x positions are saved for reset.
    /// </summary>
    public virtual void Start()
    {
        raffleManager = new ShowBallRaffleManager();
        dbase = new Database();
        GetDbValues();
        // FixEntrada writes credit entries to this path.
        variaveis.path = Application.persistentDataPath + "/entrada.xml";
        variaveis.path2 = Application.persistentDataPath + "/saidas.xml";
        fundoExtra.SetActive(false);
        es = new DataContainer();
        es2 = new DataContainer2();
        Cartela1_s = (CartelaSB)Cartela1.GetComponent("CartelaSB");
        Cartela2_s = (CartelaSB)Cartela2.GetComponent("CartelaSB");
        Cartela3_s = (CartelaSB)Cartela3.GetComponent("CartelaSB");
        Cartela4_s = (CartelaSB)Cartela4.GetComponent("CartelaSB");
        bolaoCor = (Animator)Bolao.GetComponent(typeof(Animator));
        Bolao.SetActive(false);
        fimx1 = fim1.position.x;
        fimx2 = fim2.position.x;
        fimx3 = fim3.position.x;
        fimx4 = fim4.position.x;
        fimx5 = fim5.position.x;
        for (int index = 0; index < txtPremios.Length; ++index)
        {
            txtPremios[index].text = (premios[index] * aposta).ToString();
        }
        bolas = new int[60];
        numeros = new int[90];
        for (int index = 0; index < 90; ++index)
            numeros[index] = index + 1;
        // Deals the first cards from the pool filled just above.
        StartCoroutine(setNumeros());
        somaAposta();
        eg.SetActive(false);
        for (int index = 0; index < xExtra.Length; ++index)
            xExtra[index].SetActive(false);
        Filar.SetActive(false);
        txtPosPremio.text = string.Empty;
        fundo1.SetActive(false);
        fundo2.SetActive(false);
        fundo3.SetActive(false);
        fundo4.SetActive(false);
        // Blinks the win total every 0.3 s for the whole life of the component.
        InvokeRepeating("piscaGanho", 0f, 0.3f);
        daGratis();
    }

    /// <summary>
    /// While any card wants blinking, each call swaps txtPremio between empty and the total win;
    /// otherwise it shows the total unless paga is counting.
    /// </summary>
    public virtual void piscaGanho()
    {
        int ganho;
        if (Cartela1_s.piscaG() || Cartela2_s.piscaG() || (Cartela3_s.piscaG() || Cartela4_s.piscaG()))
        {
            if (!string.IsNullOrEmpty(txtPremio.text))
            {
                txtPremio.text = string.Empty;
            }
            else
            {
                ganho = Cartela1_s.Ganho() + Cartela2_s.Ganho() + Cartela3_s.Ganho() + Cartela4_s.Ganho();
                txtPremio.text = ganho.ToString();
            }
        }
        else if (!pagando)
        {
            ganho = Cartela1_s.Ganho() + Cartela2_s.Ganho() + Cartela3_s.Ganho() + Cartela4_s.Ganho();
            txtPremio.text = ganho.ToString();
        }
    }

    /// <summary>
    /// Refreshes the jackpot (12.1 shows as 13), the credits and, during extras, the price. The
    /// extraPrice call also updates Price and the free-ball marker each frame.
    /// </summary>
    public virtual void Update()
    {
        txtAcumulado.text = ((int)Math.Ceiling(acumMin)).ToString();
        txtCreditos.text = creditos.ToString(string.Empty);
        if (temExtra && showPrice)
        {
            txtEprice.text = extraPrice();
            txtEprice2.text = extraPrice();
        }
        else
        {
            txtEprice.text = string.Empty;
            txtEprice2.text = string.Empty;
        }
    }

    /// <summary>
    /// True when any card reports filar; doExtra then buys the ball through the filar sequence
    /// instead of showing it at once.
    /// </summary>
    public virtual bool melada()
    {
        return Cartela1_s.filar() || Cartela2_s.filar() || (Cartela3_s.filar() || Cartela4_s.filar());
    }

    /// <summary>
    /// Filar run-out for a bought ball. Each press from step 0 plays the sound and shows steps a1
    /// to a10, clearing comprou so the next press counts. The 11th press runs a11 to a17 at 0.03 s,
    /// shows the extra ball, checks bolas[curBall] on the cards and calls check_Premio.
    /// </summary>
    public IEnumerator doFila()
    {
        if (podeFilar)
        {
            anic.SetActive(false);
            Filar.SetActive(true);
            if (filaIndex < 10)
            {
                sndFilar.loop = false;
                sndFilar.Play();
                ++filaIndex;
                filaAni.Play("a" + filaIndex, 0);
                comprou = false;
            }
            else
            {
                podeFilar = false;
                sndFilar.loop = true;
                sndFilar.Play();
                txtBolas.text = curBall.ToString();
                while (filaIndex < 17)
                {
                    ++filaIndex;
                    filaAni.Play("a" + filaIndex, 0);
                    yield return new WaitForSeconds(0.03f);
                }
                // The extra ball is drawn only while fewer than ten extras are shown; after the
                // cap the ball is still checked.
                if (extraIndex < 10)
                {
                    if (extraIndex < 5)
                        clone = Instantiate(bolaExtra1, stpos.position, stpos.rotation);
                    else if (extraIndex < 10)
                        clone = Instantiate(bolaExtra2, stpos.position, stpos.rotation);
                    ++extraIndex;
                    int bni = bolas[curBall];
                    clone.tag = "clone";
                    anic.SetActive(false);
                    txtEprice.text = string.Empty;
                    showPrice = false;
                    tampaExtra.SetActive(false);
                    myPathShowBall psb = (myPathShowBall)clone.GetComponent("myPathShowBall");
                    psb.speed = 30;
                    comprada[extraIndex] = true;
                    psb.setCor(bni);
                    psb.terminou = false;
                }
                comprou = false;
                sndFilar.Stop();
                check();
                check_Premio();
                filando = false;
                // After the last ball (index 41) the extra phase closes and the buttons are
                // relabeled.
                if (curBall == 41)
                {
                    temExtra = false;
                    txtTurbo.text = "Turbo";
                    txtJoga.text = "Joga";
                    txtEprice.text = string.Empty;
                    txtEprice2.text = string.Empty;
                    infAni.Play("tj", 0);
                    showPrice = false;
                    tampaExtra.SetActive(false);
                }
                // filando was cleared just above, so podeFilar returns one second after the
                // run-out.
                if (!filando)
                {
                    yield return new WaitForSeconds(1f);
                    podeFilar = true;
                }
            }
        }
    }

    /// <summary>
    /// joga, btTurbo and dAuto ignore presses while any card plays a sound.
    /// </summary>
    public virtual bool tocando()
    {
        return Cartela1_s.anySound() || Cartela2_s.anySound() || Cartela3_s.anySound() || Cartela4_s.anySound();
    }

    /// <summary>
    /// Marks the current ball on every active card; doFila calls it only after the ball is stored.
    /// </summary>
    public virtual void check()
    {
        if (cart1a)
            Cartela1_s.check(bolas[curBall]);
        if (cart2a)
            Cartela2_s.check(bolas[curBall]);
        if (cart3a)
            Cartela3_s.check(bolas[curBall]);
        if (!cart4a)
            return;
        Cartela4_s.check(bolas[curBall]);
    }

    /// <summary>
    /// Turbo/extra button: during filar it steps doFila; during extras it buys, under the
    /// one-second lock; between rounds it starts a turbo round; mid-round it forwards to joga.
    /// Presses are ignored while a purchase is pending or extras were cancelled.
    /// </summary>
    public virtual void doExtra_Turbo()
    {
        if (comprou || anular)
            return;
        if (filando)
        {
            StartCoroutine(doFila());
        }
        else
        {
            if (temExtra && !comprou)
            {
                if (!canTouch)
                    return;
                doDelay();
                if (!filando)
                {
                    comprou = true;
                    StartCoroutine(doExtra());
                }
                else
                {
                    StartCoroutine(doFila());
                    comprou = true;
                }
            }
            else
            {
                // Auto mode drives joga by itself, so the turbo button does nothing there.
                if (modoAuto || temExtra)
                    return;
                txtJoga.text = "Joga";
                txtTurbo.text = "Turbo";
                if (limpo)
                {
                    // The flag makes sortea use its 0.08 s delay and doClone path speed 30.
                    turbo = true;
                    joga();
                }
                else
                {
                    if (limpo)
                        return;
                    joga();
                }
            }
        }
    }

    public virtual void btTurbo()
    {
        if (tocando())
            return;
        doExtra_Turbo();
    }

    /// <summary>
    /// New cards can be dealt only between rounds and outside auto mode.
    /// </summary>
    public virtual void Numera()
    {
        if (modoAuto || !limpo)
            return;
        StartCoroutine(setNumeros());
    }

    /// <summary>
    /// Deals four cards from one shuffle: slices 0–14, 15–29, 30–44 and 45–59 of the shuffled pool,
    /// so no number appears on two cards and the other 30 numbers are left out. Each slice is
    /// sorted before it goes to the cards and the raffle manager.
    /// </summary>
    public IEnumerator setNumeros()
    {
        int[] embaralhados = new int[90];
        UnityScript.Lang.Array sorted = new UnityScript.Lang.Array();
        UnityScript.Lang.Array sorted2 = new UnityScript.Lang.Array();
        UnityScript.Lang.Array sorted3 = new UnityScript.Lang.Array();
        UnityScript.Lang.Array sorted4 = new UnityScript.Lang.Array();
        shuffle(numeros);
        yield return new WaitForSeconds(0.05f);
        for (int index = 0; index < 90; ++index)
            embaralhados[index] = numeros[index];
        for (int index = 0; index < 15; ++index)
        {
            sorted[index] = embaralhados[index];
            sorted2[index] = embaralhados[index + 15];
            sorted3[index] = embaralhados[index + 30];
            sorted4[index] = embaralhados[index + 45];
        }
        sorted.Sort();
        sorted2.Sort();
        sorted3.Sort();
        sorted4.Sort();
        for (int index = 0; index < 15; ++index)
        {
            Cartela1_s.setNum(index, Convert.ToInt32(sorted[index]));
            Cartela2_s.setNum(index, Convert.ToInt32(sorted2[index]));
            Cartela3_s.setNum(index, Convert.ToInt32(sorted3[index]));
            Cartela4_s.setNum(index, Convert.ToInt32(sorted4[index]));
        }
        Cartela1_s.Reset();
        Cartela2_s.Reset();
        Cartela3_s.Reset();
        Cartela4_s.Reset();

        cards.Clear();
        cards.Add(ArrayToIntList(sorted));
        cards.Add(ArrayToIntList(sorted2));
        cards.Add(ArrayToIntList(sorted3));
        cards.Add(ArrayToIntList(sorted4));
        raffleManager.SetCards(cards);
    }

    /// <summary>
    /// Converts each element with Convert.ToInt32, keeping the order.
    /// </summary>
    public virtual List<int> ArrayToIntList(UnityScript.Lang.Array array)
    {
        List<int> list = new List<int>();
        for (int i = 0; i < array.Count; i++)
        {
            list.Add(Convert.ToInt32(array[i]));
        }
        return list;
    }

    /// <summary>
    /// Price of the next extra, also stored in Price. At the free position it is 0 and the free
    /// marker shows; otherwise it is the sum of the cards' prices, at least 1. E.g. 5, 0, 12 and 0
    /// give 17, and all zero gives 1.
    /// </summary>
    public virtual string extraPrice()
    {
        int total;
        string StrPrice;

        if (temGratis && GratisPos == curBall)
        {
            Price = 0;
            eg.SetActive(true);
            StrPrice = "0";
        }
        else
        {
            eg.SetActive(false);
            total = Cartela1_s.extraPrice + Cartela2_s.extraPrice + Cartela3_s.extraPrice + Cartela4_s.extraPrice;
            if (total <= 0)
                total = 1;
            Price = total;
            StrPrice = total.ToString(string.Empty);
        }

        return StrPrice;
    }

    /// <summary>
    /// Half the time it picks a free position; Random.Range(30, 39) with ints gives 30 to 38, the
    /// curBall of one of the first nine extras.
    /// </summary>
    public virtual void daGratis()
    {
        temGratis = UnityEngine.Random.value < 0.5;
        if (!temGratis)
            return;
        GratisPos = UnityEngine.Random.Range(30, 39);
    }

    /// <summary>
    /// Sums the cards' wins into premio and decides what comes next: extras if any card offers
    /// them, otherwise a prize to collect or an idle table.
    /// </summary>
    public virtual void check_Premio()
    {
        int ganho = Cartela1_s.Ganho() + Cartela2_s.Ganho() + Cartela3_s.Ganho() + Cartela4_s.Ganho();
        posPremio = Cartela1_s.posPremio() + Cartela2_s.posPremio() + Cartela3_s.posPremio() + Cartela4_s.posPremio();
        txtPosPremio.text = posPremio.ToString();
        premio = ganho;
        if (premio > 0)
        {
            txtPremio.text = premio.ToString(string.Empty);
            temPremio = true;
        }
        else
            temPremio = false;
        if (Cartela1_s.temExtra() || Cartela2_s.temExtra() || Cartela3_s.temExtra() || Cartela4_s.temExtra())
        {
            // In auto mode extras are not offered; the prize, if any, is left for joga to pay.
            if (modoAuto)
                return;
            // After the first extra the cards recompute their extra prices before the new price is
            // read.
            if (sorteadas > 30)
            {
                Cartela1_s.calculaAdicional();
                Cartela2_s.calculaAdicional();
                Cartela3_s.calculaAdicional();
                Cartela4_s.calculaAdicional();
            }
            extraPrice();
            // Only right after the 30 main balls does the extra panel open with its sound.
            if (sorteadas == 30)
            {
                anic.SetActive(false);
                showPrice = true;
                sndAbreExtra.Play();
                tampaExtra.SetActive(true);
                infAni.Play("ex", 0);
                fundoExtra.SetActive(true);
            }
            temExtra = true;
            desableButton();
            txtTurbo.text = "Extra";
            // While extras are offered, play reads "Cancela" and turbo reads "Extra", matching
            // joga's and doExtra_Turbo's extra branches.
            txtJoga.text = "Cancela";
            enableJoga();
            anic.SetActive(false);
            showPrice = true;
            tampaExtra.SetActive(true);
            infAni.Play("ex", 0);
            if (temGratis && GratisPos == curBall)
                eg.SetActive(true);
            else
                eg.SetActive(false);
        }
        else
        {
            temExtra = false;
            anic.SetActive(true);
            // With no prize and no extras the display shows 0 and the stake buttons return.
            if (premio != 0)
                return;
            txtPremio.text = "0";
            enableButton();
        }
    }

    /// <summary>
    /// Called every 0.9 s in auto mode; it blinks the auto label, and each call schedules atraso,
    /// which presses joga three seconds later if auto mode is still on.
    /// </summary>
    public virtual void jogaAuto()
    {
        if (txtAuto.text == string.Empty)
            txtAuto.text = "Joga \nAuto";
        else
            txtAuto.text = string.Empty;
        if (!modoAuto)
            return;
        turbo = false;
        StartCoroutine(atraso());
    }

    /// <summary>
    /// joga's own state checks decide what each delayed press does.
    /// </summary>
    public IEnumerator atraso()
    {
        yield return new WaitForSeconds(3f);
        if (modoAuto)
        {
            turbo = false;
            joga();
        }
    }

    /// <summary>
    /// Toggles auto mode; entering it presses joga at once and starts the jogaAuto repeat, and
    /// leaving it stops the repeat and disables the auto button.
    /// </summary>
    public virtual void btAuto()
    {
        modoAuto = !modoAuto;
        if (modoAuto)
        {
            joga();
            InvokeRepeating("jogaAuto", 0f, 0.9f);
        }
        else
        {
            btnAuto.GetComponent<Button>().interactable = false;
            CancelInvoke("jogaAuto");
            CancelInvoke("atraso");
            txtAuto.text = "Joga \nAuto";
        }
    }

    /// <summary>
    /// Other auto toggle: ignored while cards play a sound, it drives autoAnim and starts or stops
    /// jogaAuto without pressing joga itself.
    /// </summary>
    public virtual void dAuto()
    {
        if (tocando())
            return;
        if (modoAuto)
        {
            modoAuto = false;
            CancelInvoke("jogaAuto");
            txtAuto.text = "Joga \nAuto";
            autoAnim.SetInteger("state", 0);
        }
        else
        {
            InvokeRepeating("jogaAuto", 0f, 0.9f);
            modoAuto = true;
            autoAnim.SetInteger("state", 1);
        }
    }

    /// <summary>
    /// Counts the prize into the credits. Each 0.1 s tick moves 1000 if more than 1000 remain, else
    /// 100 if over 100, else 10 if over 10, then one more if anything remains. E.g. 1234 runs 233,
    /// 132, 31, 20, 9, then single steps, fourteen ticks in all.
    /// </summary>
    public IEnumerator paga()
    {
        if (premio > 0)
        {
            sndIniPg.Play();
            infAni.Play("ganho", 0);
            sndPGContinua.loop = true;
            sndPGContinua.Play();
            premio = Cartela1_s.Ganho() + Cartela2_s.Ganho() + Cartela3_s.Ganho() + Cartela4_s.Ganho();
            // A jackpot win on any card resets the stored jackpot and restarts it from acum1ini.
            if (Cartela1_s.pagouAcumulado || Cartela2_s.pagouAcumulado || Cartela3_s.pagouAcumulado || Cartela4_s.pagouAcumulado)
            {
                dbase.ResetAcumulado();
                acumMin = dbase.acum1ini;
            }
            int restante = premio;
            int premioGanho = default(int);
            // The balance with the whole prize is stored before the count-up, so leaving or
            // closing the game during it keeps the prize.
            PlayerPrefs.SetInt("credito", creditos + restante);
            PlayerPrefs.Save();
            while (restante > 0)
            {
                pagando = true;
                if (restante > 1000)
                {
                    restante -= 1000;
                    premioGanho += 1000;
                    creditos += 1000;
                }
                else if (restante > 100)
                {
                    restante -= 100;
                    premioGanho += 100;
                    creditos += 100;
                }
                else if (restante > 10)
                {
                    restante -= 10;
                    premioGanho += 10;
                    creditos += 10;
                }
                if (restante > 0)
                {
                    --restante;
                    ++premioGanho;
                    ++creditos;
                }
                yield return new WaitForSeconds(0.1f);
                txtCreditos.text = creditos.ToString();
                txtPremio.text = restante.ToString();
                txtGanho.text = premioGanho.ToString();
            }
        }
        sndPGContinua.Stop();
        // The payout is logged and the counted-up credits announced only after the count-up
        // ends, so an interrupted payout is not logged.
        SetDbLeitura(3, premio);
        dbase.SetCredito(creditos);
        // With the prize cleared, the round resets after 1.5 s; with no prize the loop is skipped
        // and reset still follows.
        premio = 0;
        temPremio = false;
        yield return new WaitForSeconds(1.5f);
        pagando = false;
        reset();
    }

    /// <summary>
    /// A credit insert adds 4 credits and counts 100 toward eFix. Each insert sets waiter back to
    /// 33, and a preFix chain starts only if none is running, so a quick run of inserts is written
    /// as one entry: three inserts give one entry of 300.
    /// </summary>
    public virtual void poeCredito()
    {
        creditos += 4;
        eFix += 100.0;
        dbase.SetLeitura(0, 100);
        dbase.SetCredito(creditos);
        if (waiter <= 0)
        {
            waiter = 33;
            StartCoroutine(preFix());
        }
        else
            waiter = 33;
    }

    /// <summary>
    /// Waits about one frame per step and decrements waiter, then starts itself again through
    /// callPrefix; at 0 it writes any pending eFix.
    /// </summary>
    public IEnumerator preFix()
    {
        if (waiter < 1)
        {
            if (!(eFix <= 0.0))
                FixEntrada();
            print("ja chamou essa merda: " + eFix);
            waiter = 0;
        }
        else
        {
            yield return new WaitForSeconds(0.001f);
            --waiter;
            print("resta: " + waiter);
            callPrefix();
        }
    }

    public virtual void callPrefix()
    {
        StartCoroutine(preFix());
    }

    /// <summary>
    /// Stamps the entry with the pt-BR short date and time, writes eFix through es.setEntrada, then
    /// zeroes it so it is not written twice.
    /// </summary>
    public virtual void FixEntrada()
    {
        DateTime now = System.DateTime.Now;
        string strTime = now.ToString("d", ci) + " - " + now.ToString("t", ci);
        if (eFix > 0.0)
        {
            es.setEntrada((int)eFix, strTime, variaveis.path);
            eFix = 0.0;
        }
    }

    /// <summary>
    /// Toggles cards by clicked object name, only outside auto mode and while the stake button is
    /// enabled. Hiding a card requires more than one active card, so at least one stays; restoring
    /// one gives it the current stake, and the closing somaAposta updates the total and the
    /// jackpot.
    /// </summary>
    public virtual void onClick(GameObject car)
    {
        if (temExtra && !limpo || modoAuto || !btnAposta.GetComponent<Button>().interactable)
            return;
        string name = car.name;
        if (name == "Cartela1")
        {
            if (cartelas > 1)
            {
                fundo1.SetActive(true);
                car.SetActive(false);
                cart1a = false;
                --cartelas;
                somaAposta();
            }
        }
        else if (name == "Cartela2")
        {
            if (cartelas > 1)
            {
                fundo2.SetActive(true);
                car.SetActive(false);
                cart2a = false;
                --cartelas;
                somaAposta();
            }
        }
        else if (name == "Cartela3")
        {
            if (cartelas > 1)
            {
                fundo3.SetActive(true);
                car.SetActive(false);
                cart3a = false;
                --cartelas;
                somaAposta();
            }
        }
        else if (name == "Cartela4")
        {
            if (cartelas > 1)
            {
                car.SetActive(false);
                fundo4.SetActive(true);
                cart4a = false;
                --cartelas;
                somaAposta();
            }
        }
        else if (name == "fundoCartela1")
        {
            fundo1.SetActive(false);
            Cartela1.SetActive(true);
            cart1a = true;
            Cartela1_s.setAposta(aposta);
            ++cartelas;
        }
        else if (name == "fundoCartela2")
        {
            fundo2.SetActive(false);
            Cartela2.SetActive(true);
            cart2a = true;
            Cartela2_s.setAposta(aposta);
            ++cartelas;
        }
        else if (name == "fundoCartela3")
        {
            fundo3.SetActive(false);
            Cartela3.SetActive(true);
            cart3a = true;
            Cartela3_s.setAposta(aposta);
            ++cartelas;
        }
        else if (name == "fundoCartela4")
        {
            car.SetActive(false);
            Cartela4.SetActive(true);
            cart4a = true;
            Cartela4_s.setAposta(aposta);
            ++cartelas;
        }
        somaAposta();
    }

    /// <summary>
    /// Pays any pending prize (paga resets afterwards) and tells the raffle manager the game is
    /// finished.
    /// </summary>
    public virtual void Menu()
    {
        StartCoroutine(paga());
        raffleManager.FinishGame();
    }

    /// <summary>
    /// Takes the credit value from the event; Update shows it on the next frame.
    /// </summary>
    public virtual void OnSetCredits(DatabaseHandler.OnSetCreditsEvent evt)
    {
        creditos = evt.Value;
    }

    /// <summary>
    /// Clears the price text and hides the extra cover.
    /// </summary>
    public virtual void Main()
    {
        txtEprice.text = string.Empty;
        tampaExtra.SetActive(false);
    }
}
