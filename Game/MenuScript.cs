/*
 * Keeps the player's credit in PlayerPrefs under "credito" and shows it in txtGanho. showRoleta
 * makes an active copy of the disabled Roleta template. When the wheel finishes it calls
 * ExitRoleta, which adds the prize and destroys the copy so a new one can be opened.
 */
using UnityEngine;

[System.Serializable]
public class MenuScript : MonoBehaviour
{
    public GameObject Roleta;
    public GameObject clone;
	public UnityEngine.UI.Text txtGanho;

    public int credito;

    public virtual void ExitRoleta(int premio)
    {
        // -7 means close the wheel without paying. Any other value, including zero, is added to
        // the stored balance and shown.
        if(premio != -7)
        {
            credito = PlayerPrefs.GetInt("credito", 0);
            credito += premio;
            PlayerPrefs.SetInt("credito", credito);
            PlayerPrefs.Save();
            txtGanho.text = credito.ToString();
        }

        Destroy(clone);
    }

	public virtual void Awake()
	{
		ScreenHelper.SetResolution( 800, 480 );
		txtGanho = (UnityEngine.UI.Text) GameObject.Find("txtGanho").GetComponent(typeof(UnityEngine.UI.Text));
	}

	public virtual void Start()
	{
		Roleta.SetActive(false);
		credito = PlayerPrefs.GetInt("credito", 0);
		txtGanho.text =  credito.ToString();
	}

	public virtual void showRoleta()
	{
		// Only one wheel copy exists at a time; Destroy in ExitRoleta makes this test pass again.
		if(!clone)
		{
			clone = Instantiate(Roleta, Roleta.transform.position, Roleta.transform.rotation);
			clone.SetActive(true);
		}
	}

	public virtual void Update()
	{
	}

}
