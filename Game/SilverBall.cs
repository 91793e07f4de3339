/*
 * Runs a four-card bingo round over the numbers 1 to 90, with credits, a bet multiplier, a
 * progressive jackpot and paid extra balls. Start loads credits and the jackpot from Database,
 * deals the cards through setNumeros and passes them to a raffle manager. Joga charges bet times
 * active cards, adds the stake to the jackpot and starts sortea, which gets the ball order from
 * the manager, checks 33 balls on the active cards and spawns animated ball clones. check_Premio
 * multiplies the cards' wins by the bet and can open an extra phase, in which doExtra buys balls
 * at indices 33 to 40. paga then credits the prize and calls Reset, and the shared flags Jogou,
 * pagando, temExtra, limpo and modoAuto decide which button actions run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class SilverBall : MonoBehaviour
{
	public GetCreditsPopup getCreditsPopup;
	/// <summary>
	/// Eight markers for declined extra slots, indexed the same way as extraPos and extraGratis.
	/// </summary>
	public GameObject[] cancelada = new GameObject[(8)];
	public Animator ApostaAnim;
	public AudioSource sndIniPg;
	public AudioSource sndBolaTurbo;
	public AudioSource sndBola;
	public UnityEngine.UI.Text[] txtcAposta = new UnityEngine.UI.Text[(1)];
	public Transform stpos1;
	public Transform stpos2;
	public Transform stpos3;
	public GameObject ligaExtra;
	public UnityEngine.UI.Text txtExtraPrice;
	public GameObject animExtra;
	/// <summary>
	/// Start positions of the fim markers, captured in Start and put back by Reset.
	/// </summary>
	float stpx1;
	float stpx2;
	float stpy1;
	float stpy2;
	public GameObject fim1;
	public GameObject fim2;
	public GameObject fim3;
	public GameObject fim4;
	/// <summary>
	/// Set by paga after a payout and cleared by limpaClones; while it is true, doExtra and
	/// doExtra_Turbo do nothing, so no extra can be bought between payment and reset.
	/// </summary>
	public bool anular = false;
	public GameObject btnJoga;
	public GameObject btnTurbo;
	public GameObject btnAposta;
	public GameObject btnTroca;
	public GameObject btnAuto;
	public GameObject btnMenu;
	public GameObject eg;
	public UnityEngine.UI.Text[] txtPremios = new UnityEngine.UI.Text[(3)];
	public AudioSource sndExtra;
	public AudioSource sndAbreExtra;
	private bool podeJogar;
	private int[] premios = new int[] {4, 100, 1000};
	/// <summary>
	/// Current jackpot, kept as a double so fractional stake shares add up; it is shown rounded up.
	/// </summary>
	private double acumMin;
	private Database dbase;
	private DataContainer es;
	private DataContainer2 es2;
	/// <summary>
	/// Percentage of each stake added to the jackpot, read from Database.
	/// </summary>
	private double acupor;
	/// <summary>
	/// Inserted amount not yet written by FixEntrada; poeCredito adds 100 per call.
	/// </summary>
	private double eFix;
	/// <summary>
	/// Countdown for the preFix debounce; poeCredito sets it back to 33 on every insert.
	/// </summary>
	private int waiter;
	/// <summary>
	/// Active flags for the four cards; only active cards are checked in sortea and doExtra and
	/// synced in sync.
	/// </summary>
	private bool cart1a;
	private bool cart2a;
	private bool cart3a;
	private bool cart4a;
	private Animator cor;
	private bool abrindo;
	public GameObject Cartela1;
	public GameObject Cartela2;
	public GameObject Cartela3;
	public GameObject Cartela4;
	public bool firstExtra = false;
	private CartelaSilver cart_script1;
	private CartelaSilver cart_script2;
	private CartelaSilver cart_script3;
	private CartelaSilver cart_script4;
	/// <summary>
	/// Index into bolas of the next ball: 0 to 32 in the main draw, 33 to 40 for extras.
	/// </summary>
	private int curBall = 0;
	private int curAposta = 1;
	private int[] bolas = new int[(60)];
	/// <summary>
	/// Pool of the numbers 1 to 90, shuffled to deal the cards.
	/// </summary>
	private int[] numeros = new int[(90)];
	/// <summary>
	/// True from limpaClones until Joga charges a new round; btTroca and btAposta call Reset first
	/// while it is false.
	/// </summary>
	private bool limpo = false;
	public GameObject bola;
	public GameObject bola2;
	public GameObject bola3;
	public GameObject bola4;
	public GameObject bola5;
	private float pnx = 0;
	/// <summary>
	/// True during the 1.5 s wait in paga; Joga returns early while it is set.
	/// </summary>
	private bool pagando = false;
	/// <summary>
	/// A round has been started and not yet cleared; Joga sets it and limpaClones clears it.
	/// </summary>
	private bool Jogou = false;
	private bool modoAuto = false;
	private GameObject clone;
	public GameObject bolasFrame;
	/// <summary>
	/// Toggles between 0 and 1 on each ball in doClone to alternate prefab and start point.
	/// </summary>
	public int vez;
	/// <summary>
	/// Must be false for Joga to start a round; limpaClones clears it.
	/// </summary>
	private bool painel_aberto = false;
	public GameObject divider;
	/// <summary>
	/// Bet multiplier, cycled from 1 to 10 by Aposta.
	/// </summary>
	private int aposta = 1;
	/// <summary>
	/// Number of active cards, kept between 1 and 4 by onClick.
	/// </summary>
	private int cartelas = 4;
	private int ValorAposta = 0;
	/// <summary>
	/// Pending prize set by check_Premio, paid and zeroed by paga.
	/// </summary>
	private int premio = 0;
	public GameObject portaAcumulado;
	public GameObject fundo1;
	public GameObject fundo2;
	public GameObject fundo3;
	public GameObject fundo4;
	public UnityEngine.UI.Text txtPremio;
	public UnityEngine.UI.Text txtCredito;
	public UnityEngine.UI.Text txtValor;
	bool temExtra = false;
	public UnityEngine.UI.Text txtAcumulado;
	/// <summary>
	/// Start-up default; GetDbValues replaces it with the stored credit.
	/// </summary>
	int creditos = 5000;
	public GameObject[] extraGratis = new GameObject[(8)];
	bool temGratis = false;
	/// <summary>
	/// Ball index of the free extra, stored as 33 plus the slot so that extraPrice can compare it
	/// with curBall.
	/// </summary>
	int GratisPos = 0;
	int Price = 0;
	public GameObject bolao;
	bool turbo = false;
	public UnityEngine.UI.Text txtJoga;
	public UnityEngine.UI.Text txtTurbo;
	public UnityEngine.UI.Text txtAuto;
	/// <summary>
	/// Number of balls drawn; doClone picks prefabs from it, and check_Premio opens the extra phase
	/// when it equals 33.
	/// </summary>
	private int sorteadas = 0;
	public Transform[] extraPos = new Transform[(8)];
	/// <summary>
	/// Next free extra slot, 0 to 7, advanced on each purchase.
	/// </summary>
	public int extraI = 0;
	public RaffleManager raffleManager;
	public List<List<int>> cards = new List<List<int>>();
	public bool cancelaCompra = false;
	public bool comprou = false;
	/// <summary>
	/// Handle of the pending atraso coroutine, null when none is waiting.
	/// </summary>
	private Coroutine esperaAuto;
	
	/// <summary>
	/// Cycles the bet 1, 2, …, 10 and back to 1, then recomputes stake and displays through
	/// somaAposta.
	/// </summary>
	public virtual void Aposta()
	{
		if ((aposta < 10))
		{
			aposta++;
		}
		else
		{
			aposta = 1;
		}
		somaAposta();
	}
	
	public virtual void showMenu()
	{
	}
	
	/// <summary>
	/// Locks play and turbo only once a round has started; the auto button stays usable in auto
	/// mode so the player can stop it. Bet and card swap are locked in every case.
	/// </summary>
	public virtual void desableButton()
	{
		if (Jogou)
		{
			btnJoga.GetComponent<Button>().interactable = false;
			btnTurbo.GetComponent<Button>().interactable = false;
		}
		if (!(modoAuto))
		{
			btnAuto.GetComponent<Button>().interactable = false;
		}
		btnAposta.GetComponent<Button>().interactable = false;
		btnTroca.GetComponent<Button>().interactable = false;
	}
	
	/// <summary>
	/// Re-enables the auto button in every case; in auto mode the bet and swap buttons stay locked.
	/// </summary>
	public virtual void enableButton()
	{
		btnAuto.GetComponent<Button>().interactable = true;
		if ((modoAuto))
		{
			return;
		}
		btnAposta.GetComponent<Button>().interactable = true;
		btnTroca.GetComponent<Button>().interactable = true;
	}
	
	/// <summary>
	/// Stake equals bet times active cards. The jackpot is shown only with 4 cards and a bet above
	/// 2, and the flag semAcumulado is true when it is hidden.
	/// </summary>
	public virtual void somaAposta()
	{
		// Example: bet 3 with 4 cards gives a stake of 12 credits.
		ValorAposta = (aposta*cartelas);
		int premioMenor = (premios[0]*aposta);
		int premioMedio = (premios[1]*aposta);
		int premioMaior = (premios[2]*aposta);
		ApostaAnim.SetInteger("state", aposta);
		txtValor.text = ValorAposta.ToString();
		bool semAcumulado = !((cartelas == 4) && (aposta > 2));
		// The portaAcumulado object is shown when the jackpot is out of play, the reverse of
		// divider and the raffle flag.
		portaAcumulado.SetActive(semAcumulado);
		raffleManager.AccumulatedActive = !semAcumulado;

		divider.SetActive(!semAcumulado);

        cart_script1.desativaAcumulado(!semAcumulado);
		cart_script2.desativaAcumulado(!semAcumulado);
		cart_script3.desativaAcumulado(!semAcumulado);
		cart_script4.desativaAcumulado(!semAcumulado);
		for (int i = 0; (i < (txtcAposta).Length); i++)
		{
			txtcAposta[i].text = ("Aposta: " + aposta);
		}
	}
	
	/// <summary>
	/// Toggles a card when it or its background is clicked: clicking a card removes it, and
	/// clicking a background brings its card back. Clicks are ignored in auto mode, during an extra
	/// phase after play, and while the bet button is locked, which is how cards stay fixed during a
	/// round.
	/// </summary>
	public virtual void onClick(GameObject car)
	{
		if (((temExtra && Jogou) || modoAuto))
		{
			return;
		}
		if (!btnAposta.GetComponent<UnityEngine.UI.Button>().interactable)
		{
			return;
		}
		string nome = car.name;
		if ((nome == "Cartela1"))
		{
			// The count check keeps at least one card in play.
			if ((cartelas > 1))
			{
				fundo1.SetActive(true);
				car.SetActive(false);
				cart1a = false;
				cartelas--;
				somaAposta();
			}
		}
		else
		{
			if ((nome == "Cartela2"))
			{
				if ((cartelas > 1))
				{
					fundo2.SetActive(true);
					car.SetActive(false);
					cart2a = false;
					cartelas--;
					somaAposta();
				}
			}
			else
			{
				if ((nome == "Cartela3"))
				{
					if ((cartelas > 1))
					{
						fundo3.SetActive(true);
						car.SetActive(false);
						cart3a = false;
						cartelas--;
						somaAposta();
					}
				}
				else
				{
					if ((nome == "Cartela4"))
					{
						if ((cartelas > 1))
						{
							car.SetActive(false);
							fundo4.SetActive(true);
							cart4a = false;
							cartelas--;
							somaAposta();
						}
					}
					else
					{
						// The background objects are active only for removed cards, so adding back
						// cannot go above four.
						if ((nome == "fundo1"))
						{
							Debug.Log("fundo1");
							fundo1.SetActive(false);
							Cartela1.SetActive(true);
							cart1a = true;
							cartelas++;
						}
						else
						{
							if ((nome == "fundo2"))
							{
								Debug.Log("fundo2");
								fundo2.SetActive(false);
								Cartela2.SetActive(true);
								cart2a = true;
								cartelas++;
							}
							else
							{
								if ((nome == "fundo3"))
								{
									fundo3.SetActive(false);
									Cartela3.SetActive(true);
									cart3a = true;
									cartelas++;
								}
								else
								{
									if ((nome == "fundo4"))
									{
										// Here car is fundo4 itself, so hiding car hides the
										// background.
										car.SetActive(false);
										Cartela4.SetActive(true);
										cart4a = true;
										cartelas++;
									}
								}
							}
						}
					}
				}
			}
		}
		// Recomputes stake and jackpot display for both removal and re-adding; the removal paths
		// have already called it once.
		somaAposta();
	}
	
	/// <summary>
	/// Adds acupor percent of the stake n to the jackpot while it is below acum1max, then stores
	/// it. Example: stake 12 with acupor 5 adds 0.6. The cap is checked before the addition, so the
	/// last addition can pass it.
	/// </summary>
	public virtual void SetAcumulado(int n)
	{
		double valor = n;
		if ((acumMin < dbase.acum1max))
		{
			acumMin = (acumMin + ((valor/100f)*acupor));
		}
		dbase.SetAcumulado(0, acumMin);
		raffleManager.AccumulatedReward = (int)acumMin;
		// Per-card jackpot is the rounded-up jackpot divided by the bet: 1000.2 with bet 3 gives
		// 1001 / 3, stored as 333.
		double porAposta = (Math.Ceiling(acumMin)/aposta);
		cart_script1.setAcumulado((int)porAposta);
		cart_script2.setAcumulado((int)porAposta);
		cart_script3.setAcumulado((int)porAposta);
		cart_script4.setAcumulado((int)porAposta);
	}
	
	public virtual void GetDbValues()
	{
		// Loads the admin settings first; acupor is read from them just below.
		dbase.GetAdmin();
		creditos = dbase.GetCredito();
		acumMin = dbase.GetAcumulado(0);
		acupor = dbase.acupor;
		raffleManager.AccumulatedReward = (int)acumMin;
	}
	
	public virtual void SetDbLeitura(int n, int n2)
	{
		dbase.SetLeitura(n, n2);
	}
	
	public virtual void SetDbValues()
	{
		dbase.SetCredito(creditos);
	}
	
	/// <summary>
	/// Coroutine. The order matters: the card scripts must be fetched before somaAposta and Reset
	/// use them, and dbase must exist before GetDbValues.
	/// </summary>
	public virtual IEnumerator Start()
	{
		// Replaces any inspector-assigned manager with a new NineBallsRaffleManager.
		raffleManager = new NineBallsRaffleManager();
		stpx1 = fim1.transform.position.x;
		stpx2 = fim2.transform.position.x;
		stpy1 = fim3.transform.position.y;
		stpy2 = fim4.transform.position.y;
		ligaExtra.SetActive(false);
		txtExtraPrice.text = string.Empty;
		variaveis.path = (Application.persistentDataPath + "/entrada.xml");
		variaveis.path2 = (Application.persistentDataPath + "/saidas.xml");
		podeJogar = true;
		dbase = new Database();
		GetDbValues();
		es = new DataContainer();
		es2 = new DataContainer2();
		cart_script1 = ((CartelaSilver)(Cartela1.GetComponent("CartelaSilver")));
		cart_script2 = ((CartelaSilver)(Cartela2.GetComponent("CartelaSilver")));
		cart_script3 = ((CartelaSilver)(Cartela3.GetComponent("CartelaSilver")));
		cart_script4 = ((CartelaSilver)(Cartela4.GetComponent("CartelaSilver")));
		cart1a = true;
		cart2a = true;
		cart3a = true;
		cart4a = true;
		fundo1.SetActive(false);
		fundo2.SetActive(false);
		fundo3.SetActive(false);
		fundo4.SetActive(false);

		for (int i = 0; (i < 8); i++)
		{
			extraGratis[i].SetActive(false);
			cancelada[i].SetActive(false);
		}
		somaAposta();
		// setNumeros, started after this wait, runs only up to its own 0.05 s wait. The numbers it
		// deals after that come from the array refilled with 1 to 90 and shuffled by Reset below.
		yield return new WaitForSeconds(0.1f);
		StartCoroutine(setNumeros());
		bolas = new int[(60)];
		numeros = new int[(90)];
		for (int i = 0; (i < 90); i++)
		{
			numeros[i] = (i + 1);
		}
		Reset();
	}
	
	/// <summary>
	/// Spawns the animated clone for the ball just drawn. sortea advances sorteadas in step with
	/// curBall, so bolas[sorteadas] is the ball just checked. The prefab depends on vez and on
	/// progress: bola or bola2 below 18 balls, bola3 or bola4 below 32, then bola5 from stpos3.
	/// </summary>
	public virtual void doClone(string num)
	{
		int numero = bolas[sorteadas];
		if ((vez == 0))
		{
			if ((sorteadas < 18))
			{
				clone = (GameObject)Instantiate(bola, stpos1.position, stpos1.rotation);
			}
			else
			{
				if ((sorteadas < 32))
				{
					clone = (GameObject)Instantiate(bola3, stpos1.position, stpos1.rotation);
				}
				else
				{
					clone = (GameObject)Instantiate(bola5, stpos3.position, stpos3.rotation);
				}
			}
			// Moves bolao to last in its sibling order so it draws on top, with the clone placed
			// at index 1 behind it.
			bolao.transform.SetAsLastSibling();
			clone.transform.SetSiblingIndex(1);
			myPathSilver caminho = ((myPathSilver)(clone.GetComponent("myPathSilver")));
			caminho.cor = numero;
			caminho.setCor(numero);
			if ((turbo))
			{
				// Turbo makes the clone travel its path at speed 40.
				caminho.speed = 40f;
			}
			caminho.terminou = false;
			vez = 1;
		}
		else
		{
			if ((sorteadas < 18))
			{
				clone = (GameObject)Instantiate(bola2, stpos2.position, stpos2.rotation);
			}
			else
			{
				if ((sorteadas < 32))
				{
					clone = (GameObject)Instantiate(bola4, stpos1.position, stpos1.rotation);
				}
				else
				{
					clone = (GameObject)Instantiate(bola5, stpos3.position, stpos3.rotation);
				}
			}
			clone.transform.SetSiblingIndex(1);
			bolao.transform.SetAsLastSibling();
			myPathSilver caminho = ((myPathSilver)(clone.GetComponent("myPathSilver")));
			caminho.cor = numero;
			caminho.setCor(numero);
			if ((turbo))
			{
				caminho.speed = 40f;
			}
			caminho.terminou = false;
			vez = 0;
		}
		clone.tag = "clone";
		clone.tag = "clone";
		clone.SetActive(true);
	}
	
	/// <summary>
	/// Returns the board to a fresh state. It restores bolao's scale, which check_Premio shrinks,
	/// puts the fim markers back, reshuffles, resets the cards and clears the extra flags.
	/// limpaClones, called last, destroys the clones and clears the round flags.
	/// </summary>
	public virtual void Reset()
	{
		bolao.transform.localScale = new Vector3(0.8063932f, 0.9183921f, 1);
		bolao.SetActive(false);
		ligaExtra.SetActive(false);
		txtExtraPrice.text = string.Empty;
		int i;
		fim1.transform.position = new Vector3(stpx1, (fim1.transform.position.y), (fim1.transform.position.z));
		fim2.transform.position = new Vector3(stpx2, (fim2.transform.position.y), (fim2.transform.position.z));
		fim3.transform.position = new Vector3((fim3.transform.position.x), stpy1, (fim3.transform.position.z));
		fim4.transform.position = new Vector3((fim4.transform.position.x), stpy2, (fim4.transform.position.z));
		curBall = 0;
		shuffle(bolas);
		shuffle(numeros);
		cart_script1.Reset();
		cart_script2.Reset();
		cart_script3.Reset();
		cart_script4.Reset();
		txtPremio.text = "Aperte Jogar";
		temExtra = false;
		cancelaCompra = false;
		temGratis = false;
		somaAposta();
		for (i = 0; (i < 8); i++)
		{
			extraGratis[i].SetActive(false);
			cancelada[i].SetActive(false);
		}
		temGratis = false;
		limpaClones();
	}
	
	/// <summary>
	/// Declining extras shows the remaining slots as cancelled balls, using the manager's full
	/// raffled list. Each slot shows the ball at curBall before it advances, so the first unbought
	/// slot shows the ball that would have come next.
	/// </summary>
	public virtual void cancelaExtra()
	{
		// curBall here is the index after the last extra bought, and extraI is the first unused
		// slot.
		bolas = raffleManager.GetAllRaffledNumbers().ToArray();
		for (int i = 0; (i < 8); i++)
		{
			extraGratis[i].SetActive(false);
		}
		for (int i = extraI; (i < 8); i++)
		{
			clone = (GameObject)Instantiate(bola, extraPos[i].position, extraPos[i].rotation);
			((myPathSilver)(clone.GetComponent("myPathSilver"))).setCor(bolas[curBall]);
			curBall++;
			clone.tag = "clone";
			cancelada[i].SetActive(true);
		}
	}
	
	/// <summary>
	/// Destroys every object tagged "clone" (drawn balls and extra animations) and clears the round
	/// counters.
	/// </summary>
	public virtual void limpaClones()
	{
		GameObject[] foundgameobjects = GameObject.FindGameObjectsWithTag("clone");
		for (int i = 0; (i < (foundgameobjects).Length); i++) Destroy(foundgameobjects[i]);
		Jogou = false;
		btnJoga.GetComponent<UnityEngine.UI.Button>().interactable = true;
		btnTurbo.GetComponent<UnityEngine.UI.Button>().interactable = true;
		// Joga only starts a round while contanine.conta is 0, so it is zeroed here.
		contanine.conta = 0;
		sorteadas = 0;
		vez = 0;
		painel_aberto = false;
		extraI = 0;
		eg.SetActive(false);
		limpo = true;
		anular = false;
	}
	
	/// <summary>
	/// Handler for the play button; the branch order decides what one press does. It declines a
	/// pending extra offer, does nothing while a draw runs, reports a finished round, pays a prize,
	/// starts a new round if the stake is affordable, or resets the board after a round with no
	/// prize.
	/// </summary>
	public virtual void Joga()
	{
		// During an extra offer, pressing play means declining the remaining extras.
		if (cancelaCompra)
		{
			cancelaExtra();
			temExtra = false;
			cancelaCompra = false;
			return;
		}
		if (!podeJogar)
		{
			return;
		}
		// Reports the finished round to the manager; pagando stops a second report while a payout
		// is waiting.
		if (Jogou && !pagando)
		{
			raffleManager.FinishGame(premio);
		}
		if ((premio > 0))
		{
			pagando = true;
			Jogou = true;
			StartCoroutine(paga());
		}
		else
		{
			if (pagando)
			{
				return;
			}
			// Example: a stake of 12 with 10 credits shows the insufficient-credits popup, except
			// in auto mode.
			if ((ValorAposta <= creditos))
			{
				if (((!Jogou && !painel_aberto) && (contanine.conta == 0)))
				{
					Jogou = true;
					bolao.SetActive(true);
					creditos = (creditos - ValorAposta);
					dbase.SetCredito(creditos);
					limpo = false;
					// The stake goes into the jackpot before the draw starts.
					SetAcumulado(ValorAposta);
					StartCoroutine(sortea());
				}
				else
				{
					// After a round of 33 or more balls with no prize, the press clears the board;
					// the next press starts the round.
					if ((sorteadas >= 33))
					{
						if ((premio > 0))
						{
							StartCoroutine(paga());
						}
						else
						{
							Reset();
						}
					}
				}
			}
			else
			{
				if (!modoAuto)
				{
					getCreditsPopup.TitleToShow = GetCreditsPopup.Title.InsufficientCredits;
					getCreditsPopup.RegisterToShow();
				}
			}
		}
	}
	
	/// <summary>
	/// Pays the pending prize. If any card paid the jackpot, the jackpot goes back to its initial
	/// value. The prize is added to credits and recorded with SetDbLeitura(3, prize).
	/// </summary>
	public virtual IEnumerator paga()
	{
		if ((premio > 0))
		{
			if ((cart_script1.pagouAcumulado || cart_script2.pagouAcumulado || cart_script3.pagouAcumulado || cart_script4.pagouAcumulado))
			{
				dbase.ResetAcumulado();
				acumMin = dbase.acum1ini;
			}
			sndIniPg.Play();
			creditos = (creditos + premio);
			dbase.SetCredito(creditos);
			txtPremio.text = ("Pago: " + premio.ToString());
			SetDbLeitura(3, premio);
			// Zeroing the prize before the wait makes another paga during the 1.5 s do nothing.
			premio = 0;
			anular = true;
			yield return new WaitForSeconds(1.5f);
			pagando = false;
			Reset();
			enableButton();
		}
	}
	
	/// <summary>
	/// Each insert adds 4 credits and 100 to eFix. Restarting waiter at 33 debounces the write: one
	/// preFix chain runs, and FixEntrada writes once after 33 steps with no new insert. Example:
	/// three quick inserts are written as one entry of 300.
	/// </summary>
	public virtual void poeCredito()
	{
		creditos = (creditos + 4);
		eFix = (eFix + 100);
		dbase.SetLeitura(0, 100);
		dbase.SetCredito(creditos);
		if ((waiter <= 0))
		{
			waiter = 33;
			StartCoroutine(preFix());
		}
		else
		{
			waiter = 33;
		}
	}
	
	/// <summary>
	/// Each step waits about a frame, counts waiter down and starts a new preFix through
	/// callPrefix. When waiter falls below 1, the chain flushes eFix and ends.
	/// </summary>
	public virtual IEnumerator preFix()
	{
		if ((waiter < 1))
		{
			if ((eFix > 0))
			{
				FixEntrada();
			}
			print(("ja chamou essa merda: " + eFix));
			waiter = 0;
			yield break;
		}
		yield return new WaitForSeconds(0.001f);
		waiter--;
		print(("resta: " + waiter));
		callPrefix();
	}
	
	public virtual void callPrefix()
	{
		StartCoroutine(preFix());
	}
	
	/// <summary>
	/// Stamps the entry with the pt-BR short date and short time, writes the accumulated eFix to
	/// variaveis.path, then zeroes it so the same amount is not written twice.
	/// </summary>
	public virtual void FixEntrada()
	{
		System.Globalization.CultureInfo brCulture = System.Globalization.CultureInfo.CreateSpecificCulture("PT-BR");
		DateTime Date = DateTime.Now;
		String fDate = ((Date.ToString("d", brCulture) + " - ") 
					+ Date.ToString("t", brCulture));
		if ((eFix > 0))
		{
			es.setEntrada(((int)(eFix)), fDate, variaveis.path);
			eFix = 0;
		}
	}
	
	public virtual void Update()
	{
		// During an extra phase, drawTexts calls extraPrice, so Price and the eg marker are
		// updated every frame.
		drawTexts();
		txtCredito.text = creditos.ToString();
	}
	
	/// <summary>
	/// Demo run on card 1 only: Random.Range with ints returns 1 to 6, and the roll chooses which
	/// fixed check sequences run at the same time.
	/// </summary>
	public virtual void simula()
	{
		cart_script1.Reset();
		int r = UnityEngine.Random.Range(1, 7);
		if ((r == 1))
		{
			StartCoroutine(simula_linha1());
		}
		else
		{
			if ((r == 2))
			{
				StartCoroutine(simula_linha2());
			}
			else
			{
				if ((r == 3))
				{
					StartCoroutine(simula_linha3());
				}
				else
				{
					if ((r == 4))
					{
						StartCoroutine(simula_linha1());
						StartCoroutine(simula_linha2());
						StartCoroutine(simula_linha3());
					}
					else
					{
						if ((r == 5))
						{
							StartCoroutine(simula_linha2());
							StartCoroutine(simula_linha3());
						}
						else
						{
							if ((r == 6))
							{
								StartCoroutine(simula_linha1());
								StartCoroutine(simula_linha3());
							}
							else
							{
								if ((r == 7))
								{
									StartCoroutine(simula_linha1());
									StartCoroutine(simula_linha2());
								}
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Passes fixed values to card 1's check, one every 0.667 s.
	/// </summary>
	public virtual IEnumerator simula_linha1()
	{
		cart_script1.check(1);
		yield return new WaitForSeconds(0.667f);
		cart_script1.check(2);
		yield return new WaitForSeconds(0.667f);
		cart_script1.check(3);
		yield return new WaitForSeconds(0.667f);
		cart_script1.check(4);
		yield return new WaitForSeconds(0.667f);
		cart_script1.check(5);
	}
	
	public virtual IEnumerator simula_linha2()
	{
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
	
	public virtual IEnumerator simula_linha3()
	{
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
	
	/// <summary>
	/// Main draw coroutine. It gets the ball order for this stake and card count from the manager,
	/// then checks 33 balls on the active cards one at a time, with a clone for each. Afterwards it
	/// evaluates prizes, syncs the cards and re-enables Joga.
	/// </summary>
	public virtual IEnumerator sortea()
	{
		desableButton();
		bolas = raffleManager.StartRaffle(ValorAposta, cartelas).ToArray();

		// Uses the same jackpot rule as somaAposta: 4 cards and a bet above 2.
		if (cartelas == 4 && aposta > 2){
			cart_script1.desativaAcumulado(true);
			cart_script2.desativaAcumulado(true);
			cart_script3.desativaAcumulado(true);
			cart_script4.desativaAcumulado(true);
		}

		// Joga returns early until this draw finishes.
		podeJogar = false;
		txtPremio.text = "Boa Sorte";
		bolao.SetActive(true);
		vez = 0;
		sorteadas = 0;
		yield return new WaitForSeconds(0.01f);
		while ((curBall < 33))
		{
			yield return typeof(WaitForFixedUpdate);
			// Waits while any card is playing a sound, so marks do not overlap.
			while ((cart_script1.anySound() || (cart_script2.anySound() || (cart_script3.anySound() || cart_script4.anySound()))))
			{
				yield return new WaitForSeconds(0.2f);
			}
			((Animator)(bolao.GetComponentInChildren(typeof(Animator)))).SetInteger("state", bolas[curBall]);
			if ((cart1a))
			{
				cart_script1.check(bolas[curBall]);
			}
			if ((cart2a))
			{
				cart_script2.check(bolas[curBall]);
			}
			if ((cart3a))
			{
				cart_script3.check(bolas[curBall]);
			}
			if ((cart4a))
			{
				cart_script4.check(bolas[curBall]);
			}
			// From the 31st ball on, each card's desativaAcumulado is called with false.
			if ((sorteadas == 30))
			{
				cart_script1.desativaAcumulado(false);
				cart_script2.desativaAcumulado(false);
				cart_script3.desativaAcumulado(false);
				cart_script4.desativaAcumulado(false);
				yield return new WaitForSeconds(0.1f);
			}
			doClone((bolas[curBall]).ToString());
			curBall = (curBall + 1);
			// Gap between balls: 0.03 s in turbo, 0.15 s otherwise.
			if ((turbo))
			{
				yield return new WaitForSeconds(0.03f);
			}
			else
			{
				yield return new WaitForSeconds(0.15f);
			}
			sorteadas = (sorteadas + 1);
		}
		StartCoroutine(check_Premio());
		yield return new WaitForSeconds(1f);
		sync();
		podeJogar = true;
		// Turbo is cleared here, so it lasts one round.
		turbo = false;
	}
	
	public virtual void sync()
	{
		if ((cart1a))
		{
			cart_script1.sync();
		}
		if ((cart2a))
		{
			cart_script2.sync();
		}
		if ((cart3a))
		{
			cart_script3.sync();
		}
		if ((cart4a))
		{
			cart_script4.sync();
		}
	}
	
	/// <summary>
	/// Buys one extra ball. The price is computed first, and the prize counts toward what is
	/// affordable: 5 credits plus a 20 prize covers a price of 12.
	/// </summary>
	public virtual IEnumerator doExtra()
	{
		if (anular)
		{
			yield break;
		}
		extraPrice();
		if ((creditos + premio < Price))
		{
			getCreditsPopup.TitleToShow = GetCreditsPopup.Title.InsufficientCredits;
			getCreditsPopup.RegisterToShow();
		}
		// sorteadas grows even when nothing is bought, which keeps check_Premio from reopening the
		// offer.
		sorteadas++;
		// curBall + 1 < 42 allows indices 33 to 40, eight extras for the eight extraPos slots.
		if ((temExtra && ((curBall + 1) < 42) && (Price <= (creditos + premio))))
		{
			sndExtra.Play();
			creditos = (creditos - Price);
			// The extra's price also feeds the jackpot; a free extra adds nothing.
			SetAcumulado(Price);
			dbase.SetCredito(creditos);
			// The manager supplies the extra ball for this price, and it is written into bolas at
			// the current index.
			bolas[curBall] = raffleManager.RaffleExtra(Price);
			if ((Price == 0))
			{
				StartCoroutine(removeGratis());
			}
			// The animation stays in the slot for 1 s before the ball is shown there.
			clone = (GameObject)Instantiate(animExtra, extraPos[extraI].position, 
						extraPos[extraI].rotation);
			clone.tag = "clone";
			yield return new WaitForSeconds(1);
			clone.SetActive(false);
			((Animator)(bolao.GetComponentInChildren(typeof(Animator)))).SetInteger("state",
						bolas[curBall]);
			clone = (GameObject)Instantiate(bola, extraPos[extraI].position, 
						extraPos[extraI].rotation);
			((myPathSilver)(clone.GetComponent("myPathSilver"))).setCor(bolas[curBall]);
			clone.tag = "clone";
			extraI = (extraI + 1);
			if ((cart1a))
			{
				cart_script1.check(bolas[curBall]);
			}
			if ((cart2a))
			{
				cart_script2.check(bolas[curBall]);
			}
			if ((cart3a))
			{
				cart_script3.check(bolas[curBall]);
			}
			if ((cart4a))
			{
				cart_script4.check(bolas[curBall]);
			}
			curBall = (curBall + 1);
			StartCoroutine(check_Premio());
		}
		// After the eighth extra (curBall 41), the phase closes and the buttons return to normal.
		if ((curBall == 41))
		{
			temExtra = false;
			cancelaCompra = false;
			txtPremio.text = "Aperte Jogar";
			txtTurbo.text = "Turbo";
			txtJoga.text = "Joga";
			enableButton();
		}
		yield return new WaitForSeconds(0.5f);
		// comprou is cleared only after this wait, so doExtra_Turbo ignores presses until a
		// purchase has finished.
		comprou = false;
		sync();
	}
	
	public virtual IEnumerator removeGratis()
	{
		temGratis = false;
		yield return new WaitForSeconds(0.3f);
		// Converts the ball index back to a slot: GratisPos 35 is slot 2.
		extraGratis[(GratisPos - 33)].SetActive(false);
	}
	
	public virtual void drawTexts()
	{
		if ((temExtra))
		{
			txtExtraPrice.text = extraPrice();
		}
		else
		{
			txtExtraPrice.text = string.Empty;
		}
		// The jackpot is shown rounded up: 1000.2 shows as 1001.
		int ac = (int)(Math.Ceiling(acumMin));
		txtAcumulado.text = ac.ToString();
	}
	
	/// <summary>
	/// The extra is free when the free slot is the next ball. Otherwise the price is the sum of
	/// valorExtra over all four cards times the bet, with a floor of one bet. Example: sum 5 and
	/// bet 2 gives 10; sum 0 with bet 2 gives 2.
	/// </summary>
	public virtual string extraPrice()
	{
		int n;
		string rtn;
		if ((temGratis && (GratisPos == curBall)))
		{
			Price = 0;
			eg.SetActive(true);
			rtn = "0";
		}
		else
		{
			eg.SetActive(false);
			n = (((cart_script1.valorExtra() + cart_script2.valorExtra()) + cart_script3.valorExtra()) 
			    + cart_script4.valorExtra());
			n = (n*aposta);
			if ((n <= 0))
			{
				n = aposta;
			}
			Price = n;
			rtn = n.ToString();
		}
		return rtn;
	}
	
	public virtual void daGratis()
	{
		int pos;
		// Random.Range(1, 10) returns 1 to 9, so values 6 to 9, four out of nine, give a free
		// extra.
		if ((UnityEngine.Random.Range(1, 10) > 5))
		{
			pos = UnityEngine.Random.Range(0, 7);
			extraGratis[pos].SetActive(true);
			temGratis = true;
			GratisPos = (33 + pos);
		}
	}
	
	/// <summary>
	/// Sets the prize to the summed card wins times the bet, e.g. wins of 5 with bet 3 give 15.
	/// When a card offers an extra at exactly 33 balls outside auto mode, it opens the extra phase.
	/// Later calls from doExtra only update the prize, because sorteadas is then above 33.
	/// </summary>
	public virtual IEnumerator check_Premio()
	{
		int pg = (((cart_script1.Ganho() + cart_script2.Ganho()) 
					+ cart_script3.Ganho()) 
					+ cart_script4.Ganho());
		premio = (pg*aposta);
		if ((premio > 0))
		{
			txtPremio.text = ("Premio: " + premio.ToString());
		}
		if ((((cart_script1.temExtra() || cart_script2.temExtra()) 
					|| cart_script3.temExtra()) || cart_script4.temExtra()))
		{
			if ((!modoAuto && (sorteadas == 33)))
			{
				// The shrink animation, the decline flag and the free-extra roll happen once, when
				// the offer first opens.
				if ((!temGratis && (sorteadas == 33)))
				{
					sndAbreExtra.Play();
					int sc = 0;
					// Shrinks bolao in 30 steps of 0.01 in x and 0.011 in y; Reset restores the
					// scale.
					while ((sc < 30))
					{
						float escalaX = (bolao.transform.localScale.x - 0.01f);
						bolao.transform.localScale = new Vector3(escalaX, (bolao.transform.localScale.y), (bolao.transform.localScale.z));
						float escalaY = (bolao.transform.localScale.y - 0.011f);
						bolao.transform.localScale = new Vector3((bolao.transform.localScale.x), escalaY, (bolao.transform.localScale.z));
						yield return new WaitForSeconds(0.01f);
						sc++;
					}
					cancelaCompra = true;
					daGratis();
				}
				temExtra = true;
				desableButton();
				txtTurbo.text = "Extra";
				// Play now declines the offer and turbo buys, so both buttons are unlocked.
				txtJoga.text = "Cancela";
				btnJoga.GetComponent<UnityEngine.UI.Button>().interactable = true;
				btnTurbo.GetComponent<UnityEngine.UI.Button>().interactable = true;
				if ((temGratis && (GratisPos == curBall)))
				{
					eg.SetActive(true);
				}
				else
				{
					eg.SetActive(false);
				}
			}
		}
		else
		{
			temExtra = false;
			// With a prize, the buttons stay locked until Joga pays it.
			if ((premio == 0))
			{
				txtPremio.text = "Aperte Jogar";
				btnJoga.GetComponent<UnityEngine.UI.Button>().interactable = true;
				btnTurbo.GetComponent<UnityEngine.UI.Button>().interactable = true;
				enableButton();
			}
		}
		ligaExtra.SetActive(temExtra);
	}
	
	/// <summary>
	/// Deals four cards of 15 distinct numbers from the first 60 of the shuffled 1 to 90. Each card
	/// is sorted ascending for display, loaded into its card script and then handed to the raffle
	/// manager.
	/// </summary>
	public virtual IEnumerator setNumeros()
	{	
		int[] embaralhados = new int[(90)];
		UnityScript.Lang.Array sorted = new UnityScript.Lang.Array();
		UnityScript.Lang.Array sorted2 = new UnityScript.Lang.Array();
		UnityScript.Lang.Array sorted3 = new UnityScript.Lang.Array();
		UnityScript.Lang.Array sorted4 = new UnityScript.Lang.Array();
		shuffle(numeros);
		yield return new WaitForSeconds(0.05f);
		for (int n = 0; (n < 90); n++)
		{
			embaralhados[n] = numeros[n];
		}
		for (int i = 0; (i < 15); i++)
		{
			sorted[i] = embaralhados[i];
			sorted2[i] = embaralhados[(i + 15)];
			sorted3[i] = embaralhados[(i + 30)];
			sorted4[i] = embaralhados[(i + 45)];
			bolas[i] = embaralhados[i];
			bolas[(i + 15)] = embaralhados[(i + 15)];
			bolas[(i + 30)] = embaralhados[(i + 30)];
			bolas[(i + 45)] = embaralhados[(i + 45)];
		}
		shuffle(bolas);
		sorted.Sort();
		sorted2.Sort();
		sorted3.Sort();
		sorted4.Sort();
		
		for (int i = 0; (i < 15); i++)
		{
			cart_script1.setNum(i, ((int)(sorted[i])));
			cart_script2.setNum(i, ((int)(sorted2[i])));
			cart_script3.setNum(i, ((int)(sorted3[i])));
			cart_script4.setNum(i, ((int)(sorted4[i])));
		}
		cart_script1.Reset();
		cart_script2.Reset();
		cart_script3.Reset();
		cart_script4.Reset();
		
		// Cleared first, so the manager gets exactly the four current cards.
		cards.Clear();
		cards.Add(ArrayToIntList(sorted));
		cards.Add(ArrayToIntList(sorted2));
		cards.Add(ArrayToIntList(sorted3));
		cards.Add(ArrayToIntList(sorted4));
		raffleManager.SetCards(cards);
	}
	
	public virtual List<int> ArrayToIntList(UnityScript.Lang.Array array)
	{
		
		List<int> intList = new List<int>();
		
		for (int i = 0; i < (array).Count; i++){
			intList.Add((int)array[i]);
		}
		
		return intList;
	}
	
	/// <summary>
	/// Fisher-Yates shuffle in place: slot i swaps with a random index in [i, Length), since
	/// Random.Range with ints excludes the upper bound. An empty array is left untouched.
	/// </summary>
	public virtual void shuffle(int[] valores)
	{
		int i = default(int);
		for (; (i < (valores).Length); i++)
		{
			int tmp = valores[i];
			int j = UnityEngine.Random.Range(i, (valores).Length);
			valores[i] = valores[j];
			valores[j] = tmp;
		}
	}
	
	/// <summary>
	/// Pays any pending prize and reports the round as finished before opening the menu.
	/// </summary>
	public virtual void btMenu()
	{
		StartCoroutine(paga());
		raffleManager.FinishGame();
		showMenu();
	}
	
	/// <summary>
	/// New cards are dealt only between rounds. On a board left from a finished round, Reset first
	/// clears Jogou and temExtra, so the same press deals at once.
	/// </summary>
	public virtual void btTroca()
	{
		if (modoAuto)
		{
			return;
		}
		if (!limpo)
		{
			Reset();
		}
		if ((!Jogou && !temExtra && !modoAuto))
		{
			StartCoroutine(setNumeros());
		}
	}
	
	public virtual void btAposta()
	{
		if (!limpo)
		{
			Reset();
		}
		if ((!Jogou && !temExtra && !modoAuto))
		{
			Aposta();
		}
	}
	
	public virtual void btTurbo()
	{
		doExtra_Turbo();
	}
	
	/// <summary>
	/// The turbo button doubles as the extra-buy button: during an offer it buys, otherwise it
	/// starts a turbo round on a fresh board or acts as plain play mid-round, for example to
	/// collect.
	/// </summary>
	public virtual void doExtra_Turbo()
	{
		if (comprou || anular) return;
		if ((temExtra && !comprou))
		{
			comprou = true;
			StartCoroutine(doExtra());
		}
		else
		{
			if ((!modoAuto && !temExtra))
			{
				txtJoga.text = "Joga";
				txtTurbo.text = "Turbo";
				if (!Jogou && limpo)
				{
					turbo = true;
					Joga();
				}
				else
				{
					if (Jogou && !limpo)
					{
						Joga();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Called every 0.3 s in auto mode; switching the label on and off makes it blink, and it
	/// schedules a delayed play when none is pending.
	/// </summary>
	public virtual void jogaAuto()
	{
		if ((txtAuto.text == string.Empty))
		{
			txtAuto.text = "Joga \nAuto";
		}
		else
		{
			txtAuto.text = string.Empty;
		}
		if (modoAuto && esperaAuto == null)
		{
			turbo = false;
			esperaAuto = StartCoroutine(atraso());
		}
	}
	
	/// <summary>
	/// Checks modoAuto again, since auto may have been switched off during the 2 s wait.
	/// </summary>
	public virtual IEnumerator atraso()
	{
		yield return new WaitForSeconds(2f);
		esperaAuto = null;
		if (modoAuto)
		{
			turbo = false;
			btJoga();
		}
	}
	
	/// <summary>
	/// Auto mode polls jogaAuto every 0.3 s. jogaAuto starts an atraso only when none is waiting,
	/// so one 2-second delayed press is pending at a time.
	/// </summary>
	public virtual void btAuto()
	{
		modoAuto = !(modoAuto);
		if ((modoAuto))
		{
			// The first play happens at once; the later ones come from jogaAuto.
			Joga();
			InvokeRepeating("jogaAuto", 0f, 0.3f);
		}
		else
		{
			// Locks the auto button when auto mode ends; enableButton unlocks it later.
			btnAuto.GetComponent<UnityEngine.UI.Button>().interactable = false;
			CancelInvoke("jogaAuto");
			if (esperaAuto != null)
			{
				StopCoroutine(esperaAuto);
				esperaAuto = null;
			}
			txtAuto.text = "Joga \nAuto";
		}
	}
	
	/// <summary>
	/// Puts the labels back after check_Premio changed them to Cancela and Extra.
	/// </summary>
	public virtual void btJoga()
	{
		Joga();
		txtJoga.text = "Joga";
		txtTurbo.text = "Turbo";
	}
	
	/// <summary>
	/// Looks up the "sndPainel" object by name and plays its clip once at the origin through
	/// PlayClipAtPoint.
	/// </summary>
	public virtual void playPainel()
	{
		AudioSource audioSource = (AudioSource)GameObject.Find("sndPainel").GetComponent(
				typeof(AudioSource));
		AudioSource.PlayClipAtPoint(audioSource.GetComponent<AudioSource>().clip, new Vector3(0, 0, 0));
	}
	
	public virtual void OnSetCredits(DatabaseHandler.OnSetCreditsEvent evt)
	{
		// Replaces the shown credit with the event value; it is not written to dbase here.
		creditos = evt.Value;
	}
}
