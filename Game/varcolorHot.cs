/*
 * Holds static flags shared by the game scripts: blink switches for the text flashers, the
 * spinner's stop state, a pause flag and the prize multiplier.
 */
using UnityEngine;

[System.Serializable]
public class varcolorHot : MonoBehaviour {
	
	[System.NonSerialized]
	public static bool pausa;
	[System.NonSerialized]
	public static bool piscadupla;
	[System.NonSerialized]
	public static bool pararpiao;
	[System.NonSerialized]
	public static bool piscabingo;
	[System.NonSerialized]
	public static bool piscacanto;
	[System.NonSerialized]
	public static bool piscalinha;
	[System.NonSerialized]
	public static bool parou;
	[System.NonSerialized]
	public static bool piscasuperlinha;


/// <summary>
/// Set by Piao to 2, 5 or 10 from its premio table.
/// </summary>
[System.NonSerialized]
	public static int mult;

	
	
	void  Start (){
		
		
	}
	
	public virtual void  Update (){
	
	}
	void  Main (){
		
		
	}
}
