using UnityEngine;

/// <summary>
/// Static blink flags of the prize labels of CartelaTurbo; statics outlive scene loads, so values carry over unless reset.
/// </summary>
[System.Serializable]
public class varcolorTurbo : MonoBehaviour {
	[System.NonSerialized]
	public static bool piscabingo;
	[System.NonSerialized]
	public static bool piscadupla;
	[System.NonSerialized]
	public static bool piscalinha;
	[System.NonSerialized]
	public static bool piscacanto;
}
