/*
 * While varcolorHot.piscalinha is set, flashes the text white on and off; otherwise keeps it shown
 * in yellow.
 */
using UnityEngine;
using UnityEngine.UI;


[System.Serializable]
public class HotPiscaLinha : MonoBehaviour {

	public Text flashingText;
	public bool ativo;
	
	
	
	public virtual void blink(){

		if(varcolorHot.piscalinha==true){
			flashingText.color = Color.white;
			// Flipping visibility on each tick gives a 0.6 s on-off cycle.
			ativo=!ativo;
			flashingText.gameObject.SetActive(ativo);
		}else{
			flashingText.color = Color.yellow;
			flashingText.gameObject.SetActive(true);
		}
	}
	
	void  Start (){
		
		InvokeRepeating("blink", 2.0f, 0.3f);
		
	}
	
	public virtual void  Update (){
	
	}
	void  Main (){
		
		
	}
	
	
}
