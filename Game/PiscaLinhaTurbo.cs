/*
 * After a 2 s delay, blinks the line prize label every 0.3 s, yellow and toggling visibility,
 * while varcolorTurbo.piscalinha is set; otherwise keeps it shown in white.
 */
using System;
using UnityEngine.UI;

[Serializable]
public class PiscaLinhaTurbo : UnityEngine.MonoBehaviour
{
	public Text flashingText;

	public bool ativo;

	public virtual void blink()
	{
		if (varcolorTurbo.piscalinha)
		{
			flashingText.color = UnityEngine.Color.yellow;
			ativo = !ativo;
			flashingText.gameObject.SetActive(ativo);
		}
		else
		{
			flashingText.color = UnityEngine.Color.white;
			flashingText.gameObject.SetActive(true);
		}
	}

	public virtual void Start()
	{
		InvokeRepeating("blink", 2f, 0.3f);
	}

	public virtual void Update()
	{
	}
}
