/*
 * Flashes chosen stones among 15: pisca marks one, and doPiscada, repeated every 0.2 seconds from
 * Start, toggles marked stones between red and transparent. remove, desligaBloco and reset unmark
 * stones and show them transparent.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class miniPShow : MonoBehaviour
{
	public Animator[] pedras;
	
	/// <summary>
	/// One flag per stone; the loops assume pedras holds at least 15 animators.
	/// </summary>
	private bool[] vm;
	
	private bool cvm;
	
	public miniPShow()
	{
		vm = new bool[15];
	}
	
	public virtual void verm(int n)
	{
		pedras[n].Play("vermelho");
	}
	
	public virtual void transp(int n)
	{
		pedras[n].Play("trans");
	}
	
	public virtual void remove(int n)
	{
		vm[n] = false;
		pedras[n].Play("trans");
	}
	
	public virtual void desligaBloco(int[] bl)
	{
		int a = default(int);
		for (; a < bl.Length; a++)
		{
			vm[bl[a]] = false;
			transp(bl[a]);
		}
	}
	
	public virtual void pisca(int n)
	{
		vm[n] = true;
	}
	
	public virtual void reset()
	{
		for (int a = 0; a < 15; a++)
		{
			vm[a] = false;
			transp(a);
		}
	}
	
	public virtual void Start()
	{
		InvokeRepeating("doPiscada", 0f, 0.2f);
	}
	
	public virtual void Update()
	{
	}
	
	/// <summary>
	/// cvm selects the phase, so a marked stone is red on one tick and transparent on the next.
	/// </summary>
	public virtual void doPiscada()
	{
		if (!cvm)
		{
			for (int a = 0; a < 15; a++)
				if (vm[a])
					verm(a);
			cvm = true;
		}
		else
		{
			for (int b = 0; b < 15; b++)
				if (vm[b])
					transp(b);
			cvm = false;
		}
	}
	
	public virtual void Main()
	{
	}
}
