/*
 * Lists the saved deposit records fifteen at a time, with date and amount, scrolling one record
 * per key press. Start binds the fifteen TextData_ and TextValor_ objects and loads the Entrada
 * list from variaveis.path if that file exists. It then fills as many rows as there are records.
 * sobeLista and desceLista move entIndex within 0 to maxEnt minus 15 and redraw every row. Sai
 * clears the objects tagged "entradas" and returns to the reading scene.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]public class ScriptEntradas : MonoBehaviour {
	
	public List<Entrada> Entradas = new List<Entrada>();
	public DataContainer dtc = new DataContainer();
	public Text[] txtData = new Text[16];
	public Text[] txtValor = new Text[16];
	public int maxEnt;
	public int entIndex;
	public IFormatProvider ci;

	public virtual void Start () {
		ci = CultureInfo.CreateSpecificCulture("PT-BR");
		txtData = new Text[15];
		txtValor = new Text[15];
		int i;
		for (i = 0; i < 15; i++) {
			txtData[i] = (Text)GameObject.Find("TextData_" + i).GetComponent(typeof(Text));
			txtValor[i] = (Text)GameObject.Find("TextValor_" + i).GetComponent(typeof(Text));
			txtData[i].text = "**/**/**** - **:**:**";
			txtValor[i].text = "R$ 0,00";
		}
		if (File.Exists(variaveis.path))
			Entradas = DataContainer.Load(variaveis.path).Entradas;
		double vl = 0;
		string dt = null;
		if (Entradas.Count >= 15) {
			maxEnt = Entradas.Count;
			for (int v = 0; v < 15; v++) {
				// Amounts are stored in cents: 500 is shown as R$ 5,00 in the pt-BR culture set
				// above.
				vl = Entradas[v].Valor / 100f;
				dt = Entradas[v].Data.ToString();
				txtData[v].text = dt;
				txtValor[v].text = vl.ToString("C", ci);
			}
			entIndex = 0;
		} else {
			// Below 15 records only the existing ones are drawn; an empty list leaves every
			// placeholder and maxEnt at its previous value.
			if (Entradas.Count > 0) {
				maxEnt = Entradas.Count;
				for (int v = 0; v < Entradas.Count; v++) {
					vl = Entradas[v].Valor / 100f;
					dt = Entradas[v].Data.ToString();
					txtData[v].text = dt;
					txtValor[v].text = vl.ToString("C", ci);
				}
				entIndex = 0;
			}
		}
		print("entrada: " + maxEnt + " index: " + entIndex);
	}

	public virtual void sobeLista () {
		double vl;
		string dt = null;
		int v;
		// With 16 records the window can move only once, to entIndex 1, which shows records 1 to
		// 15.
		if (entIndex + 15 < maxEnt) {
			entIndex++;
			for (v = 0; v < 15; v++) {
				vl = Entradas[v + entIndex].Valor / 100f;
				dt = Entradas[v + entIndex].Data.ToString();
				txtData[v].text = dt;
				txtValor[v].text = vl.ToString("C", ci);
			}
		}
	}

	public virtual void desceLista () {
		double vl;
		string dt = null;
		int v;
		// The 15-record minimum keeps v + entIndex inside the list while all fifteen rows are
		// redrawn.
		if (entIndex > 0 && maxEnt >= 15) {
			entIndex--;
			for (v = 0; v < 15; v++) {
				vl = Entradas[v + entIndex].Valor / 100f;
				dt = Entradas[v + entIndex].Data.ToString();
				txtData[v].text = dt;
				txtValor[v].text = vl.ToString("C", ci);
			}
		}
		print("entrada: " + maxEnt + " index: " + entIndex);
	}

	public virtual IEnumerator Sai ()
	{
		yield return new WaitForSeconds(0.1f);
		GameObject[] allObjects = GameObject.FindGameObjectsWithTag("entradas");
		for (int i = 0; i < allObjects.Length; i++) Destroy(allObjects[i]);
		variaveis.curScene = variaveis.leituraScene;
	}

	public virtual void Update () {
		// N moves toward later, older records, Y moves back toward the newest, and B starts the
		// exit.
		if (Input.GetKeyDown(KeyCode.N)) {
			sobeLista();
		}
		if (Input.GetKeyDown(KeyCode.Y)) {
			desceLista();
		}
		if (Input.GetKeyDown(KeyCode.B)) {
			StartCoroutine(Sai());
		}
	}
}
