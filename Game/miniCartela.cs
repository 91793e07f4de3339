using System;
using UnityEngine;

/// <summary>
/// Mini card of one prize of CartelaPachinko: its 25 cells, in the card's order, show the cell
/// still missing in the blink animation the card chose and the cells of a prize once made.
/// </summary>
[Serializable]
public class miniCartela : MonoBehaviour
{
	public Animator[] pedras;
	
	public virtual void reset()
	{
		for (int a = 0; a < pedras.Length; a++)
		{
			pedras[a].SetInteger("state", 0);
		}
	}
	
	public virtual void setFeito(int[] arr)
	{
		for (int a = 0; a < arr.Length; a++)
		{
			pedras[arr[a]].SetInteger("state", 2);
		}
	}
	
	public virtual void setPos(int num, int anim)
	{
		pedras[num].SetInteger("state", anim);
	}
}
