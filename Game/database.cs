/*
 * Keeps the machine's counters, jackpot settings and credits in PlayerPrefs, saving after each
 * write. GetAdmin must run first, because it finds the DatabaseHandler that SetCredito notifies.
 * SetGanho and SetAposta also add to the totals GetAdmin loaded before writing them back. Doubles
 * go through SetDouble and GetDouble as round-trip strings.
 */
using UnityEngine;

/// <summary>
/// Reads and writes the machine's counters and settings in PlayerPrefs; apostadoTotal,
/// ganhoTotal and totalCaixa are in-memory copies loaded by GetAdmin.
/// </summary>
[System.Serializable]public class Database {
	
	public int leitura;
	public double acum1max = (100000);
	public double acum2max = (0);
	public double acum3max = (0);
	public double acum1ini = (30000);
	public double acum2ini = (0);
	public double acum3ini = (0);
	public double porcentagem;
	public double acupor;
	public int ganhoTotal;
	public int apostadoTotal;
	public int totalCaixa;
	public DatabaseHandler databaseHandler;

	public virtual void GetAdmin () {
		acum1max = GetDouble("Acum1Max", 100000);
		acum2max = GetDouble("Acum2Max", 0);
		acum3max = GetDouble("Acum3Max", 0);
		acum1ini = GetDouble("Acum1Ini", 30000);
		acum2ini = Acum2Ini();
		acum3ini = Acum3Ini();
		apostadoTotal = GetAposta();
		ganhoTotal = GetGanho();
		totalCaixa = PlayerPrefs.GetInt("caixa", 0);
		acupor = AcuPor();
		databaseHandler = GameObject.Find("DatabaseHandler").GetComponent<DatabaseHandler>();
	}
	
	public virtual bool downDificult () {
		porcentagem = 0;
		// Payout relative to bets as a percentage. For example, ganho 30 and aposta 100 give (30 -
		// 100) / 100 * 100 = -70; with no bets it stays 0.
		if (apostadoTotal > 0) porcentagem = ((float)ganhoTotal - (float)apostadoTotal) / (float)apostadoTotal * 100;
        // Random.Range with int arguments excludes the upper bound, so acc is 1 to 10 and acc == 4
        // has a one in ten chance.
        int acc = UnityEngine.Random.Range(1, 11);
        UnityEngine.Debug.Log("TOTAL APOSTA: " + apostadoTotal);
        UnityEngine.Debug.Log("TOTAL GANHO: " + ganhoTotal);
        UnityEngine.Debug.Log("PORCENTAGEM: " + porcentagem);
		// True when the truncated percentage is at or below the dificul setting (40 by default),
		// or on the random hit.
		return (int)porcentagem <= dificul() || acc == 4;
	}
	
	public static void SetDouble (string key, double val) {
		PlayerPrefs.SetString(key, (DoubleToString(val)));
		PlayerPrefs.Save();
	}

	public static double GetDouble (string key, double defaultValue) {
		string def = DoubleToString(defaultValue);
		return StringToDouble(PlayerPrefs.GetString(key, def));
	}

	private static string DoubleToString (double target) {
		// The "R" format keeps enough digits for the string to parse back to the same double.
		return target.ToString("R");
	}
		
	private static double StringToDouble (string target) {
		// An empty stored string reads back as 0 instead of failing to parse.
		if (!string.IsNullOrEmpty(target)) return double.Parse (target);
		return 0f;
	}
	
	public virtual string pegaSigla ()//Retorna o valor da sigla
	{
		return PlayerPrefs.GetString ("Sigla", "000000");
	}
	
	public virtual void pegaSigla (string sig)//Transforma a variável sig em sigla
	{
		PlayerPrefs.SetString("Sigla", sig);
		PlayerPrefs.Save();
	}
	
	public virtual void SetAcumefect (double n)
	{
		SetDouble("Acumefect", n);
	}

	public virtual double GetAcumefect ()
	{
		return GetDouble("Acumefect", 0);
	}

	public virtual void GetLeitura (int n)
	{
		// Any n outside 0 to 3 leaves leitura unchanged.
		if (n == 0) leitura = PlayerPrefs.GetInt("entrada", 0);
		else if (n == 1) leitura = PlayerPrefs.GetInt("saida", 0);
		else if (n == 2) leitura = PlayerPrefs.GetInt("aposta", 0);
		else if (n == 3) leitura = PlayerPrefs.GetInt("premio", 0);
	}
	
	public virtual void SetLeitura (int n, int val)
	{
		// Adds val to the stored counter instead of replacing it. The "aposta" key here is the
		// same one SetAposta writes.
		if (n == 0)
		{
			int entr = PlayerPrefs.GetInt("entrada", 0) + val;
			PlayerPrefs.SetInt ("entrada", entr);
		}
		else if (n == 1)
		{
			int sai = PlayerPrefs.GetInt("saida", 0) + val;
			PlayerPrefs.SetInt ("saida", sai);
		}
		else if (n == 2)
		{
			int apo = PlayerPrefs.GetInt("aposta", 0) + val;
			PlayerPrefs.SetInt("aposta", apo);
		}
		else if (n == 3)
		{
			int pre = PlayerPrefs.GetInt("premio", 0) + val;
			PlayerPrefs.SetInt ("premio", pre);
		}
		PlayerPrefs.Save();
	}
	
	public virtual int GetCredito ()
	{
		return PlayerPrefs.GetInt("credito", 0);
	}
	
	public virtual void SetCredito (int cred)
	{
		PlayerPrefs.SetInt ("credito", cred);
		PlayerPrefs.Save();
		// databaseHandler is assigned only in GetAdmin.
		databaseHandler.RaiseOnSetCredits(this, cred);
	}
	
	public virtual int GetGanho ()
	{
		return PlayerPrefs.GetInt("ganho", 0);
	}
	
	public virtual void SetGanho (int ganho)
	{
		// Adds to the ganhoTotal loaded by GetAdmin and stores the new running total.
		ganhoTotal += ganho;
		PlayerPrefs.SetInt("ganho", ganhoTotal);
		PlayerPrefs.Save();
	}
	
	public virtual int GetAposta ()
	{
		return PlayerPrefs.GetInt("aposta", 0);
	}
	
	public virtual void SetAposta (int aposta)
	{
		apostadoTotal += aposta;
		// totalCaixa was loaded from "caixa" by GetAdmin, so the saved value is added to.
		totalCaixa += aposta;
		PlayerPrefs.SetInt("aposta", apostadoTotal);
		PlayerPrefs.SetInt("caixa", totalCaixa);
		PlayerPrefs.Save();
	}
	
	public virtual int dificul ()
	{
		return PlayerPrefs.GetInt ("dificul", 40);
	}

	public virtual void SetDificul (int dif)
	{
		PlayerPrefs.SetInt ("dificul", dif);
		PlayerPrefs.Save();
	}
	
	public virtual double Acum1Ini ()
	{
		// This default of 1200 differs from the 30000 that GetAdmin passes for the same key, so an
		// unsaved setting reads differently depending on the caller.
		return GetDouble("Acum1Ini", 1200);
	}
	
	public virtual double Acum2Ini ()
	{
		return GetDouble("Acum2Ini", 700);
	}
	
	public virtual double Acum3Ini ()
	{
		return GetDouble("Acum3Ini", 1200);
	}
	
	public virtual void SetAcum1Ini (double v)
	{
		SetDouble("Acum1Ini", v);
	}
	
	public virtual void SetAcum2Ini (double v)
	{
		SetDouble("Acum2Ini", v);
	}
	
	public virtual void SetAcum3Ini (double v)
	{
		SetDouble("Acum3Ini", v);
	}
	
	public virtual void SetAcum1Max (double v)
	{
		SetDouble("Acum1Max", v);
	}
	
	public virtual void SetAcum2Max (double v)
	{
		SetDouble("Acum2Max", v);
	}
	
	public virtual void SetAcum3Max (double v)
	{
		SetDouble("Acum3Max", v);
	}
	
	public virtual double AcuPor ()
	{
		return GetDouble("AcuPor", 5);
	}
	
	public virtual void SetAcuPor (double val)
	{
		SetDouble("AcuPor", val);
	}
	
	public virtual double GetAcumulado (int n)
	{
        double acumulado = 0;
		// The first jackpot's default comes from the field acum1ini, loaded by GetAdmin, while the
		// others read their saved settings.
		if (n == 0) acumulado = GetDouble("acumatual", acum1ini);
		else if (n == 1) acumulado = GetDouble("Acum2", Acum2Ini());
		else if (n == 2) acumulado = GetDouble("Acum3", Acum3Ini());
		return acumulado;
	}
	
	public virtual void ResetAcumulado ()
	{
		// Uses the acum1ini field, which is either the value loaded by GetAdmin or 30000 if
		// GetAdmin never ran.
		SetDouble("acumatual", acum1ini);
	}
	
	public virtual void SetAcumulado (int n, double n2)
	{
		// Any n outside 0 to 2 writes nothing.
		if (n == 0) SetDouble("acumatual", n2);
		else if (n == 1) SetDouble("Acum2", n2);
		else if (n == 2) SetDouble("Acum3", n2);
	}
	
	public virtual int letraAtul ()
	{
		return PlayerPrefs.GetInt("letra", 0);
	}
	
	public virtual void setLetra (int l)
	{
		PlayerPrefs.SetInt("letra", l);
		PlayerPrefs.Save();
	}
}
