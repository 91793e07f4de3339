/*
 * Alternates txtEprice between black and red every 0.6 seconds from Start onward; bcor remembers
 * which colour was set last.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class piscaPrice : MonoBehaviour {

	public Text txtEprice;
	private bool bcor;
	
	public virtual void blink () {		
		if (!bcor) {
			txtEprice.color = Color.black;
			bcor = true;
		} else {
			txtEprice.color = Color.red;
			bcor = false;
		}
	}
	
	public virtual void Start () {
		InvokeRepeating ("blink", 0, 0.6f);
	}
	
	public virtual void Update () {
	}
}
