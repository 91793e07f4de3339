/*
 * Plays a numbered animator state: setNum(3) plays "sb3", F1 plays "sb2". Start must run first to
 * cache the Animator.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class sbCtl : MonoBehaviour
{
	private Animator anim;
	
	public sbCtl()
	{
	}
	
	public virtual void Start()
	{
		anim = (Animator) gameObject.GetComponent(typeof(Animator));
	}
	
	public virtual void setNum(int n)
	{
		anim.Play("sb" + n.ToString(), 0);
	}
	
	public virtual void Update()
	{
		if (Input.GetKeyDown(KeyCode.F1))
			anim.Play("sb2", 0);
	}
	
	public virtual void Main()
	{
	}
}
