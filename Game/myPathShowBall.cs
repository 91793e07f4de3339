/*
 * Moves an object tagged "clone" along the myPath waypoints at speed units per second, and can
 * spin it on the way. When it reaches the last waypoint it shifts pfinal once, sideways by reducao
 * and vertically by reducaoy; esquerda and reducaodn pick the directions. Afterwards it either
 * zeroes the rotation each frame or, for extra balls, spins once and then fixes the angle.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class myPathShowBall : MonoBehaviour
{
	public Transform[] myPath;
	
	public bool terminou;
	
	public int curPath;
	
	public Transform pos;
	
	public float speed;
	
	public GameObject pfinal;
	
	public bool moveu;
	
	public bool girar;
	
	public Animator anim;
	
	public int cor;
	
	public bool esquerda;

	public bool iniciou;

	public float reducao;
	
	public float reducaoy;
	
	public bool reducaodn;
	
	public bool isExtra;
	
	public int number;
	
	private bool animou;
	
	private bool animando;
	
	public myPathShowBall()
	{
		speed = 30f;
		reducao = 0.47f;
	}
	
	public virtual void setCor(int c)
	{
		number = c;
		// Plays state "sb" plus c on layer 0, so 2 plays "sb2".
		anim.Play("sb" + c.ToString(), 0);
	}
	
	public virtual void Start()
	{
	}
	
	public virtual void Update()
	{
		// Only objects tagged "clone" move; the template stays put.
		if (gameObject.tag != "clone")
			return;
		if (anim != null && !iniciou && myPath.Length > 0)
		{
			iniciou = true;
			curPath = 0;
			// Runs once, only when an Animator is assigned and there is at least one waypoint.
			pos = myPath[0];
		}
		if (!terminou && curPath < myPath.Length)
		{
			// Spins toward the first waypoint, then the other way; at speed 30 that is 45 degrees
			// per frame.
			if (girar)
				if (curPath == 0)
					transform.Rotate(0f, 0f, 1.5f * speed);
				else
					transform.Rotate(0f, 0f, -1.5f * speed);
			if (transform.position != pos.position)
				transform.position = Vector2.MoveTowards(transform.position, pos.position, Time.deltaTime * speed);
			else
			{
				// Advances only after reaching the current waypoint exactly; MoveTowards clamps so
				// the equality is eventually met.
				if (curPath < myPath.Length && iniciou)
					curPath++;
				if (curPath <= myPath.Length - 1)
					pos = myPath[curPath];
				else if (curPath == myPath.Length && !moveu)
				{
					// Setting moveu means pfinal is shifted only once.
					moveu = true;
					if (!esquerda)
					{
						if (pfinal != null)
						{
							// With reducao 0.47, pfinal at x 2 moves to 1.53.
							float x = pfinal.transform.position.x - reducao;
							Vector3 position = pfinal.transform.position;
							position.x = x;
							pfinal.transform.position = position;
						}
					}
					else if (pfinal != null)
					{
						float x = pfinal.transform.position.x + reducao;
						Vector3 position = pfinal.transform.position;
						position.x = x;
						pfinal.transform.position = position;
					}
					if (!reducaodn)
					{
						if (pfinal != null)
						{
							float y = pfinal.transform.position.y + reducaoy;
							Vector3 position = pfinal.transform.position;
							position.y = y;
							pfinal.transform.position = position;
						}
					}
					else if (pfinal != null)
					{
						float y = pfinal.transform.position.y - reducaoy;
						Vector3 position = pfinal.transform.position;
						position.y = y;
						pfinal.transform.position = position;
					}
				}
			}
		}
		else
		{
			// Non-extra balls have rotation z zeroed each frame; extra balls spin once, then lock
			// at 45 degrees.
			terminou = true;
			if (!isExtra)
			{
				Quaternion rotation = transform.rotation;
				// This clears the quaternion's z component, not the Euler z angle.
				rotation.z = 0f;
				transform.rotation = rotation;
			}
			else if (animou)
				transform.eulerAngles = new Vector3(0f, 0f, 45f);
			else if (isExtra && !animou && terminou && !animando)
			{
				animando = true;
				// Setting animando stops later frames from starting the coroutine again while it
				// waits.
				StartCoroutine(anima());
			}
		}
	}
	
	public virtual IEnumerator anima()
	{
		// At speed 30 this turns the ball 90 degrees. After 0.1 seconds, animou makes Update hold
		// the ball at 45 degrees.
		transform.Rotate(0f, 0f, 3 * speed);
		yield return new WaitForSeconds(0.1f);
		animou = true;
	}
	
	public virtual void Main()
	{
	}
}
