/*
 * Flashes its own Text between "Bola Extra" and empty every 0.3 seconds after a 2-second delay,
 * and leaves the text alone while it reads "Aposta:".
 */
using UnityEngine;

[System.Serializable]
public class piscaFarao : MonoBehaviour
{
	public UnityEngine.UI.Text flashingText;

	public virtual void blink()
	{
		if(flashingText.text != "Aposta:")
		if(flashingText.text == "Bola Extra"){
		flashingText.text = string.Empty;
		}else{
		flashingText.text = "Bola Extra";
		}
	}

	public virtual void Start()
	{
		flashingText = (UnityEngine.UI.Text) GetComponent(typeof(UnityEngine.UI.Text));
		InvokeRepeating("blink", 2, 0.3f);
	}

	public virtual void Update()
	{
	}

}
