/*
 * Runs one table of a four-card ball-drawing game in a Unity scene. The player sets a bet
 * multiplier and chooses which cards are active, then pays credits, watches 33 balls drawn and
 * checked against each card, may buy extra balls, and is then paid. setNumeros deals the cards
 * from a shuffled pool of 1 to 90 and registers them with the raffle manager. Joga starts sortea,
 * which ends in check_Premio; that call either opens the extra-ball phase (served by doExtra
 * through btTurbo) or settles the round. Shared flags such as Jogou, pagando, temExtra, limpo and
 * podeJogar decide which button actions are accepted at each stage, while Database records
 * credits, stakes, payouts and the jackpot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;
using Math = System.Math;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[Serializable()]
public class NineBals : MonoBehaviour
{
	public GetCreditsPopup getCreditsPopup;
	public Text[] txtcAposta;
	public GameObject eg;
	public AudioSource sndBola;
	public Text[] txtPremios;
	public AudioSource sndExtra;
	public AudioSource sndAbreExtra;
	/// <summary>
	/// Cleared while sortea is drawing. It is set again when the draw ends, or in check_Premio when
	/// nothing is pending, and Joga returns at once while it is false.
	/// </summary>
	private bool podeJogar;
	/// <summary>
	/// somaAposta uses only entries 1 and 2 for the middle and top prize labels; the smallest label
	/// uses a literal 4.
	/// </summary>
	public int[] premios = { 4, 100, 1000 };
	public double acumMin;
	public Database dbase;
	public DataContainer es;
	public DataContainer2 es2;
	public double acupor;
	public double eFix;
	public int waiter;
	public bool cart1a;
	public bool cart2a;
	public bool cart3a;
	public bool cart4a;
	/// <summary>
	/// Dynamic arrays filled with one card's 15 numbers in setNumeros, sorted ascending, then
	/// unboxed into cards.
	/// </summary>
	public Array sorted = new Array();
	public Array sorted2 = new Array();
	public Array sorted3 = new Array();
	public Array sorted4 = new Array();
	public Animator cor;
	public bool abrindo;
	public bool anular;
	public GameObject Cartela1;
	public GameObject Cartela2;
	public GameObject Cartela3;
	public GameObject Cartela4;
	public GameObject e_painel;
	public bool firstExtra;
	public cartelaNine cart_script1;
	public cartelaNine cart_script2;
	public cartelaNine cart_script3;
	public cartelaNine cart_script4;
	/// <summary>
	/// Index into bolas of the next ball to reveal: 0 to 32 during the main draw, and up to 42 once
	/// extras are bought.
	/// </summary>
	public int curBall = 0;
	public int curAposta = 1;
	/// <summary>
	/// Holds the drawn sequence; sortea replaces it with the raffle manager's list for the round.
	/// </summary>
	public int[] bolas = new int[60];
	public int[] numCartela = new int[60];
	/// <summary>
	/// Pool of numbers to deal from; Start fills it with 1 to 90, and both Reset and setNumeros
	/// reshuffle it.
	/// </summary>
	public int[] numeros = new int[90];
	public bool limpo = false;
	public GameObject bola;
	public GameObject bola2;
	public GameObject bola3;
	public float pnx;
	public bool pagando;
	public GameObject bar;
	public bool Jogou;
	public bool modoAuto;
	public GameObject clone;
	public GameObject bolasFrame;
	/// <summary>
	/// Flips between 0 and 1 on every revealed ball so that doClone alternates between the bola and
	/// bola2 prefabs.
	/// </summary>
	public int vez;
	public bool painel_aberto;
	public GameObject divider;
	public int aposta = 1;
	/// <summary>
	/// Count of active cards, kept between 1 and 4 by onClick.
	/// </summary>
	public int cartelas = 4;
	public int ValorAposta;
	public int premio;
	public GameObject portaAcumulado;
	public GameObject fundo1;
	public GameObject fundo2;
	public GameObject fundo3;
	public GameObject fundo4;
	public Text txtAposta;
	public Text txtPremio;
	public Text txtCredito;
	public Text txtValor;
	public bool temExtra;
	public Text txtAcumulado;
	public int creditos;
	public GameObject[] extraGratis;
	public bool temGratis;
	public int GratisPos;
	public int Price;
	public GameObject bolao;
	public bool turbo;
	public Text txtJoga;
	public Text txtTurbo;
	public Text txtAuto;
	public int sorteadas;
	public Transform[] extraPos;
	/// <summary>
	/// While 0, clones are placed along the normal row; from the fourth extra ball on it is a
	/// 1-based index into extraPos.
	/// </summary>
	public int extraI;
	public RaffleManager raffleManager;
	/// <summary>
	/// Four lists of 15 ascending numbers, one per card, handed to the raffle manager in
	/// setNumeros.
	/// </summary>
	public List<List<int>> cards = new List<List<int>>();
	public GameObject btnJoga;
	public GameObject btnTurbo;
	public GameObject btnAposta;
	public GameObject btnTroca;
	public GameObject btnAuto;
	public GameObject btnMenu;
	/// <summary>
	/// Set while an extra-ball purchase is running, so presses during its 0.5 s wait are ignored.
	/// </summary>
	public bool comprou;
	/// <summary>
	/// Handle of the pending atraso coroutine; null means no delayed auto play is queued.
	/// </summary>
	private Coroutine esperaAuto;

	/// <summary>
	/// Cycles the multiplier from 1 up to 10 and then back to 1, then refreshes totals and labels.
	/// </summary>
	public new virtual void Aposta()
	{
		if (aposta < 10)
		{
			aposta += 1;
		}
		else
		{
			aposta = 1;
		}
		somaAposta();
		return;
	}

	public virtual void showMenu()
	{
		SceneManager.LoadSceneAsync("GameMenu");
		return;
	}

	public virtual void somaAposta()
	{
		// Stake is multiplier times active cards; for example, aposta 3 with 4 cards costs 12
		// credits.
		ValorAposta = aposta*cartelas;
		var premioMenor = 4*aposta;
		var premioMedio = premios[1]*aposta;
		var premioMaior = premios[2]*aposta;
		// With the default premios and aposta 3, the labels read 3.000, 300 and 12, because the
		// comma thousands separator is swapped for a dot.
		txtPremios[0].text = premioMaior.ToString("n0").Replace(",", ".");
		txtPremios[1].text = premioMedio.ToString("n0").Replace(",", ".");
		txtPremios[2].text = premioMenor.ToString("n0").Replace(",", ".");
		txtAposta.text = "Aposta";
		txtValor.text = ValorAposta.ToString();
		// The jackpot applies only with all four cards active and a multiplier of 3 or more;
		// semAcumulado is the opposite of that.
		var semAcumulado = !(cartelas == 4 && aposta > 2);
		portaAcumulado.SetActive(semAcumulado);
		divider.SetActive(!semAcumulado);
		raffleManager.AccumulatedActive = !semAcumulado;
		cart_script1.desativaAcumulado(!semAcumulado);
		cart_script2.desativaAcumulado(!semAcumulado);
		cart_script3.desativaAcumulado(!semAcumulado);
		cart_script4.desativaAcumulado(!semAcumulado);
		{
			for (var i = 0; i < txtcAposta.Length; i++)
			{
				txtcAposta[i].text = aposta.ToString();
			}
		}
		return;
	}

	public virtual void onClick(GameObject car)
	{
		// Card changes are refused in auto mode, while the bet button is locked (during a round),
		// or in an extra phase after play.
		if (temExtra && Jogou || modoAuto || !btnAposta.GetComponent<Button>().interactable)
		{
			return;
		}
		var nome = car.name;
		if (nome == "cartelaNine1")
		{
			// Hiding a card shows its placeholder, but the last active card can never be removed.
			if (cartelas > 1)
			{
				fundo1.SetActive(true);
				car.SetActive(false);
				cart1a = false;
				cartelas -= 1;
				somaAposta();
			}
		}
		else if (nome == "cartelaNine2")
		{
			if (cartelas > 1)
			{
				fundo2.SetActive(true);
				car.SetActive(false);
				cart2a = false;
				cartelas -= 1;
				somaAposta();
			}
		}
		else if (nome == "cartelaNine3")
		{
			if (cartelas > 1)
			{
				fundo3.SetActive(true);
				car.SetActive(false);
				cart3a = false;
				cartelas -= 1;
				somaAposta();
			}
		}
		else if (nome == "cartelaNine4")
		{
			if (cartelas > 1)
			{
				car.SetActive(false);
				fundo4.SetActive(true);
				cart4a = false;
				cartelas -= 1;
				somaAposta();
			}
		}
		else if (nome == "fundo1")
		{
			// Clicking a placeholder brings its card back and raises the count.
			fundo1.SetActive(false);
			Cartela1.SetActive(true);
			cart1a = true;
			cartelas += 1;
		}
		else if (nome == "fundo2")
		{
			fundo2.SetActive(false);
			Cartela2.SetActive(true);
			cart2a = true;
			cartelas += 1;
		}
		else if (nome == "fundo3")
		{
			fundo3.SetActive(false);
			Cartela3.SetActive(true);
			cart3a = true;
			cartelas += 1;
		}
		else if (nome == "fundo4")
		{
			car.SetActive(false);
			Cartela4.SetActive(true);
			cart4a = true;
			cartelas += 1;
		}
		// Runs for every click, even a name that matches no branch, so the labels are always
		// redrawn.
		somaAposta();
		return;
	}

	public virtual void SetAcumulado(int n)
	{
		double valor = n;
		// Adds acupor percent of n while the jackpot is below dbase.acum1max; for example, a stake
		// of 12 with acupor 5 adds 0.6.
		if (!(acumMin >= dbase.acum1max))
		{
			acumMin += valor/100f*acupor;
		}
		dbase.SetAcumulado(0, acumMin);
		raffleManager.AccumulatedReward = (int) acumMin;
		// The jackpot is rounded up, divided by the multiplier, then truncated; for example, 100.2
		// with aposta 3 gives 101/3, shown as 33.
		double porAposta = Math.Ceiling(acumMin)/aposta;
		cart_script1.setAcumulado((int) porAposta);
		cart_script2.setAcumulado((int) porAposta);
		cart_script3.setAcumulado((int) porAposta);
		cart_script4.setAcumulado((int) porAposta);
		return;
	}

	public virtual void GetDbValues()
	{
		// GetAdmin is called before acupor is read from dbase.
		dbase.GetAdmin();
		creditos = dbase.GetCredito();
		acumMin = dbase.GetAcumulado(0);
		acupor = dbase.acupor;
		raffleManager.AccumulatedReward = (int) acumMin;
	}

	public virtual void SetDbLeitura(int n, int n2)
	{
		dbase.SetLeitura(n, n2);
		return;
	}

	public virtual void SetDbValues()
	{
		dbase.SetCredito(creditos);
		return;
	}

	/// <summary>
	/// Builds the raffle manager, database and data containers, caches the card scripts, and starts
	/// with all four cards active and every placeholder and free-ball marker hidden.
	/// </summary>
	public virtual IEnumerator Start()
	{
		raffleManager = new NineBallsRaffleManager();
		variaveis.path = Application.persistentDataPath + "/entrada.xml";
		variaveis.path2 = Application.persistentDataPath + "/saidas.xml";
		podeJogar = true;
		dbase = new Database();
		GetDbValues();
		es = new DataContainer();
		es2 = new DataContainer2();
		cart_script1 = Cartela1.GetComponent("cartelaNine") as cartelaNine;
		cart_script2 = Cartela2.GetComponent("cartelaNine") as cartelaNine;
		cart_script3 = Cartela3.GetComponent("cartelaNine") as cartelaNine;
		cart_script4 = Cartela4.GetComponent("cartelaNine") as cartelaNine;
		cart1a = true;
		cart2a = true;
		cart3a = true;
		cart4a = true;
		fundo1.SetActive(false);
		fundo2.SetActive(false);
		fundo3.SetActive(false);
		fundo4.SetActive(false);
		bar.SetActive(false);
		for (var i = 0; i < 9; i++)
		{
			extraGratis[i].SetActive(false);
		}
		somaAposta();
		yield return new WaitForSeconds(0.1f);
		// setNumeros runs up to its 0.05 s wait immediately. In the meantime numeros is refilled
		// with 1 to 90 below and reshuffled by Reset, so the cards are dealt from that later
		// shuffle.
		StartCoroutine(setNumeros());
		// setNumeros later writes its 60 numbers into this new array.
		bolas = new int[60];
		numeros = new int[90];
		for (var i = 0; i < 90; i++)
		{
			numeros[i] = i + 1;
		}
		// Closed x position of the extras panel, which Reset restores after abrePainel slides it
		// open.
		pnx = e_painel.transform.position.x;
		Reset();
		
		yield break;
	}

	/// <summary>
	/// Spawns the visual ball with its animator state set to the ball number, parents it under
	/// bolasFrame, and nudges it 0.5 to the right.
	/// </summary>
	public virtual void doClone(string num)
	{
		// The first prefab is used when vez is 0 and also for the 31st and 32nd draws (sorteadas
		// 30 or 31).
		if (vez == 0 || sorteadas > 29 && sorteadas < 32)
		{
			clone = Instantiate(bola, bola.transform.position, bola.transform.rotation);
		}
		else if (vez == 1)
		{
			clone = Instantiate(bola2, bola2.transform.position, bola2.transform.rotation);
		}

		((Animator) clone.GetComponentInChildren(typeof(Animator))).SetInteger("state", int.Parse(num));
		clone.transform.SetParent(bolasFrame.transform);
		clone.transform.localScale = new Vector3(0.8f, 0.9f, 1);
		var novoX = clone.transform.position.x + 0.5f;
		var posicao = clone.transform.position;
		posicao.x = novoX;
		clone.transform.position = posicao;
		// Main-draw balls and the first three extras keep y and rotation frozen so physics only
		// slides them sideways; turbo gives them a tiny mass.
		if (extraI == 0)
		{
			((Rigidbody2D) clone.GetComponentInChildren(typeof(Rigidbody2D))).constraints = RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation;
			if (turbo)
			{
				((Rigidbody2D) clone.GetComponentInChildren(typeof(Rigidbody2D))).mass = 0.002f;
			}
		}
		else
		{
			{
				// Later extras are moved onto the extraPos slot chosen by extraI instead.
				var extraX = extraPos[extraI - 1].transform.position.x;
				var posX = clone.transform.position;
				posX.x = extraX;
				clone.transform.position = posX;
				var extraY = extraPos[extraI - 1].transform.position.y;
				var posY = clone.transform.position;
				posY.y = extraY;
				clone.transform.position = posY;
			}
		}
		// limpaClones finds and destroys the balls by this tag.
		clone.tag = "clone";
		clone.SetActive(true);
		return;
	}

	/// <summary>
	/// Returns the table to its pre-round state: reshuffles the pool, clears card marks and the
	/// extra and free flags, moves an opened panel back to pnx, hides free markers and removes
	/// clones. It does not redeal the cards; setNumeros does that.
	/// </summary>
	public virtual void Reset()
	{
		anular = false;
		bolao.SetActive(false);
		curBall = 0;
		shuffle(numeros);
		cart_script1.Reset();
		cart_script2.Reset();
		cart_script3.Reset();
		cart_script4.Reset();
		bar.SetActive(false);
		txtPremio.text = "Aperte Jogar";
		txtAposta.text = "Aposta";
		temExtra = false;
		temGratis = false;
		somaAposta();
		int i;
		if (painel_aberto)
		{
			var posicao = e_painel.transform.position;
			posicao.x = pnx;
			e_painel.transform.position = posicao;
		}
		for (i = 0; i < 9; i++)
		{
			extraGratis[i].SetActive(false);
		}
		temGratis = false;
		limpaClones();
		return;
	}

	/// <summary>
	/// Destroys every ball clone and zeroes the round counters; limpo then tells btTroca, btAposta
	/// and doExtra_Turbo that the table is cleared.
	/// </summary>
	public virtual void limpaClones()
	{
		{
			var clones = GameObject.FindGameObjectsWithTag("clone");
			for (var i = 0; i < clones.Length; i++)
			{
				Destroy(clones[i]);
			}
		}
		Jogou = false;
		btnJoga.GetComponent<Button>().interactable = true;
		btnTurbo.GetComponent<Button>().interactable = true;
		contanine.conta = 0;
		sorteadas = 0;
		vez = 0;
		painel_aberto = false;
		extraI = 0;
		eg.SetActive(false);
		limpo = true;
		return;
	}

	/// <summary>
	/// Handles Play according to state, and the order matters. A finished round that is not already
	/// being paid is first reported to the raffle manager. A pending prize is then paid instead of
	/// starting a round, and a new round starts only when no round, panel or counter is active and
	/// the stake fits the credits.
	/// </summary>
	public virtual void Joga()
	{
		Debug.Log("podeJogar " + podeJogar);
		Debug.Log("Jogou " + Jogou);
		Debug.Log("pagando " + pagando);
		Debug.Log("contanine.conta " + contanine.conta);
		Debug.Log("!painel_aberto " + !painel_aberto);
		if (!podeJogar)
		{
			return;
		}
		if (Jogou && !pagando)
		{
			raffleManager.FinishGame(premio);
		}
		if (premio > 0)
		{
			pagando = true;
			Jogou = true;
			StartCoroutine(paga());
			return;
		}
		if (pagando)
		{
			return;
		}
		if (ValorAposta <= creditos)
		{
			if (!Jogou && !painel_aberto && contanine.conta == 0)
			{
				Jogou = true;
				bolao.SetActive(true);
				// Credits are debited and the stake recorded before any ball is drawn, and the
				// stake also feeds the jackpot.
				creditos -= ValorAposta;
				dbase.SetAposta(ValorAposta);
				dbase.SetCredito(creditos);
				limpo = false;
				SetAcumulado(ValorAposta);
				StartCoroutine(sortea());
			}
			else if (sorteadas >= 33)
			{
				if (premio > 0)
				{
					StartCoroutine(paga());
				}
				else
				{
					Reset();
				}
			}
		}
		else if (!modoAuto)
		{
			// Without enough credits, only manual play shows the popup and resets; in auto mode
			// nothing happens.
			getCreditsPopup.TitleToShow = GetCreditsPopup.Title.InsufficientCredits;
			getCreditsPopup.RegisterToShow();
			Reset();
		}
		return;
	}

	public virtual IEnumerator paga()
	{
		if (premio > 0)
		{
			// If any card reports the jackpot as paid, the jackpot restarts from dbase.acum1ini.
			if (cart_script1.pagouAcumulado || cart_script2.pagouAcumulado || cart_script3.pagouAcumulado || cart_script4.pagouAcumulado)
			{
				dbase.ResetAcumulado();
				acumMin = dbase.acum1ini;
			}
			creditos += premio;
			dbase.SetCredito(creditos);
			dbase.SetGanho(premio);
			txtPremio.text = "Pago: " + premio.ToString();
			SetDbLeitura(3, premio);
			// The prize is zeroed before the wait, so a second call does nothing. anular blocks
			// extra purchases until Reset runs 1.5 s later.
			premio = 0;
			anular = true;
			yield return new WaitForSeconds(1.5f);
			pagando = false;
			Reset();
			enableButton();
		}
		
		
		yield break;
	}

	/// <summary>
	/// Each insert adds 4 credits and 100 to the unwritten entry total eFix. A new preFix chain
	/// starts only when none is counting, and later inserts restart the 33-step countdown, so quick
	/// inserts are written as one FixEntrada record.
	/// </summary>
	public virtual void poeCredito()
	{
		creditos += 4;
		eFix += 100;
		dbase.SetLeitura(0, 100);
		dbase.SetCredito(creditos);
		if (waiter <= 0)
		{
			waiter = 33;
			StartCoroutine(preFix());
		}
		else
		{
			waiter = 33;
		}
		return;
	}

	/// <summary>
	/// Each step waits about one frame, lowers waiter and starts a fresh chain through callPrefix.
	/// When waiter drops below 1, any unwritten total is saved and the chain ends.
	/// </summary>
	public virtual IEnumerator preFix()
	{
		if (waiter < 1)
		{
			if (!(eFix <= 0))
			{
				FixEntrada();
			}
			print("ja chamou essa merda: " + eFix);
			waiter = 0;
			yield break;
		}
		yield return new WaitForSeconds(0.001f);
		waiter -= 1;
		print("resta: " + waiter);
		callPrefix();
		
		yield break;
	}

	public virtual void callPrefix()
	{
		StartCoroutine(preFix());
		return;
	}

	/// <summary>
	/// Writes eFix with a pt-BR short date and time to the entry file path, then zeroes it so the
	/// same amount is not written twice.
	/// </summary>
	public virtual void FixEntrada()
	{
		var brCulture = System.Globalization.CultureInfo.CreateSpecificCulture("PT-BR");
		var data = DateTime.Now;
		var dtstr = data.ToString("d", brCulture) + " - " + data.ToString("t", brCulture);
		if (!(eFix <= 0))
		{
			es.setEntrada((int) eFix, dtstr, variaveis.path);
			eFix = 0;
		}
		return;
	}

	public new virtual void Update()
	{
		drawTexts();
		txtCredito.text = "Crédito " + creditos.ToString();
		return;
	}

	/// <summary>
	/// Slides the panel 1.2 units right in 12 steps of 0.1, about 0.01 s apart. It does nothing if
	/// the panel is already open, and abrindo makes sortea hold the next ball until the slide ends.
	/// </summary>
	public virtual IEnumerator abrePainel()
	{
		if (!painel_aberto)
		{
			sndAbreExtra.Play();
			abrindo = true;
			playPainel();
			var i = 0;
			while (i < 12)
			{
				var novoX = e_painel.transform.position.x + 0.1f;
				var posicao = e_painel.transform.position;
				posicao.x = novoX;
				e_painel.transform.position = posicao;
				yield return new WaitForSeconds(0.01f);
				i++;
			}
			painel_aberto = true;
			abrindo = false;
		}
		
		yield break;
	}

	/// <summary>
	/// Clears card 1, then replays one or more preset number sequences on card 1 only, picked at
	/// random.
	/// </summary>
	public virtual void simula()
	{
		cart_script1.Reset();
		var r = UnityEngine.Random.Range(1, 7);
		if (r == 1)
		{
			StartCoroutine(simula_linha1());
		}
		else if (r == 2)
		{
			StartCoroutine(simula_linha2());
		}
		else if (r == 3)
		{
			StartCoroutine(simula_linha3());
		}
		else if (r == 4)
		{
			StartCoroutine(simula_linha1());
			StartCoroutine(simula_linha2());
			StartCoroutine(simula_linha3());
		}
		else if (r == 5)
		{
			StartCoroutine(simula_linha2());
			StartCoroutine(simula_linha3());
		}
		else if (r == 6)
		{
			StartCoroutine(simula_linha1());
			StartCoroutine(simula_linha3());
		}
		else if (r == 7)
		{
			StartCoroutine(simula_linha1());
			StartCoroutine(simula_linha2());
		}
		return;
	}

	/// <summary>
	/// Marks five preset numbers on card 1, 0.667 s apart.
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
		
		yield break;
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
		
		yield break;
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
		
		yield break;
	}

	/// <summary>
	/// Draws a round. The whole sequence comes from the raffle manager up front, based on stake and
	/// card count, and balls are revealed one at a time until curBall reaches 33.
	/// </summary>
	public virtual IEnumerator sortea()
	{
		desableButton();
		bolas = raffleManager.StartRaffle(ValorAposta, cartelas).ToArray();
		if (cartelas == 4 && aposta > 2)
		{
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
		yield return new WaitForSeconds(0.01f);
		while (curBall < 33)
		{
			yield return typeof(WaitForFixedUpdate);
			// Holds each reveal until every card has finished playing its sounds.
			while (cart_script1.anySound() || cart_script2.anySound() || cart_script3.anySound() || cart_script4.anySound())
			{
				yield return new WaitForSeconds(0.2f);
			}
			((Animator) bolao.GetComponentInChildren(typeof(Animator))).SetInteger("state", bolas[curBall]);
			// Only active cards check the number.
			if (cart1a)
			{
				cart_script1.check(bolas[curBall]);
			}
			if (cart2a)
			{
				cart_script2.check(bolas[curBall]);
			}
			if (cart3a)
			{
				cart_script3.check(bolas[curBall]);
			}
			if (cart4a)
			{
				cart_script4.check(bolas[curBall]);
			}
			// After 30 balls the bar is shown, with a shorter pause in turbo.
			if (sorteadas == 30 && turbo)
			{
				yield return new WaitForSeconds(0.1f);
				bar.SetActive(true);
				yield return new WaitForSeconds(0.1f);
			}
			else if (sorteadas == 30)
			{
				yield return new WaitForSeconds(0.6f);
				bar.SetActive(true);
				yield return new WaitForSeconds(0.6f);
			}
			while (abrindo)
			{
				yield return new WaitForSeconds(0.1f);
			}
			doClone(bolas[curBall].ToString());
			if (vez == 0)
			{
				vez = 1;
			}
			else
			{
				vez = 0;
			}
			curBall += 1;
			if (turbo)
			{
				yield return new WaitForSeconds(0.001f);
			}
			else
			{
				yield return new WaitForSeconds(0.15f);
			}
			sorteadas += 1;
		}
		if (sorteadas > 30)
		{
			cart_script1.desativaAcumulado(false);
			cart_script2.desativaAcumulado(false);
			cart_script3.desativaAcumulado(false);
			cart_script4.desativaAcumulado(false);
			yield return new WaitForSeconds(0.1f);
		}
		// check_Premio runs here with 33 balls drawn, which is the state in which it can open the
		// extra-ball phase.
		check_Premio();
		btnJoga.GetComponent<Button>().interactable = true;
		btnTurbo.GetComponent<Button>().interactable = true;
		yield return new WaitForSeconds(0.5f);
		podeJogar = true;
		turbo = false;
		
		yield break;
	}

	/// <summary>
	/// Buys one extra ball, unless the table has been settled.
	/// </summary>
	public virtual IEnumerator doExtra()
	{
		if (anular)
		{
			yield break;
		}
		extraPrice();
		// The pending prize counts toward the price, but the popup shows whenever credits plus
		// prize fall short.
		if (creditos + premio < Price)
		{
			getCreditsPopup.TitleToShow = GetCreditsPopup.Title.InsufficientCredits;
			getCreditsPopup.RegisterToShow();
		}
		vez = 1;
		// Extras are allowed while curBall is 41 or lower, so at most nine follow the 33 main
		// balls.
		if (temExtra && curBall + 1 < 43 && Price <= creditos + premio)
		{
			sorteadas += 1;
			sndExtra.Play();
			// The number comes from the raffle manager for this price; the price is debited, fed
			// into the jackpot and recorded.
			bolas[curBall] = raffleManager.RaffleExtra(Price);
			((Animator) bolao.GetComponentInChildren(typeof(Animator))).SetInteger("state", bolas[curBall]);
			creditos -= Price;
			SetAcumulado(Price);
			dbase.SetAposta(Price);
			dbase.SetCredito(creditos);
			vez = 1;
			// sorteadas passes 36 on the fourth extra, which is then placed at extraPos[0], the
			// fifth at extraPos[1], and so on.
			if (sorteadas > 36)
			{
				extraI += 1;
			}
			else
			{
				extraI = 0;
			}
			doClone(bolas[curBall].ToString());
			if (cart1a)
			{
				cart_script1.check(bolas[curBall]);
			}
			if (cart2a)
			{
				cart_script2.check(bolas[curBall]);
			}
			if (cart3a)
			{
				cart_script3.check(bolas[curBall]);
			}
			if (cart4a)
			{
				cart_script4.check(bolas[curBall]);
			}
			// A price of 0 means the free ball was used, so its marker is hidden.
			if (Price == 0)
			{
				StartCoroutine(removeGratis());
			}
			curBall += 1;
			check_Premio();
		}
		// After the ninth extra, the phase closes and the labels and buttons return to normal.
		if (curBall == 42)
		{
			temExtra = false;
			txtAposta.text = "Aposta";
			txtPremio.text = "Aperte Jogar";
			txtTurbo.text = "Turbo";
			txtJoga.text = "Joga";
			enableButton();
		}
		yield return new WaitForSeconds(0.5f);
		comprou = false;
		
		yield break;
	}

	public virtual IEnumerator removeGratis()
	{
		temGratis = false;
		yield return new WaitForSeconds(0.3f);
		// GratisPos runs from 33 to 40, so this maps it to marker index 0 to 7.
		extraGratis[GratisPos - 33].SetActive(false);
		
		yield break;
	}

	/// <summary>
	/// Called every frame from Update; during extras it also calls extraPrice, which updates Price
	/// and the free marker.
	/// </summary>
	public virtual void drawTexts()
	{
		if (temExtra)
		{
			txtValor.text = extraPrice();
		}
		else
		{
			txtValor.text = ValorAposta.ToString();
		}
		{
			var ac = (int) Math.Ceiling(acumMin);
			txtAcumulado.text = ac.ToString();
		}
		return;
	}

	public virtual string extraPrice()
	{
		int n;
		string rtn;
		// The ball is free when the next ball index equals the chosen free position.
		if (temGratis && GratisPos == curBall)
		{
			Price = 0;
			eg.SetActive(true);
			rtn = "0";
		}
		else
		{
			eg.SetActive(false);
			// Otherwise the price is the summed card extra values times the multiplier, with
			// aposta as the minimum; for example, 2+0+5+0 with aposta 3 costs 21, and all zeros
			// cost 3.
			n = cart_script1.valorExtra() + cart_script2.valorExtra() + cart_script3.valorExtra() + cart_script4.valorExtra();
			n *= aposta;
			if (n <= 0)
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
		// Half the time a free extra is placed at a random index from 33 to 40.
		temGratis = Random.value < 0.5f;
		if (temGratis)
		{
			GratisPos = Random.Range(33, 41);
			extraGratis[GratisPos - 33].SetActive(true);
		}
		return;
	}

	public virtual void check_Premio()
	{
		var ganhos = cart_script1.Ganho() + cart_script2.Ganho() + cart_script3.Ganho() + cart_script4.Ganho();
		// For example, card wins of 4+0+100+0 with aposta 2 give a prize of 208.
		premio = ganhos*aposta;
		if (premio > 0)
		{
			txtPremio.text = "Premio: " + premio.ToString();
		}
		var algumExtra = cart_script1.temExtra() || cart_script2.temExtra() || cart_script3.temExtra() || cart_script4.temExtra();
		if (algumExtra)
		{
			// The extra phase can open only with exactly 33 balls drawn and outside auto mode;
			// later calls from doExtra leave temExtra set while any card still has an extra.
			if (!modoAuto && sorteadas == 33)
			{
				if (!temGratis && sorteadas == 33)
				{
					daGratis();
				}
				temExtra = true;
				desableButton();
				txtTurbo.text = "Extra";
				txtJoga.text = "Cancela";
				btnJoga.GetComponent<Button>().interactable = true;
				btnTurbo.GetComponent<Button>().interactable = true;
				if (temGratis && GratisPos == curBall)
				{
					eg.SetActive(true);
				}
				else
				{
					eg.SetActive(false);
				}
				txtAposta.text = "Bola Extra";
				if (contanine.conta == 63)
				{
					firstExtra = true;
				}
			}
		}
		else
		{
			temExtra = false;
			txtAposta.text = "Aposta";
			// With no extras wanted and no prize, the round ends and play is allowed again.
			if (premio == 0)
			{
				txtPremio.text = "Aperte Jogar";
				enableButton();
				podeJogar = true;
			}
		}
		// The 36th drawn ball opens the extras panel.
		if (sorteadas == 36)
		{
			StartCoroutine(abrePainel());
		}
		return;
	}

	public virtual void desableButton()
	{
		// Play and Turbo lock only after a round has started; Auto stays usable in auto mode so
		// the player can stop it.
		if (Jogou)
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
		return;
	}

	public virtual void enableButton()
	{
		btnAuto.GetComponent<Button>().interactable = true;
		// In auto mode only Auto is re-enabled; bet and card changes stay locked.
		if (modoAuto)
		{
			return;
		}
		btnAposta.GetComponent<Button>().interactable = true;
		btnTroca.GetComponent<Button>().interactable = true;
		return;
	}

	/// <summary>
	/// Deals four cards from the first 60 numbers of the shuffled pool in slices of 15, so no
	/// number repeats across cards. Each card is sorted for display, the card scripts receive their
	/// numbers and clear their marks, and the raffle manager gets the cards.
	/// </summary>
	public virtual IEnumerator setNumeros()
	{
		sorted.Clear();
		sorted2.Clear();
		sorted3.Clear();
		sorted4.Clear();
		shuffle(numeros);
		yield return new WaitForSeconds(0.05f);
		{
			for (var n = 0; n < 60; n++)
			{
				numCartela[n] = numeros[n];
			}
		}
		{
			for (var i = 0; i < 15; i++)
			{
				sorted[i] = numCartela[i];
				sorted2[i] = numCartela[i + 15];
				sorted3[i] = numCartela[i + 30];
				sorted4[i] = numCartela[i + 45];
				bolas[i] = numCartela[i];
				bolas[i + 15] = numCartela[i + 15];
				bolas[i + 30] = numCartela[i + 30];
				bolas[i + 45] = numCartela[i + 45];
			}
		}
		// bolas receives the same 60 numbers shuffled, although sortea replaces it with the raffle
		// manager's sequence.
		shuffle(bolas);
		sorted.Sort();
		sorted2.Sort();
		sorted3.Sort();
		sorted4.Sort();
		{
			for (var i = 0; i < 15; i++)
			{
				cart_script1.setNum(i, RuntimeServices.UnboxInt32(sorted[i]));
				cart_script2.setNum(i, RuntimeServices.UnboxInt32(sorted2[i]));
				cart_script3.setNum(i, RuntimeServices.UnboxInt32(sorted3[i]));
				cart_script4.setNum(i, RuntimeServices.UnboxInt32(sorted4[i]));
			}
		}
		cart_script1.Reset();
		cart_script2.Reset();
		cart_script3.Reset();
		cart_script4.Reset();
		cards.Clear();
		cards.Add(ArrayToIntList(sorted));
		cards.Add(ArrayToIntList(sorted2));
		cards.Add(ArrayToIntList(sorted3));
		cards.Add(ArrayToIntList(sorted4));
		raffleManager.SetCards(cards);
		
		yield break;
	}

	/// <summary>
	/// Unboxes each element as an int, so the array must hold only ints.
	/// </summary>
	public virtual List<int> ArrayToIntList(Array array)
	{
		var intList = new List<int>();
		for (var i = 0; i < array.Count; ++i)
		{
			intList.Add(RuntimeServices.UnboxInt32(array[i]));
		}
		return intList;
	}

	/// <summary>
	/// Fisher-Yates shuffle in place; the integer Random.Range excludes its maximum, so j runs from
	/// 0 to i.
	/// </summary>
	public static void shuffle(int[] arr)
	{
		for (var i = arr.Length - 1; i > 0; i--)
		{
			var j = Random.Range(0, i + 1);
			var tmp = arr[i];
			arr[i] = arr[j];
			arr[j] = tmp;
		}
		
	}

	public static void shuffleArray(Array arr)
	{
		for (var i = arr.length - 1; i > 0; i--)
		{
			var j = Random.Range(0, i + 1);
			var tmp = arr[i];
			arr[i] = arr[j];
			arr[j] = tmp;
		}
	}

	/// <summary>
	/// Pays any pending prize, then tells the raffle manager the game is finished.
	/// </summary>
	public virtual void btMenu()
	{
		StartCoroutine(paga());
		raffleManager.FinishGame();
		return;
	}

	public virtual void btTroca()
	{
		if (modoAuto)
		{
			return;
		}
		// A finished table is cleared first, and a redeal happens only between rounds and outside
		// auto mode.
		if (!limpo)
		{
			Reset();
		}
		if (!Jogou && !temExtra && !modoAuto)
		{
			StartCoroutine(setNumeros());
		}
		return;
	}

	public virtual void btAposta()
	{
		if (!limpo)
		{
			Reset();
		}
		if (!Jogou && !temExtra && !modoAuto)
		{
			Aposta();
		}
		return;
	}

	public virtual void btTurbo()
	{
		doExtra_Turbo();
		return;
	}

	/// <summary>
	/// Turbo doubles as the Extra button during the extra phase. Otherwise, a cleared table starts
	/// a turbo round, and a drawn but unsettled round goes through Joga to be paid or cleared.
	/// </summary>
	public virtual void doExtra_Turbo()
	{
		if (comprou || anular)
		{
			return;
		}
		if (temExtra && !comprou)
		{
			comprou = true;
			StartCoroutine(doExtra());
		}
		else if (!modoAuto && !temExtra)
		{
			txtJoga.text = "Joga";
			txtTurbo.text = "Turbo";
			if (!Jogou && limpo)
			{
				turbo = true;
				Joga();
			}
			else if (Jogou && !limpo)
			{
				Joga();
			}
		}
		return;
	}

	/// <summary>
	/// Invoked every 0.3 s in auto mode; it blinks the label and queues at most one delayed Play.
	/// </summary>
	public virtual void jogaAuto()
	{
		if (txtAuto.text == string.Empty)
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
		return;
	}

	/// <summary>
	/// After 2 s it clears the handle and presses Play if auto mode is still on.
	/// </summary>
	public virtual IEnumerator atraso()
	{
		yield return new WaitForSeconds(2);
		esperaAuto = null;
		if (modoAuto)
		{
			turbo = false;
			btJoga();
		}
		
		yield break;
	}

	public virtual void btAuto()
	{
		// Turning auto on plays at once and starts the repeating loop; turning it off stops the
		// loop and any queued Play, and locks Auto until enableButton.
		modoAuto = !modoAuto;
		if (modoAuto)
		{
			Joga();
			InvokeRepeating("jogaAuto", 0, 0.3f);
		}
		else
		{
			btnAuto.GetComponent<Button>().interactable = false;
			CancelInvoke("jogaAuto");
			if (esperaAuto != null)
			{
				StopCoroutine(esperaAuto);
				esperaAuto = null;
			}
			txtAuto.text = "Joga \nAuto";
		}
		return;
	}

	public virtual void btJoga()
	{
		Joga();
		// Restores the labels that check_Premio swaps to Extra and Cancela.
		txtTurbo.text = "Turbo";
		txtJoga.text = "Joga";
		return;
	}

	public virtual void playPainel()
	{
		// Plays the clip of the scene object named sndPainel at the world origin.
		var snd = (AudioSource) GameObject.Find("sndPainel").GetComponent(typeof(AudioSource));
		AudioSource.PlayClipAtPoint(snd.GetComponent<AudioSource>().clip, new Vector3(0, 0, 0));
		return;
	}

	public new virtual void OnSetCredits(DatabaseHandler.OnSetCreditsEvent evt)
	{
		// Overwrites local credits with the value carried by the database event.
		creditos = evt.Value;
		return;
	}

	public new virtual void Main()
	{
		return;
	}
}
