/*
 * Runs a prize spinner: a few seconds after it is enabled it requests a stop, then shows the
 * raffle manager's chosen multiplier and hides itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;



[System.Serializable]
public class Piao : MonoBehaviour {


/// <summary>
/// Indexed by the manager's prize value, so a value of 1 gives a multiplier of 5.
/// </summary>
public int[] premio = new int[]{2, 5, 10};

	public Animator anim;

	public bool parou;

	public GameObject piao;


	public float stoptime;
	public bool agendado;

	public HotBingoRaffleManager raffleManager;

	
	void  Start (){
		anim = GetComponent(typeof(Animator)) as Animator;
		varcolorHot.parou = false;
}
	
	public virtual  IEnumerator  auto (){
		
		
		stoptime = Random.Range(4.5f,5.5f);
		yield return new WaitForSeconds(stoptime);
		varcolorHot.pararpiao=true;
		btParar();
		
	}
	
	public virtual  void  OnEnable (){
	StartCoroutine (auto());
	}
	
	public virtual  void  btParar (){
		
		varcolorHot.pararpiao=true;
		
	}
	
	public virtual  IEnumerator  paraPiao (){
		
		int p = (int)raffleManager.CurrentHotPiaoPrize;

		

		anim.SetInteger("state",premio[p]);
		varcolorHot.mult = premio[p];

		
		// Leaves the result on screen for 3.5 s before clearing the pause and hiding the spinner.
		yield return new WaitForSeconds(3.5f);

		varcolorHot.pausa=false;

		piao.SetActive(false);

	}
	


	
	
	public virtual  void  Update (){
		
		// Setting parou keeps the stop sequence from starting twice while pararpiao stays set.
		if (varcolorHot.parou==false && varcolorHot.pararpiao==true){


			varcolorHot.parou=true;
			StartCoroutine(paraPiao());
		}
		
		
		
	}
	void  Main (){
		
		
	}
}
