/*
 * Runs one machine of a bingo-style pachinko game: four cards of 25 numbers each, a draw of 44
 * balls out of 75, optional extra balls bought one at a time, and an animated payout into credits.
 * Player buttons come in through joga, Extra/ExtraFunc, setAposta, abre_fecha and btAuto. joga
 * charges the bet and starts sortea, which gets the ball order from the raffle manager and spawns
 * each ball through doClone while every open card checks it. When the draw ends, verExtra either
 * offers extra balls (doExtra, or the queued doFila path) or starts doPagamento, which commits the
 * prize and counts it into credito. Shared flags (limpar, pagando, naometoque, TemExtra and the
 * static varcolorpachinko.pausa) decide which inputs are honoured, and most steps wait until no
 * card is checking (AnyChecking) or playing sound (tocando).
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Globalization;

using UnityEngine.SceneManagement;
using UnityEngine.UI;

[System.Serializable]

public class Pachinko : MonoBehaviour
{
    public GetCreditsPopup getCreditsPopup;
    /// <summary>
    /// Prize table of 12 values. Each is multiplied by aposta for the txtVPremios labels, so with
    /// aposta 3 the last label reads 9000.
    /// </summary>
    int[] premios = { 2, 8, 10, 10, 25, 50, 100, 150, 250, 500, 1500, 3000 };
    public CultureInfo ci = CultureInfo.CreateSpecificCulture("PT-BR");
    public AudioClip bolaTurbo;
    public AudioClip bolaNormal;
    public AudioSource sndMelado;
    /// <summary>
    /// Jackpot value after scaling by bet size, computed in AtualizaAcumulado and handed to the
    /// raffle manager and cards.
    /// </summary>
    public int int_acu;
    /// <summary>
    /// Six preview balls coloured from the last six entries of bolas, index 74 down to 69.
    /// </summary>
    public animada[] bolasPresas;
    public GameObject tampinha, tampao;
    /// <summary>
    /// filar is set by verFila when any card reports filar(). filando becomes true once ExtraFunc
    /// has charged the first queued purchase and started doFila.
    /// </summary>
    bool filar, filando;
    public GameObject filaAni;
    /// <summary>
    /// Number of further taps queued while filando. ExtraFunc raises it up to 10 and clears it when
    /// it finally calls doExtra.
    /// </summary>
    int fila;
    public GameObject btnJoga, btnTurbo, btnAposta, btnTroca, btnAuto, btnMenu;
    public Text txtPosPremio;
    public AudioSource sndTurbo;
    public GameObject[] animadas;
    public Text[] txtVPremios;
    public GameObject fundo1, fundo2, fundo3, fundo4;
    public Text txtGanho;
    public GameObject Cartela_1, Cartela_2, Cartela_3, Cartela_4, bola1, bola2, bola3, bola4, bola5, bola6, bola7, bola8, bola9;
    public Text txtBola, txte_price;
    public GameObject frameExtra;
    public AudioSource sndGratis;
    /// <summary>
    /// Index of the extra-ball slot that costs nothing this round, picked in preparaExtras.
    /// extraPrice returns 0 while extracnt equals it.
    /// </summary>
    public int gratisPos;
    public int comprou;
    public int sIndex;
    /// <summary>
    /// Current jackpot base. SetAcumulado grows it, and tryToResetAcumulado reloads it from
    /// dbase.acum1ini after a jackpot is paid.
    /// </summary>
    public double acumMin;
    public Database dbase;
    public DataContainer es;
    public DataContainer2 es2;
    /// <summary>
    /// Percentage of each charge that SetAcumulado adds to acumMin, read from the database in
    /// GetDbValues.
    /// </summary>
    public double acupor;

    public double eFix;
    public int waiter;
    public Transform fim, fim2, fim3, fim4, fim5, fim6, fim7, fim8;
    public GameObject startPos;
    public myPathPachinko cScript;
    public Transform lastClone;
    /// <summary>
    /// sorteadas counts the balls drawn so far and is also the index of the next ball in bolas.
    /// </summary>
    public int vez, sorteadas;
    /// <summary>
    /// Open/closed state of each card. A closed card gets no check calls and is not counted by
    /// contaCartela.
    /// </summary>
    public bool cart1a = false;
    public bool cart2a = false;
    public bool cart3a = false;
    public bool cart4a = false;
    /// <summary>
    /// naometoque is true while the draw loop runs, and joga will not reset a round while it is
    /// set.
    /// </summary>
    public bool naometoque, novarodada;
    public bool modoAuto;


    public GameObject clone;
    /// <summary>
    /// Ball order for the round, replaced in sortea by the raffle manager's sequence. The 1..75
    /// shuffle from Start only feeds the preview balls.
    /// </summary>
    public int[] bolas = new int[75];
    public GameObject bolao;
    public Animator bolaoAnim, bola1anim, bola2anim, cloneAnim, cloneAnim2;
    public bool limpar;
    /// <summary>
    /// x positions of the fim markers captured in Start, so reset can move the markers back.
    /// </summary>
    public float posF, posF2, posF3, posF4, posF5, posF6, posF7, posF8;
    public Text txtAcumulado, txtAposta;
    /// <summary>
    /// The numbers 1..75, shuffled by setNumeros to deal the cards.
    /// </summary>
    public int[] numeros = new int[75];
    public CartelaPachinko Cartela1;
    public CartelaPachinko Cartela2;
    public CartelaPachinko Cartela3;
    public CartelaPachinko Cartela4;
    /// <summary>
    /// The 4000 default is overwritten by GetDbValues in Start. valorAposta is kept at aposta ×
    /// cartelas.
    /// </summary>
    public int credito = 4000, aposta, valorAposta, cartelas = 4;
    public bool TemExtra, invocou;
    public GameObject[] Extras;
    /// <summary>
    /// Extra balls bought this round. It indexes Extras, animadas and setCompra, and offers stop at
    /// 10.
    /// </summary>
    public int extracnt;
    public Text txtInfo, txtCredito;
    public bool pagando;
    public Text txtJoga, txtAuto, txtTurbo;
    public int premio;
    public bool turbo;
    public AudioSource sndBola, sndExtra;
    public Transform extraFim1, extraFim2, extraFim3, extraFim4, extraFim5, extraFim6, extraFim7, extraFim8, extraFim9, extraFim10;
    public GameObject extraX1, extraX2, extraX3, extraX4, extraX5, extraX6, extraX7, extraX8, extraX9, extraX10;
    public AudioSource beep;
    /// <summary>
    /// One flag per extra slot, set by setCompra. cancelaExtra reveals only the slots whose flag is
    /// still false.
    /// </summary>
    public bool compro1, compro2, compro3, compro4, compro5, compro6, compro7, compro8, compro9, compro10;
    public bool extraIniciado;
    public bool jaTocou;
    public AudioSource sndInipg;
    public AudioSource sndPg;

    public RaffleManager raffleManager;
    /// <summary>
    /// The four sorted cards as lists, rebuilt by setNumeros and passed to the raffle manager.
    /// </summary>
    public List<List<int>> cards = new List<List<int>>();
    private bool comproux = false;
    /// <summary>
    /// Debounce for the Extra button. doDelay clears canTouch, and timer sets it back after the
    /// countdown in cnt.
    /// </summary>
    private bool canTouch = true;
    private int cnt;

    /// <summary>
    /// Leaves the machine by loading the "GameMenu" scene.
    /// </summary>
    public void menu()
    {
        SceneManager.LoadScene("GameMenu");
    }

    /// <summary>
    /// Shows, without charging, the extra balls the player chose not to buy. The full raffled
    /// sequence is re-read first, and slot k (1..10) shows bolas[sorteadas + k]. For example, with
    /// sorteadas 44 the slots show bolas[45] through bolas[54], skipping any slot already bought.
    /// Each reveal is tagged "clone" so reset destroys it.
    /// </summary>
    public void cancelaExtra()
    {
        bolas = raffleManager.GetAllRaffledNumbers().ToArray();

        myPathPachinko cs0 = null;
        // Hides the animated offer slots before the real balls are placed over them.
        iniciaExtras();

        int bni;

        if (!compro1)
        {
            bni = bolas[sorteadas + 1];

            clone = Instantiate(Extras[0], extraFim1.position, extraFim1.rotation);
            cs0 = clone.GetComponent("myPathPachinko") as myPathPachinko;
            cs0.cor = bni;
            clone.tag = "clone";
            extraX1.SetActive(true);
        }

        if (!compro2)
        {
            bni = bolas[sorteadas + 2];

            clone = Instantiate(Extras[1], extraFim2.position, extraFim2.rotation);
            cs0 = clone.GetComponent("myPathPachinko") as myPathPachinko;
            cs0.cor = bni;
            clone.tag = "clone";
            extraX2.SetActive(true);
        }
        if (!compro3)
        {
            bni = bolas[sorteadas + 3];

            clone = Instantiate(Extras[2], extraFim3.position, extraFim3.rotation);
            cs0 = clone.GetComponent("myPathPachinko") as myPathPachinko;
            cs0.cor = bni;
            clone.tag = "clone";
            extraX3.SetActive(true);
        }
        if (!compro4)
        {
            bni = bolas[sorteadas + 4];

            clone = Instantiate(Extras[3], extraFim4.position, extraFim4.rotation);
            cs0 = clone.GetComponent("myPathPachinko") as myPathPachinko;
            cs0.cor = bni;
            clone.tag = "clone";
            extraX4.SetActive(true);
        }
        if (!compro5)
        {
            bni = bolas[sorteadas + 5];

            clone = Instantiate(Extras[4], extraFim5.position, extraFim5.rotation);
            cs0 = clone.GetComponent("myPathPachinko") as myPathPachinko;
            cs0.cor = bni;
            clone.tag = "clone";
            extraX5.SetActive(true);
        }
        if (!compro6)
        {
            bni = bolas[sorteadas + 6];

            clone = Instantiate(Extras[5], extraFim6.position, extraFim6.rotation);
            cs0 = clone.GetComponent("myPathPachinko") as myPathPachinko;
            cs0.cor = bni;
            clone.tag = "clone";
            extraX6.SetActive(true);
        }
        if (!compro7)
        {
            bni = bolas[sorteadas + 7];

            clone = Instantiate(Extras[6], extraFim7.position, extraFim7.rotation);
            cs0 = clone.GetComponent("myPathPachinko") as myPathPachinko;
            cs0.cor = bni;
            clone.tag = "clone";
            extraX7.SetActive(true);
        }
        if (!compro8)
        {
            bni = bolas[sorteadas + 8];

            clone = Instantiate(Extras[7], extraFim8.position, extraFim8.rotation);
            cs0 = clone.GetComponent("myPathPachinko") as myPathPachinko;
            cs0.cor = bni;
            clone.tag = "clone";
            extraX8.SetActive(true);
        }
        if (!compro9)
        {
            bni = bolas[sorteadas + 9];

            clone = Instantiate(Extras[8], extraFim9.position, extraFim9.rotation);
            cs0 = clone.GetComponent("myPathPachinko") as myPathPachinko;
            cs0.cor = bni;
            clone.tag = "clone";
            extraX9.SetActive(true);
        }
        if (!compro10)
        {
            bni = bolas[sorteadas + 10];

            clone = Instantiate(Extras[9], extraFim10.position, extraFim10.rotation);
            cs0 = clone.GetComponent("myPathPachinko") as myPathPachinko;
            cs0.cor = bni;
            clone.tag = "clone";
            extraX10.SetActive(true);

        }
        // The offer is over, so the extra frame and price label are hidden.
        frameExtra.SetActive(false);
        txte_price.gameObject.SetActive(false);



    }

    /// <summary>
    /// Play and Turbo are locked only while limpar marks a round in progress. Auto stays usable in
    /// auto mode so it can be switched off. The bet and card-toggle buttons are always locked, and
    /// abre_fecha also refuses to act while btnAposta is not interactable.
    /// </summary>
    public void desableButton()
    {

        if (limpar)
        {
            btnJoga.GetComponent<Button>().interactable = false;
            btnTurbo.GetComponent<Button>().interactable = false;
            
        }

        if (!modoAuto)
        {
            btnAuto.GetComponent<Button>().interactable = false;

        }

        btnAposta.GetComponent<Button>().interactable = false;
        btnTroca.GetComponent<Button>().interactable = false;

    }

    /// <summary>
    /// Auto is always re-enabled. In auto mode the method returns before unlocking bet and card
    /// toggles, so they stay locked between automatic rounds.
    /// </summary>
    public void enableButton()
    {

        btnAuto.GetComponent<Button>().interactable = true;
        if (modoAuto)
        {
            return;
        }
        btnAposta.GetComponent<Button>().interactable = true;
        btnTroca.GetComponent<Button>().interactable = true;

    }


    /// <summary>
    /// Clears a finished round before the next one. joga starts it when the round is over but
    /// limpar is still set. pausa is held for the whole coroutine and limpar is cleared only after
    /// the one-second wait, so joga cannot start a new draw until then.
    /// </summary>
    public IEnumerator reset()
    {

        varcolorpachinko.pausa = true;

        //Reset ou inicialização dos valores principais
        txtPosPremio.text = string.Empty;
        txtInfo.text = string.Empty + "Tecle Jogar";
        txtInfo.fontSize = 22;

        // Every ball and extra-ball clone was tagged "clone", so this removes all of them.
        GameObject[] allObjects = GameObject.FindGameObjectsWithTag("clone");
        foreach (GameObject objeto in allObjects)
        {
            Destroy(objeto);
        }

        frameExtra.SetActive(false);
        txte_price.gameObject.SetActive(false);

        naometoque = false;
        novarodada = true;
        sorteadas = 0;
        // Only the x coordinate of each marker is restored, to the value saved in Start. y and z
        // are kept.
        Vector3 pos = fim.position;
        pos.x = posF;
        fim.position = pos;
        Vector3 pos2 = fim2.position;
        pos2.x = posF2;
        fim2.position = pos2;
        Vector3 pos3 = fim3.position;
        pos3.x = posF3;
        fim3.position = pos3;
        Vector3 pos4 = fim4.position;
        pos4.x = posF4;
        fim4.position = pos4;
        Vector3 pos5 = fim5.position;
        pos5.x = posF5;
        fim5.position = pos5;
        Vector3 pos6 = fim6.position;
        pos6.x = posF6;
        fim6.position = pos6;
        Vector3 pos7 = fim7.position;
        pos7.x = posF7;
        fim7.position = pos7;
        Vector3 pos8 = fim8.position;
        pos8.x = posF8;
        fim8.position = pos8;

        // cancelaExtra instantiates at these transforms, so they are pointed back at the extraX
        // slots.
        extraFim1 = extraX1.transform;
        extraFim2 = extraX2.transform;
        extraFim3 = extraX3.transform;
        extraFim4 = extraX4.transform;
        extraFim5 = extraX5.transform;
        extraFim6 = extraX6.transform;
        extraFim7 = extraX7.transform;
        extraFim8 = extraX8.transform;
        extraFim9 = extraX9.transform;
        extraFim10 = extraX10.transform;
        vez = 0;
        Cartela1.reset();
        Cartela2.reset();
        Cartela3.reset();
        Cartela4.reset();
        TemExtra = false;
        extracnt = 0;
        invocou = false;
        txtJoga.text = "Jogar";
        txtTurbo.text = "Turbo";
        turbo = false;
        extraX1.SetActive(false);
        extraX2.SetActive(false);
        extraX3.SetActive(false);
        extraX4.SetActive(false);
        extraX5.SetActive(false);
        extraX6.SetActive(false);
        extraX7.SetActive(false);
        extraX8.SetActive(false);
        extraX9.SetActive(false);
        extraX10.SetActive(false);
        varcolorpachinko.parou = false;
        varcolorpachinko.mult = 0;
        compro1 = false;
        compro2 = false;
        compro3 = false;
        compro4 = false;
        compro5 = false;
        compro6 = false;
        compro7 = false;
        compro8 = false;
        compro9 = false;
        compro10 = false;
        txtBola.text = "00";
        txtBola.color = Color.green;
        jaTocou = false;
        // Also clears extraIniciado, so the next offer runs preparaExtras again.
        iniciaExtras();

        tampinha.SetActive(false);
        bolao.SetActive(false);
        sndMelado.Stop();
        filar = false;
        filando = false;
        filaAni.SetActive(false);
        fila = 0;
        yield return new WaitForSeconds(1f);
        limpar = false;
        varcolorpachinko.pausa = false;

    }

    public void iniciaExtras()
    {

        for (int i = 0; i < animadas.Length; i++)
        {
            animadas[i].SetActive(false);
        }
        extraIniciado = false;
    }

    /// <summary>
    /// Activates all offer slots and picks the free one. Random.Range with int arguments excludes
    /// the maximum, so gratisPos is 0..8. A paid slot gets animator state i and the free slot gets
    /// 255. The method yields one frame per slot and sets extraIniciado only after every slot has a
    /// state.
    /// </summary>
    public IEnumerator preparaExtras()
    {
        
        gratisPos = UnityEngine.Random.Range(0, 9);

        for (int i = 0; i < animadas.Length; i++)
        {
            animadas[i].SetActive(true);
            if (i != gratisPos)
            {
                animadas[i].GetComponent<Animator>().SetInteger("state", i);
                yield return null;
            }
            else
            {
                animadas[i].GetComponent<Animator>().SetInteger("state", 255);
                yield return null;
            }
        }
        extraIniciado = true;
    }


    /// <summary>
    /// Runs after a purchase, when extracnt already points at the next slot. The next slot is
    /// highlighted with state extracnt + 10 unless it is the free slot or past 10, and the slot
    /// just used is hidden. After the first purchase, for example, slot 1 gets state 11 and slot 0
    /// is hidden.
    /// </summary>
    public void ligaExtra()
    {
        if (extracnt != gratisPos && extracnt < 10)
        {
            animadas[extracnt].GetComponent<Animator>().SetInteger("state", (extracnt + 10));
        }
        if (extracnt > 0)
        {
            animadas[extracnt - 1].SetActive(false);
        }
    }

    /// <summary>
    /// Deals new cards, except while paused or while a round is being paid.
    /// </summary>
    public void numera()
    {
        if (varcolorpachinko.pausa)
        {
            return;
        }
        if (!pagando)
        {
            StartCoroutine(setNumeros());
        }

    }

    /// <summary>
    /// Deals four cards of 25 numbers from two shuffles of 1..75. Cards 1 to 3 take all 75 numbers
    /// of the first shuffle, so they share no numbers with each other. Card 4 takes the first 25 of
    /// a second shuffle, so it has no repeats within itself but can repeat numbers from the other
    /// cards. Each card is sorted ascending before setNum.
    /// </summary>
    public IEnumerator setNumeros()
    {
        int[] numerosCartelas = new int[100];

        UnityScript.Lang.Array sorted = new UnityScript.Lang.Array();
        UnityScript.Lang.Array sorted2 = new UnityScript.Lang.Array();
        UnityScript.Lang.Array sorted3 = new UnityScript.Lang.Array();
        UnityScript.Lang.Array sorted4 = new UnityScript.Lang.Array();


        // This relies on numeros holding exactly 75 entries, which Start sets to 1..75. A shorter
        // array would leave zeros in numerosCartelas.
        shuffle(numeros);

        for (int i = 0; i < 75; i++)
        {
            numerosCartelas[i] = numeros[i];
        }
        shuffle(numeros);
        for (int i = 75; i < 100; i++)
        {
            numerosCartelas[i] = numeros[i - 75];
        }

        // A short wait before splitting. setNumeros started from Start therefore fills the cards
        // slightly after the scene begins.
        yield return new WaitForSeconds(0.05f);

        for (int i = 0; i < 25; i++)
        {

            sorted[i] = numerosCartelas[i];
            sorted2[i] = numerosCartelas[i + 25];
            sorted3[i] = numerosCartelas[i + 50];
            sorted4[i] = numerosCartelas[i + 75];

            
        }

        sorted.Sort();
        sorted2.Sort();
        sorted3.Sort();
        sorted4.Sort();

        
        for (int i = 0; i < 25; i++)
        {
            Cartela1.setNum(i, (int)sorted[i]);
            Cartela2.setNum(i, (int)sorted2[i]);
            Cartela3.setNum(i, (int)sorted3[i]);
            Cartela4.setNum(i, (int)sorted4[i]);
        }
        // Cards are reset after receiving new numbers so no earlier marks remain.
        Cartela1.reset();
        Cartela2.reset();
        Cartela3.reset();
        Cartela4.reset();


        cards.Clear();
        cards.Add(ArrayToIntList(sorted));
        cards.Add(ArrayToIntList(sorted2));
        cards.Add(ArrayToIntList(sorted3));
        cards.Add(ArrayToIntList(sorted4));

        // The raffle manager receives the same sorted cards the player sees.
        raffleManager.SetCards(cards);
    }

    /// <summary>
    /// Copies the elements in order, casting each one to int.
    /// </summary>
    public List<int> ArrayToIntList(UnityScript.Lang.Array array)
    {
        List<int> result = new List<int>();

        for (int i = 0; i < array.Count; i++)
        {
            result.Add((int) array[i]);
        }

        return result;
    }

    /// <summary>
    /// True while any card is playing a sound. The draw loops and ExtraFunc wait on this.
    /// </summary>
    public bool tocando()
    {
        return Cartela1.anySound() || Cartela2.anySound() || Cartela3.anySound() || Cartela4.anySound();
    }

    /// <summary>
    /// If any card paid the jackpot, the stored jackpot is reset and acumMin reloaded from
    /// dbase.acum1ini. Clearing all four pagouAcumulado flags means the reset happens once per
    /// payout.
    /// </summary>
    public void tryToResetAcumulado()
    {
        if (Cartela1.pagouAcumulado || Cartela2.pagouAcumulado || Cartela3.pagouAcumulado || Cartela4.pagouAcumulado)
        {
            dbase.ResetAcumulado();
            acumMin = dbase.acum1ini;
            Cartela1.pagouAcumulado = Cartela2.pagouAcumulado = Cartela3.pagouAcumulado = Cartela4.pagouAcumulado = false;
            AtualizaAcumulado();
        }
    }

    /// <summary>
    /// The draw coroutine. It locks the buttons, gets the ball order for this stake and card count,
    /// sets the drop sound (normal, or the turbo clip at pitch 1.4), and shows the last six balls
    /// of the order. Balls 1 to 40 are drawn first, each waiting until no card is sounding or
    /// checking. Balls 41 to 44 follow with only the sound wait. The method then restores
    /// Play/Turbo and calls verExtra then verFila. verExtra sets TemExtra before its first yield,
    /// so verFila already sees the fresh value.
    /// </summary>
    public IEnumerator sortea()
    {
        
        limpar = true;
        desableButton();
        
        // From here to the end of doPagamento, pagando stays true, which blocks numera, setAposta
        // and abre_fecha.
        bolas = raffleManager.StartRaffle(valorAposta, cartelas).ToArray();
        
        tampinha.SetActive(false);
        bolao.SetActive(true);
        pagando = true;


        bola1.GetComponent<AudioSource>().clip = bolaNormal;
        bola2.GetComponent<AudioSource>().clip = bolaNormal;
        bola3.GetComponent<AudioSource>().clip = bolaNormal;
        bola4.GetComponent<AudioSource>().clip = bolaNormal;
        bola5.GetComponent<AudioSource>().clip = bolaNormal;
        bola6.GetComponent<AudioSource>().clip = bolaNormal;
        bola1.GetComponent<AudioSource>().pitch = 1f;
        bola2.GetComponent<AudioSource>().pitch = 1f;
        bola3.GetComponent<AudioSource>().pitch = 1f;
        bola4.GetComponent<AudioSource>().pitch = 1f;
        bola5.GetComponent<AudioSource>().pitch = 1f;
        bola6.GetComponent<AudioSource>().pitch = 1f;


        if (turbo == true)
        {
            

            bola1.GetComponent<AudioSource>().clip = bolaTurbo;
            bola2.GetComponent<AudioSource>().clip = bolaTurbo;
            bola3.GetComponent<AudioSource>().clip = bolaTurbo;
            bola4.GetComponent<AudioSource>().clip = bolaTurbo;
            bola5.GetComponent<AudioSource>().clip = bolaTurbo;
            bola6.GetComponent<AudioSource>().clip = bolaTurbo;
            bola1.GetComponent<AudioSource>().pitch = 1.4f;
            bola2.GetComponent<AudioSource>().pitch = 1.4f;
            bola3.GetComponent<AudioSource>().pitch = 1.4f;
            bola4.GetComponent<AudioSource>().pitch = 1.4f;
            bola5.GetComponent<AudioSource>().pitch = 1.4f;
            bola6.GetComponent<AudioSource>().pitch = 1.4f;
        }
        yield return new WaitForSeconds(0.05f);

        bolasPresas[0].setCor(bolas[74]);
        bolasPresas[1].setCor(bolas[73]);
        bolasPresas[2].setCor(bolas[72]);
        bolasPresas[3].setCor(bolas[71]);
        bolasPresas[4].setCor(bolas[70]);
        bolasPresas[5].setCor(bolas[69]);

		naometoque = true;
		novarodada = false;
		txtInfo.fontSize = 22;
		txtInfo.text = "Boa Sorte";
		// doClone increments sorteadas before its first yield, and StartCoroutine runs it up to
		// that yield. The loop count therefore advances on each pass without waiting for the ball.
		while (sorteadas < 40)
		{
			// Shows the number of the ball about to drop: 1 + sorteadas before doClone, so the
			// first ball reads 1.
			txtBola.text = (1 + sorteadas).ToString();
			while (tocando())
			{
				yield return new WaitForSeconds(0.5f);
			}
            while (AnyChecking())
            {
                yield return null;
            }
			StartCoroutine(doClone());

			if (turbo == false)
			{
				yield return new WaitForSeconds(0.213f);
			}
			else if(Application.isMobilePlatform)
			{
				yield return new WaitForSeconds(0.05f);
			}
			else
			{
				yield return new WaitForSeconds(0.05f);
			}
		}

		// The isAcumulado flag is cleared on every card once 40 balls are out, before the last
		// four are drawn.
		Cartela1.isAcumulado = false;
		Cartela2.isAcumulado = false;
		Cartela3.isAcumulado = false;
		Cartela4.isAcumulado = false;
		
		while (sorteadas < 44)
		{
			while (tocando())
			{
				yield return new WaitForSeconds(0.5f);
			}
			StartCoroutine(doClone());
			// Read after doClone has incremented the count, so this also shows 41 to 44.
			txtBola.text = sorteadas.ToString();
			if (turbo == false)
			{
				yield return new WaitForSeconds(0.313f);
			}
			else
			{
				yield return new WaitForSeconds(0.1f);
			}
		}
		yield return new WaitForSeconds(1);
		bolao.SetActive(false);
		yield return new WaitForSeconds(0.1f);
		naometoque = false;
		novarodada = true;

        // Play and Turbo return only after every card has finished checking the last ball.
        while(AnyChecking())
        {
            yield return null;
        }

		btnJoga.GetComponent<Button>().interactable = true;
		btnTurbo.GetComponent<Button>().interactable = true;
		StartCoroutine(verExtra());
		verFila();
    }

    /// <summary>
    /// Checks the cards in order and stops at the first one that is still checking.
    /// </summary>
    public bool AnyChecking()
    {
        bool result = Cartela1.IsChecking();
        if(!result)
        {
            result = Cartela2.IsChecking();
        }
        if (!result)
        {
            result = Cartela3.IsChecking();
        }
        if (!result)
        {
            result = Cartela4.IsChecking();
        }
        return result;
    }

    /// <summary>
    /// Decides after each draw or extra ball whether to offer another extra. An offer needs some
    /// card reporting temExtra(), fewer than 10 extras bought, and auto mode off. While an offer is
    /// open, Turbo is relabelled "Extra" and Play "Cancela". When there is no offer and at least 43
    /// balls are out, payment starts here. So payment follows the draw directly, or follows the
    /// last extra that opens no new offer.
    /// </summary>
    public IEnumerator verExtra()
    {

        TemExtra = false;
        if (((Cartela1.temExtra() && extracnt < 10) ||
        (Cartela2.temExtra() && extracnt < 10) ||
        (Cartela3.temExtra() && extracnt < 10) ||
        (Cartela4.temExtra() && extracnt < 10)))
        {
            if (extracnt <= 10 && modoAuto == false)
            {
                if (invocou == false)
                {
                    invocou = true;
                    // Started only once per offer sequence. invocou guards it and is cleared
                    // wherever the offer closes.
                    InvokeRepeating("extraInf", 1, 1);
                    beep.Play();
                }
                if (extraIniciado == false)
                {
                    StartCoroutine(preparaExtras());
                }
                TemExtra = true;
                desableButton();
                txtTurbo.text = "Extra";
                txtJoga.text = "Cancela";
                btnJoga.GetComponent<Button>().interactable = true;
                btnTurbo.GetComponent<Button>().interactable = true;
                yield return new WaitForSeconds(0.5f);
                txtInfo.fontSize = 16;
                // extraPrice is evaluated here and again for the text. On the free slot it plays
                // sndGratis, and jaTocou limits that to one play per round.
                if (extraPrice() > 0)
                {
                    txtInfo.text = string.Empty + "<color=#D9D919> BOLA EXTRA</color>" + " <color=#ff0000ff> \n" + extraPrice() + "  CREDITOS</color>";
                    tampinha.SetActive(false);
                }
                else
                {
                    // A free slot shows FREE and activates tampinha. A paid slot hides tampinha.
                    txtInfo.text = "<color=#D9D919> BOLA EXTRA</color>" + " <color=#ff0000ff> \n FREE </color>";
                    tampinha.SetActive(true);
                }
                StartCoroutine(WaitAndActivateFrameExtra());
            }
            else
            {
                TemExtra = false;
                CancelInvoke("extraInf");
                invocou = false;
                txtTurbo.text = "Turbo";
                txtJoga.text = "Jogar";
                txte_price.text = string.Empty;
                frameExtra.SetActive(false);
            }
        }
        else
        {
            TemExtra = false;
            CancelInvoke("extraInf");
            invocou = false;
            txtTurbo.text = "Turbo";
            txtJoga.text = "Jogar";
            txte_price.text = string.Empty;
            frameExtra.SetActive(false);
        }

        if (extracnt == 0)
        {
            if (TemExtra)
            {
                StartCoroutine(WaitAndActivateFrameExtra());
            }
            else
            {
                frameExtra.SetActive(false);
            }
        }
        if (TemExtra == false && sorteadas >= 43)
        {
            
            StartCoroutine(doPagamento());
        }

    }

    /// <summary>
    /// Shows the extra frame and price only after the cards finish marking, so the offer appears
    /// after the last ball is checked.
    /// </summary>
    public IEnumerator WaitAndActivateFrameExtra()
    {
        while (AnyChecking())
        {
            yield return null;
        }
        frameExtra.SetActive(true);
        txte_price.gameObject.SetActive(true);
    }

    /// <summary>
    /// Commits the round to the raffle manager and pays the prize into credits. Payment counts up
    /// in steps, each step taking the largest chunk (1000, 100 or 10) that still leaves a
    /// remainder, plus one unit. For example, 1234 goes 1234 → 233 → 132 → 31 → 20 → 9, then drops
    /// by one per 0.05 s. The balance with the whole prize is saved before the loop, and announced
    /// after it ends.
    /// </summary>
    public IEnumerator doPagamento()
    {
        // The round is committed before the prize check, so a round with no prize is also
        // committed.
        raffleManager.FinishGame(premio);
        tryToResetAcumulado();
        if (premio > 0)
        {
            sndInipg.Play();
            yield return new WaitForSeconds(2f);
            int restante = 0;
            int pago = 0;
            restante = premio;
            // The prize is passed to dbase.SetLeitura with index 3.
            SetDbLeitura(3, premio);
            // Zeroed at once because ExtraFunc counts credito + premio as spendable.
            premio = 0;
            // The balance with the whole prize is stored before the count-up, so leaving or
            // closing the game during it keeps the prize.
            PlayerPrefs.SetInt("credito", credito + restante);
            PlayerPrefs.Save();
            sndPg.loop = true;
            sndPg.Play();

            while (restante > 0)
            {
                if (restante > 1000)
                {
                    restante -= 1000;
                    pago += 1000;
                    credito = (credito + 1000);
                }
                else if (restante > 100)
                {
                    restante -= 100;
                    pago += 100;
                    credito = (credito + 100);
                }
                else if (restante > 10)
                {
                    restante -= 10;
                    pago += 10;
                    credito = (credito + 10);
                }

                if (restante > 0)
                {
                    restante--;
                    pago++;
                    credito++;
                }

                yield return new WaitForSeconds(0.05f);
                txtGanho.text = restante.ToString();
                txtInfo.fontSize = 16;
                txtInfo.text = "<color=#00ff00ff> Ganhou " + pago + " \n </color> <color=#ffff00ff>Tecle Jogar</color>";
                txtCredito.text = credito.ToString();
            }
            sndPg.Stop();
            // The database balance is written once, after the count-up ends.
            dbase.SetCredito(credito);
            yield return new WaitForSeconds(1f);
            pagando = false;
            txtTurbo.text = "Turbo";
            txtJoga.text = "Jogar";
            txte_price.text = string.Empty;
            frameExtra.SetActive(false);

            enableButton();
        }
        else
        {
            // In auto mode a round with no prize waits one second before the buttons are
            // re-enabled.
            if (modoAuto)
            {
                yield return new WaitForSeconds(1f);
            }

            enableButton();
            txtInfo.text = string.Empty + "Tecle Jogar";
            pagando = false;
            txtTurbo.text = "Turbo";
            txtJoga.text = "Jogar";
            txte_price.text = string.Empty;
            frameExtra.SetActive(false);
        }




    }

    /// <summary>
    /// Scheduled every second by verExtra while an offer is open and stopped by CancelInvoke. Its
    /// body is empty.
    /// </summary>
    public void extraInf()
    {



    }
    
    /// <summary>
    /// Awake runs before Start, so the raffle manager is already given to all four cards when Start
    /// calls setNumeros, which passes it the cards.
    /// </summary>
    void Awake()
    {
        raffleManager = new PachinkoRaffleManager();
        this.Cartela1.setRaffleManager((PachinkoRaffleManager)raffleManager);
        this.Cartela2.setRaffleManager((PachinkoRaffleManager)raffleManager);
        this.Cartela3.setRaffleManager((PachinkoRaffleManager)raffleManager);
        this.Cartela4.setRaffleManager((PachinkoRaffleManager)raffleManager);
        
    }

    /// <summary>
    /// Sets the static data-file paths, loads credit and jackpot from the database, and fills bolas
    /// and numeros with 1..75. It saves the marker positions, sets a bet of 1 on four cards, and
    /// deals the first cards. AccumulatedActive is set false and then recomputed by atualizaAposta.
    /// With all four cards open, atualizaAposta turns it back on.
    /// </summary>
    void Start()
    {
        variaveis.path = Application.persistentDataPath + "/entrada.xml";
        variaveis.path2 = Application.persistentDataPath + "/saidas.xml";
        dbase = new Database();
        GetDbValues();
        es = new DataContainer();
        es2 = new DataContainer2();
        lastClone = startPos.transform;
        bolao.SetActive(false);
        bolas = new int[75];
        numeros = new int[75];
        for (int i = 0; i < 75; i++)
        {
            bolas[i] = i + 1;
            numeros[i] = i + 1;
        }
        posF = fim.position.x;
        posF2 = fim2.position.x;
        posF3 = fim3.position.x;
        posF4 = fim4.position.x;
        posF5 = fim5.position.x;
        posF6 = fim6.position.x;
        posF7 = fim7.position.x;
        posF8 = fim8.position.x;      
        txte_price.gameObject.SetActive(false);
        frameExtra.SetActive(false);
        aposta = 1;  
        cartelas = 4;
        valorAposta = aposta * cartelas;
        Cartela1.setAposta(aposta);
        Cartela2.setAposta(aposta);
        Cartela3.setAposta(aposta);
        Cartela4.setAposta(aposta);
        cart1a = true;
        cart2a = true;
        cart3a = true;
        cart4a = true;
        fundo1.SetActive(false);
        fundo2.SetActive(false);
        fundo3.SetActive(false);
        fundo4.SetActive(false);
        extraX1.SetActive(false);
        extraX2.SetActive(false);
        extraX3.SetActive(false);
        extraX4.SetActive(false);
        extraX5.SetActive(false);
        extraX6.SetActive(false);
        extraX7.SetActive(false);
        extraX8.SetActive(false);
        extraX9.SetActive(false);
        extraX10.SetActive(false);
        iniciaExtras();

        StartCoroutine(setNumeros());
        int i2;
        int sval;
        for (i2 = 0; i2 < 12; i2++)
        {
            sval = premios[i2] * aposta;
            txtVPremios[i2].text = sval.ToString();
        }

        // This shuffle only supplies colours for the preview balls. sortea replaces bolas before
        // any ball drops.
        shuffle(bolas);

        bolasPresas[0].setCor(bolas[74]);
        bolasPresas[1].setCor(bolas[73]);
        bolasPresas[2].setCor(bolas[72]);
        bolasPresas[3].setCor(bolas[71]);
        bolasPresas[4].setCor(bolas[70]);
        bolasPresas[5].setCor(bolas[69]);
        tampao.SetActive(false);

        raffleManager.AccumulatedActive = false;

        atualizaAposta();
        filar = false;
        filando = false;
        filaAni.SetActive(false);
        fila = 0;
    }

    /// <summary>
    /// Cycles the bet per card through 1..10 and wraps from 10 back to 1.
    /// </summary>
    public void setAposta()
    {
        if (varcolorpachinko.pausa)
        {
            return;
        }
        if (!pagando)
        {
            if (aposta < 10)
            {
                aposta++;
            }
            else
            {
                aposta = 1;
            }
            atualizaAposta();
        }
    }
    /// <summary>
    /// Sets the bet on every card and recomputes valorAposta. The jackpot is active only with all
    /// four cards open (cartelas &gt; 3), and tampao covers the jackpot otherwise. For example,
    /// aposta 3 with two cards open gives valorAposta 6, tampao shown and jackpot off. Cards are
    /// reset because the bet changed. AtualizaAcumulado runs even while paying.
    /// </summary>
    public void atualizaAposta()
    {
        if (!pagando)
        {

            Cartela1.setAposta(aposta);
            Cartela2.setAposta(aposta);
            Cartela3.setAposta(aposta);
            Cartela4.setAposta(aposta);
            valorAposta = aposta * cartelas;
            txtAposta.text = valorAposta.ToString();
            bool todasAbertas = cartelas > 3;
            tampao.SetActive(!todasAbertas);

            raffleManager.AccumulatedActive = todasAbertas;

            Cartela1.reset();
            Cartela2.reset();
            Cartela3.reset();
            Cartela4.reset();

            Cartela1.isAcumulado = todasAbertas;
            Cartela2.isAcumulado = todasAbertas;
            Cartela3.isAcumulado = todasAbertas;
            Cartela4.isAcumulado = todasAbertas;
            CultureInfo ci = CultureInfo.CreateSpecificCulture("PT-BR");

            for (int i = 0; i < 12; i++)
            {
                int sval = premios[i] * aposta;
                txtVPremios[i].text = sval.ToString();
            }
        }
        AtualizaAcumulado();
    }

    /// <summary>
    /// Scales the jackpot by bet size. Bet 1 shows 10% of acumMin, bet 2 shows 20%, and any higher
    /// bet shows all of it. For acumMin 5000 that is 500, 1000 or 5000. The int cast truncates, so
    /// 1234.5 at bet 1 gives 123. Ceiling of an already whole number leaves it unchanged, so the
    /// label, the raffle manager and the cards all get int_acu.
    /// </summary>
    public void AtualizaAcumulado()
    {
        if (aposta == 1)
            int_acu = (int)(acumMin / 100 * 10);
        else if (aposta == 2)
            int_acu = (int)(acumMin / 100 * 20);
        else int_acu = (int)(acumMin);
        int valor_acu; 
        valor_acu = (int)Math.Ceiling((double)int_acu);
        txtAcumulado.text = valor_acu.ToString();
        raffleManager.AccumulatedReward = int_acu;
        double acumArredondado = Math.Ceiling((double) int_acu);
        Cartela1.setAcumulado((int)(acumArredondado));
        Cartela2.setAcumulado((int)(acumArredondado));
        Cartela3.setAcumulado((int)(acumArredondado));
        Cartela4.setAcumulado((int)(acumArredondado));
    }

    public void AtualizarLinhas()
    {
        Cartela1.atualizarLinhas();
        Cartela2.atualizarLinhas();
        Cartela3.atualizarLinhas();
        Cartela4.atualizarLinhas();
    }

    /// <summary>
    /// The Play button, which also acts as "Cancela" while an offer is open. It does nothing while
    /// cards are checking or the game is paused. With no round active it charges valorAposta, if
    /// affordable, and starts sortea. Otherwise, in manual mode, it shows the insufficient-credits
    /// popup. After payment (limpar still set, pagando cleared) it runs reset. During an open offer
    /// it reveals the unbought balls and pays.
    /// </summary>
    public void joga()
    {
        if (AnyChecking())
        {
            return;
        }
        if (!varcolorpachinko.pausa)
        {
            if (!limpar && pagando == false)
            {
                if (valorAposta <= credito)
                {
                    // The stake is taken and saved before the draw starts, and its share goes into
                    // the jackpot through SetAcumulado.
                    credito = (credito - valorAposta);
                    dbase.SetCredito(credito);
                    SetAcumulado(valorAposta);
                    StartCoroutine(sortea());
                }
                else if (!modoAuto)
                {
                    getCreditsPopup.TitleToShow = GetCreditsPopup.Title.InsufficientCredits;
                    getCreditsPopup.RegisterToShow();
                }

            }
            else if (!naometoque && !pagando)
            {
                StartCoroutine(reset());
            }
            else if (TemExtra == true)
            {
                // Cleared before cancelaExtra and doPagamento so ExtraFunc stops treating the
                // round as having an open offer.
                TemExtra = false;
                cancelaExtra();
                CancelInvoke("extraInf");
                StartCoroutine(doPagamento());
            }
        }
    }

    /// <summary>
    /// The round's prize is the sum of the four cards' premio values, and it is shown in txtGanho.
    /// </summary>
    public void AtualizarGanho()
    {
        premio = this.Cartela1.premio + this.Cartela2.premio + this.Cartela3.premio + this.Cartela4.premio;
        txtGanho.text = (string.Empty + this.premio);
    }

    public void AtualizarExtraPrice()
    {
        txte_price.text =  this.extraPrice().ToString();
    }

    /// <summary>
    /// Refreshes the credit and stake labels every frame, so direct changes to credito show without
    /// extra calls.
    /// </summary>
    public void Update()
    {
        txtCredito.text = (String.Empty + credito);
        txtAposta.text = (String.Empty + valorAposta);
    }

    /// <summary>
    /// The current extra ball costs nothing when an offer is open and the slot about to be bought
    /// is gratisPos. Otherwise it costs the sum of the cards' extraPrice values, cast to int and
    /// raised to at least 1. A sum of 0 therefore costs 1.
    /// </summary>
    public int extraPrice()
    {
        if (TemExtra && extracnt == gratisPos)
        {
            if (jaTocou == false)
            {
                jaTocou = true;
                sndGratis.Play();
            }
            return 0;
        }
        else
        {
            int extraPrice = (int)(Cartela1.extraPrice + Cartela2.extraPrice + Cartela3.extraPrice + Cartela4.extraPrice);
            if (extraPrice <= 0) { extraPrice = 1; }
            return extraPrice;
        }
    }

    /// <summary>
    /// Blocks Extra and restarts the timer every 0.1 s with cnt at 10. The count reaches 0 after
    /// ten ticks and canTouch returns on the next one, about one second later.
    /// </summary>
    void doDelay()
    {
        canTouch = false;
        cnt = 10;
        CancelInvoke("timer");
        InvokeRepeating("timer", 0, 0.1f);
    }

    void timer()
    {
        if (cnt > 0 && canTouch == false)
            cnt--;
        else
            this.canTouch = true;
    }

    /// <summary>
    /// Overwrites credito with the value carried by the event.
    /// </summary>
    void OnSetCredits(DatabaseHandler.OnSetCreditsEvent evt)
    {
        this.credito = evt.Value;
    }

    /// <summary>
    /// Debounced entry for the Extra/Turbo button. Taps inside the delay are dropped.
    /// </summary>
    public void Extra()
    {
        if (!canTouch)
            return;
        doDelay();
        ExtraFunc();
    }

    /// <summary>
    /// Ignored while cards sound or check. With an offer open, credito plus any pending premio must
    /// cover the price. A normal purchase charges and starts doExtra. When filar is set, the first
    /// tap charges and starts doFila. Up to 10 further taps only advance fila. The tap after that
    /// runs doExtra and clears the queue. With no offer, the button starts a turbo round through
    /// joga, unless a payment is running.
    /// </summary>
    public void ExtraFunc()
    {      

        if (tocando())
        {
            return;
        }
        if (AnyChecking())
        {
            return;
        }
        // Read before the branches, so the free-slot sound can play even when the purchase is
        // refused.
        int mPrice = extraPrice();
        if (TemExtra)
        {
            tryToResetAcumulado();
            if (credito + premio >= mPrice)
            {
                if (!filando && !filar)
                {
                    credito = (credito - mPrice);
                    dbase.SetCredito(credito);
                    SetAcumulado(mPrice);
                    comproux = true;
                    StartCoroutine(doExtra());
                }
                else if (filar && !filando)
                {
                    if (filar && !filando)
                    {
                        sndExtra.Play();
                        filaAni.SetActive(true);
                        credito = (credito - mPrice);
                        dbase.SetCredito(credito);
                        SetAcumulado(mPrice);
                        StartCoroutine(doFila());
                        filando = true;
                    }
                }
                else if (fila < 10 && filando)
                {
                    frameExtra.SetActive(false);
                    tampinha.SetActive(false);
                    txte_price.gameObject.SetActive(false);
                    fila++;
                    filaAni.GetComponent<Animator>().SetInteger("state", fila);
                }
                else
                {
                    comproux = true;
                    StartCoroutine(doExtra());
                    filando = false;
                    fila = 0;
                    filaAni.SetActive(false);
                }
            }
            else
            {
                getCreditsPopup.TitleToShow = GetCreditsPopup.Title.InsufficientCredits;
                getCreditsPopup.RegisterToShow();
            }
        }
        else
        {
            if (!pagando)
            {
                turbo = true;
                joga();
            }
        }
    }

    /// <summary>
    /// Maps slot index 0..9 to compro1..compro10. Any other value changes nothing.
    /// </summary>
    public void setCompra(int n)
    {
        int i = n;
        if (i == 0)
        {
            compro1 = true;
        }

        if (i == 1)
        {
            compro2 = true;
        }

        if (i == 2)
        {
            compro3 = true;
        }

        if (i == 3)
        {
            compro4 = true;
        }

        if (i == 4)
        {
            compro5 = true;
        }

        if (i == 5)
        {
            compro6 = true;
        }

        if (i == 6)
        {
            compro7 = true;
        }

        if (i == 7)
        {
            compro8 = true;
        }

        if (i == 8)
        {
            compro9 = true;
        }

        if (i == 9)
        {
            compro10 = true;
        }
    }

    /// <summary>
    /// Only acts while an offer is open. If any card reports filar(), sndMelado loops and the queue
    /// restarts at 0. Otherwise filar is cleared and the sound stops.
    /// </summary>
    public void verFila()
    {
        if (TemExtra == true)
        {
            if (Cartela1.filar() == true || Cartela2.filar() == true || Cartela3.filar() == true || Cartela4.filar() == true)
            {
                if (!sndMelado.isPlaying)
                {
                    sndMelado.loop = true;
                    sndMelado.Play();
                }
                filar = true;
                fila = 0;
            }
            else
            {
                filar = false;
                sndMelado.Stop();
            }
        }
    }

    /// <summary>
    /// Shows the next ball, bolas[sorteadas + 1], in bolao and marks the current slot bought. It
    /// does not advance sorteadas or ask the cards to check.
    /// </summary>
    public IEnumerator doFila()
    {
        frameExtra.SetActive(false);
        tampinha.SetActive(false);
        txte_price.gameObject.SetActive(false);
        txtBola.color = Color.red;
        if (extracnt <= 10)
        {
            int bni = bolas[sorteadas + 1];
            setCompra(extracnt);
            txtBola.text = (sorteadas + 1).ToString();
            bolao.SetActive(true);
            bolaoAnim.SetInteger("state", bni);

            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Draws one extra ball and quits with no action while cards check or sound. sorteadas is
    /// advanced first, then the raffle manager supplies the ball for the current price. extracnt
    /// has not moved yet, so the price is the one just charged, and 0 on the free slot. A clone
    /// from the slot's prefab drops from startPos, the open cards check the ball, and verExtra
    /// decides on the next offer or the payout.
    /// </summary>
    public IEnumerator doExtra()
    {
        if (AnyChecking())
        {
            yield break;
        }

        if (tocando())
        {
            yield break;
        }

        tampinha.SetActive(false);
        txte_price.gameObject.SetActive(false);
        txtBola.color = Color.red;
        if (extracnt <= 10)
        {
            myPathPachinko cs0 = null;
            sorteadas = sorteadas + 1;
            bolas[sorteadas] = raffleManager.RaffleExtra(this.extraPrice());
            int bni = bolas[sorteadas];
            setCompra(extracnt);
            txtBola.text = sorteadas.ToString();
            bolao.SetActive(true);
            bolaoAnim.SetInteger("state", bni);
            
            yield return null;
            frameExtra.SetActive(false);
            sndExtra.Play();
            clone = Instantiate(Extras[extracnt], startPos.transform.position, startPos.transform.rotation);
            cs0 = clone.GetComponent("myPathPachinko") as myPathPachinko;
            cs0.cor = bni;
            cs0.girar = false;
            cs0.terminou = false;
            clone.tag = "clone";
            extracnt = extracnt + 1;
            // After the tenth purchase the last offer slot is hidden here, because ligaExtra only
            // highlights slots below 10.
            if (extracnt == 10) { animadas[9].SetActive(false); }
            if (cart1a == true) { StartCoroutine(Cartela1.check(bni)); }
            if (cart2a == true) { StartCoroutine(Cartela2.check(bni)); }
            if (cart3a == true) { StartCoroutine(Cartela3.check(bni)); }
            if (cart4a == true) { StartCoroutine(Cartela4.check(bni)); }

            while (AnyChecking())
            {
                yield return null;
            }
            StartCoroutine(verExtra());
        }
        else
        {
            TemExtra = false;
        }
        yield return null;
        yield return null;
        // Waits two frames, then shows the sum of the cards' getPosPremio values.
        int pos = Cartela1.getPosPremio() + Cartela2.getPosPremio() + Cartela3.getPosPremio() + Cartela4.getPosPremio();
        txtPosPremio.text = (string.Empty + pos);
        ligaExtra();

        yield return new WaitForSeconds(0.05f);
        comproux = false;

    }

    /// <summary>
    /// Drops the ball at bolas[sorteadas]. The prefab depends on which band of eight the count is
    /// in: 0–7 uses bola1, 8–15 bola2, and so on up to 40–43 with bola6. For example, sorteadas 17
    /// uses bola3. The clone goes to sibling index 1 and bolao to last, so bolao draws over the
    /// falling balls.
    /// </summary>
    public IEnumerator doClone()
    {
        var bni = bolas[sorteadas];
        bolaoAnim.SetInteger("state", bni);

        bola1anim.SetInteger("state", bni);
        if (sorteadas < 8)
        {
            clone = Instantiate(bola1, startPos.transform.position, startPos.transform.rotation);
        }
        else if (sorteadas < 16)
        {
            clone = Instantiate(bola2, startPos.transform.position, startPos.transform.rotation);
        }
        else if (sorteadas < 24)
        {
            clone = Instantiate(bola3, startPos.transform.position, startPos.transform.rotation);
        }
        else if (sorteadas < 32)
        {
            clone = Instantiate(bola4, startPos.transform.position, startPos.transform.rotation);
        }
        else if (sorteadas < 40)
        {
            clone = Instantiate(bola5, startPos.transform.position, startPos.transform.rotation);
        }
        else if (sorteadas < 44)
        {
            clone = Instantiate(bola6, startPos.transform.position, startPos.transform.rotation);
        }

        clone.transform.SetSiblingIndex(1);
        bolao.transform.SetAsLastSibling();

        myPathPachinko cs1 = clone.GetComponent("myPathPachinko") as myPathPachinko;
        cs1.esquerda = true;
        cs1.cor = bni;
        cs1.setCor(bni);
        cs1.terminou = false;
        clone.tag = "clone";

        if (cart1a == true) { StartCoroutine(Cartela1.check(bni)); }
        if (cart2a == true) { StartCoroutine(Cartela2.check(bni)); }
        if (cart3a == true) { StartCoroutine(Cartela3.check(bni)); }
        if (cart4a == true) { StartCoroutine(Cartela4.check(bni)); }
        // Incremented before the first yield, so sortea's loop sees the new count as soon as
        // StartCoroutine returns.
        sorteadas = sorteadas + 1;
        yield return null;

        int pos = Cartela1.getPosPremio() + Cartela2.getPosPremio() + Cartela3.getPosPremio() + Cartela4.getPosPremio();
        txtPosPremio.text = string.Empty + pos;

      

    }

    /// <summary>
    /// Fisher–Yates shuffle in place. The int overload of Random.Range excludes its maximum, so j
    /// falls in [i, Length − 1]. An empty array is left as it is.
    /// </summary>
    public void shuffle(int[] valores)
    {
        int i;
        i = 0;
        for (; i < valores.Length; i++)
        {
            var valor = valores[i];
            var j = UnityEngine.Random.Range(i, valores.Length);
            valores[i] = valores[j];
            valores[j] = valor;
        }
    }

    /// <summary>
    /// Adds acupor percent of the charge n while acumMin is below dbase.acum1max. For example, n 4
    /// with acupor 5 adds 0.2. The check happens before the add, so the last add can pass the
    /// maximum. The value is saved and the display refreshed even when nothing was added.
    /// </summary>
    public void SetAcumulado(int n)
    {
        double valor = n;
        if (!(this.acumMin >= dbase.acum1max))
        {
            this.acumMin += ((valor / 100) * this.acupor);
        }
        dbase.SetAcumulado(0, this.acumMin);
        AtualizaAcumulado();
    }

    /// <summary>
    /// GetAdmin is called first, and acupor is then read from dbase.
    /// </summary>
    public void GetDbValues()
    {
        dbase.GetAdmin();
        credito = dbase.GetCredito();
        acumMin = dbase.GetAcumulado(0);
        acupor = dbase.acupor;
    }

    public void SetDbLeitura(int n, int n2)
    {
        dbase.SetLeitura(n, n2);
    }

    public void SetDbValues()
    {
        dbase.SetCredito(this.credito);

    }

    /// <summary>
    /// Invoked every 0.3 s while auto mode is on. It toggles the Auto label between empty and "Joga
    /// \nAuto" to make it blink. Each call in auto mode also starts atraso, so joga keeps being
    /// called, and its own guards decide whether to reset, play or ignore.
    /// </summary>
    public void jogaAuto()
    {
        if (txtAuto.text == string.Empty)
        {
            txtAuto.text = "Joga \nAuto";
        }
        else
        {
            txtAuto.text = string.Empty;
        }
        if (modoAuto)
        {
            StartCoroutine(atraso());
        }
    }

    /// <summary>
    /// Calls joga after five seconds, but only if auto mode is still on and the game is not paused.
    /// </summary>
    public IEnumerator atraso()
    {
        yield return new WaitForSeconds(5f);
        if (modoAuto && !varcolorpachinko.pausa)
        {
            joga();
        }
    }

    /// <summary>
    /// Toggles auto mode. Turning it on plays at once and starts the jogaAuto schedule. Turning it
    /// off stops the schedule, restores the label and locks the Auto button until enableButton runs
    /// again.
    /// </summary>
    public void btAuto()
    {
        if (varcolorpachinko.pausa)
        {
            return;
        }
        modoAuto = !modoAuto;

        if (modoAuto)
        {
            joga();
            InvokeRepeating("jogaAuto", 0, 0.3f);
        }
        else
        {
            btnAuto.GetComponent<Button>().interactable = false;
            CancelInvoke("jogaAuto");
            txtAuto.text = "Joga \nAuto";
        }
    }

    public int contaCartela()
    {
        int result = 0;
        if (cart1a == true)
        {
            result = result  + 1;
        }
        if (cart2a == true)
        {
            result = result + 1;
        }
        if (cart3a == true)
        {
            result = result + 1;
        }
        if (cart4a == true)
        {
            result = result + 1;
        }
        return result;
    }

    /// <summary>
    /// Opens or closes card cn (0..3). It is ignored while paused, while paying, or while the bet
    /// button is locked, which covers rounds in progress and auto mode. The last open card cannot
    /// be closed, because contaCartela must exceed 1. For example, closing one of four cards at
    /// aposta 2 leaves cartelas 3 and valorAposta 6, and atualizaAposta turns the jackpot off.
    /// </summary>
    public void abre_fecha(int cn)
    {
        if (varcolorpachinko.pausa)
        {
            return;
        }
        if (pagando)
        { return; }
        if (!btnAposta.GetComponent<Button>().interactable)
        {return;}

        if (cn == 0)
        {
            if (cart1a == true && contaCartela() > 1)
            {
                cart1a = false;
                Cartela_1.SetActive(false);
                fundo1.SetActive(true);
                cartelas--;
            }
            else if (cart1a == false)
            {
                cart1a = true;
                Cartela_1.SetActive(true);
                fundo1.SetActive(false);
                cartelas++;
            }
        }
        if (cn == 1)
        {
            if (cart2a == true && contaCartela() > 1)
            {
                cart2a = false;
                Cartela_2.SetActive(false);
                fundo2.SetActive(true);
                cartelas--;
            }
            else if (cart2a == false)
            {
                cart2a = true;
                Cartela_2.SetActive(true);
                fundo2.SetActive(false);
                cartelas++;
            }
        }
        if (cn == 2)
        {
            if (cart3a == true && contaCartela() > 1)
            {
                cart3a = false;
                Cartela_3.SetActive(cart3a);
                fundo3.SetActive(!cart3a);
                cartelas--;
            }
            else if (cart3a == false)
            {
                cart3a = true;
                Cartela_3.SetActive(cart3a);
                fundo3.SetActive(!cart3a);
                cartelas++;
            }
        }
        if (cn == 3)
        {
            if (cart4a == true && contaCartela() > 1)
            {
                cart4a = false;
                Cartela_4.SetActive(false);
                fundo4.SetActive(true);
                cartelas--;
            }
            else if (cart4a == false)
            {
                cart4a = true;
                Cartela_4.SetActive(true);
                fundo4.SetActive(false);
                cartelas++;
            }
        }
        Cartela1.reset();
        Cartela2.reset();
        Cartela3.reset();
        Cartela4.reset();

        atualizaAposta();
        valorAposta = (aposta * cartelas);
    }

    /// <summary>
    /// StartCoroutine runs doPagamento up to its first wait, so FinishGame(premio) and the jackpot
    /// check happen before the FinishGame call with no arguments below.
    /// </summary>
    public void showMenu()
    {
        StartCoroutine(doPagamento());
        raffleManager.FinishGame();
    }
}
