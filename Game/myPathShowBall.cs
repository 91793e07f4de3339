using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = System.Array;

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
		anim.Play(RuntimeServices.op_Addition("sb", c.ToString()), 0);
	}
	
	public virtual void Start()
	{
	}
	
	public virtual void Update()
	{
		// Only objects tagged "clone" move; the template stays put.
		if (gameObject.tag != "clone")
			return;
		if (anim != null && !iniciou && ((Array) myPath).Length > 0)
		{
			iniciou = true;
			curPath = 0;
			pos = myPath[0];
		}
		if (!terminou && curPath < ((Array) myPath).Length)
		{
			if (girar)
				if (curPath == 0)
					transform.Rotate((float)0, (float)0, 1.5f * speed);
				else
					transform.Rotate((float)0, (float)0, -1.5f * speed);
			if (transform.position != pos.position)
				transform.position = Vector2.MoveTowards(transform.position, pos.position, Time.deltaTime * speed);
			else
			{
				// Advances only after reaching the current waypoint exactly; MoveTowards clamps so
				// the equality is eventually met.
				if (curPath < ((Array) myPath).LongLength && iniciou)
					curPath++;
				if (curPath <= ((Array) myPath).Length - 1)
					pos = myPath[curPath];
				else if (curPath == ((Array) myPath).Length && !moveu)
				{
					moveu = true;
					if (!esquerda)
					{
						if (pfinal != null)
						{
							float num = pfinal.transform.position.x - reducao;
							Vector3 position = pfinal.transform.position;
							float num2;
							position.x = num2 = num;
							Vector3 vector;
							pfinal.transform.position = vector = position;
						}
					}
					else if (pfinal != null)
					{
						float num3 = pfinal.transform.position.x + reducao;
						Vector3 position2 = pfinal.transform.position;
						float num4;
						position2.x = num4 = num3;
						Vector3 vector2;
						pfinal.transform.position = vector2 = position2;
					}
					if (!reducaodn)
					{
						if (pfinal != null)
						{
							float num5 = pfinal.transform.position.y + reducaoy;
							Vector3 position3 = pfinal.transform.position;
							float num6;
							position3.y = num6 = num5;
							Vector3 vector3;
							pfinal.transform.position = vector3 = position3;
						}
					}
					else if (pfinal != null)
					{
						float num7 = pfinal.transform.position.y - reducaoy;
						Vector3 position4 = pfinal.transform.position;
						float num8;
						position4.y = num8 = num7;
						Vector3 vector4;
						pfinal.transform.position = vector4 = position4;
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
				int num9 = 0;
				Quaternion rotation = transform.rotation;
				float num10;
				rotation.z = num10 = num9;
				Quaternion quaternion;
				transform.rotation = quaternion = rotation;
			}
			else if (animou)
				transform.eulerAngles = new Vector3((float)0, (float)0, (float)45);
			else if (isExtra && !animou && terminou && !animando)
			{
				animando = true;
				StartCoroutine(anima());
			}
		}
	}
	
	public virtual IEnumerator anima()
	{
		transform.Rotate((float)0, (float)0, 3 * speed);
		yield return new WaitForSeconds(0.1f);
		animou = true;
	}
	
	public virtual void Main()
	{
	}
}
