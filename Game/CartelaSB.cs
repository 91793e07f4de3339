/*
 * Tracks one 15-cell bingo card. check takes each drawn number, marks the matching cell in
 * curPatern and runs checkPremio, which tests prize patterns from the full card (tier 11) down to
 * single lines (tier 0). Each marcou method counts the marked cells of one pattern; when exactly
 * one is missing it records that cell in pbs, writes the tier's prize on it in txtPosP, sets it
 * blinking through vm and pisca, and for most tiers flags premioMelado for calculaExtra.
 * calculaPremio then rebuilds premio from the fez flags, so that some larger patterns replace
 * smaller ones they contain, while doPiscada, repeated every 0.3 s, draws the blinking and Reset
 * clears all per-card state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[System.Serializable]
public class CartelaSB : MonoBehaviour
{
	/// <summary>
	/// Per-tier prize labels, indexed by tier 0..11 like premios; ligaBloco turns a won tier red
	/// and Reset and limpaCor turn it back to white.
	/// </summary>
	public Text[] txtPremios;
	/// <summary>
	/// Per-cell text, indexed 0..14, holding the prize a one-short cell would complete, as a
	/// decimal number, or empty; posPremio parses and sums these.
	/// </summary>
	public Text[] txtPosP;
	/// <summary>
	/// One display per tier 0..11; pisca, removepisca and ligaBloco address it by the tier number
	/// p.
	/// </summary>
	public miniPShow[] miniPremio;
	public GameObject coracao;
	public GameObject linha1;
	public GameObject linha2;
	public GameObject linha3;
	public GameObject perimetro;
	public GameObject duploTriangulo;
	public GameObject mw;
	public GameObject m;
	public GameObject w;
	public GameObject quadrado;
	public GameObject vduplo;
	public GameObject triangulo;
	public GameObject triangulo2;
	public GameObject cruz;
	public GameObject v1;
	public GameObject v2;
	public AudioSource sndBaixo;
	public AudioSource sndMedio;
	public AudioSource sndBingo;
	public AudioSource sndAcumulado;
	public AudioSource sndPerimetro;
	public AudioSource sndDW;
	public AudioSource sndDuploTriangulo;
	public AudioSource sndMW;
	public AudioSource sndLinhaDupla;
	public AudioSource sndM;
	public AudioSource sndW;
	/// <summary>
	/// Set to zero at the start of every checkPremio, then rebuilt by calculaExtra;
	/// calculaAdicional adds to it on top.
	/// </summary>
	public int extraPrice;
	/// <summary>
	/// Once temExtra sets this it stays true until Reset.
	/// </summary>
	public bool saiExtra;
	public bool pagouAcumulado;
	public Text txtPremio;
	public GameObject[] pedras;
	public Text[] num;
	public Animator[] numBG;
	public Animator cartelaAnim;
	/// <summary>
	/// Paid as premio instead of the tier-11 amount when the full card comes within 30 drawn
	/// numbers and isAcumulado is true.
	/// </summary>
	int acumulado;
	bool piscaGanho;
	int premio;
	/// <summary>
	/// Multiplier for every prize; starts at 1 and is changed only through setAposta.
	/// </summary>
	int aposta = 1;
	/// <summary>
	/// Base prize per tier 0..11, always multiplied by aposta; for example, tier 8 at aposta 3 pays
	/// 200 × 3 = 600.
	/// </summary>
	int[] premios =
	{
		3,
		3,
		8,
		10,
		40,
		40,
		100,
		100,
		200,
		500,
		750,
		1500
	};
	/// <summary>
	/// Amount each tier adds to extraPrice while it is one cell short; calculaExtra starts at index
	/// 2, so the two leading zeros are never read there.
	/// </summary>
	int[] extras =
	{
		0,0,
		1,1,
		2,2,
		3,3,
		8,
		16,
		25,
		50
	};	
	/// <summary>
	/// Fractions per tier for calculaAdicional; the product with aposta is truncated to int, so 0.3
	/// at aposta 1 adds 0 and at aposta 4 adds 1.
	/// </summary>
	float[] adcional =
	{
		0,0,
		0.3F,0.3F,
		0.4F,0.4F,
		0.5F,0.5F,
		0.5F,
		1,
		1,
		3
	};
	/// <summary>
	/// For each tier, the position inside that tier's pattern array (not the cell number) of its
	/// missing cell, or -1 when none is recorded; the marcou methods look values up with
	/// Array.IndexOf, which returns the lowest tier holding that position.
	/// </summary>
	public int[] pbs =
	{
		-1,-1,
		-1,-1,
		-1,-1,
		-1,-1,
		-1,
		-1,
		-1,
		-1
	};
	/// <summary>
	/// Count of check calls for this card, incremented even when no cell matches; above 30 marks
	/// get the extra flashing, and doPiscada switches to the red style from 30 up.
	/// </summary>
	int conta = 0; 

    /// <summary>
    /// Cells that doPiscada blinks; set by pisca and piscavm, cleared per cell by ligaBloco and
    /// wholesale by Reset.
    /// </summary>
    bool[] vm = new bool[15];
    /// <summary>
    /// Tiers that are currently one cell short; set when a pattern reaches length minus one and
    /// cleared when it completes.
    /// </summary>
    bool[] premioMelado = new bool[12];
    /// <summary>
    /// Marked cells, indexed 0..14.
    /// </summary>
    bool[] curPatern = new bool[15];
	/// <summary>
	/// The arrays treat the card as 3 rows of 5 cells with cell = column × 3 + row, so this lists
	/// row 0, then row 1, then row 2.
	/// </summary>
	int[] fullPatern =
	{
		0,3,6,9,12,
		1,4,7,10,13,
		2,5,8,11,14
	};
	/// <summary>
	/// Rows 0 and 2 complete plus the two end cells 1 and 13 of the middle row.
	/// </summary>
	int[] perimetroPatern =
	{
		0,3,6,9,12,
		1,13,
		2,5,8,11,14
	};
	int[] dTrianguloPatern = {0,3,6,9,12,4,10,2,5,8,11,14};
	int[] mwPatern =
	{
		0,6,12,
		1,4,10,13,
		2,8,14
	};
	int[] l1Patern =
	{
		0,3,6,9,12
	};
	int[] l2Patern =
	{
		1,4,7,10,13
	};
	int[] l3Patern =
	{
		2,5,8,11,14
	};
	int[] mPatern =
	{
		0,1,2,
		4,
		8,10,12,13,14
	};
	int[] wPatern =
	{
		0,1,2,
		4,
		6,10,14,
		13,
		12
	};
	/// <summary>
	/// Five cells forming an inverted V shape: 6 at the top of column 2 down to 2 and 14 at the
	/// bottom corners.
	/// </summary>
	int[] v2Patern =
	{
		6,
		4,10,
		2,14
	};
	/// <summary>
	/// Five cells forming a V shape from the top corners 0 and 12 down to 8 at the bottom of column
	/// 2.
	/// </summary>
	int[] vPatern =
	{
		0,
		12,
		4,10,
		8
	};
	int[] cruzPatern =
	{
		6,
		1,
		4,7,10,13,
		8
	};
	int[] triPatern =
	{
		6,
		4,10,
		2,5,8,11,14
	};
	int[] quadPatern =
	{
		3,
		6,9,
		4,10,
		5,8,11,
	};
    bool isAcumulado;
    /// <summary>
    /// Blink phase flag; doPiscada flips it each run.
    /// </summary>
    bool cvm = false;
    /// <summary>
    /// Each fez flag is set once its pattern has been paid, so checkPremio stops testing that
    /// pattern; only Reset clears them, and calculaPremio derives premio from them.
    /// </summary>
    bool fez1;
    bool fez2;
    bool fez3;
    bool fezV;
    bool fezV2;
    bool fezCruz;
    bool fezDuploV;
    bool fezTriangulo;
    bool fezTriangulo2;
    bool fezQuadrado;
    bool fezM;
    bool fezW;
    bool fezDupla;
    bool fezMW;
    bool fezDuploTriangulo;
    bool fezPerimetro;
    bool fezCheia;
    /// <summary>
    /// Set when the full card is one cell short; only Reset clears it.
    /// </summary>
    bool melada;
    /// <summary>
    /// Reports whether the full card has been one cell short this round.
    /// </summary>
    public virtual bool filar ()
    {
    	return melada;
    }

    /// <summary>
    /// Returns the premio from the last checkPremio, which resets it to 0 and then rebuilds it from
    /// all patterns paid so far on this card.
    /// </summary>
    public virtual int Ganho()
    {
        return premio;
    }
    /// <summary>
    /// Raises saiExtra when extraPrice exceeds the bet: at aposta 1, an extraPrice of 1 leaves it
    /// false and 2 sets it.
    /// </summary>
    public virtual bool temExtra()
    {
    	if(extraPrice > 1 * aposta)
			saiExtra = true;
		return saiExtra;
    }
    /// <summary>
    /// isAcumulado takes the given value; when true, a full card within 30 numbers pays acumulado.
    /// </summary>
    public virtual void desativaAcumulado(bool bativa)
    {
        isAcumulado = bativa;
    }
    public virtual void setAcumulado(int acu)
    {
        acumulado = acu;
    }

    /// <summary>
    /// Returns cell n's background animator to its unmarked state.
    /// </summary>
    void setNormal(int n)
    {
        numBG[n].Play("normal", 0);
    }
    /// <summary>
    /// True while any of the listed sources is playing.
    /// </summary>
    public virtual bool anySound()
    {
    	return (sndBaixo.isPlaying 
		         || sndMedio.isPlaying 
		         || sndBingo.isPlaying  
		         || sndAcumulado.isPlaying 
		         || sndPerimetro.isPlaying 
		         || sndDuploTriangulo.isPlaying 
		         || sndMW.isPlaying 
		         || sndLinhaDupla.isPlaying 
		         || sndM.isPlaying 
		         || sndW.isPlaying);
    }
    /// <summary>
    /// Clears all per-card state and displays, and keeps aposta, acumulado and isAcumulado.
    /// </summary>
    public virtual void Reset()
    {
        // Stops the schedule started by Start or an earlier Reset, so that the InvokeRepeating at
        // the end leaves exactly one schedule flipping cvm.
        CancelInvoke("doPiscada");
        pagouAcumulado = false;
        coracao.SetActive(false);
        vm = new bool[15];
		// Puts extras and pbs back to their starting values.
		extras =
		new int[]
		{
			0,0,
			1,1,
			2,2,
			3,3,
			8,
			16,
			25,
			50
		};
        premioMelado = new bool[12];
        pbs =
		new int[]
		{
			-1,-1,
			-1,-1,
			-1,-1,
			-1,-1,
			-1,
			-1,
			-1,
			-1
		};
        curPatern = new bool[15];
        // All 15 cells are cleared, and the first 12 indexes also clear the 12 tier displays and
        // labels.
        for (int i=0; i<15; i++)
        {
            setNormal(i);
            num[i].color = Color.black;
            txtPosP[i].text = string.Empty;
            if (i < 12)
            {
                miniPremio[i].reset();
                txtPremios[i].color = Color.white;
            }
        }
        conta = 0;
        premio = 0;
        saiExtra = false;
        fez1 = false;
        fez2 = false;
        fez3 = false;
        fezV = false;
        fezV2 = false;
        fezCruz = false;
        fezDuploV = false;
        fezTriangulo = false;
        fezQuadrado = false;
        fezTriangulo2 = false;
        fezM = false;
        fezW = false;
        fezDupla = false;
        fezMW = false;
        fezDuploTriangulo = false;
        fezPerimetro = false;
        fezCheia = false;
        melada = false;
        escondeLinhas();
		
		extraPrice = 0;
        txtPremio.text = string.Empty;
        InvokeRepeating("doPiscada", 0, 0.3f);
    }
	
	/// <summary>
	/// Performs the same display clearing as Reset, leaving the card's marks, flags and prizes
	/// untouched.
	/// </summary>
	public virtual void limpaCor()
	{
		for (int i=0; i<15; i++)
		{
			setNormal(i);
			num[i].color = Color.black;
			txtPosP[i].text = string.Empty;
			if (i < 12)
			{
				miniPremio[i].reset();
				txtPremios[i].color = Color.white;
			}
		}
	}

    public virtual void escondeLinhas()
    {
        linha1.SetActive(false);
        linha2.SetActive(false);
        linha3.SetActive(false);
        perimetro.SetActive(false);
        duploTriangulo.SetActive(false);
        mw.SetActive(false);
        m.SetActive(false);
        w.SetActive(false);
        quadrado.SetActive(false);
        vduplo.SetActive(false);
        triangulo.SetActive(false);
        triangulo2.SetActive(false);
        cruz.SetActive(false);
        v1.SetActive(false);
        v2.SetActive(false);
    }
    /// <summary>
    /// Shows all three line overlays and resets every tier display.
    /// </summary>
    public virtual void showLinhasBingo()
    {
        linha1.SetActive(true);
        linha2.SetActive(true);
        linha3.SetActive(true);
        for (int i = 0; i < miniPremio.Length; i++)
            miniPremio[i].reset();
    }

    /// <summary>
    /// Tier 11. Counts the marked cells of fullPatern; at 14 of 15 it records the missing position
    /// in pbs[11], shows premios[11] × aposta on that cell, and sets melada, without the pbs lookup
    /// the other patterns do.
    /// </summary>
    public virtual bool marcouCheia()
    {
    	bool foi = true;
        int conferidos = 0;
        for (int i=0; i<fullPatern.Length; i++)
            if (curPatern[fullPatern[i]] == foi)
                conferidos++;
        if (conferidos == fullPatern.Length - 1)
        {
            for (int i=0; i<fullPatern.Length; i++)
                if (!curPatern[fullPatern[i]])
                {
                    pbs[11] = i; 
                    pisca(fullPatern[i],11);
                    int pi = premios[11] * aposta;
                    txtPosP[fullPatern[i]].text = pi.ToString();
                    break;
                }
            premioMelado[11] = true;
			melada = true;
		}
        // A full card is no longer one short, so the tier stops adding to calculaExtra.
        if (fullPatern.Length == conferidos)
            premioMelado[11] = false;
        return (fullPatern.Length == conferidos);
    }
    /// <summary>
    /// Tier 10. When one cell is missing, this method and the ones below for tiers 9 down to 2
    /// share one scheme: record the missing position in pbs[tier], write the prize on the cell and
    /// blink it. If a higher tier already holds the same position value in pbs, the method removes
    /// this tier's marker and returns without writing. For example, with cell 13 missing (position
    /// 6) at aposta 2, pbs[10] = 6 and the cell shows 1500.
    /// </summary>
    public virtual bool marcouPerimetro()
    {
        bool foi = true;
        int conferidos = 0;
        for (int i=0; i<perimetroPatern.Length; i++)
            if (curPatern[perimetroPatern[i]] == foi)
                conferidos++;
        if (conferidos == perimetroPatern.Length - 1)
        {
            premioMelado[10] = true;
            for (int i=0; i<perimetroPatern.Length; i++)
                if (!curPatern[perimetroPatern[i]])
                {
                    // Array.IndexOf gives -1 when no tier holds i, which never exceeds the tier
                    // number, so the prize is written.
                    int pb = System.Array.IndexOf(pbs, i);
                    if (pb > 10)
                    {
                        removepisca(perimetroPatern[i], 10);
                        return false; // Cai fora para não dar as linhas depois
                    }
                    pbs[10] = i; 
                    int p = premios[10] * aposta;
                    txtPosP[perimetroPatern[i]].text = p.ToString();
                    pisca(perimetroPatern[i], 10);
                    break;
                }
        }
        if (perimetroPatern.Length == conferidos)
            premioMelado[10] = false;
        return (perimetroPatern.Length == conferidos);
    }
    /// <summary>
    /// Tier 9, using the same one-short scheme as marcouPerimetro over dTrianguloPatern.
    /// </summary>
    public virtual bool marcoudTriangulo()
    {
		bool foi = true;
        int conferidos = 0;
        for (int i=0; i<dTrianguloPatern.Length; i++)
            if (curPatern[dTrianguloPatern[i]] == foi)
                conferidos++;
        if (conferidos == dTrianguloPatern.Length - 1)
        {
            premioMelado[9] = true;
            for (int i=0; i<dTrianguloPatern.Length; i++)
                if (!curPatern[dTrianguloPatern[i]])
                {
                    int pb = System.Array.IndexOf(pbs, i);
                    if (pb > 9)
                    {
                        removepisca(dTrianguloPatern[i], 9);
                        return false; // Cai fora para não dar as linhas depois
                    }
                    pbs[9] = i; 
                    int p = premios[9] * aposta;
                    txtPosP[dTrianguloPatern[i]].text = p.ToString();
                    pisca(dTrianguloPatern[i],9);
                    break;
                }
        }
        if (dTrianguloPatern.Length == conferidos)
            premioMelado[9] = false;
        return (dTrianguloPatern.Length == conferidos);
    }
    /// <summary>
    /// Tier 8, using the same scheme over mwPatern.
    /// </summary>
    public virtual bool marcouMW()
    {
		bool foi = true;
        int conferidos = 0;
        for (int i=0; i<mwPatern.Length; i++)
            if (curPatern[mwPatern[i]] == foi)
                conferidos++;
        if (conferidos == mwPatern.Length - 1)
        {
            premioMelado[8] = true;
            for (int i=0; i<mwPatern.Length; i++)
                if (!curPatern[mwPatern[i]])
                {
                    int pb = System.Array.IndexOf(pbs,i);
                    if (pb > 8)
                    {
                        removepisca(mwPatern[i],8);
                        return false; // Cai fora para não dar as linhas depois
                    }
                    pbs[8] = i; 
                    int p = premios[8] * aposta;
                    txtPosP[mwPatern[i]].text = p.ToString();
                    pisca(mwPatern[i],8);
                    break;
                }
        }
        if (mwPatern.Length == conferidos)
            premioMelado[8] = false;
        return (mwPatern.Length == conferidos);
    }
    /// <summary>
    /// Tier 6, shared with marcouM: both write pbs[6], premioMelado[6] and the tier-6 display, so
    /// the later call in checkPremio overwrites the earlier one's record.
    /// </summary>
    public virtual bool marcouW()
    {
        bool foi = true;
        int conferidos = 0;
        for (int i=0; i<wPatern.Length; i++)
            if (curPatern[wPatern[i]] == foi)
                conferidos++;
        if (conferidos == wPatern.Length - 1)
        {
            premioMelado[6] = true;
            for (int i=0; i<wPatern.Length; i++)
                if (!curPatern[wPatern[i]])
                {
                    int pb = System.Array.IndexOf(pbs,i);
                    if (pb > 6)
                    {
                        removepisca(wPatern[i],6);
                        return false;  // Cai fora para não dar as linhas depois
                    }
                    pbs[6] = i; 
                    int p = premios[6] * aposta;
                    txtPosP[wPatern[i]].text = p.ToString();
                    pisca(wPatern[i],6);
                    break;
                }
        }
        if (wPatern.Length == conferidos)
            premioMelado[6] = false;
        return (wPatern.Length == conferidos);
    }
    /// <summary>
    /// Tier 6 over mPatern, sharing its slots with marcouW.
    /// </summary>
    public virtual bool marcouM()
    {
    	bool foi = true;
        int conferidos = 0;
        for (int i=0; i<mPatern.Length; i++)
            if (curPatern[mPatern[i]] == foi)
                conferidos++;
        if (conferidos == mPatern.Length - 1)
        {
            premioMelado[6] = true;
            for (int i=0; i<mPatern.Length; i++)
                if (!curPatern[mPatern[i]])
                {
                    int pb = System.Array.IndexOf(pbs,i);
                    if (pb > 6)
                    {
                        removepisca(mPatern[i],6);
                        return false;  // Cai fora para não dar as linhas depois
                    }
                    pbs[6] = i; 
                    int p = premios[6] * aposta;
                    txtPosP[mPatern[i]].text = p.ToString();
                    pisca(mPatern[i],6);
                    break;
                }
        }
        if (mPatern.Length == conferidos)
            premioMelado[6] = false;
        return (mPatern.Length == conferidos);
    }
    /// <summary>
    /// Tier 5, using the same scheme over quadPatern.
    /// </summary>
    public virtual bool marcouQuadrado()
    {
        bool foi = true;
        int conferidos = 0;
        for (int i=0; i<quadPatern.Length; i++)
            if (curPatern[quadPatern[i]] == foi)
                conferidos++;
        if (conferidos == quadPatern.Length - 1)
        {
            premioMelado[5] = true;
            for (int i=0; i<quadPatern.Length; i++)
                if (!curPatern[quadPatern[i]])
                {
                    int pb = System.Array.IndexOf(pbs,i);
                    if (pb > 5)
                    {
                        removepisca(quadPatern[i],5);
                        return false; // Cai fora para não dar as linhas depois
                    }
                    pbs[5] = i; 
                    int p = premios[5] * aposta;
                    txtPosP[quadPatern[i]].text = p.ToString();
                    pisca(quadPatern[i],5);
                    break;
                }
        }
        if (quadPatern.Length == conferidos)
            premioMelado[5] = false;
        return (quadPatern.Length == conferidos);
    }
    /// <summary>
    /// Tier 3, using the same scheme over triPatern.
    /// </summary>
    public virtual bool marcouTriangulo()
    {
		bool foi = true;
        int conferidos = 0;
        for (int i=0; i<triPatern.Length; i++)
            if (curPatern[triPatern[i]] == foi)
                conferidos++;
        if (conferidos == triPatern.Length - 1)
        {
            premioMelado[3] = true;
            for (int i=0; i<triPatern.Length; i++)
                if (!curPatern[triPatern[i]])
                {
                    int pb = System.Array.IndexOf(pbs,i);
                    if (pb > 3)
                    {
                        removepisca(triPatern[i],3);
                        return false;  // Cai fora para não dar as linhas depois
                    }
                    pbs[3] = i; 
                    int p = premios[3] * aposta;
                    txtPosP[triPatern[i]].text = p.ToString();
                    pisca(triPatern[i],3);
                    break;
                }
        }
        if (triPatern.Length == conferidos)
            premioMelado[3] = false;
        return (triPatern.Length == conferidos);
    }
    /// <summary>
    /// Tier 2, using the same scheme over cruzPatern.
    /// </summary>
    public virtual bool marcouCruz()
    {
        bool foi = true;
        int conferidos = 0;
        for (int i=0; i<cruzPatern.Length; i++)
            if (curPatern[cruzPatern[i]] == foi)
                conferidos++;
        if (conferidos == cruzPatern.Length - 1)
        {
            premioMelado[2] = true;
            for (int i=0; i<cruzPatern.Length; i++)
                if (!curPatern[cruzPatern[i]])
                {
                    int pb = System.Array.IndexOf(pbs,i);
                    if (pb > 2)
                    {
                        removepisca(cruzPatern[i],2);
                        return false;  // Cai fora para não dar as linhas depois
                    }
                    pbs[2] = i; 
                    int p = premios[2] * aposta;
                    txtPosP[cruzPatern[i]].text = p.ToString();
                    pisca(cruzPatern[i],2);
                    break;
                }
        }
        if (cruzPatern.Length == conferidos)
            premioMelado[2] = false;
        return (cruzPatern.Length == conferidos);
    }
    /// <summary>
    /// Tier 1, shared with marcouV through pbs[1]; unlike the higher tiers it sets no premioMelado,
    /// so a one-short V adds nothing to extraPrice.
    /// </summary>
    public virtual bool marcouV2()
    {
        bool foi = true;
        int conferidos = 0;
        for (int i=0; i<v2Patern.Length; i++)
            if (curPatern[v2Patern[i]] == foi)
                conferidos++;
        if (conferidos == v2Patern.Length - 1)
        {
            for (int i=0; i<v2Patern.Length; i++)
                if (!curPatern[v2Patern[i]])
                {
                    int pb = System.Array.IndexOf(pbs,i);
                    if (pb > 1)
                    {
                        removepisca(v2Patern[i],1);
                        return false;  // Cai fora para não dar as linhas depois
                    }
                    pbs[1] = i; 
                    int p = premios[1] * aposta;
                    txtPosP[v2Patern[i]].text = p.ToString();
                    pisca(v2Patern[i],1);
                    break;
                }
        }
        return (v2Patern.Length == conferidos);
    }
    /// <summary>
    /// Tier 1 over vPatern, using the same steps as marcouV2.
    /// </summary>
    public virtual bool marcouV()
    {
		bool foi = true;
        int conferidos = 0;
        for (int i=0; i<vPatern.Length; i++)
            if (curPatern[vPatern[i]] == foi)
                conferidos++;

        if (conferidos == vPatern.Length - 1)
        {
            for (int i=0; i<vPatern.Length; i++)
                if (!curPatern[vPatern[i]])
                {
                    int pb = System.Array.IndexOf(pbs,i);
                    if (pb > 1)
                    {
                        removepisca(vPatern[i],1);
                        return false;  // Cai fora para não dar as linhas depois
                    }
                    pbs[1] = i; 
                    int p = premios[1] * aposta;
                    txtPosP[vPatern[i]].text = p.ToString();
                    pisca(vPatern[i],1);
                    break;
                }
        }
        return (vPatern.Length == conferidos);
    }

    /// <summary>
    /// Sums the prizes written on one-short cells; this class only ever puts decimal numbers or
    /// empty text into txtPosP.
    /// </summary>
    public virtual int posPremio()
    {
		int t = 0;
		for(int i = 0; i < 15; i++){
			if(!string.IsNullOrEmpty(txtPosP[i].text))
				t += int.Parse(txtPosP[i].text);
		}
		return t;
    }
    /// <summary>
    /// Row 0. When one cell is short, the prize shown depends on the other rows: with another row
    /// done and no double yet it completes a double line (tier 7); with the double already paid it
    /// completes the full card (tier 11); otherwise it is a plain line (tier 0).
    /// </summary>
    public virtual bool marcouLinha1()
    {
        bool foi = true;
        int conferidos = 0;
        for (int i=0; i<l1Patern.Length; i++)
            if (curPatern[l1Patern[i]] == foi)
                conferidos++;
        if (conferidos == l1Patern.Length - 1)
        {
            for (int i=0; i<l1Patern.Length; i++)
                if (!curPatern[l1Patern[i]])
                {
                    // Because && binds tighter than ||, this reads as no double yet and row 1 or
                    // row 2 already paid.
                    if (!fezDupla && fez2 || !fezDupla && fez3)
                    {
                        int pb = System.Array.IndexOf(pbs,i);
                        if (pb > 7)
                        {
                            removepisca(l1Patern[i], 7);
                            return false;  // Cai fora para não dar as linhas depois
                        }
                        pbs[7] = i;
                        pisca(l1Patern[i], 7);
                        premioMelado[7] = true;
                        int p = premios[7] * aposta;
                        txtPosP[l1Patern[i]].text = p.ToString();
                    }
                    else if (fezDupla)
                    {
                        // Two rows done plus 4 of this one is 14 of 15 cells, so the missing cell
                        // would finish the card and shows the tier-11 prize.
                        premioMelado[11] = true;
                        pisca(l1Patern[i], 11);
                        int p = premios[11] * aposta;
                        txtPosP[l1Patern[i]].text = p.ToString();
                    }
                    else if (System.Array.IndexOf(pbs,i) <= 0)
                    {
                        // Reached when IndexOf returns -1 (no tier holds position i) or 0 (tier 0
                        // itself holds it).
                        pisca(l1Patern[i],0);
                        int p = premios[0] * aposta;
                        txtPosP[l1Patern[i]].text = p.ToString();
                    }
					else
						removepisca(l1Patern[i],0);
                    break;
                }
        }
        return (l1Patern.Length == conferidos);
    }
    /// <summary>
    /// Row 1, using the same branches as marcouLinha1, with rows 0 and 2 as the other rows.
    /// </summary>
    public virtual bool marcouLinha2()
    {
        bool foi = true;
        int conferidos = 0;
        for (int i=0; i<l2Patern.Length; i++)
            if (curPatern[l2Patern[i]] == foi)
                conferidos++;
        if (conferidos == l2Patern.Length - 1)
        {
            for (int i=0; i<l2Patern.Length; i++)
                if (!curPatern[l2Patern[i]])
                {
                    if (!fezDupla && fez1 || !fezDupla && fez3)
                    {
                        int pb = System.Array.IndexOf(pbs,i);
                        if (pb > 7)
                        {
                            removepisca(l2Patern[i],7);
                            return false; // Cai fora para não dar as linhas depois
                        }
                        pbs[7] = i;
                        premioMelado[7] = true;
                        pisca(l2Patern[i],7);
                        int p = premios[7] * aposta;
                        txtPosP[l2Patern[i]].text = p.ToString();
                    }
                    else if (fezDupla)
                    {
                        premioMelado[11] = true;
                        pisca(l2Patern[i],11);
                        int p = premios[11] * aposta;
                        txtPosP[l2Patern[i]].text = p.ToString();
                    }
                    else if (System.Array.IndexOf(pbs,i) <= 0)
                    {
                        pisca(l2Patern[i],0);
                        int p = premios[0] * aposta;
                        txtPosP[l2Patern[i]].text = p.ToString();
                    }
					else
						removepisca(l2Patern[i],0);
                    break;
                }
        }
        return (l2Patern.Length == conferidos);
    }
    /// <summary>
    /// Row 2, using the same branches as marcouLinha1, with rows 0 and 1 as the other rows.
    /// </summary>
    public virtual bool marcouLinha3()
    {
        bool foi = true;
        int conferidos = 0;
        for (int i=0; i<l3Patern.Length; i++)
            if (curPatern[l3Patern[i]] == foi)
                conferidos++;
        if (conferidos == l3Patern.Length - 1)
        {
            for (int i=0; i<l3Patern.Length; i++)
                if (!curPatern[l3Patern[i]])
                {
                    if (!fezDupla && fez1 || !fezDupla && fez2)
                    {
                        int pb = System.Array.IndexOf(pbs,i);
                        if (pb > 7)
                        {
                            removepisca(l3Patern[i],7);
                            return false; // Cai fora para não dar as linhas depois
                        }
                        pbs[7] = i;
                        premioMelado[7] = true;
                        pisca(l3Patern[i],7);
                        int p = premios[7] * aposta;
                        txtPosP[l3Patern[i]].text = p.ToString();
                    }
                    else if (fezDupla)
                    {
                        premioMelado[11] = true;
                        pisca(l3Patern[i],11);
                        int p = premios[11] * aposta;
                        txtPosP[l3Patern[i]].text = p.ToString();
                    }
                    else if (System.Array.IndexOf(pbs,i) <= 0)
                    {
                        pisca(l3Patern[i],0);
                        int p = premios[0] * aposta;
                        txtPosP[l3Patern[i]].text = p.ToString();
                    }
					else
						removepisca(l3Patern[i],0);
                    break;
                }
        }
        return (l3Patern.Length == conferidos);
    }
    /// <summary>
    /// Plays the animator state named by the bet, such as "ca3" for 3, and scales every later prize
    /// by ap.
    /// </summary>
    public virtual void setAposta(int ap)
    {
        cartelaAnim.Play("ca" + ap, 0);
        aposta = ap;
    }
    /// <summary>
    /// Marks cell n for blinking and shows it on tier p's display.
    /// </summary>
    public virtual void pisca(int n, int p)
    {
        vm[n] = true;
        miniPremio[p].pisca(n);
    }
    /// <summary>
    /// Removes cell n from tier p's display only; vm[n] stays set, so the cell keeps blinking.
    /// </summary>
    public virtual void removepisca(int n, int p)
    {
        miniPremio[p].remove(n);
    }
    /// <summary>
    /// Darkens the cell and, once more than 30 numbers have been checked, adds the flashing from
    /// animaExtra.
    /// </summary>
    public virtual void marca(int n)
    {
        numBG[n].Play("preto", 0);
        if (conta > 30)
            StartCoroutine(animaExtra(n));
    }
    public virtual bool piscaG()
    {
        return piscaGanho;
    }
    /// <summary>
    /// Pulses the given cells to 0.9 scale and back five times, 0.6 s per cycle, so 3 s in total,
    /// with piscaGanho true meanwhile.
    /// </summary>
    public virtual IEnumerator animaBloco(int[] bl)
    {
        piscaGanho = true;
        int i = 0;
        while (i < 5)
        {
            for (int j = 0; j < bl.Length; j++)
                pedras[bl[j]].transform.localScale = new Vector3(0.9F,0.9F,0.9F);
            yield return new WaitForSeconds(0.3F);
            for (int j = 0; j < bl.Length; j++)
                pedras[bl[j]].transform.localScale = new Vector3(1,1,1);
            yield return new WaitForSeconds(0.3F);
            i++;
        }
        piscaGanho = false;
        yield break;
    }
    /// <summary>
    /// Shows a won pattern: darkens its cells, stops their blinking, clears their one-short prize
    /// text, and turns tier p's label red.
    /// </summary>
    public virtual IEnumerator ligaBloco(int[] bl, int p)
    {
        for (int j = 0; j < bl.Length; j++)
        {   
            numBG[bl[j]].Play("preto", 0);
            vm[bl[j]] = false;
            num[bl[j]].color = Color.white;
            txtPosP[bl[j]].text = string.Empty;
        }
        miniPremio[p].desligaBloco(bl);
        txtPremios[p].color = Color.red;
        // animaExtra, started by marca under the same condition, runs 8 × 0.1 = 0.8 s, so this 0.9
        // s wait lets it finish first.
        if (conta > 30)
            yield return new WaitForSeconds(0.9F);
        // Only tiers 6 to 11 get the pulsing animation.
        if (p > 5)
            StartCoroutine(animaBloco(bl));
        yield break;
    }
    /// <summary>
    /// Toggles cell n between unmarked and marked four times at 0.1 s steps, ending marked with
    /// white text.
    /// </summary>
    public virtual IEnumerator animaExtra(int n)
    {
        for (int i = 0; i < 4; i++)
        {
            numBG[n].Play("normal", 0);
            num[n].color = Color.black;
            yield return new WaitForSeconds(0.1F);
            numBG[n].Play("preto", 0);
            num[n].color = Color.white;
            yield return new WaitForSeconds(0.1F);
        }
        numBG[n].Play("preto", 0);
        num[n].color = Color.white;
        yield break;
    }
    public virtual void verm(int n)
    {
        numBG[n].Play("vm", 0);
    }
    public virtual void piscap1(int n)
    {
        numBG[n].Play("piscap1", 0);
    }
    public virtual void piscap2(int n)
    {
        numBG[n].Play("piscap2", 0);
    }
    /// <summary>
    /// Makes cell n blink without touching any tier display.
    /// </summary>
    public virtual void piscavm(int n)
    {
        vm[n] = true;
    }
    /// <summary>
    /// Runs every 0.3 s. It alternates two phases for each cell with vm set: below 30 numbers it
    /// switches between the piscap1 and piscap2 animations, and from 30 up it switches between the
    /// red "vm" state with white text and the normal state with black text.
    /// </summary>
    public virtual void doPiscada()
    {
        if (!cvm)
        {
            for (int i = 0; i < 15; i++)
                if (vm[i])
                {
                    if (conta < 30)
                        piscap1(i);
                    else
                    {
                        num[i].color = Color.white; 
                        verm(i);
                    }
                }
            cvm = true;
        }
        else
        {
            for (int i = 0; i < 15; i++)
                if (vm[i])
                    if (conta < 30)
                        piscap2(i);
                    else
                    {
                        num[i].color = Color.black; 
                        setNormal(i);  
                    }
            cvm = false;
        }
    }
    /// <summary>
    /// Starts the blink schedule; Reset cancels it and starts it again.
    /// </summary>
    public virtual void Start()
    {
        InvokeRepeating("doPiscada", 0, 0.3f);
    }
    public virtual void setNum(int n, int numero)
    {
        num[n].text = numero.ToString();
    }
	/// <summary>
	/// Position in fullPatern for simulacc; Reset does not change it.
	/// </summary>
	int sIndex = 0;
	/// <summary>
	/// Checks the number shown in the next cell of fullPatern, filling the card row by row, one
	/// cell per call.
	/// </summary>
	public virtual void simulacc()
	{
		string n = num[fullPatern[sIndex]].text;
		check(int.Parse(n));
		sIndex++;
	}
    /// <summary>
    /// Handles one drawn number. After the full card is paid it only hides coracao; otherwise it
    /// counts the number, marks the first cell whose text matches, and evaluates prizes.
    /// </summary>
    public virtual void check(int n)
    {
        if (fezCheia)
        {
            coracao.SetActive(false);
        }
        else {
            string ns = n.ToString(string.Empty);
            conta++;
            // checkPremio runs only when a cell matches, so a number not on the card changes conta
            // alone.
            for (int i = 0; i < 15; i++)
                if (num[i].text == ns)
                {
                    marca(i);
                    curPatern[i] = true;
                    num[i].color = Color.white;
                    checkPremio();
                    break;
                }
            // After the double line, rows already paid are passed to desligaBloco on the tier-7
            // display, and all rows on the tier-0 display; with only single rows paid, only the
            // tier-0 display gets them.
            if (fezDupla) // Linha Dupla
            {
                if (fez1)
                {
                    miniPremio[7].desligaBloco(l1Patern);
                }
                if (fez2)
                {
                    miniPremio[7].desligaBloco(l2Patern);
                }
                if (fez3)
                {
                    miniPremio[7].desligaBloco(l3Patern);
                }
                miniPremio[0].desligaBloco(l1Patern);
                miniPremio[0].desligaBloco(l2Patern);
                miniPremio[0].desligaBloco(l3Patern);
            }
            else
            if (fez1 || fez2 || fez3)
            {
                miniPremio[0].desligaBloco(l1Patern);
                miniPremio[0].desligaBloco(l2Patern);
                miniPremio[0].desligaBloco(l3Patern);
            }
            // Once the full card has been one short, every tier display but the last is reset and
            // coracao is shown.
            if (melada)
            {
                for(int i = 0; i < miniPremio.Length - 1; i++)
                    miniPremio[i].reset();
                coracao.SetActive(true);	
            }
        }
    }
    /// <summary>
    /// Tests patterns from highest to lowest tier, and within a call each pattern is tested only
    /// until its fez flag is set. The order matters because the line methods read fez1, fez2, fez3
    /// and fezDupla as left by earlier calls.
    /// </summary>
    public virtual void checkPremio()
    {
		extraPrice = 0;
        premio = 0;
        if (!fezCheia && marcouCheia())
        {
            coracao.SetActive(false);
            fezCheia = true;
            escondeLinhas();
            showLinhasBingo();
            // For example, a full card on the 28th number with isAcumulado set pays acumulado; on
            // the 31st it pays 1500 × aposta.
            if (conta <= 30 && isAcumulado)
            {
                sndAcumulado.Play();
                premio = acumulado;
                pagouAcumulado = true;
            }
            else
            {
                sndBingo.Play();
                premio = premios[11] * aposta;
            }
            StartCoroutine(ligaBloco(fullPatern, 11));
            if (premio > 0)
                txtPremio.text = premio.ToString();
            else
                txtPremio.text = string.Empty;
            // Returning here skips calculaPremio and calculaExtra, so extraPrice stays at the 0
            // set above.
            return;
        }
        if (!fezPerimetro && marcouPerimetro())
        {
            fezPerimetro = true;
            perimetro.SetActive(true);
            sndPerimetro.Play();
            StartCoroutine(ligaBloco(perimetroPatern, 10));
        }
        if (!fezDuploTriangulo && marcoudTriangulo())
        {
            fezDuploTriangulo = true;
            duploTriangulo.SetActive(true);
            sndDuploTriangulo.Play();
            StartCoroutine(ligaBloco(dTrianguloPatern, 9));
        }
        // Once the perimeter or the double triangle is paid, none of the smaller patterns are
        // tested or blinked.
        if (!fezPerimetro && !fezDuploTriangulo)
        {
            if (!fezMW && marcouMW())
            {
                fezMW = true;
                mw.SetActive(true);
                sndMW.Play();
                StartCoroutine(ligaBloco(mwPatern, 8));
            }

            // True when any two rows are complete; each complete row is then shown as tier 7.
            if (!fezDupla && marcouLinha1() && marcouLinha2() || !fezDupla && marcouLinha1() && marcouLinha3() || !fezDupla && marcouLinha3() && marcouLinha2())
            {   // Prêmio 7 - Linhas duplas
                fezDupla = true;
                sndLinhaDupla.Play();

                if (marcouLinha1())
                {
                    StartCoroutine(ligaBloco(l1Patern, 7));
                    linha1.SetActive(true);
                }
                if (marcouLinha2())
                {
                    StartCoroutine(ligaBloco(l2Patern, 7));
                    linha2.SetActive(true);
                }
                if (marcouLinha3())
                {
                    StartCoroutine(ligaBloco(l3Patern, 7));
                    linha3.SetActive(true);
                }
            }
            if (!fezM && marcouM())
            {
                fezM = true;
                m.SetActive(true);
                sndM.Play();
                StartCoroutine(ligaBloco(mPatern, 6));
            }
            if (!fezW && marcouW())
            {
                fezW = true;
                w.SetActive(true);
                sndW.Play();
                StartCoroutine(ligaBloco(wPatern, 6));
            }
            if (!fezQuadrado && marcouQuadrado())
            {
                fezQuadrado = true;
                quadrado.SetActive(true);
                sndMedio.Play();
                StartCoroutine(ligaBloco(quadPatern, 5));
            }
            // The double V is tested before the single V and V2 below, and it displays both shapes
            // as tier 4.
            if (!fezDuploV && marcouV() && marcouV2())
            {
                fezDuploV = true;
                vduplo.SetActive(true);
                sndMedio.Play();
                StartCoroutine(ligaBloco(vPatern, 4));
                StartCoroutine(ligaBloco(v2Patern, 4));
            }
            if (!fezTriangulo && marcouTriangulo())
            {
                triangulo.SetActive(true);
                fezTriangulo = true;
                sndMedio.Play();
                StartCoroutine(ligaBloco(triPatern, 3));
            }
            if (!fezCruz && marcouCruz())
            {
                fezCruz = true;
                cruz.SetActive(true);
                sndBaixo.Play();
                StartCoroutine(ligaBloco(cruzPatern, 2));
            }
            if (!fezV && marcouV())
            {
                v1.SetActive(true);
                fezV = true;
                sndBaixo.Play();
                StartCoroutine(ligaBloco(vPatern, 1));
            }
            if (!fezV2 && marcouV2())
            {
                fezV2 = true;
                v2.SetActive(true);
                sndBaixo.Play();
                StartCoroutine(ligaBloco(v2Patern, 1));
            }
            if (!fez1 && marcouLinha1())
            {
                fez1 = true;
                linha1.SetActive(true);
                sndBaixo.Play();
                StartCoroutine(ligaBloco(l1Patern, 0));
            }
            if (!fez2 && marcouLinha2())
            {
                fez2 = true;
                linha2.SetActive(true);
                sndBaixo.Play();
                StartCoroutine(ligaBloco(l2Patern, 0));
            }
            if (!fez3 && marcouLinha3())
            {
                fez3 = true;
                linha3.SetActive(true);
                sndBaixo.Play();
                StartCoroutine(ligaBloco(l3Patern, 0));
            }
            // This shape is V plus row 0; it only sets its flag and overlay, with no ligaBloco.
            if (!fezTriangulo2 && marcouV() && marcouLinha1())
            {
                fezTriangulo2 = true;
                triangulo2.SetActive(true);
                sndMedio.Play();
            }
        }

        // Not reached after a full card, because that branch returns above.
        calculaPremio();
    }
    /// <summary>
    /// Rebuilds premio from the fez flags. The perimeter and double triangle replace everything
    /// else: both at aposta 2 give 750 × 2 + 500 × 2 = 2500. Otherwise it sums the other tiers; for
    /// example, MW plus square at aposta 1 gives 200 + 40 = 240.
    /// </summary>
    public virtual void calculaPremio()
    {
        if (!fezCheia)
        {
            if (fezDuploTriangulo)
                premio = premios[9] * aposta;
            if (fezPerimetro)
                premio = premios[10] * aposta;
            if (fezPerimetro && fezDuploTriangulo)
                premio = (premios[10] * aposta) + (premios[9] * aposta);
            if (!fezPerimetro && !fezDuploTriangulo)
            {
                if (fezMW)
                    premio += premios[8] * aposta;
                // M and W together still add a single tier-6 amount, and neither adds anything
                // once MW is paid.
                if (fezM && !fezMW || fezW && !fezMW)
                    premio += premios[6] * aposta;
                if (fezQuadrado)
                    premio += premios[5] * aposta;
                // The double V pays nothing while MW, M or W is paid.
                if ((fezDuploV && !fezMW) && (!fezW) && (!fezM))
                    premio += premios[4] * aposta;
                if (fezTriangulo && !fezMW || fezTriangulo2 && !fezMW)
                    premio += premios[3] * aposta;
                if (fezCruz)
                    premio += premios[2] * aposta;
                // A single V or V2 pays tier 1 only when no shape counted here contains it: V sits
                // inside M and the V-plus-row shape, and V2 inside W and the triangle.
                if (!fezDuploV && !fezMW)
                    if (fezV && !fezTriangulo2 && !fezM || fezV2 && !fezTriangulo && !fezW)
                        premio += premios[1] * aposta;
                // The double line pays tier 7; otherwise one row pays tier 0 once, unless that row
                // lies inside a counted shape: row 0 in the V-plus-row shape, row 1 in the cross,
                // row 2 in the triangle.
                if (fezDupla)
                    premio += premios[7] * aposta;
                else if (!fezTriangulo2 && fez1 || !fezCruz && fez2 || !fezTriangulo && fez3)
                    premio += premios[0] * aposta;
            }
            if (premio > 0)
                txtPremio.text = premio.ToString();
            else
                txtPremio.text = string.Empty;
        }

		calculaExtra();
    }
    /// <summary>
    /// Adds extras[i] × aposta for every tier 2..11 currently one short; for example, perimeter and
    /// M both one short at aposta 1 give 25 + 3 = 28.
    /// </summary>
    public virtual void calculaExtra()
    {
		for (int i = 2; i < 12; i++)
		{
			if(premioMelado[i])
				extraPrice += extras[i] * aposta;
		}
    }
    public virtual void calculaAdicional()
    {
    	// Acionar toda vez que o extra for acionado no vídeo de acordo,
    	// aplicando assim o acrésimo
		for(int i = 2; i < 12; i++){
			// The cast truncates, so tier 11 at aposta 1 adds 3 while tier 2 adds 0.
			if(premioMelado[i])
				extraPrice += (int)(adcional[i]*aposta);
		}
    }

    /// <summary>
    /// Only hides coracao.
    /// </summary>
    public virtual void Main()
    {
        coracao.SetActive(false);
    }
}
