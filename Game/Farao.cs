/*
 * Runs a bingo-style round on up to four cards of fifteen numbers each. The player sets a bet
 * multiplier and picks which cards are active, then Joga charges credits and starts Sorteia.
 * Sorteia draws 30 balls quickly and 3 more after a pause, checking each ball against the active
 * cards and spawning a ball clone for it. After the draw, check_Premio sums the card wins times
 * the bet and may offer extra balls up to ball 42, bought through btTurbo and doExtra, one of
 * which can be made free. paga credits the prize and resets the pot when a card reports paying it,
 * then Reset clears cards, clones and buttons; credits and the pot are kept in Database, and
 * SetAcumulado adds a share of every stake to the pot.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;


[System.Serializable]
public class Farao : MonoBehaviour
{

	/// <summary>
	/// Shown by Joga and doExtra when the credits do not cover the next charge; the caller carries
	/// on regardless.
	/// </summary>
	public GetCreditsPopup getCreditsPopup;

	/// <summary>
	/// Running pot value. SetAcumulado grows it only while it is below dbase.acum1max, paga sets it
	/// back to dbase.acum1ini when a card pays it, and drawTexts shows it rounded up.
	/// </summary>
	public double acumMin;
	public Database dbase;

	public DataContainer es;
	public DataContainer2 es2;
    /// <summary>
    /// Percentage of each stake added to the pot, loaded by GetDbValues.
    /// </summary>
    public double acupor;
	

	/// <summary>
	/// Entry amount not yet written to file: poeCredito adds 100 per call and FixEntrada writes it
	/// and sets it back to zero.
	/// </summary>
	public double eFix;
	/// <summary>
	/// Countdown of preFix steps; every poeCredito sets it back to 33, so quick repeated calls end
	/// up as a single FixEntrada write.
	/// </summary>
	public int waiter;

	/// <summary>
	/// Active flags for the four cards; Sorteia and doExtra pass balls only to cards whose flag is
	/// true.
	/// </summary>
	public bool cart1a;
	public bool cart2a;
	public bool cart3a;
	public bool cart4a;

	public GameObject btnJoga;
	public GameObject btnTurbo;
	public GameObject btnAposta;
	public GameObject btnTroca;
	public GameObject btnAuto;
	public GameObject btnMenu;
	/// <summary>
	/// Set when an extra-ball purchase starts and cleared 0.5 s after doExtra ends, so btTurbo
	/// cannot buy a second ball in the meantime.
	/// </summary>
	public bool comprou = false;

	public GameObject Cartela1;
	public GameObject Cartela2;
	public GameObject Cartela3;
	public GameObject Cartela4;

	public GameObject e_painel;
	public bool firstExtra = false;

	public cartelaFarao cart_script1 ;
	public cartelaFarao cart_script2 ;
	public cartelaFarao cart_script3 ;
	public cartelaFarao cart_script4 ;

	/// <summary>
	/// Index in bolas of the next ball to show: 0 before a round, 30 after the fast phase, 33 after
	/// the main draw, and at most 42 with extras.
	/// </summary>
	public int curBall = 0;
	public int curAposta = 1;
	/// <summary>
	/// Draw order. setNumeros fills the first 60 slots with card numbers, and Sorteia replaces the
	/// whole array with the list from raffleManager.
	/// </summary>
	public int[] bolas = new int[60];
	/// <summary>
	/// Pool of 1 to 90, filled in Start and shuffled before the cards are dealt from it.
	/// </summary>
	public int[] numeros = new int[90];
	public bool limpo = false;
	public GameObject bola;
	public GameObject bola2;
	public GameObject bola3;
	/// <summary>
	/// Resting x of the extra panel, captured in Start; Joga, Sorteia and Reset snap the panel back
	/// to it.
	/// </summary>
	public float pnx;
	/// <summary>
	/// True from the moment Joga starts a payout until paga finishes its 1.5 s wait; Joga starts no
	/// new round while it is set.
	/// </summary>
	public bool pagando = false;
	public GameObject bar;
	/// <summary>
	/// True from the start of a round until limpaClones clears it.
	/// </summary>
	public bool Jogou = false;
	public bool modoAuto = false;
	public GameObject clone;
	public GameObject bolasFrame;
	/// <summary>
	/// Cycles 0, 1, 2 to pick which of the three ball prefabs doClone copies next.
	/// </summary>
	public int vez = 0;

	public bool painel_aberto = false;

	public GameObject divider;

	public int aposta = 1;
	/// <summary>
	/// Number of active cards; onClick never lowers it below 1.
	/// </summary>
	public int cartelas = 4;
	public int ValorAposta;
	/// <summary>
	/// Prize in credits, equal to the summed card wins times aposta; paga sets it to zero after
	/// paying.
	/// </summary>
	public int premio;
	public ApostaCtrl apCtrl;
	public GameObject apTab;
	public GameObject portaAcumulado;
	public GameObject fundo1;
	public GameObject fundo2;
	public GameObject fundo3;
	public GameObject fundo4;
	public UnityEngine.UI.Text txtSorteado;

	public UnityEngine.UI.Text txtAposta;
	public UnityEngine.UI.Text txtPremio;
	public UnityEngine.UI.Text txtCredito;
	public UnityEngine.UI.Text txtValor;
	
	public bool temExtra = false;
	public UnityEngine.UI.Text txtAcumulado;

	public int creditos = 5000;

	public GameObject[] extraGratis;
	public bool temGratis = false;
	/// <summary>
	/// Ball index, 33 to 40, at which the next extra ball is free.
	/// </summary>
	public int GratisPos;
	/// <summary>
	/// Cost of the next extra ball, kept current by extraPrice.
	/// </summary>
	public int Price;
	public GameObject bolao;
	public bool turbo = false;

	public UnityEngine.UI.Text txtJoga ;
	public UnityEngine.UI.Text txtTurbo ;
	public UnityEngine.UI.Text txtAuto ;
	public int sorteadas = 0;

	public RaffleManager raffleManager;

	public List<List<int>> cards = new List<List<int>>();

	/// <summary>
	/// False from the start of Sorteia until 1 s after its last ball, which makes Joga ignore
	/// presses during the draw.
	/// </summary>
	private bool podeJogar;


	/// <summary>
	/// Cycles the multiplier from 1 to 10 and wraps back to 1.
	/// </summary>
	public virtual void Aposta() {

		if (aposta < 10)
			aposta++;
		else
			aposta = 1;

		somaAposta();
	}

	public virtual void showMenu() {

		StartCoroutine(paga());
		raffleManager.FinishGame();
	}

	public virtual void desableButton() {

		if (Jogou ) {

			btnJoga.GetComponent<Button>().interactable = false;
			btnTurbo.GetComponent<Button>().interactable = false;
		}


		if(!modoAuto)
		btnAuto.GetComponent<Button>().interactable = false;
		btnAposta.GetComponent<Button>().interactable = false;
		btnTroca.GetComponent<Button>().interactable = false;
	}

	public virtual void enableButton() {

		btnAuto.GetComponent<Button>().interactable = true;


		if (modoAuto)
			return;


		btnAposta.GetComponent<Button>().interactable = true;
		btnTroca.GetComponent<Button>().interactable = true;
	}

	public virtual void somaAposta() {

		ValorAposta = aposta * cartelas;
		apCtrl.setState(aposta);
		txtAposta.text = "Aposta:";
		txtValor.text = ValorAposta.ToString();

        // The pot is in play only with all four cards and a bet of 3 or more. For example, 4 cards
        // at bet 3 give ValorAposta 12 and semAcumulado false, so the divider shows and the cards
        // display the pot.
        bool semAcumulado = !(cartelas == 4 && aposta > 2);

       
		portaAcumulado.SetActive(semAcumulado);
		divider.SetActive(!semAcumulado);
        raffleManager.AccumulatedActive = !semAcumulado;
		cart_script1.desativaAcumulado(!semAcumulado);
		cart_script2.desativaAcumulado(!semAcumulado);
		cart_script3.desativaAcumulado(!semAcumulado);
		cart_script4.desativaAcumulado(!semAcumulado);
	}

	public virtual void onClick(GameObject car) {
		
		// Card toggling is ignored during the extra-ball phase of a played round, in auto mode,
		// and whenever desableButton has disabled the bet button.
		if (temExtra && Jogou || modoAuto || !btnAposta.GetComponent<Button>().interactable)
		return;

		string nome = car.name;
		// Clicking a card hides it and shows its background slot, but only while more than one
		// card stays active; clicking a background slot brings its card back.
		if (nome == "cartela1Farao"  )
		{ if (cartelas > 1)
			{
				fundo1.SetActive(true);
				car.SetActive(false);
				cart1a = false;
				cartelas--;
				somaAposta();
			}
		}
		else if (nome == "cartela2Farao")
		{ if (cartelas > 1) {
				fundo2.SetActive(true);
				car.SetActive(false);
				cart2a = false;
				cartelas--;
				somaAposta();
			}
		}
		else if (nome == "cartela3Farao")
		{ if (cartelas > 1)
			{
				fundo3.SetActive(true);
				car.SetActive(false);
				cart3a = false;
				cartelas--;
				somaAposta();
			}
		}
		else if (nome == "cartela4Farao"  )
		{ if (cartelas > 1)
			{
				car.SetActive(false);
				fundo4.SetActive(true);
				cart4a = false;
				cartelas--;
				somaAposta();
			}
		}
		else if (nome == "fundo1"  ){
			fundo1.SetActive(false);
			Cartela1.SetActive(true);
			cart1a = true;
			cartelas++;

		} else if (nome == "fundo2"  ){
		
			fundo2.SetActive(false);
			Cartela2.SetActive(true);
			cart2a = true;
			cartelas++;

		} else if (nome == "fundo3"  ){
		
			fundo3.SetActive(false);
			Cartela3.SetActive(true); 
			cart3a = true; 
			cartelas++;

		} else if (nome == "fundo4"){
			// Here car is the fundo4 object itself, so this hides the slot just like the other
			// branches do.
			car.SetActive(false);
			Cartela4.SetActive(true);
			cart4a = true;
			cartelas++;
		}
		// Runs for any name, so the bet value and pot state are recalculated even when nothing
		// changed.
		somaAposta();
	}

	public virtual void SetAcumulado(int n) {
		double f = n;

		// The pot grows by n/100*acupor; for n=12 and acupor=5 it gains 0.6. It is checked only
		// against the cap before adding, so the last addition can go past the cap.
		if (acumMin < dbase.acum1max)
			acumMin = acumMin += f / 100 * acupor;

		dbase.SetAcumulado(0, acumMin);
		raffleManager.AccumulatedReward = (int) acumMin;

		// The pot shown on each card is divided by the multiplier: 1000.6 rounds up to 1001,
		// divided by aposta 3 gives 333.67, and the int cast gives 333.
		double acuA = Math.Ceiling(acumMin) / aposta;

		cart_script1.setAcumulado((int) acuA);
		cart_script2.setAcumulado((int) acuA);
		cart_script3.setAcumulado((int) acuA);
		cart_script4.setAcumulado((int) acuA);
	}

	// CONEXÃO DB
	public virtual void GetDbValues() {

		// Loads the credits, the pot and its percentage. It writes to raffleManager, so Start
		// creates raffleManager before calling this.
		dbase.GetAdmin();
		creditos = dbase.GetCredito();
		acumMin = dbase.GetAcumulado(0);
        acupor = dbase.acupor;
		raffleManager.AccumulatedReward = (int) acumMin;
	}

	public virtual void SetDbLeitura(int n ,int n2) {

		dbase.SetLeitura(n, n2);

	}

	public virtual void SetDbValues() {

		dbase.SetCredito(creditos);
	}

	
	/// <summary>
	/// Order matters here. raffleManager must exist before GetDbValues, and the card scripts and
	/// apCtrl must be fetched before somaAposta and Reset use them.
	/// </summary>
	public virtual IEnumerator Start() {

		raffleManager = new PharaosRaffleManager();
        variaveis.path = Application.persistentDataPath + "/entrada.xml";
        variaveis.path2 = Application.persistentDataPath + "/saidas.xml";

        podeJogar = true;
		dbase = new Database();
		GetDbValues();

		es = new DataContainer();
		es2 = new DataContainer2();

		cart_script1 = Cartela1.GetComponent("cartelaFarao") as cartelaFarao;
		cart_script2 = Cartela2.GetComponent("cartelaFarao") as cartelaFarao;
		cart_script3 = Cartela3.GetComponent("cartelaFarao") as cartelaFarao;
		cart_script4 = Cartela4.GetComponent("cartelaFarao") as cartelaFarao;

		apCtrl = apTab.GetComponent("ApostaCtrl") as ApostaCtrl;

		cart1a = true;
		cart2a = true;
		cart3a = true;
		cart4a = true;
		
		fundo1.SetActive(false);
		fundo2.SetActive(false);
		fundo3.SetActive(false);
		fundo4.SetActive(false);

		bar.SetActive(false);

		// extraGratis needs at least nine elements.
		for (int i = 0; i < 9; i++) {
			extraGratis[i].SetActive(false);

		}

		somaAposta();
		yield return new WaitForSeconds(0.1f);

		// setNumeros reads numeros only after its 0.05 s wait. By then the array below has been
		// refilled with 1 to 90 and shuffled by Reset, so the cards are dealt from that pool.
		StartCoroutine(setNumeros());

		bolas = new int[60];
		numeros = new int[90];



		for (int i = 0; i < 90; i++) {

			numeros[i] = i + 1;
		}


		pnx = e_painel.transform.position.x;


		Reset();

	}


	/// <summary>
	/// Picks the next of three prefabs in turn, labels the copy with the ball number and parents it
	/// to bolasFrame. It then shifts the copy 1 unit right and freezes its Y position and rotation
	/// so it can only slide sideways.
	/// </summary>
	public virtual void doClone( string num ) {

		if ( vez == 0) {
		
			vez = 1;
			clone = UnityEngine.Object.Instantiate(bola , bola.transform.position , bola.transform.rotation) as GameObject;
	
		} else if (vez == 1) {
		
			vez = 2;
			clone = UnityEngine.Object.Instantiate(bola2 , bola2.transform.position , bola2.transform.rotation ) as GameObject;

		} else if (vez == 2) {
		
			vez = 0;
			clone = UnityEngine.Object.Instantiate(bola3 , bola3.transform.position , bola3.transform.rotation) as GameObject;
		}

		clone.GetComponentInChildren<UnityEngine.UI.Text>().text = num;

		clone.transform.SetParent(bolasFrame.transform);
		clone.transform.localScale = new Vector3(.95f, .95f, 1f);
		float auxpos = clone.transform.position.x + 1f;
		clone.transform.position = new Vector3(auxpos , clone.transform.position.y , clone.transform.position.z);
		clone.GetComponentInChildren<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation;
		if (turbo)
			clone.GetComponentInChildren<Rigidbody2D>().mass = 0.002f;
		// limpaClones finds the spawned balls by this tag in order to destroy them.
		clone.tag = "clone";

		clone.SetActive(true);
	}

	/// <summary>
	/// Clears the round: it reshuffles bolas and numeros, resets every card, hides the free-ball
	/// markers and snaps the panel back. limpaClones then removes the balls and turns the play
	/// buttons back on.
	/// </summary>
	public virtual void Reset() {


		anular = false;
		bolao.SetActive(false);
		txtSorteado.text = "";
		curBall = 0;

		shuffle(bolas);
		shuffle(numeros);

		cart_script1.Reset();
		cart_script2.Reset();
		cart_script3.Reset();
		cart_script4.Reset();


		bar.SetActive(false);
		txtPremio.text = "Aperte Jogar";
		txtAposta.text = "Aposta:";
		temExtra = false;
		temGratis = false;
		somaAposta();
		if (painel_aberto) { 
			e_painel.transform.position = new Vector3(pnx , e_painel.transform.position.y, e_painel.transform.position.z);
		
		}
        for (int i = 0; i < 9; i++) {
            extraGratis[i].SetActive(false);

        }
        temGratis = false;
        limpaClones();
    }

	public virtual void limpaClones() {

		GameObject[] toDestroy = GameObject.FindGameObjectsWithTag("clone");
		foreach (GameObject bolaClone in toDestroy)
			Destroy(bolaClone);
		
		limpo = true;
		Jogou = false;
		btnJoga.GetComponent<Button>().interactable = true;
		btnTurbo.GetComponent<Button>().interactable = true;
		enableButton();
		// Sets the counter that check_Premio compares against 63 back to zero.
		conta.kv = 0;
		sorteadas = 0;
		vez = 0;
		painel_aberto = false;

	}

	/// <summary>
	/// Single entry point for the play button, the turbo button, the extra phase's cancel button
	/// and auto mode. The steps run in order: report the finished round to raffleManager, pay any
	/// pending prize, start a new round if none is running, or reset once the draw has ended.
	/// </summary>
	public virtual void Joga(){

		if ( !podeJogar) {

			return;
		}

		if (Jogou && !pagando) 
			raffleManager.FinishGame(premio);

		// Only shows the popup; the ValorAposta check further down is what keeps a round from
		// starting.
		if(creditos < ValorAposta && !modoAuto) {
			getCreditsPopup.TitleToShow = GetCreditsPopup.Title.InsufficientCredits;
			getCreditsPopup.RegisterToShow();
		}

		if (premio > 0) {
			pagando = true;
			Jogou = true;         
			StartCoroutine(paga());
		}
		else {

			if (pagando)
				return;

			if ( ValorAposta <= creditos ) {
				// A new round needs a cleared board: not played yet, panel closed and no balls
				// drawn. The stake is deducted and saved, and it feeds the pot, before the draw
				// starts.
				if (!Jogou && !painel_aberto && curBall == 0) {
				
					Jogou = true;
					bolao.SetActive(true);
					creditos -= ValorAposta;
					dbase.SetCredito(creditos);
					e_painel.transform.position = new Vector3(pnx , e_painel.transform.position.y, e_painel.transform.position.z);


                    SetAcumulado(ValorAposta);

					StartCoroutine(Sorteia());

				} else if (curBall >= 33) {
				    if (premio > 0)
					    StartCoroutine(paga());
				    else
					    Reset(); 						
				}

			}
		}


	}

	public virtual IEnumerator paga() {

		if (premio > 0 ) {


			// When any card reports having paid the pot, the stored pot is reset and acumMin goes
			// back to the starting value.
			if(cart_script1.pagouAcumulado || cart_script2.pagouAcumulado || cart_script3.pagouAcumulado || cart_script4.pagouAcumulado ){
				
				dbase.ResetAcumulado();
				acumMin = dbase.acum1ini;
			
			}

			creditos += premio;
			dbase.SetCredito(creditos);


			txtPremio.text = "Pago: " + premio;	
			SetDbLeitura(3 , premio);
			premio = 0;
			// Blocks doExtra and btTurbo until Reset clears this flag after the 1.5 s display.
			anular = true;
			yield return new WaitForSeconds(1.5f);
			pagando = false;
			Reset();
		}


	}

	/// <summary>
	/// Each call adds 4 credits and 100 to the pending entry amount. Three calls within 33 preFix
	/// steps leave eFix at 300, which is written once.
	/// </summary>
	public virtual void poeCredito(){
	
		creditos+= 4 ;
		eFix += 100;
		dbase.SetLeitura(0 , 100 );
		dbase.SetCredito(creditos);
		
		if(waiter <= 0 ) {
			waiter = 33;
			StartCoroutine(preFix());
		} else 
			waiter = 33;

	}

	/// <summary>
	/// Counts waiter down by one per short wait (at least a frame each) and restarts itself through
	/// callPrefix. When the count is done it writes any pending entry. poeCredito starts a chain
	/// only when waiter is not positive, so a single chain runs at a time.
	/// </summary>
	public virtual IEnumerator preFix() {

		if (waiter < 1) {

			if(eFix > 0  )
				FixEntrada();
			waiter = 0;
			yield break;
		}
		yield return new WaitForSeconds(0.001f);
		waiter--;
		callPrefix();
	}


	public virtual void callPrefix() {
		
		StartCoroutine(preFix());
        
	}
	public virtual void FixEntrada() {
		// Timestamps the entry with the pt-BR short date and short time, then writes the whole
		// pending amount to variaveis.path.
		CultureInfo MyCI = CultureInfo.CreateSpecificCulture("PT-BR");
		DateTime dt;
		dt = DateTime.Now;
		string data = dt.ToString("d", MyCI) + " - " + dt.ToString("t", MyCI);
		if(eFix > 0  ) {
		es.setEntrada((int) eFix, data , variaveis.path);
		eFix = 0;}
        
	}


	public virtual void Update(){

		// Runs every frame; drawTexts calls extraPrice, which keeps Price current during the extra
		// phase.
		drawTexts();
		txtCredito.text = "Creditos: " + creditos;
	}

	public virtual IEnumerator abrePainel() {

		if (!painel_aberto) {

			playPainel();

			// If the panel already sits at its open position, it is only marked open.
			if (e_painel.transform.position.x == pnx - 0.08f)
			{ painel_aberto = true; yield break; }

			// Slides the panel left in up to 8 steps of 0.1 units 10 ms apart, stopping once it
			// reaches -3.72.
			for ( int i = 0; i < 8; i++)
			{  
				
				if(e_painel.transform.position.x > -3.72f) {
				   e_painel.transform.position = new Vector3(e_painel.transform.position.x - 0.1f,e_painel.transform.position.y, e_painel.transform.position.z);
				}
			yield return new WaitForSeconds(0.01f);

			}

			painel_aberto = true;
		}
	}

	public virtual void simula() {
		cart_script1.Reset();
		// Unity's integer Range excludes the maximum, so r is 1 to 6. Each case feeds fixed number
		// sequences to card 1 only.
		int r = UnityEngine.Random.Range(1, 7);
		switch (r) {
		case 1: 

			StartCoroutine( simula_linha1());
			break;

		case 2: 
			StartCoroutine( simula_linha2());
			break;

		case 3:
			StartCoroutine( simula_linha3());
			break;

		case 4:
			StartCoroutine( simula_linha1());
			StartCoroutine( simula_linha2());
			StartCoroutine( simula_linha3());
			break;

		case 5:
			StartCoroutine( simula_linha2());
			StartCoroutine( simula_linha3());
			break;

		case 6:
			StartCoroutine( simula_linha1());
			StartCoroutine( simula_linha3());
			break;
		case 7:
			StartCoroutine( simula_linha1());
			StartCoroutine( simula_linha2());
			break;
		default:
			break;

		}
		
	}

	/// <summary>
	/// Marks five numbers on card 1, 0.667 s apart.
	/// </summary>
	public virtual IEnumerator simula_linha1() {

		cart_script1.check( 1 );
            yield return new WaitForSeconds(0.667f);
		cart_script1.check(2);
            yield return new WaitForSeconds(0.667f);
		cart_script1.check(3);
            yield return new WaitForSeconds(0.667f);
		cart_script1.check(4);
            yield return new WaitForSeconds(0.667f);
		cart_script1.check(5);
	
	}

	public virtual IEnumerator simula_linha2() {
	
		cart_script1.check(1);
        yield return new WaitForSeconds(0.667f);
		cart_script1.check(9);
        yield return new WaitForSeconds(0.667f);
		cart_script1.check(10);
        yield return new WaitForSeconds(0.667f);
		cart_script1.check(14);
        yield return new WaitForSeconds(0.667f);
		cart_script1.check(15);
        
	}

	public virtual IEnumerator simula_linha3() {
	
		cart_script1.check(5);
        yield return new WaitForSeconds(0.667f);
		cart_script1.check(6);
        yield return new WaitForSeconds(0.667f);
		cart_script1.check(12);
        yield return new WaitForSeconds(0.667f);
		cart_script1.check(13);
        yield return new WaitForSeconds(0.667f);
		cart_script1.check(15);
        
	}

	public virtual IEnumerator Sorteia() {
		desableButton();
		// The raffle list replaces bolas; the draw below reads indexes 0 to 32, so the list must
		// hold at least 33 numbers.
		bolas = raffleManager.StartRaffle(ValorAposta, cartelas).ToArray();

		// Same condition as in somaAposta: the cards show the pot during the fast phase, and it is
		// turned off again after ball 30.
		if(cartelas == 4 && aposta > 2) {
			cart_script1.desativaAcumulado(true);
			cart_script2.desativaAcumulado(true);
			cart_script3.desativaAcumulado(true);
			cart_script4.desativaAcumulado(true);

		}

		podeJogar = false;

		txtPremio.text = "Boa Sorte";
		bolao.SetActive(true);
		vez = 0;

		sorteadas = 0;

		bar.SetActive(false);

		e_painel.transform.position = new Vector3(pnx , e_painel.transform.position.y, e_painel.transform.position.z);

		yield return new WaitForSeconds(0.09f);

		// Fast phase: balls 0 to 29, 0.15 s apart, or 0.02 s in turbo.
		while (curBall < 30) {

			txtSorteado.text = bolas[curBall].ToString();

			if (cart1a == true )
				cart_script1.check(bolas[curBall]);
			if (cart2a == true )
				cart_script2.check(bolas[curBall]);
			if (cart3a == true )
				cart_script3.check(bolas[curBall]);
			if (cart4a == true )
				cart_script4.check(bolas[curBall]);



			doClone(txtSorteado.text); 
			curBall++;
			if(turbo)
				yield return new WaitForSeconds(0.02f);
			else
				yield return new WaitForSeconds(0.15f);
			sorteadas++;
		}
        


		cart_script1.desativaAcumulado(false);
        cart_script2.desativaAcumulado(false);
        cart_script3.desativaAcumulado(false);
        cart_script4.desativaAcumulado(false);
        yield return new WaitForSeconds(1.0f);

		bar.SetActive(true);

		// Last three balls: each one waits until no card is playing a sound, so hits on these
		// balls are heard one at a time.
		while (curBall < 33) {

			while (cart_script1.anySound() || cart_script2.anySound() || cart_script3.anySound() || cart_script4.anySound()  )
				yield return new WaitForSeconds(0.2f);

			txtSorteado.text = bolas[curBall].ToString();

			if (cart1a == true )
				cart_script1.check(bolas[curBall]);
			if (cart2a == true )
				cart_script2.check(bolas[curBall]);
			if (cart3a == true )
				cart_script3.check(bolas[curBall]);
			if (cart4a == true )
				cart_script4.check(bolas[curBall]);


			doClone(txtSorteado.text);

			curBall++;
			if(turbo)
				yield return new WaitForSeconds(0.001f);
			else
				yield return new WaitForSeconds(0.15f);
			sorteadas++;

		}


		// Prize and extra offer are worked out only after all 33 balls. Buttons come back at once,
		// but Joga stays locked for one more second.
		check_Premio();
		btnJoga.GetComponent<Button>().interactable = true;
		btnTurbo.GetComponent<Button>().interactable = true;
		yield return new WaitForSeconds(1.0f);
		podeJogar = true;
		turbo  = false;
	}

	public virtual IEnumerator doExtra() {
	
		if (anular)
			yield break;

		extraPrice();

		// The pending prize counts toward the price, and the popup only informs. The purchase
		// below goes ahead whenever credits plus prize cover Price.
		if (creditos + premio < Price) {
			getCreditsPopup.TitleToShow = GetCreditsPopup.Title.InsufficientCredits;
			getCreditsPopup.RegisterToShow();
		}

		if (sorteadas == 33)
		vez = 0;

		// Counts the attempt even when no ball is bought, so check_Premio offers a free ball only
		// after the 33rd ball.
		sorteadas++;

		// curBall + 1 < 43 allows purchases at indexes 33 to 41, so the extra phase ends when
		// curBall reaches 42.
		if (temExtra && curBall + 1 < 43 && Price <= creditos + premio) {
			bolas[curBall] = raffleManager.RaffleExtra(Price);
			txtSorteado.text = bolas[curBall].ToString();
			creditos -= Price;
			// The extra's price feeds the pot like a stake does; a free ball adds nothing.
			SetAcumulado(Price);
			dbase.SetCredito(creditos);

			doClone(txtSorteado.text);

			if (cart1a == true )
				cart_script1.check(bolas[curBall]);
			if (cart2a == true )
				cart_script2.check(bolas[curBall]);
			if (cart3a == true )
				cart_script3.check(bolas[curBall]);
			if (cart4a == true )
				cart_script4.check(bolas[curBall]);

			if (Price == 0)
				StartCoroutine(removeGratis());

			curBall++;
			check_Premio();


			
		}

		if (curBall == 42) {
			temExtra = false;
			txtAposta.text = "Aposta:";
			txtPremio.text = "Aperte Jogar";
			txtTurbo.text = "Turbo";
			txtJoga.text = "Joga";
		}
		yield return new WaitForSeconds(0.5f);

		comprou = false;
	}

	public bool anular = false;

	public virtual IEnumerator removeGratis() {
	
		temGratis = false;
        yield return new WaitForSeconds(0.3f);
        // Maps the ball index back to a marker index: GratisPos 35 hides extraGratis[2].
        extraGratis[GratisPos - 33].SetActive(false);
	}

	public virtual void drawTexts(){
	
		if (temExtra)
			txtValor.text = extraPrice();
		else
			txtValor.text = ValorAposta.ToString();
		txtAcumulado.text = ((int) Math.Ceiling(acumMin)).ToString();
	}

	/// <summary>
	/// Free when the free marker sits on the current ball. Otherwise the price is the sum of the
	/// cards' extra values times aposta, with aposta as the minimum: values 2+0+3+0 at bet 3 cost
	/// 15, and all zeros cost 3.
	/// </summary>
	public virtual string extraPrice() {

		int p = 0 ;
		string Pr ;

		if (temGratis && GratisPos == curBall) {
			Price = 0;
			Pr = "0";
		} else {
			p =  cart_script1.valorExtra()   + cart_script2.valorExtra() + cart_script3.valorExtra() + cart_script4.valorExtra() ;
			p = p * aposta;
			if (p <= 0)
                p = aposta;
			Price = p;
			Pr = p.ToString();
		}

		return Pr;

	}

	public virtual void daGratis() {
	
		int r = 0;
		if ( UnityEngine.Random.Range(1, 10) > 0 ) {
		// Range(0,8) gives 0 to 7, so the free ball falls on index 33 to 40.
		r = UnityEngine.Random.Range(0,8);
			extraGratis[r].SetActive(true);
			temGratis = true;
			GratisPos = 33 + r;

		}

	}

	public virtual void check_Premio() {

		// For example, wins 10+0+5+0 at bet 2 give a prize of 30.
		int p = cart_script1.Ganho() + cart_script2.Ganho() + cart_script3.Ganho() + cart_script4.Ganho() ;
		premio = p * aposta;

		if (premio > 0)
			txtPremio.text = "Premio: " + premio;

		if (cart_script1.temExtra() || cart_script2.temExtra() || cart_script3.temExtra() || cart_script4.temExtra()) {

			// Extras are offered only outside auto mode. The Joga and Turbo buttons are relabelled
			// Cancela and Extra and left enabled, while the other buttons are disabled.
			if (!modoAuto) {
				temExtra = true;

				desableButton();
				txtTurbo.text = "Extra";
				txtJoga.text = "Cancela";
				btnJoga.GetComponent<Button>().interactable = true;
				btnTurbo.GetComponent<Button>().interactable = true;

				turbo = false;
				StartCoroutine(abrePainel());


                txtAposta.text = "Bola Extra";


                if (conta.kv == 63 ) {
                    firstExtra = true;
                	

				}


				// A free ball is offered only right after the main draw, and only when none is
				// pending.
				if (!temGratis && sorteadas == 33) {

					daGratis();

				}
			}

		
		} else {

			temExtra = false;
			txtAposta.text = "Aposta:";
			if (premio == 0)
				txtPremio.text = "Aperte Jogar";
		}

	}


	/// <summary>
	/// Sets the fichas.
	/// </summary>
	public virtual IEnumerator setNumeros() {

		UnityScript.Lang.Array card1 = new UnityScript.Lang.Array();
		UnityScript.Lang.Array card2 = new UnityScript.Lang.Array();
		UnityScript.Lang.Array card3 = new UnityScript.Lang.Array();
		UnityScript.Lang.Array card4 = new UnityScript.Lang.Array();

		int[] embaralhados = new int[90];

		shuffle(numeros);
		yield return new WaitForSeconds(0.05f);

		for (int i = 0; i < 90; i++) {
			embaralhados[i] = numeros[i];
		}

		for (int i = 0; i < 15; i++) {
			card1[i] = embaralhados[i];
			card2[i] = embaralhados[i + 15];
			card3[i] = embaralhados[i + 30];
			card4[i] = embaralhados[i + 45];


			cart_script1.setNum(i , embaralhados[i]);
			cart_script2.setNum(i , embaralhados[i+15]);
			cart_script3.setNum(i , embaralhados[i+30]);
			cart_script4.setNum(i , embaralhados[i+45]);

			bolas[i] = embaralhados[i];
			bolas[i + 15] = embaralhados[i + 15];
			bolas[i + 30] = embaralhados[i + 30];
			bolas[i + 45] = embaralhados[i + 45];

		}

		shuffle(bolas);

		cards.Clear();
		cards.Add(ArrayToIntList(card1));
		cards.Add(ArrayToIntList(card2));
		cards.Add(ArrayToIntList(card3));
		cards.Add(ArrayToIntList(card4));

		raffleManager.SetCards(cards);
	}

	/// <summary>
	/// Casts each element to int, so the array must hold only int values.
	/// </summary>
	public virtual List<int> ArrayToIntList(UnityScript.Lang.Array array) {
		    
        List<int> list = new List<int>();

        for (int i = 0; i < array.Count; i++) {
            list.Add((int) array[i]);
        }

		return list;
	}

	/// <summary>
	/// Fisher-Yates shuffle: position i swaps with a random index from i to Length-1, because
	/// Unity's integer Range excludes the maximum, which gives every ordering the same chance.
	/// </summary>
	public virtual void shuffle(int[] valores) {
		int i;
		for (i = 0; i < valores.Length; i++) {
			int aux = valores[i];
			int r = UnityEngine.Random.Range(i, valores.Length);

			valores[i] = valores[r];
			valores[r] = aux;
		}
	}

	// ---------------------BOTOES--------------------------

	public virtual void btMenu() {

		showMenu();
	}

	/// <summary>
	/// Cards and bet can change only between rounds, outside the extra phase and auto mode.
	/// </summary>
	public virtual void btTroca(){
		if (!Jogou && !temExtra && !modoAuto)
			StartCoroutine(setNumeros());
	}

	public virtual void btAposta(){
		if (!Jogou && !temExtra && !modoAuto)
			Aposta();
	}

	/// <summary>
	/// During the extra phase this button buys one extra ball per doExtra run. Otherwise it starts
	/// a turbo round, and only on a cleared board.
	/// </summary>
	public virtual void btTurbo() {

		if (comprou || anular)
			return;
		
		if (temExtra && !comprou) {
			comprou = true;
			StartCoroutine(doExtra());

		} else if (!modoAuto && !temExtra) {
			txtJoga.text = "Joga";
			txtTurbo.text = "Turbo";

			if (!Jogou && limpo)
				turbo = true;

			Joga();

		}
	}

	/// <summary>
	/// InvokeRepeating calls this every 0.3 s in auto mode, and it blinks the label. Each call also
	/// starts an atraso, which presses Joga 5 s later if auto mode is still on; podeJogar and Jogou
	/// keep these presses from overlapping rounds.
	/// </summary>
	public virtual void jogaAuto() {

		if (txtAuto.text == "")
			txtAuto.text = "Joga \nAuto";
		else
			txtAuto.text = "";

		if (modoAuto)
			StartCoroutine(atraso());
	}

	public virtual IEnumerator atraso() {

		yield return new WaitForSeconds(5);
        if ( modoAuto )
            btJoga();
    }

	public virtual void btAuto() {
	

		// Turning auto off disables this button; enableButton turns it back on when limpaClones
		// runs.
		modoAuto = !modoAuto;

		if (modoAuto) {

            Joga(); 
			InvokeRepeating("jogaAuto", 0f, 0.3f);

		} else {
			btnAuto.GetComponent<Button>().interactable = false;
			CancelInvoke("jogaAuto");
			txtAuto.text = "Joga \nAuto";
		}
	}

	public virtual void btJoga() {
		turbo = false;
		Joga(); 

		txtJoga.text = "Joga";
		txtTurbo.text = "Turbo";
	}

	public virtual void playPainel() {

		// Looks up the sndPainel object by name on every call and plays its clip once at the
		// origin.
		AudioSource s = (AudioSource)GameObject.Find("sndPainel").GetComponent(typeof(AudioSource));


		AudioSource.PlayClipAtPoint(s.GetComponent<AudioSource>().clip, new Vector3(0, 0, 0));

	}

    /// <summary>
    /// Replaces the credits with the value from the database event.
    /// </summary>
    public virtual void OnSetCredits(DatabaseHandler.OnSetCreditsEvent evt) {
        creditos = evt.Value;

    }
}
