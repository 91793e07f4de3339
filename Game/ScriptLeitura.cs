/*
 * Shows an audit screen of four stored counters read through Database: entries, exits, bets and
 * prizes, each kept in hundredths and shown as Brazilian currency, plus the balance and two payout
 * percentages. Start fills every label once; afterwards Update polls keys only while
 * variaveis.curScene equals leituraScene, either tearing the screen down through the Sai coroutine
 * or opening the entries or exits screen additively.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;
using UnityEngine.UI;

[System.Serializable]
public class ScriptLeitura : MonoBehaviour {

public Text txtEntradas;
public Text txtSaidas;
public Text txtApostas;
public Text txtPremios;
public Text txtPerPremios;
public Text txtBalanco;
public Text txtPerPagamentos;

public Database dbase;
public CultureInfo ci;

public ScriptLeitura() {
	// Culture for every currency format below, giving the Brazilian real symbol and a comma
	// decimal separator.
	ci = CultureInfo.CreateSpecificCulture("PT-BR");
}

public void Start(){
	variaveis.curScene = variaveis.leituraScene;

	dbase = new Database();

	txtEntradas = GameObject.Find("Text_Entradas").GetComponent(typeof(Text)) as Text;
	txtSaidas = GameObject.Find("Text_Saidas").GetComponent(typeof(Text)) as Text;
	txtApostas = GameObject.Find("Text_Apostas").GetComponent(typeof(Text)) as Text;
	txtPremios = GameObject.Find("Text_Premios").GetComponent(typeof(Text)) as Text;
	txtPerPremios = GameObject.Find("Text_PerPremios").GetComponent(typeof(Text)) as Text;
	txtBalanco = GameObject.Find("Text_Balanco").GetComponent(typeof(Text)) as Text;
	txtPerPagamentos = GameObject.Find("Text_PerPagamentos").GetComponent(typeof(Text)) as Text;

	dbase.GetAdmin();
	dbase.GetLeitura(0); // Contador de Entradas
	float contador;
	// Each counter is taken from dbase.leitura straight after its GetLeitura call, before the next
	// call reuses the same field, so these reads must keep their order.
	contador = dbase.leitura;
	float EntradasCopec;
	float Porcerto;
	float Entradasreal;
	EntradasCopec = contador;
	Porcerto = (contador/100f);
	Entradasreal = (contador/100f);

	// The raw counter is shown next to its value in hundredths as currency, e.g. 12345 shows as
	// 12345 followed by 123,45 reais.
	txtEntradas.text = contador + " " + Entradasreal.ToString("C", ci);

	dbase.GetLeitura(1); // Contador de Saídas
	contador = dbase.leitura;
	float SaidasCopec;
	float Porcerto2;
	float Saidasreal;
	SaidasCopec = contador;
	Porcerto2 = (contador/100f);
	Saidasreal = (contador/100f);

	txtSaidas.text = contador + " " + Saidasreal.ToString("C", ci);

	dbase.GetLeitura(2); // Contador de Apostas

	contador = dbase.leitura;
	float ApostasCopec;
	ApostasCopec = contador;
	float Porcerto3;
	Porcerto3 = (contador/100f);

	txtApostas.text = Porcerto3.ToString("C", ci);

	dbase.GetLeitura(3); // Contador de Prêmios

	contador = dbase.leitura;
	float PremiosCopec;
	PremiosCopec = contador;
	float Porcerto4;
	Porcerto4 = (contador/100f);

	txtPremios.text = Porcerto4.ToString("C", ci);

	// A zero balance also turns red, e.g. 5000 in and 5000 out.
	if(EntradasCopec-SaidasCopec <= 0) {
		txtBalanco.color = Color.red;
	}
	else
	{
		txtBalanco.color = Color.blue;
	}

	float bal; // Balaço em Copec
	bal = EntradasCopec - SaidasCopec;
	float bal2; // Balanco em float
	bal2 = (Porcerto - Porcerto2);
	// The shown value is the difference of the scaled counts, e.g. (10000 - 2500) / 100 gives
	// 75,00 reais.
	txtBalanco.text = (bal2).ToString("C", ci);

	float Pagamentos;
	Pagamentos = 0;
	// With no entries the percentage stays at zero.
	if((SaidasCopec > 0) && (EntradasCopec > 0)) {
		Pagamentos = (float)((SaidasCopec/EntradasCopec)*100d);
	}
	txtPerPagamentos.text = Pagamentos.ToString("F2") +  "%";

	// Reset so that a skipped prize ratio shows 0.00% rather than the payout ratio above; e.g.
	// prizes of 3000 over bets of 12000 give 25.00%.
	Pagamentos = 0;
	if((PremiosCopec > 0)) {
		Pagamentos = (float)((PremiosCopec/ApostasCopec)*100d);
	}
	txtPerPremios.text = Pagamentos.ToString("F2") +  "%";
}

public IEnumerator Sai () {
	yield return new WaitForSeconds(0.1f);
	// Everything tagged leitura is destroyed after the short delay, and control then returns to
	// the main screen id.
	GameObject[] allObjects = GameObject.FindGameObjectsWithTag("leitura");
		for(int i = 0;i < allObjects.Length;i++) {
			Destroy(allObjects[i]);
	}
	variaveis.curScene = variaveis.mainScene;
}

public void onKeys(){
	// Once Y or N sets curScene to another screen id, this check fails, so keys here are ignored
	// while the entries or exits screen is open.
	if(variaveis.curScene == variaveis.leituraScene) {
		if(Input.GetKeyDown(KeyCode.B)) {
			StartCoroutine(Sai());
		}

		if(Input.GetKeyDown(KeyCode.Y)) {
			print("Y");
			variaveis.curScene = variaveis.entradaScene;
			Application.LoadLevelAdditive("entradas");
		}

		if(Input.GetKeyDown(KeyCode.N)) {
			variaveis.curScene = variaveis.saidaScene;
			Application.LoadLevelAdditive("saidas");
		}
	}
}

public void Update() {
	onKeys();
}
}
