/*
 * Blinks a price label: Start repeats blink every 0.3 seconds, which alternates two animator
 * states and switches the text between black and red.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class extraCorSB : MonoBehaviour
{
	public Animator anim;
	
	public Text txtEPrice;
	
	/// <summary>
	/// True after the black phase has played.
	/// </summary>
	private bool vm;
	
	public extraCorSB()
	{
	}
	
	public virtual void blink()
	{
		if (!vm)
		{
			anim.Play("extrap1", 0);
			txtEPrice.color = Color.black;
			vm = true;
		}
		else
		{
			anim.Play("extrap2", 0);
			txtEPrice.color = Color.red;
			vm = false;
		}
	}
	
	public virtual void Start()
	{
		InvokeRepeating("blink", 0f, 0.3f);
	}
	
	public virtual void Update()
	{
	}
	
	public virtual void Main()
	{
	}
}
