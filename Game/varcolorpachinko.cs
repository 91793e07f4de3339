/*
 * Holds only static flags and a multiplier, so every script reads the same values without an
 * instance; Start and Update do nothing.
 */
using UnityEngine;

[System.Serializable]public class varcolorpachinko : MonoBehaviour {

	public static bool piscabingo;
	public static bool piscadupla;
	public static bool piscalinha;
	public static bool piscacanto;
	public static bool pausa;
	public static bool pararpiao;
	public static bool parou = false;
	public static bool piscasuperlinha;
	public static int mult;
	
	public virtual void Start () {
	}
	
	public virtual void Update () {
	
	}
}
