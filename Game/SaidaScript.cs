/*
 * Shows the saved withdrawal records fifteen at a time, with date, amount and validation text, and
 * scrolls that window from the keyboard. Start finds the fifteen row Text objects by name and
 * fills them with placeholders. It then loads the list from variaveis.path2 when that file exists
 * and fills as many rows as there are records. sobeLista and desceLista slide the window by one
 * record, keeping entIndex between 0 and maxEnt minus 15. Sai removes the objects tagged "saidas"
 * and switches variaveis.curScene back to the reading scene.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]public class SaidaScript : MonoBehaviour {
	
	public List<Saidas> saidas = new List<Saidas>();
	public DataContainer2 dtc = new DataContainer2();
	public Text[] txtData = new Text[16];
	public Text[] txtValor = new Text[16];
	public Text[] txtValida = new Text[16];
	public int maxEnt;
	public int entIndex;
	public IFormatProvider ci;
	
	public virtual void Start () {
		ci = CultureInfo.CreateSpecificCulture("PT-BR");
		// The arrays are rebuilt with 15 slots to match the TextData_0 to TextData_14 objects and
		// their siblings looked up below.
		txtData = new Text[15];
		txtValor = new Text[15];
		txtValida = new Text[15];
		int i;
		for (i = 0; i < 15; i++) {
			txtData[i] = (Text)GameObject.Find("TextData_" + i).GetComponent(typeof(Text));
			txtValor[i] = (Text)GameObject.Find("TextValor_" + i).GetComponent(typeof(Text));
			txtValida[i] = (Text)GameObject.Find("TextValida_" + i).GetComponent(typeof(Text));
			txtData[i].text = "**/**/**** - **:**:**";
			txtValor[i].text = "R$ 0,00";
			txtValida[i].text = i.ToString();
		}
		if (File.Exists(variaveis.path2))
			saidas = DataContainer2.Load(variaveis.path2).saidas;
		double vl = 0;
		string dt = null;
		if (saidas.Count >= 15) {
			maxEnt = saidas.Count;
			for (int v = 0; v < 15; v++) {
				// Valor is kept in cents, so 1250 becomes 12.5 and is shown in Brazilian currency
				// format as R$ 12,50.
				vl = saidas[v].Valor / 100f;
				dt = saidas[v].Data.ToString();
				txtData[v].text = dt;
				txtValor[v].text = vl.ToString("C", ci);
				txtValida[v].text = saidas[v].Validacao;
			}
			entIndex = 0;
		} else {
			// With fewer than 15 records only that many rows are filled and the rest keep their
			// placeholders; with no records, maxEnt and entIndex keep their earlier values.
			if (saidas.Count > 0) {
				maxEnt = saidas.Count;
				for (int v = 0; v < saidas.Count; v++) {
					vl = saidas[v].Valor / 100f;
					dt = saidas[v].Data.ToString();
					txtData[v].text = dt;
					txtValor[v].text = vl.ToString("C", ci);
					txtValida[v].text = saidas[v].Validacao;
				}
				entIndex = 0;
			}
		}
		print("saidas: " + maxEnt + " index: " + entIndex);
	}

	public virtual void sobeLista () {
		double vl;
		string dt = null;
		int v;
		// Scrolls only while a full window of 15 remains. With 20 records entIndex can rise to 5,
		// showing records 5 to 19, which are the older ones because new records are inserted at
		// the front.
		if (entIndex + 15 < maxEnt) {
			entIndex++;
			for (v = 0; v < 15; v++) {
				vl = saidas[v + entIndex].Valor / 100f;
				dt = saidas[v + entIndex].Data.ToString();
				txtData[v].text = dt;
				txtValor[v].text = vl.ToString("C", ci);
				txtValida[v].text = saidas[v + entIndex].Validacao;
			}
		}
	}

	public virtual void desceLista () {
		double vl;
		string dt = null;
		int v;
		// Needs at least 15 records, because each pass rewrites all fifteen rows starting from
		// entIndex.
		if (entIndex > 0 && maxEnt >= 15) {
			entIndex--;
			for (v = 0; v < 15; v++) {
				vl = saidas[v + entIndex].Valor / 100f;
				dt = saidas[v + entIndex].Data.ToString();
				txtData[v].text = dt;
				txtValor[v].text = vl.ToString("C", ci);
				txtValida[v].text = saidas[v + entIndex].Validacao;
			}
		}
		print("Saidas: " + maxEnt + " index: " + entIndex);
	}
	public virtual IEnumerator Sai ()
	{
		yield return new WaitForSeconds(0.1f);
		// After the short delay, every object tagged saidas is destroyed before control returns to
		// the reading scene.
		GameObject[] allObjects = GameObject.FindGameObjectsWithTag("saidas");
		for (int i = 0; i < allObjects.Length; i++) Destroy(allObjects[i]);
		variaveis.curScene = variaveis.leituraScene;
	}

	public virtual void Update () {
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
