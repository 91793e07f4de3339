using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The letters P A C H I N K O of Pachinko: the letters already made in the current cycle are lit,
/// and a letter just made blinks before it stays lit.
/// </summary>
[Serializable]
public class Letras : MonoBehaviour
{
	public GameObject[] letras;
	
	public bool animando;
	
	/// <summary>
	/// Lights the letters before the current one, as saved by Database.
	/// </summary>
	public virtual void Marcadas()
	{
		int atual = new Database().letraAtul();
		for (int a = 0; a < letras.Length; a++)
		{
			letras[a].SetActive(a < atual);
		}
	}
	
	public virtual IEnumerator setFeito(int letra)
	{
		animando = true;
		for (int a = 0; a < 5; a++)
		{
			letras[letra].SetActive(false);
			yield return new WaitForSeconds(0.2f);
			letras[letra].SetActive(true);
			yield return new WaitForSeconds(0.2f);
		}
		animando = false;
	}
}
