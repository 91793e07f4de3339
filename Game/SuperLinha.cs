/*
 * Flashes the text on and off every 0.3 s while varcolorHot.piscasuperlinha is set, and hides it
 * otherwise.
 */
using UnityEngine;
using UnityEngine.UI;


[System.Serializable]
public class SuperLinha : MonoBehaviour {

	public Text flashingText;

	public bool ativo;


	
	
	public virtual void blink(){

		if(varcolorHot.piscasuperlinha==true){
			ativo=!ativo;
			flashingText.gameObject.SetActive(ativo);
		}else flashingText.gameObject.SetActive(false);
	}
	
	void  Start (){
		
		// Starts 2 s after Start.
		InvokeRepeating("blink", 2.0f, 0.3f);
	}
	
	public virtual void  Update (){
	}
	void  Main (){
	}
	
	
}
