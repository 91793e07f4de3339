/*
 * While varcolorHot.piscadupla is set, flashes the text white on and off; otherwise shows it
 * steady in yellow.
 */
using UnityEngine;
using UnityEngine.UI;


[System.Serializable]
public class HotpiscaDupla : MonoBehaviour {

	public Text flashingText;
	public bool ativo;



	public virtual void blink(){

		if(varcolorHot.piscadupla==true){
		flashingText.color = Color.white;
		ativo=!ativo;
		flashingText.gameObject.SetActive(ativo);
		}else{
			flashingText.color = Color.yellow;
			flashingText.gameObject.SetActive(true);
		}
	}

	void  Start (){
		// First blink comes after 2 s, then one every 0.3 s.
		InvokeRepeating("blink", 2.0f, 0.3f);
	}

	public virtual void  Update (){
	}
	void  Main (){
	}


}
