/*
 * Edits game parameters held by Database: a difficulty slider, a percentage slider and the
 * initial, current and maximum values of three accumulators. Start looks up the controls by object
 * name, calls GetAdmin, hooks both sliders to onValueChanged and fills the controls through
 * CarregaValores. Each frame OnKeys saves on N, reloads on Y and leaves on B, where Sai destroys
 * every object tagged parametros and returns curScene to mainScene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

[System.Serializable]
public class ScriptParametros : MonoBehaviour {

public Slider sldDif;
public Slider sldPerce;
public Text txtRet;
public Text txtPer;
public Text txtSigla;
public InputField txtAcu1Min;
public InputField txtAcu2Min;
public InputField txtAcu3Min;
public InputField txtAcu1Atu;
public InputField txtAcu2Atu;
public InputField txtAcu3Atu;
public InputField txtAcu1Max;
public InputField txtAcu2Max;
public InputField txtAcu3Max;

public Database dbase;

public void Start(){

	sldDif = GameObject.Find("slDificul").GetComponent(typeof(Slider)) as Slider;
	sldPerce = GameObject.Find("sldPer").GetComponent(typeof(Slider)) as Slider;
	txtRet = GameObject.Find("TextRet").GetComponent(typeof(Text)) as Text;
	txtPer = GameObject.Find("TextPerAcu").GetComponent(typeof(Text)) as Text;
	txtSigla = GameObject.Find("TextSigla").GetComponent(typeof(Text)) as Text;
	txtAcu1Min = GameObject.Find("TextAcum1Min").GetComponent(typeof(InputField)) as InputField;
	txtAcu2Min = GameObject.Find("TextAcum2Min").GetComponent(typeof(InputField)) as InputField;
	txtAcu3Min = GameObject.Find("TextAcum3Min").GetComponent(typeof(InputField)) as InputField;
	txtAcu1Atu = GameObject.Find("TextAcum1Atu").GetComponent(typeof(InputField)) as InputField;
	txtAcu2Atu = GameObject.Find("TextAcum2Atu").GetComponent(typeof(InputField)) as InputField;
	txtAcu3Atu = GameObject.Find("TextAcum3Atu").GetComponent(typeof(InputField)) as InputField;
	txtAcu1Max = GameObject.Find("TextAcum1Max").GetComponent(typeof(InputField)) as InputField;
	txtAcu2Max = GameObject.Find("TextAcum2Max").GetComponent(typeof(InputField)) as InputField;
	txtAcu3Max = GameObject.Find("TextAcum3Max").GetComponent(typeof(InputField)) as InputField;

	dbase = new Database();
	dbase.GetAdmin();
	// The listeners are registered before CarregaValores, so assigning the slider values there
	// already fires onValueChanged and refreshes both labels.
	sldDif.onValueChanged.AddListener(delegate { onValueChanged(); });
	sldPerce.onValueChanged.AddListener(delegate { onValueChanged(); });

	CarregaValores();
}

public void CarregaValores() {
	txtSigla.text = dbase.pegaSigla();
	sldDif.value = dbase.dificul();
	// Unity clamps an assigned slider value to the slider's range, so a stored value outside it is
	// displayed clamped and saved clamped by Salva.
	sldPerce.value = (float)dbase.acupor;

	// The label shows the complement of difficulty, e.g. a value of 85 gives 15%; the int cast
	// drops any fraction.
	int Ret = (int)(100 - sldDif.value);
	txtRet.text = Ret + "%";
	txtPer.text = dbase.acupor.ToString("F2");

	txtAcu1Min.text = dbase.acum1ini.ToString("F2");
	txtAcu2Min.text = dbase.acum2ini.ToString("F2");
	txtAcu3Min.text = dbase.acum3ini.ToString("F2");

	txtAcu1Max.text = dbase.acum1max.ToString("F2");
	txtAcu2Max.text = dbase.acum2max.ToString("F2");
	txtAcu3Max.text = dbase.acum3max.ToString("F2");

	// Current accumulator values are read by index 0 to 2, the same indices Salva writes back
	// through SetAcumulado.
	txtAcu1Atu.text = dbase.GetAcumulado(0).ToString("F2");
	txtAcu2Atu.text = dbase.GetAcumulado(1).ToString("F2");
	txtAcu3Atu.text = dbase.GetAcumulado(2).ToString("F2");

}

public void Salva() {
	// double.Parse uses the device culture and throws on empty or malformed text; every field is
	// parsed before the first setter, so a throw here saves nothing.
	double acu1Atu = double.Parse(txtAcu1Atu.text);
	double acu2Atu = double.Parse(txtAcu2Atu.text);
	double acu3Atu = double.Parse(txtAcu3Atu.text);
	double acu1Min = double.Parse(txtAcu1Min.text);
	double acu2Min = double.Parse(txtAcu2Min.text);
	double acu3Min = double.Parse(txtAcu3Min.text);
	double acu1Max = double.Parse(txtAcu1Max.text);
	double acu2Max = double.Parse(txtAcu2Max.text);
	double acu3Max = double.Parse(txtAcu3Max.text);
	dbase.SetAcumulado(0, acu1Atu);
	dbase.SetAcumulado(1, acu2Atu);
	dbase.SetAcumulado(2, acu3Atu);
	dbase.SetAcum1Ini(acu1Min);
	dbase.SetAcum2Ini(acu2Min);
	dbase.SetAcum3Ini(acu3Min);
	dbase.SetAcum1Max(acu1Max);
	dbase.SetAcum2Max(acu2Max);
	dbase.SetAcum3Max(acu3Max);
	// Slider values are saved as they stand, and difficulty is truncated to int, e.g. 42.7 is
	// stored as 42.
	dbase.SetAcuPor(sldPerce.value);
	dbase.SetDificul((int)sldDif.value);
}

public void onValueChanged () {
	// Same formula as in CarregaValores, so the labels agree whether they were set by loading or
	// by dragging a slider.
	int ret = (int)(100 - sldDif.value);
	txtRet.text = ret + "%";
	txtPer.text = sldPerce.value.ToString("F2");
}

public IEnumerator Sai () {
	yield return new WaitForSeconds(0.1f);
	GameObject[] allObjects = GameObject.FindGameObjectsWithTag("parametros");
		for(int i = 0;i < allObjects.Length;i++) {
			Destroy(allObjects[i]);
	}
	variaveis.curScene = variaveis.mainScene;
}

/// <summary>
/// Unlike the reading screen, keys here are handled every frame without checking
/// variaveis.curScene.
/// </summary>
public void OnKeys(){
	if(Input.GetKeyDown(KeyCode.N)) { // Ok
		Salva();
	}

	if(Input.GetKeyDown(KeyCode.Y)) { // Atualiza
		// GetAdmin is called again so that CarregaValores shows the stored values, overwriting any
		// unsaved edits in the fields.
		dbase.GetAdmin();
		CarregaValores();
	}

	if(Input.GetKeyDown(KeyCode.B)) { // Sair
	    StartCoroutine(Sai());
	}
}

public void DrawTexts() {

}

public void Update() {
	DrawTexts();
	OnKeys();
}
}
