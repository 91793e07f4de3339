/*
 * Runs a 90-number bingo game on four cards. setNumeros shuffles 1 to 90, gives each card 15
 * sorted numbers and passes them to raffleManager. joga takes the stake from credito, feeds the
 * jackpot and starts sortea, which gets the draw order from raffleManager and spawns one ball per
 * step through doClone until 33 balls are out. verExtra then either offers extra balls, which
 * cExtra and doExtra buy one at a time, or goes to doPagamento, which counts the prize into
 * credito and saves it. The flags limpar, naometoque, pagando and TemExtra decide what the Joga
 * button does, and reset must clear a finished round before joga can start another.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.UI;
using UnityScript.Lang;
using System;
using Array = UnityScript.Lang.Array;

[System.Serializable]
public class HotBingo : MonoBehaviour {
	public GetCreditsPopup getCreditsPopup;
	public Piao piao;
	public GameObject fundo1;
	public GameObject fundo2;
	public GameObject fundo3;
	public GameObject fundo4;
	public GameObject Cartela_1;
	public GameObject Cartela_2;
	public GameObject Cartela_3;
	public GameObject Cartela_4;
	public Text txtBola;
	public Text txte_price;
	public GameObject frameExtra;
	public GameObject btnJoga;
	public GameObject btnTurbo;
	public GameObject btnAposta;
	public GameObject btnTroca;
	public GameObject btnAuto;
	public GameObject btnMenu;
	public int comprou;
	public CultureInfo ci = CultureInfo.CreateSpecificCulture("PT-BR");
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
	public bool modoAuto;
	public GameObject clone;
	public GameObject bola1;
	public GameObject bola2;
	public GameObject bola3;
	public GameObject bola4;
	public GameObject bola5;
	public GameObject bola6;
	public GameObject bola7;
	public GameObject bola8;
	public GameObject bola9;
	public GameObject startPos;
	public myPathHot cScript;
	public Transform lastClone;
	/// <summary>
	/// Toggles between 0 and 1 on each doClone call, choosing which of the two ball sets and sides
	/// the next ball uses.
	/// </summary>
	public int vez;
	/// <summary>
	/// Number of balls drawn so far in the round; doClone uses it as the index of the next ball in
	/// bolas.
	/// </summary>
	public int sorteadas;
	/// <summary>
	/// True from the start of sortea until one second after verExtra is started, which keeps joga
	/// off its reset branch while balls are still falling.
	/// </summary>
	public bool naometoque;
	public bool novarodada;
	/// <summary>
	/// Draw order indexed by sorteadas: setNumeros fills the first 60 slots, and sortea and
	/// cancelaExtra replace the whole array with the list from raffleManager.
	/// </summary>
	public int[] bolas = new int[60];
	/// <summary>
	/// Holds 1 to 90 (filled in Start); shuffle reorders it in place each time setNumeros runs.
	/// </summary>
	public int[] numeros = new int[90];
	public GameObject globo;
	public GameObject boca;
	public GameObject bolao;
	public Animator bolaoAnim;
	public Animator cloneAnim;
	public Animator cloneAnim2;
	/// <summary>
	/// Set when sortea starts and cleared only by reset; while set, desableButton locks Joga and
	/// Turbo and joga takes the reset or cancel path.
	/// </summary>
	public bool limpar;
	public Transform fim;
	public Transform fim2;
	public Transform fim3;
	public Transform fim4;
	/// <summary>
	/// Makes sure each offer chain starts the repeating extraInf call and the beep only once.
	/// </summary>
	public bool invocou;
	/// <summary>
	/// X positions of fim to fim4 saved in Start, so that reset can move the markers back.
	/// </summary>
	public float posF;
	public float posF2;
	public float posF3;
	public float posF4;
	public GameObject extra;
	public Text txtAcumulado;
	public Text txtAposta;
	public CartelaHot Cartela1;
	public CartelaHot Cartela2;
	public CartelaHot Cartela3;
	public CartelaHot Cartela4;
	public int credito;
	public int aposta;
	public int valorAposta;
	/// <summary>
	/// Number of open cards, from 1 to 4; abre_fecha changes it and valorAposta is aposta times
	/// this count.
	/// </summary>
	public int cartelas = 4;
	public bool TemExtra;
	public GameObject[] Extras;
	/// <summary>
	/// Extras bought this round, from 0 to 9; it picks the Extras prefab and the compro flag for
	/// the next purchase.
	/// </summary>
	public int extracnt;
	public Text txtBingo;
	public Text txtDupla;
	public Text txtLinha;
	public Text txtCanto;
	public Text txtInfo;
	public Text txtCredito;
	/// <summary>
	/// True from the start of sortea until doPagamento ends; while set, numera, setAposta,
	/// atualizaAposta and abre_fecha do nothing.
	/// </summary>
	public bool pagando;
	public GameObject tampa;
	public Text txtJoga;
	public Text txtAuto;
	public Text txtTurbo;
	/// <summary>
	/// Running prize, the sum of each card's premio times aposta, recomputed after every ball.
	/// </summary>
	public int premio;
	public int premioPiao;
	public bool turbo;
	public AudioSource sndBola;
	public AudioSource sndExtra;
	public Transform extraFim1;
	public Transform extraFim2;
	public Transform extraFim3;
	public Transform extraFim4;
	public Transform extraFim5;
	public Transform extraFim6;
	public Transform extraFim7;
	public Transform extraFim8;
	public Transform extraFim9;
	public GameObject extraX1;
	public GameObject extraX2;
	public GameObject extraX3;
	public GameObject extraX4;
	public GameObject extraX5;
	public GameObject extraX6;
	public GameObject extraX7;
	public GameObject extraX8;
	public GameObject extraX9;
	public AudioSource beep;
	/// <summary>
	/// compro1 to compro9 mark which extra slots were bought; setCompra sets them, cancelaExtra
	/// fills only the unset ones and reset clears them.
	/// </summary>
	public bool compro1;
	public bool compro2;
	public bool compro3;
	public bool compro4;
	public bool compro5;
	public bool compro6;
	public bool compro7;
	public bool compro8;
	public bool compro9;

	public RaffleManager raffleManager;
	/// <summary>
	/// The four cards' sorted numbers in card order, as handed to raffleManager.SetCards.
	/// </summary>
	public List<List<int>> cards = new List<List<int>>();
	/// <summary>
	/// Set while a purchase in doExtra is pending, so a second press of Extra cannot buy again
	/// before it finishes.
	/// </summary>
	private bool comproux;
	/// <summary>
	/// Set by the first doPagamento of a round and cleared by sortea.
	/// </summary>
	private bool pagou;
	public Animator bola1anim;
	public Animator bola2anim;

	public virtual void cancelaExtra() {
		// The slots not bought show the balls that would have come next, taken from the full
		// raffled list after the extras bought: slot n at sorteadas-extracnt+n.
		bolas = this.raffleManager.GetAllRaffledNumbers().ToArray();

		myPathHot comp = null;
		extra.SetActive(true);
		int bni;
		if (!this.compro1) {
			bni = this.bolas[this.sorteadas - this.extracnt];
			// Unbought slots get their prefab at the slot's own extraFim position instead of
			// startPos, and the "clone" tag lets reset destroy them with the drawn balls.
			this.clone = Instantiate(this.Extras[0], this.extraFim1.position, this.extraFim1.rotation);
			comp = ((myPathHot) (this.clone.GetComponent("myPathHot")));
			comp.cor = bni;
			this.clone.tag = "clone";
			this.extraX1.SetActive(true);
		}
		if (!this.compro2) {
			bni = this.bolas[this.sorteadas - this.extracnt + 1];
			this.clone = Instantiate(this.Extras[1], this.extraFim2.position, this.extraFim2.rotation);
			comp = ((myPathHot) (this.clone.GetComponent("myPathHot")));
			comp.cor = bni;
			this.clone.tag = "clone";
			this.extraX2.SetActive(true);
		}
		if (!this.compro3) {
			bni = this.bolas[this.sorteadas - this.extracnt + 2];
			this.clone = Instantiate(this.Extras[2], this.extraFim3.position, this.extraFim3.rotation);
			comp = ((myPathHot) (this.clone.GetComponent("myPathHot")));
			comp.cor = bni;
			this.clone.tag = "clone";
			this.extraX3.SetActive(true);
		}
		if (!this.compro4) {
			bni = this.bolas[this.sorteadas - this.extracnt + 3];
			this.clone = Instantiate(this.Extras[3], this.extraFim4.position, this.extraFim4.rotation);
			comp = ((myPathHot) (this.clone.GetComponent("myPathHot")));
			comp.cor = bni;
			this.clone.tag = "clone";
			this.extraX4.SetActive(true);
		}
		if (!this.compro5) {
			bni = this.bolas[this.sorteadas - this.extracnt + 4];
			this.clone = Instantiate(this.Extras[4], this.extraFim5.position, this.extraFim5.rotation);
			comp = ((myPathHot) (this.clone.GetComponent("myPathHot")));
			comp.cor = bni;
			this.clone.tag = "clone";
			this.extraX5.SetActive(true);
		}
		if (!this.compro6) {
			bni = this.bolas[this.sorteadas - this.extracnt + 5];
			this.clone = Instantiate(this.Extras[5], this.extraFim6.position, this.extraFim6.rotation);
			comp = ((myPathHot) (this.clone.GetComponent("myPathHot")));
			comp.cor = bni;
			this.clone.tag = "clone";
			this.extraX6.SetActive(true);
		}
		if (!this.compro7) {
			bni = this.bolas[this.sorteadas - this.extracnt + 6];
			this.clone = Instantiate(this.Extras[6], this.extraFim7.position, this.extraFim7.rotation);
			comp = ((myPathHot) (this.clone.GetComponent("myPathHot")));
			comp.cor = bni;
			this.clone.tag = "clone";
			this.extraX7.SetActive(true);
		}
		if (!this.compro8) {
			bni = this.bolas[this.sorteadas - this.extracnt + 7];
			this.clone = Instantiate(this.Extras[7], this.extraFim8.position, this.extraFim8.rotation);
			comp = ((myPathHot) (this.clone.GetComponent("myPathHot")));
			comp.cor = bni;
			this.clone.tag = "clone";
			this.extraX8.SetActive(true);
		}
		if (!this.compro9) {
			bni = this.bolas[this.sorteadas - this.extracnt + 8];
			this.clone = Instantiate(this.Extras[8], this.extraFim9.position, this.extraFim9.rotation);
			comp = ((myPathHot) (this.clone.GetComponent("myPathHot")));
			comp.cor = bni;
			this.clone.tag = "clone";
			this.extraX9.SetActive(true);
		}
		// Closes the offer frame and clears the shown price once the unbought balls are displayed.
		this.frameExtra.SetActive(false);
		this.txte_price.text = string.Empty;
	}

	public virtual void setTxtAcumulado(bool aberto) {
		if (!aberto) {}
	}

	public virtual void desableButton() {
		// Joga and Turbo are locked only while a round is in progress; verExtra turns them back on
		// for Cancela and Extra.
		if (this.limpar) {
			(this.btnJoga.GetComponent<Button>()).interactable = false;
			(this.btnTurbo.GetComponent<Button>()).interactable = false;
		}
		// In auto mode the Auto button stays usable so auto play can be switched off mid-round;
		// Aposta and Troca are always locked here.
		if (!this.modoAuto) (this.btnAuto.GetComponent<Button>()).interactable = false;
		(this.btnAposta.GetComponent<Button>()).interactable = false;
		(this.btnTroca.GetComponent<Button>()).interactable = false;
	}

	public virtual void enableButton() {
		(this.btnAuto.GetComponent<Button>()).interactable = true;
		// During auto play the stake and Troca buttons stay locked between rounds, so the stake
		// can't change; only Auto comes back.
		if (this.modoAuto) return;
		(this.btnAposta.GetComponent<Button>()).interactable = true;
		(this.btnTroca.GetComponent<Button>()).interactable = true;
	}

	public virtual void reset() {
		// Every ball and extra spawned by doClone, doExtra and cancelaExtra carries the "clone"
		// tag, so this removes them all.
		GameObject[] clones = GameObject.FindGameObjectsWithTag("clone");
		foreach (GameObject copia in clones)
		{
			UnityEngine.Object.Destroy(copia);
		}
		this.frameExtra.SetActive(false);
		this.txte_price.text = string.Empty;
		this.turbo = false;
		this.extracnt = 0;
		this.naometoque = false;
		// Clearing limpar and naometoque here is what lets the next joga start a new round, not
		// reset again.
		this.novarodada = true;
		this.limpar = false;
		this.sorteadas = 0;
		// Only the x coordinate of each fim marker goes back to its Start value; y and z stay as
		// they are.
		Vector3 fimPOS = this.fim.position;
		fimPOS.x = posF;
		fim.position = fimPOS;
		Vector3 fimPOS2 = this.fim2.position;
		fimPOS2.x = posF2;
		fim2.position = fimPOS2;
		Vector3 fimPOS3 = this.fim3.position;
		fimPOS3.x = posF3;
		fim3.position = fimPOS3;
		Vector3 fimPOS4 = this.fim4.position;
		fimPOS4.x = posF4;
		fim4.position = fimPOS4;
		this.vez = 0;
		Cartela1.reset();
		Cartela2.reset();
		Cartela3.reset();
		Cartela4.reset();
		this.TemExtra = false;
		this.invocou = false;
		this.txtJoga.text = "Joga";
		this.txtTurbo.text = "Turbo";
		this.extraX1.SetActive(false);
		this.extraX2.SetActive(false);
		this.extraX3.SetActive(false);
		this.extraX4.SetActive(false);
		this.extraX5.SetActive(false);
		this.extraX6.SetActive(false);
		this.extraX7.SetActive(false);
		this.extraX8.SetActive(false);
		this.extraX9.SetActive(false);
		// Clears the static pausa and parou flags and the mult value; joga reads pausa to choose
		// between playing and stopping piao.
		varcolorHot.pausa = false;
		varcolorHot.parou = false;
		varcolorHot.mult = 0;
		this.premioPiao = 0;
		this.compro1 = false;
		this.compro2 = false;
		this.compro3 = false;
		this.compro4 = false;
		this.compro5 = false;
		this.compro6 = false;
		this.compro7 = false;
		this.compro8 = false;
		this.compro9 = false;
		this.extra.SetActive(false);
	}

	public virtual void limpaClones() {}

	public virtual void numera() {
		// New numbers are dealt only outside auto mode and never while a payment is counting up.
		if (this.modoAuto) return;
		if (!this.pagando) StartCoroutine(this.setNumeros());
	}

	public virtual IEnumerator setNumeros() {
		int[] embaralhados = new int[90];
		Array sorted = new Array();
		Array sorted2 = new Array();
		Array sorted3 = new Array();
		Array sorted4 = new Array();
		// The first 60 shuffled values are distinct, so no number appears on two cards.
		this.shuffle(this.numeros);
		yield return new WaitForSeconds(0.05f);
		for (int n = 0; n < 90; n++) embaralhados[n] = this.numeros[n];
		// The increment clause copies cards 2 to 4 (positions 15 to 59) and fills bolas, while the
		// body fills card 1 (positions 0 to 14); both run 15 times.
		for (int i = 0; i < 15; sorted2[i] = embaralhados[i + 15], sorted3[i] = embaralhados[i + 30], sorted4[i] = embaralhados[i + 45], bolas[i] = embaralhados[i], bolas[i + 15] = embaralhados[i + 15], bolas[i + 30] = embaralhados[i + 30], bolas[i + 45] = embaralhados[i + 45], i++)
			sorted[i] = embaralhados[i];
		// bolas gets a second, separate shuffle, so the draw order has no link to the card blocks.
		this.shuffle(bolas);
		// Each block is sorted before setNum, so every card is laid out in ascending order.
		sorted.Sort();
		sorted2.Sort();
		sorted3.Sort();
		sorted4.Sort();
		for (int i2 = 0; i2 < 15; Cartela2.setNum(i2, ((int) (sorted2[i2]))), Cartela3.setNum(i2, ((int) (sorted3[i2]))), Cartela4.setNum(i2, ((int) (sorted4[i2]))), i2++)
			Cartela1.setNum(i2, ((int) (sorted[i2])));
		Cartela1.reset();
		Cartela2.reset();
		Cartela3.reset();
		Cartela4.reset();
		// Cleared first so cards holds exactly four lists, in the order Cartela1 to Cartela4.
		cards.Clear();
		cards.Add(ArrayToIntList(sorted));
		cards.Add(ArrayToIntList(sorted2));
		cards.Add(ArrayToIntList(sorted3));
		cards.Add(ArrayToIntList(sorted4));
		this.raffleManager.SetCards(cards);
	}

	/// <summary>
	/// Unboxes each element with a cast; the Array values all come from the int[] in setNumeros, so
	/// the casts hold.
	/// </summary>
	public virtual List<int> ArrayToIntList(Array array) {
		List<int> intList = new List<int>();
		for (int i = 0; i < array.Count; i++) {
			intList.Add((int) array[i]);
		}
		return intList;
	}

	public virtual IEnumerator sortea() {
		// limpar must be set before desableButton, or Joga and Turbo would stay enabled during the
		// draw.
		this.limpar = true;
		this.desableButton();
		// The draw order depends on the total stake and card count; doClone indexes it by
		// sorteadas up to 32, so it needs at least 33 entries.
		this.bolas = this.raffleManager.StartRaffle(this.valorAposta, this.cartelas).ToArray();
		bool acu;
		// The jackpot is in play only with all four cards and aposta of 3 or more, the same rule
		// atualizaAposta applies.
		if (this.cartelas == 4 && this.aposta > 2) {
			acu = true;
		} else
		acu = false;
		Cartela1.isAcumulado = acu;
		Cartela2.isAcumulado = acu;
		Cartela3.isAcumulado = acu;
		Cartela4.isAcumulado = acu;
		boca.SetActive(true);
		globo.SetActive(false);
		bolao.SetActive(true);
		this.pagando = true;
		this.pagou = false;
		this.naometoque = true;
		this.novarodada = false;
		this.txtInfo.text = "0";
		// Phase one draws balls 1 to 30. doClone increments sorteadas before its first yield, so
		// the loop sees the new count at once. The delay is 0.15 s, or in turbo 0.09 s on mobile
		// and 0.04 s elsewhere.
		while (sorteadas < 30) {
			this.txtBola.text = (1 + sorteadas).ToString();
			// While varcolorHot.pausa is set, the draw polls every 0.5 s and spawns no ball.
			if (varcolorHot.pausa) while (varcolorHot.pausa) yield return new WaitForSeconds(0.5f);
			StartCoroutine(this.doClone());
			if (!this.turbo) yield return new WaitForSeconds(0.15f); else if (Application.isMobilePlatform) yield return new WaitForSeconds(0.09f); else yield return new WaitForSeconds(0.04f);
		}
		// The cards see isAcumulado false for balls 31 to 33.
		Cartela1.isAcumulado = false;
		Cartela2.isAcumulado = false;
		Cartela3.isAcumulado = false;
		Cartela4.isAcumulado = false;
		while (sorteadas < 33) {
			StartCoroutine(this.doClone());
			// Shows the count after doClone's increment: before the 31st ball sorteadas is 30 and
			// the text becomes "31".
			this.txtBola.text = this.sorteadas.ToString();
			if (!this.turbo) yield return new WaitForSeconds(0.1f); else yield return new WaitForSeconds(0.04f);
		}
		yield return new WaitForSeconds(1f);
		this.boca.SetActive(false);
		this.txtBola.text = string.Empty;
		this.globo.SetActive(true);
		this.bolao.SetActive(false);
		yield return new WaitForSeconds(0.1f);
		// verExtra either opens an extra-ball offer or starts doPagamento.
		this.StartCoroutine(this.verExtra());
		yield return new WaitForSeconds(1f);
		// From here on, a press on Joga that isn't during a payment or an offer calls reset.
		this.naometoque = false;
		this.novarodada = true;
		(this.btnJoga.GetComponent<Button>()).interactable = true;
		(this.btnTurbo.GetComponent<Button>()).interactable = true;
	}
	public virtual IEnumerator verExtra() {
		this.TemExtra = false;
		// An offer needs at least one card whose temExtra is true, fewer than 9 extras bought and
		// auto mode off; in auto mode the round always goes straight to payment.
		if (this.Cartela1.temExtra() && this.extracnt < 9 || this.Cartela2.temExtra() && this.extracnt < 9 || this.Cartela3.temExtra() && this.extracnt < 9 || this.Cartela4.temExtra() && this.extracnt < 9) if (this.extracnt <= 9 && !this.modoAuto) {
			if (!this.invocou) {
				this.invocou = true;
				this.InvokeRepeating("extraInf", 1, 1);
				this.beep.Play();
			}
			this.TemExtra = true;
			// desableButton locks the stake buttons, then Joga and Turbo are re-enabled with the
			// labels Cancela and Extra.
			this.desableButton();
			this.txtTurbo.text = "Extra";
			this.txtJoga.text = "Cancela";
			(this.btnJoga.GetComponent<Button>()).interactable = true;
			(this.btnTurbo.GetComponent<Button>()).interactable = true;
			yield return new WaitForSeconds(0.5f);
			// The price appears half a second after the offer opens and is the same value cExtra
			// will charge.
			this.txte_price.text = this.extraPrice().ToString();
			this.frameExtra.SetActive(true);
		} else {
			this.TemExtra = false;
			this.CancelInvoke("extraInf");
			this.invocou = false;
			this.txtTurbo.text = "Turbo";
			this.txtJoga.text = "Joga";
			this.txte_price.text = string.Empty;
			this.frameExtra.SetActive(false);
		} else {
			this.TemExtra = false;
			this.CancelInvoke("extraInf");
			this.invocou = false;
			this.txtTurbo.text = "Turbo";
			this.txtJoga.text = "Joga";
			this.txte_price.text = string.Empty;
			this.frameExtra.SetActive(false);
		}
		// Before any purchase, the extra panel and frame follow TemExtra; after one, they are left
		// as they are.
		if (this.extracnt == 0) {
			this.extra.SetActive(this.TemExtra);
			this.frameExtra.SetActive(this.TemExtra);
		}
		// Payment starts only when no offer is open and at least 33 balls are out, so a chain of
		// purchases ends in exactly one payment here.
		if (!this.TemExtra && this.sorteadas >= 33) StartCoroutine(this.doPagamento());
	}

	public virtual IEnumerator doPagamento() {
		// A round is paid once; showMenu during or after its payment pays nothing more.
		if (this.pagou) yield break;
		this.pagou = true;
		// Example: card prizes 4, 1, 0 and 0 with aposta 3 give 15.
		this.premio = this.Cartela1.premio * this.aposta + this.Cartela2.premio * this.aposta + this.Cartela3.premio * this.aposta + this.Cartela4.premio * this.aposta;
		this.raffleManager.FinishGame(premio);
		if (this.premio > 0) {
			// If any card paid the jackpot, it is reset in the database and acumMin goes back to
			// the database's starting value acum1ini.
			if (Cartela1.pagouAcumulado || Cartela2.pagouAcumulado || Cartela3.pagouAcumulado || Cartela4.pagouAcumulado) {
				this.dbase.ResetAcumulado();
				this.acumMin = this.dbase.acum1ini;
			}
			this.txtInfo.text = this.premio.ToString();
			yield return new WaitForSeconds(2f);
			int restante = this.premio;
			int pago = 0;
			// Records the prize at reading index 3 before premio is zeroed.
			SetDbLeitura(3, this.premio);
			// Zeroed so cExtra's credit check no longer counts this prize.
			this.premio = 0;
			// The balance with the whole prize is stored before the count-up, so leaving or
			// closing the game during it keeps the prize.
			PlayerPrefs.SetInt("credito", this.credito + restante);
			PlayerPrefs.Save();
			// Counts the prize up in steps so the display animates. It moves 1000 at a time above
			// 10000, 100 above 1000 and 10 above 100, plus 1 on every pass. Example: 1250 goes
			// down by 101 per pass until it reaches 1000 or less. pago always ends equal to the
			// full prize.
			while (restante > 0) {
				if (restante > 10000) {
					restante -= 1000;
					pago += 1000;
					this.credito = this.credito + 1000;
				} else if (restante > 1000) {
					restante -= 100;
					pago += 100;
					this.credito = this.credito + 100;
				} else if (restante > 100) {
					restante -= 10;
					pago += 10;
					this.credito = this.credito + 10;
				}
				if (restante > 0) {
					restante -= 1;
					pago += 1;
					this.credito = this.credito + 1;
				}
				yield return new WaitForSeconds(0.03f);
				this.txtInfo.text = restante.ToString() + "\t PAGO: " + pago.ToString();
				this.txtCredito.text = this.credito.ToString();
			}
			// The counted-up credit is saved and announced once the count-up finishes.
			this.dbase.SetCredito(this.credito);
			this.txtInfo.text = pago.ToString();
			yield return new WaitForSeconds(1f);
			this.txtInfo.text = "0";
			this.pagando = false;
			this.txtTurbo.text = "Turbo";
			this.txtJoga.text = "Joga";
			this.txte_price.text = string.Empty;
			this.frameExtra.SetActive(false);
			this.enableButton();
		} else {
			// In auto mode a round with no prize waits one second before the buttons return.
			if (this.modoAuto) yield return new WaitForSeconds(1f);
			this.enableButton();
			this.pagando = false;
			this.txtTurbo.text = "Turbo";
			this.txtJoga.text = "Joga";
			this.txte_price.text = string.Empty;
			this.frameExtra.SetActive(false);
		}
	}

	public virtual void extraInf() {}

	public virtual void Start() {
		// raffleManager must exist before GetDbValues, which writes AccumulatedReward into it;
		// piao gets the same instance.
		raffleManager = new HotBingoRaffleManager();
		raffleManager.AccumulatedActive = false;
		this.piao.raffleManager = (HotBingoRaffleManager) this.raffleManager;
		// Both file paths are set before the Database object is created.
		variaveis.path = Application.persistentDataPath + "/entrada.xml";
		variaveis.path2 = Application.persistentDataPath + "/saidas.xml";
		this.dbase = new Database();
		this.GetDbValues();
		this.es = new DataContainer();
		this.es2 = new DataContainer2();
		this.lastClone = this.startPos.transform;
		this.boca.SetActive(false);
		txtBola.text = string.Empty;
		this.bolao.SetActive(false);
		this.bolas = new int[60];
		this.numeros = new int[90];
		for (int i = 0; i < 90; i++) this.numeros[i] = i + 1;
		// Saves the markers' starting x positions for reset.
		this.posF = this.fim.position.x;
		this.posF2 = this.fim2.position.x;
		this.posF3 = this.fim3.position.x;
		this.posF4 = this.fim4.position.x;
		this.extra.SetActive(false);
		this.txte_price.text = string.Empty;
		this.frameExtra.SetActive(false);
		this.setTxtAcumulado(false);
		// Starts with stake 1 on all four cards, so valorAposta is 4.
		this.aposta = 1;
		this.cartelas = 4;
		this.valorAposta = this.aposta * this.cartelas;
		Cartela1.setAposta(this.aposta);
		Cartela2.setAposta(this.aposta);
		Cartela3.setAposta(this.aposta);
		Cartela4.setAposta(this.aposta);
		this.cart1a = true;
		this.cart2a = true;
		this.cart3a = true;
		this.cart4a = true;
		this.fundo1.SetActive(false);
		this.fundo2.SetActive(false);
		this.fundo3.SetActive(false);
		this.fundo4.SetActive(false);
		this.extraX1.SetActive(false);
		this.extraX2.SetActive(false);
		this.extraX3.SetActive(false);
		this.extraX4.SetActive(false);
		this.extraX5.SetActive(false);
		this.extraX6.SetActive(false);
		this.extraX7.SetActive(false);
		this.extraX8.SetActive(false);
		this.extraX9.SetActive(false);
		// Deals the first set of card numbers.
		StartCoroutine(this.setNumeros());
	}

	public virtual void setAposta() {
		if(!pagando && !modoAuto)
		{
			// Cycles the stake from 1 to 20 and then back to 1; ignored while paying or in auto
			// mode.
			if (this.aposta < 20) 
				this.aposta += 1;
			else 
				this.aposta = 1;

			atualizaAposta();
		}
	}

	public virtual void atualizaAposta() {
		if (!pagando) {
			Cartela1.setAposta(this.aposta);
			Cartela2.setAposta(this.aposta);
			Cartela3.setAposta(this.aposta);
			Cartela4.setAposta(this.aposta);
			// valorAposta and the prize table follow aposta. Example: aposta 3 with 4 cards gives
			// a stake of 12 and shows 3000, 300, 12 and 3.
			valorAposta = this.aposta * cartelas;
			this.txtAposta.text = this.valorAposta.ToString();
			int tmpA = 1000 * this.aposta;
			int tmpD = 100 * this.aposta;
			int tmpL = 4 * this.aposta;
			int tmpC = 1 * this.aposta;
			this.txtBingo.text = tmpA.ToString();
			this.txtDupla.text = tmpD.ToString();
			this.txtLinha.text = tmpL.ToString();
			this.txtCanto.text = tmpC.ToString();
			bool acu = default(bool);
			// The jackpot turns on only with four cards and aposta above 2; tampa is shown and
			// txtAcumulado turns red while it is off, and raffleManager gets the same flag.
			if (cartelas == 4 && aposta > 2) {
				acu = true;
				this.txtAcumulado.color = Color.white;
			} else {
				acu = false;
				this.txtAcumulado.color = Color.red;
			}
			this.tampa.SetActive(!acu);
			raffleManager.AccumulatedActive = acu;
			this.Cartela1.reset();
			this.Cartela2.reset();
			this.Cartela3.reset();
			this.Cartela4.reset();
			this.Cartela1.isAcumulado = acu;
			this.Cartela2.isAcumulado = acu;
			this.Cartela3.isAcumulado = acu;
			this.Cartela4.isAcumulado = acu;
		}
	}

	public virtual void joga() {
		// While varcolorHot.pausa is set, the button stops piao instead, and its prize is
		// valorAposta times varcolorHot.mult.
		if (!varcolorHot.pausa) {
			if (!this.limpar && !this.pagando) {
				// Without enough credit, the popup shows only outside auto mode; in auto mode the
				// press does nothing.
				if (valorAposta <= credito) {
					this.credito -= valorAposta;
					this.dbase.SetCredito(this.credito);
					// Every stake goes into the jackpot before the draw starts.
					SetAcumulado(this.valorAposta);
					StartCoroutine(this.sortea());
				} else if (!modoAuto)
				{
					getCreditsPopup.TitleToShow = GetCreditsPopup.Title.InsufficientCredits;
					getCreditsPopup.RegisterToShow();
				}
			} else if (!this.naometoque && !this.pagando) this.reset(); else if (this.TemExtra) {
				this.TemExtra = false;
				this.cancelaExtra();
				this.CancelInvoke("extraInf");
				this.StartCoroutine(this.doPagamento());
			}
		} else {
			varcolorHot.pararpiao = true;
			this.premioPiao = this.valorAposta * varcolorHot.mult;
		}
	}

	public virtual void Update() {
		// The jackpot is rounded up for display: 12.1 shows as 13.
		int acumulado = (int) Math.Ceiling(this.acumMin);
		this.txtAcumulado.text = acumulado.ToString();
		this.txtCredito.text = this.credito.ToString();
		this.txtAposta.text = this.valorAposta.ToString();
	}
	public virtual int extraPrice() {
		// Example: card values 0, 2, 0 and 1 with aposta 2 give 6; when all four are 0 the price
		// is aposta itself.
		int value = (Cartela1.valorExtra() + Cartela2.valorExtra() + Cartela3.valorExtra() + Cartela4.valorExtra());
		value *= this.aposta;
		if (value <= 0) value = this.aposta;
		return value;
	}

	public virtual void Extra() => cExtra();

	public virtual void cExtra() {
		int value = extraPrice();
		// Refuses while a previous purchase is still inside doExtra.
		if (comproux) return;
		if (TemExtra) {
			// The check counts the running prize premio along with credito, but the price is taken
			// from credito alone, and it also feeds the jackpot.
			if (credito + premio >= value) {
				comproux = true;
				this.credito -= value;
				this.dbase.SetCredito(this.credito);
				this.SetAcumulado(value);
				this.StartCoroutine(this.doExtra());
			} else
			{
				getCreditsPopup.TitleToShow = GetCreditsPopup.Title.InsufficientCredits;
				getCreditsPopup.RegisterToShow();
			}
		} else if (!this.pagando) {
			this.turbo = true;
			this.joga();
		}
	}

	public virtual void setCompra(int n) {
		// Maps purchase index 0 to 8 onto compro1 to compro9; any other value changes nothing.
		if (n==0) this.compro1 = true; else if (n==1) this.compro2 = true; else if (n==2) this.compro3 = true; else if (n==3) this.compro4 = true; else if (n==4) this.compro5 = true; else if (n==5) this.compro6 = true; else if (n==6) this.compro7 = true; else if (n==7) this.compro8 = true; else if (n==8) this.compro9 = true;
	}

	public virtual IEnumerator doExtra() {
		this.frameExtra.SetActive(false);
		this.txte_price.text = string.Empty;
		if (this.extracnt <= 9) {
			int price = this.extraPrice();
			this.sndExtra.Play();
			myPathHot comp = null;
			// sorteadas advances before the store, so the bought ball lands one slot past the last
			// drawn ball.
			this.sorteadas++;
			this.bolas[this.sorteadas] = this.raffleManager.RaffleExtra(price);
			int bni = this.bolas[this.sorteadas];
			setCompra(this.extracnt);
			// The offer is closed until verExtra sees the bought ball, so Cancela cannot pay first.
			this.TemExtra = false;
			this.globo.SetActive(false);
			this.boca.SetActive(true);
			this.txtBola.text = this.sorteadas.ToString();
			this.bolao.SetActive(true);
			this.bolaoAnim.SetInteger("state", bni);
			yield return new WaitForSeconds(0.5f);
			// The bought ball uses the slot prefab for this purchase and spawns at startPos, not
			// at the slot's fixed position as in cancelaExtra.
			this.clone = Instantiate(this.Extras[this.extracnt], this.startPos.transform.position, this.startPos.transform.rotation);
			comp = ((myPathHot) (this.clone.GetComponent("myPathHot")));
			comp.cor = bni;
			comp.girar = false;
			comp.terminou = false;
			this.clone.tag = "clone";
			// Incremented after the spawn, so the next offer uses the next slot and prefab.
			this.extracnt++;
			// Only open cards are checked against the bought ball.
			if (this.cart1a) Cartela1.check(bni);
			if (this.cart2a) Cartela2.check(bni);
			if (this.cart3a) Cartela3.check(bni);
			if (this.cart4a) Cartela4.check(bni);
			this.globo.SetActive(true);
			this.boca.SetActive(false);
			this.bolao.SetActive(false);
			txtBola.text = string.Empty;
			// verExtra decides whether to offer again or move on to payment.
			this.StartCoroutine(this.verExtra());
		} else this.TemExtra = false;
		this.premio = this.Cartela1.premio * this.aposta + this.Cartela2.premio * this.aposta + this.Cartela3.premio * this.aposta + this.Cartela4.premio * this.aposta;
		this.txtInfo.text = this.premio.ToString();
		yield return new WaitForSeconds(1f);
		// Purchases are allowed again one second after the ball is added.
		comproux = false;
	}
	public virtual IEnumerator doClone() {
		// Reads the ball at the current sorteadas, before this method increments it.
		int bni = this.bolas[this.sorteadas];
		bolaoAnim.SetInteger("state", bni);
		myPathHot comp1 = default(myPathHot);
		myPathHot comp2 = default(myPathHot);
		if (this.vez == 0) {
			bola1anim.SetInteger("state", bni);
			this.vez = 1;
			// The prefab depends on how many balls are out: under 15 uses bola1/bola2, 15 to 27
			// bola3/bola4, 28 to 29 bola5/bola6, 30 to 31 bola7/bola8, and 32 or more bola9.
			// Example: sorteadas 29 on the second side picks bola6.
			if (this.sorteadas < 15) this.clone = Instantiate(bola1, this.startPos.transform.position, this.startPos.transform.rotation); else if (this.sorteadas < 28) this.clone = Instantiate(bola3, this.startPos.transform.position, this.startPos.transform.rotation); else if (this.sorteadas < 30) this.clone = Instantiate(bola5, this.startPos.transform.position, this.startPos.transform.rotation); else if (this.sorteadas < 32) this.clone = Instantiate(bola7, this.startPos.transform.position, this.startPos.transform.rotation); else this.clone = Instantiate(bola9, this.startPos.transform.position, this.startPos.transform.rotation);
			// Sibling index 1 places the ball near the back of its parent, and bolao is moved to
			// the end so it draws on top.
			this.bolao.transform.SetAsLastSibling();
			this.clone.transform.SetSiblingIndex(1);
			comp1 = ((myPathHot) (this.clone.GetComponent("myPathHot")));
			comp1.cor = bni;
			comp1.setCor(bni);
			if (this.turbo) comp1.speed = 40;
			comp1.terminou = false;
			this.sndBola.Play();
		} else {
			bola2anim.SetInteger("state", bni);
			this.vez = 0;
			if (this.sorteadas < 15) this.clone = Instantiate(bola2, this.startPos.transform.position, this.startPos.transform.rotation); else if (this.sorteadas < 28) this.clone = Instantiate(bola4, this.startPos.transform.position, this.startPos.transform.rotation); else if (this.sorteadas < 30) this.clone = Instantiate(bola6, this.startPos.transform.position, this.startPos.transform.rotation); else if (this.sorteadas < 32) this.clone = Instantiate(bola8, this.startPos.transform.position, this.startPos.transform.rotation); else this.clone = Instantiate(bola9, this.startPos.transform.position, this.startPos.transform.rotation);
			this.clone.transform.SetSiblingIndex(1);
			this.bolao.transform.SetAsLastSibling();
			comp2 = ((myPathHot) (this.clone.GetComponent("myPathHot")));
			comp2.esquerda = true;
			comp2.cor = bni;
			comp2.setCor(bni);
			// In turbo the sound plays only for balls on the first side, which halves the sound
			// rate.
			if (this.turbo) comp2.speed = 40; else this.sndBola.Play();
			comp2.terminou = false;
		}
		this.clone.tag = "clone";
		if (this.cart1a) Cartela1.check(bni);
		if (this.cart2a) Cartela2.check(bni);
		if (this.cart3a) Cartela3.check(bni);
		if (this.cart4a) Cartela4.check(bni);
		// Incremented before the first yield, so sortea's loop sees the new count as soon as
		// StartCoroutine returns.
		this.sorteadas++;
		yield return typeof(WaitForFixedUpdate);
		// premio is recomputed after the cards have checked this ball.
		this.premio = this.Cartela1.premio * this.aposta + this.Cartela2.premio * this.aposta + this.Cartela3.premio * this.aposta + this.Cartela4.premio * this.aposta;
		this.txtInfo.text = this.premio.ToString();
	}

	public virtual void shuffle(int[] valores) {
		int counter;
		counter = default(int);
		// Fisher-Yates in place: Random.Range with int bounds excludes the upper bound, so each
		// position swaps with itself or a later one.
		for (; counter < valores.Length; counter++) {
			int temp = valores[counter];
			int randomIndex = UnityEngine.Random.Range(counter, valores.Length);
			valores[counter] = valores[randomIndex];
			valores[randomIndex] = temp;
		}
	}

	public virtual void SetAcumulado(int n) {
		double valor = n;
		// Adds acupor percent of n unless acumMin is already at or above acum1max. Example: n 12
		// and acupor 5 add 0.6.
		if (!(acumMin>=dbase.acum1max))
			acumMin += (valor / 100) * acupor;
		dbase.SetAcumulado(0, acumMin);
		this.raffleManager.AccumulatedReward = (int) acumMin;
		// The cards get the jackpot rounded up, divided by the stake and truncated. Example:
		// acumMin 100.2 with aposta 3 gives 101 / 3, so 33.
		double valorC = Math.Ceiling(acumMin) / aposta;
		this.Cartela1.setAcumulado(((int) valorC));
		this.Cartela2.setAcumulado(((int) valorC));
		this.Cartela3.setAcumulado(((int) valorC));
		this.Cartela4.setAcumulado(((int) valorC));
	}

	public virtual void GetDbValues() {
		// Admin values are read first, and acupor is then copied from them.
		dbase.GetAdmin();
		this.credito = dbase.GetCredito();
        this.acumMin = dbase.GetAcumulado(0);
        this.acupor = dbase.acupor;
		this.raffleManager.AccumulatedReward = (int) acumMin;
	}

	public virtual void SetDbLeitura(int index, int value) => dbase.SetLeitura(index, value);

	public virtual void SetDbValues() => dbase.SetCredito(this.credito);

	public virtual void jogaAuto() {
		// Called every 0.3 s in auto mode. Switching the text on and off makes the label blink,
		// and each call schedules atraso.
		if (string.Empty == txtAuto.text)
			txtAuto.text = "Joga Auto";
		else
			txtAuto.text = string.Empty;
		// joga is therefore called about every 0.3 s after the first 5 s, and it ignores calls
		// while a round is drawing or paying.
		if (this.modoAuto) StartCoroutine(this.atraso());
	}
	public virtual IEnumerator atraso() {
		// After the 5 s delay, auto mode and the pause are checked again, so turning auto off in
		// that time cancels the pending start.
		yield return new WaitForSeconds(5f);
		if (this.modoAuto && !varcolorHot.pausa) this.joga();
	}

	public virtual void btAuto() {
		this.modoAuto = !(this.modoAuto);
		if (this.modoAuto) {
			// Switching on plays at once and then starts the blinking and repeated scheduling;
			// switching off locks the Auto button until enableButton turns it back on.
			this.joga();
			this.InvokeRepeating("jogaAuto", 0, 0.3f);
		} else {
			(this.btnAuto.GetComponent<Button>()).interactable = false;
			this.CancelInvoke("jogaAuto");
			this.txtAuto.text = "Joga \nAuto";
		}
	}

	public virtual int contaCartela() {
		bool tst = true;
		int cont = 0;
		if (this.cart1a == tst) cont++;
		if (this.cart2a == tst) cont++;
		if (this.cart3a == tst) cont++;
		if (this.cart4a == tst) cont++;
		return cont;
	}

	public virtual void abre_fecha(int cn) {
		// Cards can be changed only when no payment is running and the Aposta button is enabled,
		// so never during a round.
		if (this.pagando || !(this.btnAposta.GetComponent<Button>()).interactable) return;
		// A card is closed only while at least two are open, so at least one always stays active;
		// a closed card reopens.
		if (cn == 0) if (this.cart1a && this.contaCartela() > 1) {
			this.cart1a = false;
			this.Cartela_1.SetActive(false);
			this.fundo1.SetActive(true);
			this.cartelas = this.cartelas - 1;
		} else if (!this.cart1a) {
			this.cart1a = true;
			this.Cartela_1.SetActive(true);
			this.fundo1.SetActive(false);
			this.cartelas = this.cartelas + 1;
		}
		if (cn == 1) if (this.cart2a && this.contaCartela() > 1) {
			this.cart2a = false;
			this.Cartela_2.SetActive(false);
			this.fundo2.SetActive(true);
			this.cartelas = this.cartelas - 1;
		} else if (!this.cart2a) {
			this.cart2a = true;
			this.Cartela_2.SetActive(true);
			this.fundo2.SetActive(false);
			this.cartelas = this.cartelas + 1;
		}
		if (cn == 2) if (this.cart3a && this.contaCartela() > 1) {
			this.cart3a = false;
			this.Cartela_3.SetActive(cart3a);
			this.fundo3.SetActive(!cart3a);
			this.cartelas = this.cartelas - 1;
		} else if (!this.cart3a) {
			this.cart3a = true;
			this.Cartela_3.SetActive(cart3a);
			this.fundo3.SetActive(!cart3a);
			this.cartelas = this.cartelas + 1;
		}
		if (cn == 3) if (this.cart4a && this.contaCartela() > 1) {
			this.cart4a = false;
			this.Cartela_4.SetActive(false);
			this.fundo4.SetActive(true);
			this.cartelas = this.cartelas - 1;
		} else if (!this.cart4a) {
			this.cart4a = true;
			this.Cartela_4.SetActive(true);
			this.fundo4.SetActive(false);
			this.cartelas = this.cartelas + 1;
		}
		Cartela1.reset();
		Cartela2.reset();
		Cartela3.reset();
		Cartela4.reset();
		// atualizaAposta recomputes the stake for the new count. Example: three cards at aposta 2
		// give 6, and the jackpot turns off because not all four cards are open.
		this.atualizaAposta();
		this.valorAposta = this.aposta * this.cartelas;
	}

	/// <summary>
	/// Pays any pending prize before the menu opens, then tells raffleManager the game is over
	/// through the overload that takes no prize.
	/// </summary>
	public virtual void showMenu() {
		StartCoroutine(doPagamento());
		this.raffleManager.FinishGame();
	}

	/// <summary>
	/// Takes the credit from the event; Update shows it on the next frame.
	/// </summary>
	public virtual void OnSetCredits(DatabaseHandler.OnSetCreditsEvent evt) => credito = evt.Value;

	public virtual void Main() {}

}
