/*
 * Runs the prize wheel. Start slides the wheel, pointer and frame in. roda starts daVolta, which
 * gets the target angle and prize from NumRoleta, spins whole turns to that angle while ticking
 * the pointer, then starts paga to show the prize. Sai then slides everything out, plays the coin
 * effect and hands premio to menu.ExitRoleta. premio is set before the spin begins and read by
 * paga and Sai.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public class spin : MonoBehaviour
{
	public RouletteMath rouletteMath;
	public int premio;
	public GameObject fadeCanvas;
	public GameObject Roleta;
	public GameObject ponteiro;
	public GameObject txtPremio;
	public GameObject r_frame;
	public MenuScript menu;
	public float startSpeedFactor = 3f;
	public float finalSpeed = 1f;
	public bool pointerRotated;
	public int voltas;
	public float currentRotation;
	public GainCoinsFX gainCoinsFX;
	public RectTransform coinsStartPosition;
	public AudioClip clickAudioClip;
	public AudioClip winAudioClip;
	public float MAX_RATE = 0.75f;

	/// <summary>
	/// The total turn is voltas × 360 plus the target angle, and the speed eases linearly from
	/// startSpeed to finalSpeed as the fraction turned grows. Example: voltas 5 and angle 90 give
	/// 1890 degrees and, with startSpeedFactor 3, a start speed of 5670 degrees per second.
	/// </summary>
	public virtual IEnumerator daVolta()
	{
		float goalNumber = NumRoleta();
		float totalRotation = voltas * 360 + goalNumber;
		float startSpeed = totalRotation * startSpeedFactor;
		float currentSpeed = startSpeed;

		currentRotation = 0;

		while(currentRotation < totalRotation)
		{
			float step = currentSpeed * Time.deltaTime;
			animaPonteiro();
			Roleta.transform.Rotate(0, 0, step);
			// Clamping to the total lets the loop end once the counted rotation reaches it.
			currentRotation = Mathf.Min(currentRotation + step, totalRotation);
			float lerp = currentRotation / totalRotation;
			currentSpeed = Mathf.Lerp(startSpeed, finalSpeed, lerp);
			yield return null;
		}

		StartCoroutine(paga());
	}

	public virtual void animaPonteiro()
	{

		int divisao = 5;
		// Tilts the pointer to 315 during the first 5 degrees of each 15-degree segment, counted
		// from 7.5 degrees, and straightens it with one click otherwise. In C# the % result keeps
		// the sign, so below 7.5 degrees the value is negative and the pointer stays straight.
		// Example: at 10 degrees the value is 2.5, so the pointer tilts; at 15 it is 7.5, so it
		// straightens and clicks.
		float numero = (currentRotation - 7.5f) % 15; 
		if(numero >= 0 && numero <= divisao)
		{
			ponteiro.transform.eulerAngles = new Vector3(0, 0, 315 );
		}else{
			if(ponteiro.transform.rotation.z != 0)
			{
				Quaternion newQuat = ponteiro.transform.rotation;
				newQuat.z = 0;
				ponteiro.transform.rotation = newQuat;
				AudioManager.Instance.Play( clickAudioClip );
			}
		}
	}

	public virtual void roda()
	{
		StartCoroutine(daVolta());
	}

	public virtual IEnumerator paga()
	{
		if( premio > 0 )
		AudioManager.Instance.Play( winAudioClip );

		print("ganhou: " + premio);
		
		((UnityEngine.UI.Text) txtPremio.GetComponent(typeof(UnityEngine.UI.Text))).text = "Parabéns Ganhou " + premio + " Créditos";
		float sc = 0.1f;
		// Grows the text from scale 0.1 in 0.1 steps every 0.03 seconds, about 14 steps, then
		// holds it for 3 seconds.
		while(sc < 1.5f)
		{
			txtPremio.transform.localScale = new Vector3(sc, sc, sc);
			yield return new WaitForSeconds(0.03f);
			sc+=0.1f;
		}

		yield return new WaitForSeconds(3);
		StartCoroutine(Sai());
	}

	public virtual IEnumerator Sai()
	{
		iTween.MoveTo(Roleta, new Vector3(0, -6.2f, 0), 1);
		iTween.MoveTo(ponteiro, new Vector3(0, -6.2f, 0), 1);
		iTween.MoveTo(r_frame, new Vector3(0, -6.2f, 0), 1);
		StartCoroutine(iTween.fadeOutCanvas(fadeCanvas, 1));
		// The coin effect gets the stored credit before ExitRoleta adds premio two seconds later.
		gainCoinsFX.Run( PlayerPrefs.GetInt("credito", 0), premio, coinsStartPosition );
		yield return new WaitForSeconds(2);
		Destroy(r_frame);
		menu.ExitRoleta(premio);
	}

	/// <summary>
	/// Draws 0–99 to pick a band: 0–59 gives 0–6, 60–69 gives 7–12, 70–79 gives 13–17, 80–89 gives
	/// 18–21, and 90–99 gives 22 or 23. The switch then sets the angle and premio for each result
	/// from 0 to 23. Example: a draw of 95 followed by 1 gives 23, angle 0 and premio 1000.
	/// </summary>
	public virtual float NumRoleta()
	{
		float taxa = 0;
		float tspent = PlayerPrefs.GetInt("GlobalTotalSpent", 0);
		float tgain = PlayerPrefs.GetInt("GlobalTotalGain", 0);
		if(tspent > 0)
		taxa = (tgain / tspent);

		System.Random rd = new System.Random();
		int numero = rd.Next(100);
		int resultado = default(int);
		
		if(numero >= 60 && numero < 70)
		{
		resultado = 7 + rd.Next(6);
		}else
		if(numero >= 70 && numero < 80)
		{
			resultado = 13 + rd.Next(5);
		}else
		if(numero >= 80 && numero < 90)
		{
			resultado = 18 + rd.Next(4);
		}else
		if(numero >= 90)
		{
			resultado = 0;
			if(numero <= 100)
			resultado = 22 + rd.Next(2);
		}else
		{
			resultado = rd.Next(7);
		}
		
		float ang = 0;
		switch(resultado)
		{
			case 23:
			ang = 0 ;
			premio = 1000;
			break;

			case 0:
			ang = 15 ;
			premio = 100;
			break;

			case 7:
			ang = 30 ;
			premio = 500;
			break;

			case 16:
			ang = 45 ;
			premio = 900;
			break;

			case 13:
			ang = 60 ;
			premio = 700;
			break;

			case 1:
			ang = 75 ;
			premio = 300;
			break;

			case 14:
			ang = 90 ;
			premio = 800;
			break;

			case 10:
			ang = 105 ;
			premio = 550;
			break;

			case 3:
			ang = 120 ;
			premio = 400;
			break;

			case 8:
			ang = 135 ;
			premio = 500;
			break;

			case 11:
			ang = 150 ;
			premio = 600;
			break;

			case 2:
			ang = 165 ;
			premio = 350;
			break;

			case 22:
			ang = 180 ;
			premio = 750;
			break;

			case 18:
			ang = 165 ;
			premio = 350;
			break;

			case 19:
			ang = 210 ;
			premio = 250;
			break;

			case 4:
			ang = 225 ;
			premio = 450;
			break;

			case 12:
			ang = 240 ;
			premio = 700;
			break;

			case 20:
			ang = 270 ;
			premio = 800;
			break;

			case 15:
			ang = 270 ;
			premio = 800;
			break;

			case 9:
			ang = 285 ;
			premio = 500;
			break;

			case 5:
			ang = 300 ;
			premio = 450;
			break;

			case 6:
			ang = 315 ;
			premio = 500;
			break;

			case 21:
			ang = 330 ;
			premio = 650;
			break;

			case 17:
			ang = 315 ;
			premio = 500;
			break;
		}

		// The log shows the result counted from 1.
		int np = resultado + 1;
		Debug.Log( ("Parar roleta no: " + np) + " premio: " + premio );
		return ang;
	}

	public virtual void Start()
	{
		iTween.MoveTo(Roleta, new Vector3(2.1f, -0.44f, 0), 1);
		iTween.MoveTo(ponteiro, new Vector3(2.1f, 2.1f, 0), 1);
		iTween.MoveTo(r_frame, new Vector3(0, 0, 0), 1);
		StartCoroutine(iTween.fadeInCanvas(fadeCanvas, 1));
	}

}
