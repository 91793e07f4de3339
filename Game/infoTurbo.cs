/*
 * Recolours the info text every 0.3 s. Text containing "Aperte Jogar" alternates red and yellow,
 * with vm as the phase; the exact text "BOLA EXTRA" is red; anything else is yellow.
 */
using System;
using UnityEngine.UI;

[Serializable]
public class infoTurbo : UnityEngine.MonoBehaviour
{
	public Text flashingText;

	public bool vm;

	public virtual void blink()
	{
		if (flashingText.text.Contains("Aperte Jogar") && !vm)
		{
			flashingText.color = UnityEngine.Color.red;
			vm = true;
		}
		else if (flashingText.text.Contains("Aperte Jogar") && vm)
		{
			flashingText.color = UnityEngine.Color.yellow;
			vm = false;
		}
		else if (!(flashingText.text == "BOLA EXTRA"))
		{
			flashingText.color = UnityEngine.Color.yellow;
		}
		else if (flashingText.text == "BOLA EXTRA")
		{
			flashingText.color = UnityEngine.Color.red;
		}
	}

	public virtual void Start()
	{
		InvokeRepeating("blink", 0f, 0.3f);
	}

	public virtual void Update()
	{
		// Applied every frame too, so "BOLA EXTRA" turns red without waiting for the next blink
		// tick.
		if (flashingText.text == "BOLA EXTRA")
		{
			flashingText.color = UnityEngine.Color.red;
		}
	}
}
