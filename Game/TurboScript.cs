/*
 * Runs one 90-ball bingo round on up to four cards. It deals the card numbers, charges the bet and
 * draws 30 balls and then 3 more in the order a raffle manager gives. It can then sell up to three
 * extra balls, and finally pays the summed card prizes into the balance with a counting display.
 * Control runs joga → sortea → doClone for each ball → verExtra → doExtra or cancelaExtra →
 * doPagamento, and reset clears the board before the next round. The shared flags naometoque,
 * limpar, pagando, jogou, TemExtra and modoAuto decide what each button press does at each stage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class TurboScript : MonoBehaviour
{
	public GetCreditsPopup getCreditsPopup;
	public GameObject fundo1;
	public GameObject fundo2;
	public GameObject fundo3;
	public GameObject fundo4;
	public GameObject Cartela_1;
	public GameObject Cartela_2;
	public GameObject Cartela_3;
	public GameObject Cartela_4;
	public GameObject btnJoga;
	public GameObject btnTurbo;
	public GameObject btnAposta;
	public GameObject btnTroca;
	public GameObject btnAuto;
	public GameObject btnMenu;
	/// <summary>
	/// Records which of the three extra-ball slots were bought this round. doExtra sets the entry
	/// at extracnt, cancelaExtra reads it, and reset clears it.
	/// </summary>
	bool[] compradas  = new bool[3];
	public CultureInfo ci = CultureInfo.CreateSpecificCulture("PT-BR");
	public double        acumMin          = 0.0;
	public Database      dbase;
	public DataContainer es               = null;
	public DataContainer2 es2;
	/// <summary>
	/// Percentage of each charge that is added to the pool. For example, acupor 5 and a charge of 8
	/// add 8/100*5 = 0.4.
	/// </summary>
	public double        acupor           = 0.0;
	public double        eFix             = 0.0;
	public int           waiter           = 0;
	/// <summary>
	/// Marks whether each card is in play. An inactive card is skipped when balls are checked, and
	/// abre_fecha keeps at least one card active.
	/// </summary>
	public bool          cart1a;
	public bool          cart2a;
	public bool          cart3a;
	public bool          cart4a;
	public bool          modoAuto       = false;
	public bool          jogou          = false;
	public GameObject    clone;
	public GameObject    divisor;
	public GameObject    bola1;
	public GameObject    bola2;
	public GameObject    startPos;
	public myPathTurbo   cScript       = null;
	public Transform     lastClone;
	/// <summary>
	/// Alternates between 0 and 1, so that consecutive balls use the bola1 and bola2 prefabs and
	/// animators.
	/// </summary>
	public int           vez;
	/// <summary>
	/// Counts the balls drawn this round and is also the index in bolas of the next ball.
	/// </summary>
	public int           sorteadas;
	public bool          naometoque    = false;
	public bool          novarodada    = false;
	/// <summary>
	/// Holds the draw order of the round. sortea and cancelaExtra replace it with the raffle
	/// manager's list.
	/// </summary>
	public int[]         bolas         = new int[60];
	/// <summary>
	/// Holds 1..90 after Start. setNumeros shuffles it in place to deal the cards.
	/// </summary>
	public int[]         numeros       = new int[90];
	public GameObject    globo;
	public GameObject    boca;
	public GameObject    bolao;
	public Animator      bolaoAnim;
	public Animator      cloneAnim;
	public Animator      cloneAnim2;
	/// <summary>
	/// Set from the start of sortea until reset. While it is true, joga resets or cancels instead
	/// of starting a round.
	/// </summary>
	public bool          limpar        = false;
	public Transform fim;
	public Transform fim2;
	public bool          invocou = false;

	/// <summary>
	/// The x positions of fim and fim2, saved in Start and restored by reset.
	/// </summary>
	public float         posF;
	public float         posF2;

	public GameObject    extra;

	public Text   txtAcumulado;
	public Text   txtAposta;

	public CartelaTurbo Cartela1;
	public CartelaTurbo Cartela2;
	public CartelaTurbo Cartela3;
	public CartelaTurbo Cartela4;
	public int        credito          = 4000;
	public int        aposta;
	/// <summary>
	/// Equals aposta*cartelas and is charged once per round in joga.
	/// </summary>
	public int        valorAposta;
	public int 		  cartelas    = 4;

	public bool       TemExtra;

	public GameObject[] Extras;

	/// <summary>
	/// Counts the extras bought this round, from 0 to 3. It indexes compradas and Extras.
	/// </summary>
	public int        extracnt;
	public Text       txtBingo;
	public Text       txtDupla;
	public Text       txtLinha;
	public Text       txtCanto;
	public Text       txtInfo;
	public Text       txtCredito;
	/// <summary>
	/// Set from sortea until the payment ends. While it is true, bet changes, card toggling and new
	/// rounds are blocked.
	/// </summary>
	public bool       pagando;
	public GameObject tampa;
	public Text       txtJoga;
	public Text       txtAuto;
	public Text       txtTurbo;
	public int        premio;
	public bool turbo;
	public AudioSource sndBola;
	public AudioSource sndExtra;
	public Transform extraFim1;
	public Transform extraFim2;
	public Transform extraFim3;
	public GameObject extraX1;
	public GameObject extraX2;
	public GameObject extraX3;
	public AudioSource beep;

	public RaffleManager raffleManager;
	public List<List<int>> cards = new List<List<int>>();

	/// <summary>
	/// Blocks a second doExtra until 0.5 s after the current purchase finishes.
	/// </summary>
	bool comprou;
	/// <summary>
	/// Cleared by sortea and set by doPagamento, so a round pays at most once.
	/// </summary>
	bool pagou;
	public Animator bola1anim;
	public Animator bola2anim;
	/// <summary>
	/// Runs when the player presses Cancela during an offer. Each unbought slot shows a ball at its
	/// end position with its X marker. For example, with sorteadas 34 and one extra bought, slots 1
	/// and 2 show bolas[34] and bolas[35].
	/// </summary>
	public virtual void cancelaExtra()
	{
		// The slots not bought show the balls that would have come next, taken from the full
		// raffled list after the extras bought: slot n at sorteadas-extracnt+n.
		bolas = raffleManager.GetAllRaffledNumbers().ToArray();
		beep.Stop();
		myPathTurbo comp = null;
		int extrabola;
		if(!compradas[0])
		{
			extrabola  = bolas[sorteadas-extracnt];
			clone = Instantiate(Extras[0], extraFim1.position, extraFim1.rotation) as GameObject;
			comp       = clone.GetComponent("myPathTurbo") as myPathTurbo;
			comp.cor   = extrabola;
			clone.tag  = "clone";
			extraX1.SetActive(true);
		}
		if(!compradas[1])
		{
			extrabola  = bolas[sorteadas-extracnt+1];
			clone = Instantiate(Extras[1], extraFim2.position, extraFim2.rotation) as GameObject;
			comp       = clone.GetComponent("myPathTurbo") as myPathTurbo;
			comp.cor   = extrabola;
			clone.tag  = "clone";
			extraX2.SetActive(true);
		}
		if(!compradas[2])
		{
			extrabola  = bolas[sorteadas-extracnt+2];
			clone = Instantiate(Extras[2], extraFim3.position, extraFim3.rotation) as GameObject;
			comp       = clone.GetComponent("myPathTurbo") as myPathTurbo;
			comp.cor   = extrabola;
			clone.tag  = "clone";
			extraX3.SetActive(true);
		}
	}

	public virtual void setTxtAcumulado(bool aberto)
	{
	}

	/// <summary>
	/// Joga and Turbo are disabled only once a round has started. In auto mode the Auto button
	/// stays usable, so auto mode can be switched off.
	/// </summary>
	public virtual void desableButton()
	{
		if(limpar)
		{
			btnJoga.GetComponent<Button>().interactable = false;
			btnTurbo.GetComponent<Button>().interactable = false;
		}
		if(!modoAuto)
			btnAuto.GetComponent<Button>().interactable = false;

		btnAposta.GetComponent<Button>().interactable = false;
		btnTroca.GetComponent<Button>().interactable = false;
	}

	/// <summary>
	/// In auto mode only Auto is re-enabled, so bet and card changes stay locked. Joga and Turbo
	/// are enabled by sortea and verExtra instead.
	/// </summary>
	public virtual void enableButton()
	{
		btnAuto.GetComponent<Button>().interactable = true;
		if(modoAuto)
			return;
		btnAposta.GetComponent<Button>().interactable = true;
		btnTroca.GetComponent<Button>().interactable = true;
	}

	/// <summary>
	/// Destroys every object tagged "clone" (drawn and extra balls) and returns the round state to
	/// its start. No new card numbers are dealt here.
	/// </summary>
	public virtual void reset()
	{
		GameObject[] destroyClones = GameObject.FindGameObjectsWithTag("clone");
		
		foreach(GameObject copia in destroyClones)
			Destroy(copia);

		compradas = new bool[3];
		naometoque = false;
		novarodada = true;
		limpar     = false;
		sorteadas   = 0;
		fim.position = new Vector3(posF, fim.position.y, fim.position.z);
		fim2.position = new Vector3(posF2, fim2.position.y, fim2.position.z);
		vez        = 0;
		extra.SetActive(false);
		Cartela1.reset();
		Cartela2.reset();
		Cartela3.reset();
		Cartela4.reset();
		TemExtra   = false;
		jogou      = false;
		extracnt   = 0;
		txtInfo.text = "Aperte Jogar";
		invocou = false;
		txtJoga.text = "Joga";
		txtTurbo.text = "Turbo";
		turbo = false;
		extraX1.SetActive(false);extraX2.SetActive(false);extraX3.SetActive(false);
	}

	public virtual void limpaClones()
	{

	}

	/// <summary>
	/// Redeals cards only between rounds: not in auto mode, not during a draw, not after joga set
	/// jogou, and not while paying.
	/// </summary>
	public virtual void numera()
	{
		if(modoAuto || naometoque || jogou)
			return;

	   if(!pagando)
	      StartCoroutine(setNumeros());
	}

	/// <summary>
	/// Gives each card 15 of the shuffled numbers: card 1 gets positions 0–14, card 2 gets 15–29,
	/// card 3 gets 30–44 and card 4 gets 45–59. As a result, no number is on two cards. Each card's
	/// numbers are sorted ascending before setNum, and the cards are handed to the raffle manager
	/// in Cartela1..4 order.
	/// </summary>
	public virtual IEnumerator setNumeros()
	{
		if(modoAuto)
			yield break;
		if(naometoque)
			yield break;
		int[]          embaralhados      = new int[90];
		UnityScript.Lang.Array sorted   = new UnityScript.Lang.Array();
		UnityScript.Lang.Array sorted2  = new UnityScript.Lang.Array();
		UnityScript.Lang.Array sorted3  = new UnityScript.Lang.Array();
		UnityScript.Lang.Array sorted4  = new UnityScript.Lang.Array();

		shuffle(numeros);
		yield return new WaitForSeconds(0.05f);

		for(int n=0;n<90;n++)
		{
			embaralhados[n] = numeros[n];
		}
		// The loop's increment clause fills cards 2–4 and bolas after the body fills card 1, so
		// every i in 0..14 writes all eight entries.
		for (int i=0;i<15;sorted2[i] = embaralhados[i+15], sorted3[i] = embaralhados[i+30], sorted4[i] = embaralhados[i+45],bolas[i]    = embaralhados[i],bolas[i+15] = embaralhados[i+15],bolas[i+30] = embaralhados[i+30],bolas[i+45] = embaralhados[i+45],i++) 
			sorted[i] = embaralhados[i];
		shuffle(bolas);
		sorted.Sort();
		sorted2.Sort();
		sorted3.Sort();
		sorted4.Sort();
		for (int i=0;i<15;Cartela2.setNum(i,(int)sorted2[i]), Cartela3.setNum(i,(int)sorted3[i]), Cartela4.setNum(i,(int)sorted4[i]),i++)
			Cartela1.setNum(i,(int)sorted[i]);

		Cartela1.reset();
		Cartela2.reset();
		Cartela3.reset();
		Cartela4.reset();

		cards.Clear();
		cards.Add(ArrayToIntList(sorted));
		cards.Add(ArrayToIntList(sorted2));
		cards.Add(ArrayToIntList(sorted3));
		cards.Add(ArrayToIntList(sorted4));
		raffleManager.SetCards(cards);
	}

	public virtual List<int> ArrayToIntList(UnityScript.Lang.Array array)
	{
		List<int> list = new List<int>();
		for(int i = 0; i < array.Count; i++)
		{
			list.Add((int)array[i]);
		}
		return list;
	}

	/// <summary>
	/// Sets the flags first, so presses during the draw reach joga's ignore or cancel branches. The
	/// cards count toward the pool only with all four cards and aposta 3 or more, and only for the
	/// first 30 balls. Each loop pass starts one doClone, which raises sorteadas before it yields,
	/// so the loops end after exactly 30 and then 33 balls.
	/// </summary>
	public virtual IEnumerator sortea()
	{
		naometoque = true;
		limpar     = true;
		desableButton();
		if(cartelas == 4 && aposta > 2)
		{
			Cartela1.isAcumulado = true;
			Cartela2.isAcumulado = true;
			Cartela3.isAcumulado = true;
			Cartela4.isAcumulado = true;
		}
		boca.SetActive(true);
		globo.SetActive(false);
		bolao.SetActive(true);
		pagando    = true;
		pagou      = false;
		novarodada = false;
		txtInfo.text = "Boa Sorte";
		// The raffle manager fixes the draw order from the bet value and the card count.
		bolas = raffleManager.StartRaffle(valorAposta, cartelas).ToArray();
		while(sorteadas < 30)
		{
			StartCoroutine(doClone());
			if(!turbo)
				yield return new WaitForSeconds(0.1f);
			else
			{
				// In turbo the first phase waits 0.09 s on mobile and 0.04 s elsewhere. The second
				// phase always waits 0.04 s.
				if(Application.isMobilePlatform)
					yield return new WaitForSeconds(0.09f);
				else
					yield return new WaitForSeconds(0.04f);
			}
		}
		Cartela1.isAcumulado = false;
		Cartela2.isAcumulado = false;
		Cartela3.isAcumulado = false;
		Cartela4.isAcumulado = false;
		yield return new WaitForSeconds(1);
		while(sorteadas < 33)
		{
			StartCoroutine(doClone());
			if(!turbo)
				yield return new WaitForSeconds(0.1f);
			else
				yield return new WaitForSeconds(0.04f);
		}
		boca.SetActive(false);
		globo.SetActive(true);
		bolao.SetActive(false);

		yield return new WaitForSeconds(0.1f);
		naometoque = false;
		novarodada = true;
		btnJoga.GetComponent<Button>().interactable = true;
		btnTurbo.GetComponent<Button>().interactable = true;
		verExtra();
	}

	/// <summary>
	/// Offers an extra when any card reports temExtra, fewer than three have been bought and auto
	/// mode is off. The blink is started once, guarded by invocou, and the buttons are relabelled
	/// Cancela and Extra. Payment starts only when no offer is open and at least 33 balls have been
	/// drawn.
	/// </summary>
	public virtual void verExtra()
	{
		TemExtra = false;

		if(Cartela1.temExtra() && extracnt<3 || Cartela2.temExtra() && extracnt<3 || Cartela3.temExtra() && extracnt<3 || Cartela4.temExtra() && extracnt<3)
		{
			if(extracnt<=2 && !modoAuto)
			{
				if(!invocou)
				{
					invocou = true;
					InvokeRepeating("extraInf", 1, 1);
				}
				TemExtra = true;
				desableButton();
				txtInfo.text  = "BOLA EXTRA";
				txtTurbo.text = "Extra";
				txtJoga.text  = "Cancela";
				btnJoga.GetComponent<Button>().interactable = true;
				btnTurbo.GetComponent<Button>().interactable = true;
			}
			else
			{
				TemExtra = false;
				CancelInvoke("extraInf");
				invocou = false;
				txtInfo.text = "Aperte Jogar";
				txtTurbo.text = "Turbo";
				txtJoga.text  = "Joga";
			}
		}

		else
		{
			TemExtra = false;
			CancelInvoke("extraInf");
			txtInfo.text = "Aperte Jogar";
			invocou = false;
			txtTurbo.text = "Turbo";
			txtJoga.text  = "Joga";
		}
		extra.SetActive(TemExtra);
		if(!TemExtra && sorteadas >= 33)
			StartCoroutine(doPagamento());
	}

	public virtual IEnumerator doPagamento()
	{
		// A round is paid once; showMenu during or after its payment pays nothing more.
		if(pagou)
			yield break;
		pagou = true;
		// Sums each card prize times the multiplier. For example, card prizes 4 and 1 with aposta
		// 3 give 15.
		premio = Cartela1.premio*aposta+Cartela2.premio*aposta+Cartela3.premio*aposta+Cartela4.premio*aposta;

		raffleManager.FinishGame(premio);

		if(premio>0)
		{
			// If any card was paid from the pool, the pool is reset in the database and locally
			// restarts at acum1ini.
			if( Cartela1.pagouAcumulado || Cartela2.pagouAcumulado || Cartela3.pagouAcumulado || Cartela4.pagouAcumulado )
			{
				dbase.ResetAcumulado();
				acumMin = dbase.acum1ini;
			}

			txtInfo.text = "Premio: "+premio;
			yield return new WaitForSeconds(2);
			int acum = premio;
			int tpago= 0;
			SetDbLeitura(3,premio);
			premio = 0;
			// The balance with the whole prize is stored before the count-up, so leaving or
			// closing the game during it keeps the prize.
			PlayerPrefs.SetInt("credito", credito+acum);
			PlayerPrefs.Save();
			// Each tick takes 1000 while more than 10000 is left, 100 while more than 100 is left,
			// or 10 while more than 10 is left, and then one more unit. For example, 125 goes to
			// 24, 13, 2, 1 and 0 in five ticks of 0.03 s.
			while (acum>0)
			{
				if(acum>10000)
				{
					acum-=1000;
					tpago+=1000;
					credito+=1000;
				}
				else
				if(acum>100)
				{
					acum-=100;
					tpago+=100;
					credito+=100;
				}
				else
			    if(acum>10)
				{
					acum-=10;
					tpago+=10;
					credito+=10;
				}
				if(acum>0)
				{
					acum--;
					tpago++;
					credito++;
				}
				yield return new WaitForSeconds(0.03f);
				txtInfo.text = "Premio: "+acum+"\t\t\tPago: "+tpago;
				txtCredito.text = "CRÉDITO "+credito.ToString();
			}
			// Once the count-up ends, credito equals the value stored before it, and that value is
			// saved through the database.
			dbase.SetCredito(credito);
			txtInfo.text = "Pago: "+tpago;
			yield return new WaitForSeconds(1);
			txtInfo.text = "Aperte Jogar";
			pagando = false;
			txtTurbo.text = "Turbo";
			txtJoga.text  = "Joga";
			enableButton();
		}
		else
		{
			// In auto mode, a round with no prize waits 1 s before the buttons unlock.
			if(modoAuto)
				yield return new WaitForSeconds(1);
			txtInfo.text = "Aperte Jogar";
			pagando = false;
			txtTurbo.text = "Turbo";
			txtJoga.text = "Joga";
			enableButton();
		}

	}

	/// <summary>
	/// Called each second while an offer is open. It cycles through three messages, and any other
	/// text restarts the cycle at "BOLA EXTRA". The middle message calls extraPrice, which also
	/// refreshes premio.
	/// </summary>
	public virtual void extraInf()
	{
		if(txtInfo.text == "BOLA EXTRA")
			txtInfo.text = "Aperte Extra";
		else
		if(txtInfo.text == "Aperte Extra")
			txtInfo.text = "Bola Extra: "+extraPrice()+"    Prêmio: "+premio;
		else
			txtInfo.text = "BOLA EXTRA";
	}

	/// <summary>
	/// Creates the raffle manager with the pool off and loads the credit and the pool. It then sets
	/// one bet unit on all four cards (valorAposta 4) and deals the first cards.
	/// </summary>
	public void Start()
	{
		raffleManager = new Turbo90RaffleManager();
		raffleManager.AccumulatedActive = false;
		variaveis.path   = Application.persistentDataPath + "/entrada.xml";
		variaveis.path2  = Application.persistentDataPath + "/saidas.xml";

		// GetDbValues uses both dbase and raffleManager, so both must exist before it is called.
		dbase = new Database();
		GetDbValues();
		es   = new DataContainer();
		es2   = new DataContainer2();
		lastClone = startPos.transform;
		boca.SetActive(false);
		bolao.SetActive(false);
		bolas      = new int[60];
		numeros    = new int[90];

		for(int inc=0;inc<90;inc++)
			numeros[inc] = inc+1;

		posF = fim.position.x;
		posF2 = fim2.position.x;

		extra.SetActive(false);
		setTxtAcumulado(false);
		aposta = 1;
		cartelas = 4;
		valorAposta = aposta*cartelas;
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
		divisor.SetActive(false);
		extraX1.SetActive(false);
		extraX2.SetActive(false);
		extraX3.SetActive(false);

		StartCoroutine(setNumeros());
	}


	/// <summary>
	/// Cycles aposta from 1 to 20 and then back to 1. It is ignored in auto mode or while paying.
	/// </summary>
	public virtual void setAposta()
	{
		if(modoAuto)
			return;
		if(!pagando)
		{
			if(aposta < 20)
				aposta++;
			else
				aposta = 1;
		
			atualizaAposta();
		}
	}

	/// <summary>
	/// Shows the bingo, dupla, linha and canto payouts as 1000, 100, 4 and 1 times aposta; aposta 5
	/// shows 5000, 500, 20 and 5. Pool eligibility needs four cards and aposta above 2, and it
	/// drives the cards, the tampa cover, the divisor and the raffle manager together.
	/// </summary>
	public virtual void atualizaAposta()
	{
		if(!pagando)
		{
			Cartela1.setAposta(aposta);
			Cartela2.setAposta(aposta);
			Cartela3.setAposta(aposta);
			Cartela4.setAposta(aposta);
			valorAposta = aposta*cartelas;
			txtAposta.text = valorAposta.ToString();
			int x1000 = 1000*aposta;
			int x100   = 100*aposta;
			int x4   = 4*aposta;
			int x1   = 1*aposta;
			
			txtBingo.text = x1000.ToString();
			txtDupla.text = x100.ToString();
			txtLinha.text = x4.ToString();
			txtCanto.text = x1.ToString();
			bool maisPagar;
			if(cartelas==4 && aposta>2)
				maisPagar = true;
			else
				maisPagar = false;
			Cartela1.isAcumulado = maisPagar;
			Cartela2.isAcumulado = maisPagar;
			Cartela3.isAcumulado = maisPagar;
			Cartela4.isAcumulado = maisPagar;
			tampa.SetActive(!maisPagar);

			raffleManager.AccumulatedActive = maisPagar;
			divisor.SetActive(maisPagar);

			Cartela1.reset();
			Cartela2.reset();
			Cartela3.reset();
			Cartela4.reset();
			print("paga acumulado: "+maisPagar);
		}
	}

	/// <summary>
	/// When idle, it charges valorAposta, saves the credit, feeds the pool and starts the draw. If
	/// the credit is short outside auto mode, it shows the credits popup instead. After a finished
	/// round it resets. During an offer it cancels the extras and pays.
	/// </summary>
	public virtual void joga()
	{
		jogou = true;

		if(!limpar && !pagando)
		{
			if(valorAposta<=credito)
			{
				credito -= valorAposta;
				dbase.SetCredito(credito);
				SetAcumulado(valorAposta);
				StartCoroutine(sortea());
			}
			else if(!modoAuto)
			{
				getCreditsPopup.TitleToShow = GetCreditsPopup.Title.InsufficientCredits;
				getCreditsPopup.RegisterToShow(PopupManager.TimeToShow.Now);
			}
		}
		else if(!naometoque && !pagando)
			reset();
		else
		{
			if(TemExtra)
			{
				TemExtra = false;
				cancelaExtra();
				CancelInvoke("extraInf");
				StartCoroutine(doPagamento());
			}
	    }
	}
	
	/// <summary>
	/// Rounds the pool up for display, so 123.2 shows 124.
	/// </summary>
	public void Update()
	{
		int acumulado = (int)Math.Ceiling(acumMin);
		txtAcumulado.text = acumulado.ToString();
		txtCredito.text = "CRÉDITO "+credito.ToString();
		txtAposta.text = valorAposta.ToString();
	}

	/// <summary>
	/// Sums the cards' valorExtra and multiplies by aposta, with aposta as the minimum. For
	/// example, 0+2+0+1 with aposta 3 gives 9, and all zeros give 3. As a side effect it recomputes
	/// premio.
	/// </summary>
	public virtual int extraPrice()
	{
		int x = Cartela1.valorExtra()
			  + Cartela2.valorExtra()
			  + Cartela3.valorExtra()
			  + Cartela4.valorExtra();
		x = x * aposta;
		if(x<=0)
			x = aposta;
		premio = Cartela1.premio*aposta+Cartela2.premio*aposta+Cartela3.premio*aposta+Cartela4.premio*aposta;

		return x;
	}

	/// <summary>
	/// During an offer, it buys the extra if the price fits within credit plus the current prize.
	/// Otherwise, when not paying, it starts a turbo round through joga.
	/// </summary>
	public virtual void Extra()
	{
		if(TemExtra)
		{

			if(extraPrice()<=credito+premio)
				StartCoroutine(doExtra());
			else
			{
				getCreditsPopup.TitleToShow = GetCreditsPopup.Title.InsufficientCredits;
				getCreditsPopup.RegisterToShow(PopupManager.TimeToShow.Now);
			}
		}
		else
		if(!pagando)
		{
			turbo = true;
			joga ();
		}
	}

	/// <summary>
	/// Charges the price, feeds the pool and marks the slot. It draws the ball, checks and syncs
	/// the active cards, and then lets verExtra reopen or close the offer.
	/// </summary>
	public virtual IEnumerator doExtra()
	{
		if(comprou)
		{
			yield break;
		}
		print("Compradas: "+extracnt+" pode comprar: "+comprou);
		if(extracnt<3)
		{
			int price = extraPrice();
			credito -= price;
			dbase.SetCredito(credito);
			SetAcumulado(price);
			compradas[extracnt] = true;
			comprou = true;
			// The offer is closed until verExtra sees the bought ball, so Cancela cannot pay first.
			TemExtra = false;
			sndExtra.Play();
			myPathTurbo comp = null;
			// The extra ball is written at index sorteadas, so the later indexes line up with the
			// offsets that cancelaExtra uses.
			bolas[sorteadas] = raffleManager.RaffleExtra(price);
			int xb = bolas[sorteadas];
			globo.SetActive(false);
			boca.SetActive(true);
			bolao.SetActive(true);
			bolaoAnim.SetInteger("state",xb);
			yield return new WaitForSeconds(0.5f);
			clone             = Instantiate(Extras[extracnt], startPos.transform.position , startPos.transform.rotation) as GameObject;
			comp              = clone.GetComponent("myPathTurbo") as myPathTurbo;
			comp.cor          = xb;
			comp.girar        = false;
			comp.terminou     = false;
			clone.tag         = "clone";
			extracnt++;
			sorteadas++;
			if(cart1a)
			{
                Cartela1.check(xb);
				Cartela1.sync();
			}
			if(cart2a)
			{  
                Cartela2.check(xb);
				Cartela2.sync();
			}
			if(cart3a)
			{  
                Cartela3.check(xb);
				Cartela3.sync();
			}
			if(cart4a)
			{ 
                Cartela4.check(xb);
				Cartela4.sync();
			}
            globo.SetActive(true);
            boca.SetActive(false);
            bolao.SetActive(false);
			verExtra();
		}
		else
			TemExtra = false;
		
		yield return new WaitForSeconds(0.5f);
		comprou = false;
		yield break;
	}

	/// <summary>
	/// Shows one ball and alternates prefab and animator through vez. Turbo sets the speed to 40,
	/// and the bola2 sound plays only outside turbo. The ball is checked against the active cards
	/// before sorteadas rises. All of this runs before the first yield, so sortea sees the new
	/// count at once.
	/// </summary>
	public virtual IEnumerator doClone()
	{

		if(vez == 0)
		{
				int bni = bolas[sorteadas];

				bolaoAnim.SetInteger("state",bni);
				bola1anim.SetInteger("state",bni);
				vez              = 1;
				clone            = Instantiate(bola1, startPos.transform.position , startPos.transform.rotation) as GameObject;
				bolao.transform.SetAsLastSibling();
				clone.transform.SetSiblingIndex(1);
				myPathTurbo comp  = clone.GetComponent("myPathTurbo") as myPathTurbo;
				comp.cor          = bni;
				comp.setCor(bni);
				if(turbo)
					comp.speed        = 40;
				comp.terminou     = false;
				sndBola.Play();
		}
		else
		{
				int bni = bolas[sorteadas];

				bolaoAnim.SetInteger("state",bni);
				bola2anim.SetInteger("state",bni);
				vez               = 0;
				clone             = Instantiate(bola2, startPos.transform.position , startPos.transform.rotation) as GameObject;
				clone.transform.SetSiblingIndex(1);
				bolao.transform.SetAsLastSibling();
				myPathTurbo comp  = clone.GetComponent("myPathTurbo") as myPathTurbo;
				comp.cor          = bni;
				comp.setCor(bni);
				if(turbo)
					comp.speed        = 40;
				else
					sndBola.Play();
				comp.terminou     = false;
		}

		clone.tag         = "clone";	
		if(cart1a)
			Cartela1.check(bolas[sorteadas]);
		if(cart2a)
			Cartela2.check(bolas[sorteadas]);
		if(cart3a)
			Cartela3.check(bolas[sorteadas]);
		if(cart4a)
			Cartela4.check(bolas[sorteadas]);
		sorteadas++;
		yield return typeof(WaitForFixedUpdate);
	}

	/// <summary>
	/// Swaps each position with a random index from i to the end. Random.Range with ints excludes
	/// its maximum, so every ordering is equally likely.
	/// </summary>
	public virtual void shuffle(int[] valores) 
	{
		 for (int i=0;i<valores.Length;i++) { 
			 int tmp   = valores[i];
			 int r     = UnityEngine.Random.Range(i, valores.Length);
			 valores[i]  = valores[r];
			 valores[r]  = tmp;
		 }
	}

	/// <summary>
	/// Adds n/100*acupor unless the pool is already at or above acum1max, so one last step can pass
	/// the cap. Cards get the pool, rounded up, divided by aposta and then truncated. For example,
	/// 100.3 with aposta 3 gives 101/3, which becomes 33.
	/// </summary>
	public virtual void SetAcumulado(int n)
	{
		double valor = n;
		if(!(acumMin>=dbase.acum1max))
			acumMin += ((valor/100)*acupor);
		dbase.SetAcumulado(0,acumMin);
		raffleManager.AccumulatedReward = (int)acumMin;
		double acumPorAposta = Math.Ceiling(acumMin)/aposta;
		Cartela1.setAcumulado((int)acumPorAposta);
		Cartela2.setAcumulado((int)acumPorAposta);
		Cartela3.setAcumulado((int)acumPorAposta);
		Cartela4.setAcumulado((int)acumPorAposta);
	}

	/// <summary>
	/// Loads the credit, pool slot 0 and acupor, and passes the pool to the raffle manager as a
	/// truncated int.
	/// </summary>
	public virtual void GetDbValues()
	{
		dbase.GetAdmin();
		credito = dbase.GetCredito();
		acumMin = dbase.GetAcumulado(0);
		acupor  = dbase.acupor;
		raffleManager.AccumulatedReward = (int)acumMin;
	}

	public virtual void SetDbLeitura(int n ,int n2) => dbase.SetLeitura(n,n2);

	public virtual void SetDbValues() => dbase.SetCredito(credito);

	/// <summary>
	/// Runs every 0.3 s in auto mode and blinks the Auto label. Each call also starts atraso, which
	/// calls joga 5 s later. joga's flags then make those calls alternate between starting a round
	/// and resetting after it.
	/// </summary>
	public virtual void jogaAuto()
	{
		if(txtAuto.text == string.Empty)
			txtAuto.text = "Joga \nAuto";
		else
			txtAuto.text = string.Empty;
		if(modoAuto)
			StartCoroutine(atraso());
	}

	public virtual IEnumerator atraso()
	{
		yield return new WaitForSeconds(5);
		if(modoAuto)
			joga();
	}

    /// <summary>
    /// Turning auto on plays at once and starts jogaAuto. Turning it off disables Auto until
    /// enableButton runs after the payment.
    /// </summary>
    public virtual void btAuto()
    {
		modoAuto = !modoAuto;
		if(modoAuto)
		{
			joga();
			InvokeRepeating("jogaAuto",0,0.3f);
		}
		else
		{
			btnAuto.GetComponent<Button>().interactable = false;
			CancelInvoke("jogaAuto");
			txtAuto.text = "Joga \nAuto";
		}
	}

	public virtual int contaCartela()
	{
		bool turn = true;
		int x = 0;
		if(cart1a == turn)
			x++;
		if(cart2a == turn)
			x++;
		if(cart3a == turn)
			x++;
		if(cart4a == turn)
			x++;
		return x;
	}

	/// <summary>
	/// Toggles card cn, from 0 to 3. It does nothing while paying or while the bet button is
	/// disabled during a round, and it never closes the last active card. It then recomputes
	/// valorAposta and pool eligibility; closing one of four cards removes that eligibility.
	/// </summary>
	public virtual void abre_fecha(int cn)
	{
		if(pagando || !btnAposta.GetComponent<Button>().interactable)
				return;
		if(cn==0)
			if(cart1a && contaCartela()>1)
			{
				cart1a = false;
				Cartela_1.SetActive(false);
				fundo1.SetActive(true);
				cartelas--;
			}
			else
			if(cart1a == false)
			{
				cart1a = true;
				Cartela_1.SetActive(true);
				fundo1.SetActive(false);
				cartelas++;
			}

		if(cn==1)
			if(cart2a && contaCartela()>1)
			{
				cart2a = false;
				Cartela_2.SetActive(false);
				fundo2.SetActive(true);
				cartelas--;
			}
			else
			if(cart2a == false)
			{
				cart2a = true;
				Cartela_2.SetActive(true);
				fundo2.SetActive(false);
				cartelas++;
			}


		if(cn==2)
			if(cart3a && contaCartela()>1)
			{
				cart3a = false;
				Cartela_3.SetActive(cart3a);
				fundo3.SetActive(!cart3a);
				cartelas--;
			}
			else
			if(cart3a == false)
			{
				cart3a = true;
				Cartela_3.SetActive(cart3a);
				fundo3.SetActive(!cart3a);
				cartelas++;
			}

		if(cn==3)
			if(cart4a && contaCartela()>1)
			{
				cart4a = false;
				Cartela_4.SetActive(false);
				fundo4.SetActive(true);
				cartelas--;
			}
			else
			if(cart4a == false)
			{
				cart4a = true;
				Cartela_4.SetActive(true);
				fundo4.SetActive(false);
				cartelas++;
			}
		Cartela1.reset();
		Cartela2.reset();
		Cartela3.reset();
		Cartela4.reset();
		atualizaAposta();
        valorAposta = aposta*cartelas;
	}

	/// <summary>
	/// doPagamento runs up to its first yield here, so a still-unpaid round calls FinishGame with
	/// its prize before this second call.
	/// </summary>
	public virtual void showMenu()
	{
		StartCoroutine(doPagamento());
		raffleManager.FinishGame();
	}

	/// <summary>
	/// Replaces the balance with the event value without saving it here.
	/// </summary>
	public virtual void OnSetCredits(DatabaseHandler.OnSetCreditsEvent evt)
	{
		credito = evt.Value;
	}

	public virtual void Main()
	{
	}
}
