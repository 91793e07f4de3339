using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Shows up to three won prize positions (slots 0, 1, 2 of pos) with a running total, and flashes
/// them until reset or removed.
/// </summary>
[System.Serializable]public class Pos_premios : MonoBehaviour {

	public Color32[] cores;
	private Color32 myBack;
	private int[] tcolor;
	public SpriteRenderer rend; //fundo
//-------------------------------	
	public int posIndex = 0;
	public GameObject[] pos;
	public Text txtValor;//Text Price Title
	private bool piscando = false;
	public bool vm = false;
	public bool[] ativo = new bool[3];
	/// <summary>
	/// Indexed by prize number, so any premio passed to showPos must be below 28.
	/// </summary>
	private bool[] mostrando = new bool[28];
	/// <summary>
	/// Holds the prize number shown in slot 0, or -1 when the slot is free.
	/// </summary>
	public int posAtivo0 = -1; //posiçao dos premios 
	public int posAtivo1 = -1; //
	public int posAtivo2 = -1; //
	public int valorAtual = 0;//valor acumulado dos premios
	
	public Pos_premios () {
		// Maps the colour index ci to an entry of cores; ci must be 0..7, e.g. ci 0 picks
		// cores[2].
		tcolor = new int[] {2, 4, 1, 0, 7, 6, 5, 3};
	}
	
	/// <summary>
	/// Prize 11 clears everything at once; otherwise the matching slot is freed and valor is taken
	/// off the total.
	/// </summary>
	public virtual IEnumerator removePos (int p, int valor) {
		if (p == 11) {//presente do lobo
			txtValor.text = string.Empty;
			CancelInvoke("blink");
			reset();//slots, premios mostrados e posIndex voltam ao inicio
			yield break;
		}
		int i = 0;
		// Yields one frame per checked slot, so the removal can finish a few frames after the
		// call.
		while (i < pos.Length) {
			if (i == 0 && p == posAtivo0 || i == 1 && p == posAtivo1 || i == 2 && p == posAtivo2) {
				pos[i].SetActive (false);//desliga glow do sprite
				ativo[i] = false;//seta posicao atual 0,1,2 como inativa
				mostrando[p] = false;//seta posicoes 0~28 como inativas
				if (i == 0) posAtivo0 = -1;//posicoes ganhas são apagadas
				if (i == 1) posAtivo1 = -1;//
				if (i == 2) posAtivo2 = -1;//
				// If the subtraction would reach zero or below, the total is not stored and the
				// whole marker is reset instead.
				if (valorAtual > 0 && (valorAtual - valor) > 0) {//Diminui valor dos premios
					valorAtual -= valor;//valor recebe valor de premio j4 computado
					txtValor.text = valorAtual.ToString();//mostra novo valor na tela
				} else {
					txtValor.text = string.Empty;//mostra novo valor na tela
					reset();//slots, premios mostrados e posIndex voltam ao inicio
				}
				// posIndex goes down by one, but the freed slot may not be the last one filled, so
				// the next showPos can reuse a slot still in use.
				if (posIndex > 0) posIndex--;//lista de posiçoes diminui posicao
				break;
			}
			yield return null;
			i++;
		}
	}
	
	public virtual void reset () {
		for (int a = 0; a < pos.Length; a++) {
			pos[a].SetActive (false);
			ativo[a] = false;
		}
		txtValor.text = string.Empty;
		vm = false;
		piscando = false;
		CancelInvoke("blink");
		posAtivo0 = -1;
		posAtivo1 = -1;
		posAtivo2 = -1;
		posIndex = 0;
		// A fresh array is the only place all 28 shown flags are cleared.
		mostrando = new bool[28];
		rend.color = Color.clear;
	}

	public virtual void setMarcado () {
		rend.color = Color.clear;//fundo fica transparente
		gameObject.SetActive(false);//desativa gameObject pos_premios
	}

	/// <summary>
	/// Every 0.5 s toggles between the lit state (red glow, white background) and the dark state
	/// (black glow, background in myBack).
	/// </summary>
	private void blink () {
		if (!vm) {//liga textos
			txtValor.color = Color.red;//ativa texto de valor acumulado 
			if (ativo[0]) {//se posicao ganha 0 estiver ativa
				pos[0].GetComponent<SpriteRenderer>().color = Color.red;//liga gilito de glow do botao premiado
				rend.color = Color.white;//fundo fica branco
			}
			if (ativo[1]) {//se posicao ganha 1 estiver ativa
				pos[1].GetComponent<SpriteRenderer>().color = Color.red;//liga gilito de glow do botao premiado
				rend.color = Color.white;//fundo fica branco
			}
			if (ativo[2]) {//se posicao ganha 2 estiver ativa
				pos[2].GetComponent<SpriteRenderer>().color = Color.red;//liga gilito de glow do botao premiado
				rend.color = Color.white;//fundo fica branco
			}
			vm = true;
		} else {//desliga textos
			// The value text only turns black when at least one slot is active, so with none
			// active it stays red.
			if (ativo[0]) {//se posicao ganha 0 estiver ativa
				rend.color = myBack;//fundo recebe cor de fundo
				pos[0].GetComponent<SpriteRenderer>().color = Color.black;//desliga gilito de glow do botao premiado
				txtValor.color = Color.black;//desativa texto de valor acumulado
			}
			if (ativo[1]) {//se posicao ganha 1 estiver ativa
				rend.color = myBack;//fundo recebe cor de fundo
				pos[1].GetComponent<SpriteRenderer>().color = Color.black;//desliga gilito de glow do botao premiado
				txtValor.color = Color.black;//desativa texto de valor acumulado
			}
			if (ativo[2]) {//se posicao ganha 2 estiver ativa
				rend.color = myBack;//fundo recebe cor de fundo
				pos[2].GetComponent<SpriteRenderer>().color = Color.black;//desliga gilito de glow do botao premiado
				txtValor.color = Color.black;//desativa texto de valor acumulado
			}
			vm = false;
		}
	}

	public virtual void showPos (int premio, int valor, int ci) {//mostra posicoes premiadoras 
		// A prize already on screen is ignored, so repeated calls for the same win do not add
		// valor twice.
		if (mostrando[premio]) return;//se posicao estiver ativa para
		if (!gameObject.activeSelf) gameObject.SetActive(true);//ativa gameObject pos_premios
		// The background colour is taken again on every call, so the latest ci decides the off
		// colour for all slots.
		myBack = cores[tcolor[ci]];
		// True only while posIndex is below 3 and premio is in none of the three slots; at
		// posIndex 3 or more nothing is added.
		if (posIndex < 3 && premio != posAtivo0 && premio != posAtivo1 && premio != posAtivo2) {//se posicao de premio 0, 1, 2 estiverem desativas
			mostrando[premio] = true;//posicao premiada fica ativa
			if (posIndex == 0) posAtivo0 = premio;//se posicao premiada for 0 ativa posicao atual
			if (posIndex == 1) posAtivo1 = premio;//se posicao ganha for 1 ativa posicao atual
			if (posIndex == 2) posAtivo2 = premio;//se posicao ganha for 2 ativa posicao atual
			// Prize 11 takes a slot and adds to the total but shows no glow sprite.
			if (premio != 11) {
				pos[posIndex].SetActive (true);//liga sprite 0,1,2
				pos[posIndex].GetComponent<Animator>().SetInteger ("state", premio);//seta parametros do sprite/animacao
			}
			// The first slot replaces the total instead of adding, e.g. wins of 50 then 30 give 50
			// then 80.
			if (posIndex > 0) valorAtual += valor; else valorAtual = valor;//incrementa valor de premios atual; caso 0, valor atual recebe valor de premio
			txtValor.text = valorAtual.ToString();//mostra valor no texto do premio
			ativo[posIndex] = true;//ativa posicao atual 0, 1, 2
			posIndex++;//incrementa posicao atual
		}
		// piscando keeps blink from being scheduled twice, which would double its speed.
		if (!piscando) {
			piscando = true;
			InvokeRepeating("blink", 0, 0.5f);//aciona funcao blink a cada 0.5'
		}
	}

	/// <summary>
	/// Restarts the blink cycle at the lit phase so it can be lined up with other flashing
	/// elements.
	/// </summary>
	public virtual void sync () {
		CancelInvoke("blink");
		InvokeRepeating("blink", 0, 0.5f);
	}

	public virtual void Start () {
		// cores must be sized at least 8 in the inspector or these writes throw.
		cores[0] = new Color32(19, 239, 15, 255);
		cores[1] = new Color32(255, 6, 6, 255);
		cores[2] = new Color32(243, 240, 6, 255);
		cores[3] = new Color32(15, 133, 253, 255);
		cores[4] = new Color32(255, 176, 12, 255);
		cores[5] = new Color32(182, 180, 178, 255);
		cores[6] = new Color32(255, 16, 255, 255);
		cores[7] = new Color32(152, 14, 244, 255);
		for (int a = 0; a < pos.Length; a++) pos[a].SetActive(false);
		txtValor.text = string.Empty;
	}
}
