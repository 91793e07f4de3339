/*
 * Tracks one 15-cell bingo card. setNum fills in the numbers and check marks each drawn ball, then
 * pisca and checkPremio turn the marked cells into line, corner and full-card states and a prize.
 * Cells are stored column by column, so the three rows are the index sets 0,3,6,9,12 / 1,4,7,10,13
 * / 2,5,8,11,14, and the corners are 0, 12, 2 and 14. A row or corner that is one cell short is
 * "piscando": its missing cell is flagged in vm and flashed by doPiscada, which Start schedules
 * every 0.3 seconds. Several flags are shared through the static varcolorHot, and most flags here
 * are cleared only by reset, so reset must run before each new round.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

[System.Serializable]
public class CartelaHot : MonoBehaviour
{
    public bool pagouAcumulado;
    public GameObject txtSuper;
    public UnityEngine.UI.Text[] Numero;
    public UnityEngine.UI.Text txtAposta;
    public Animator corTit;
    public Animator[] corFundo;
    public GameObject[] xMark;
    public GameObject[] setas;
    public GameObject[] linhas;
    /// <summary>
    /// Stored by setAcumulado. When the card is full and isAcumulado is set, this value is paid
    /// instead of premios[3].
    /// </summary>
    int valorAcumulado = 0;
    int extraPrice = 0;
    public bool saiExtra;
    public bool[] fullPatern = {
        true, true,true, true,true, true,true, true,true, true,true, true,true, true, true
        };
    /// <summary>
    /// True for each marked cell, using the same indexes as Numero and corFundo. It is compared
    /// element by element with fullPatern to detect a full card.
    /// </summary>
    public bool[] curPatern = {
        false, false, false, false, false, false, false, false, false, false, false, false, false, false, false
        };
    public int[] fullPaternIndex = {
      0, 3, 6, 9, 12, 1, 4, 7, 10, 13, 2, 5, 8, 11, 14
      };    
    /// <summary>
    /// Cells currently flagged as the one missing cell of a row or corner; doPiscada flashes only
    /// these. setPos sets an entry, and setMarcado and setFeito clear it.
    /// </summary>
    bool[] vm = {false, false, false, false, false, false, false, false, false, false, false, false, false, false, false};
    /// <summary>
    /// Flips on every doPiscada tick to switch between the two flash colours.
    /// </summary>
    private bool cvm = false;
    public int[] l1p = {
		0, 3, 6, 9, 12
		};
    public int[] l2p = {
		1, 4, 7, 10, 13
		};
    public int[] l3p = {
		2, 5, 8,11, 14
		};
    public int[] cantoPatern = {
       0,  12, 2, 14
    };
    /// <summary>
    /// Prizes by pattern, read by index in checkPremio: corner, one line, two lines, full card.
    /// </summary>
    public int[] premios = {
       1, 4, 100, 1000
    };
    public int premio;
    public bool piscando_l1, piscando_l2, piscando_l3;
    public bool fez_linha1, fez_linha2, fez_linha3, fez_cheia, fez_canto;
    public bool piscando_canto;
    public bool notificoucanto;
    public bool notificou1;
    public bool notificou2;
    public bool notificou3;
    public bool notificou4;
    public bool notDupla1;
    public bool notDupla2;
    public bool notDupla3;
    public bool notTrip;
    public bool notBingo;
    public bool notAcumulado;
    public bool isAcumulado;
    public AudioSource sndPisca;
    public AudioSource sndCanto;
    public AudioSource sndLinha;
    public AudioSource sndDupla;
    public AudioSource sndBingo;
    public AudioSource sndAcumulado;
    /// <summary>
    /// Counts check calls since reset. A line completed within the first 18 balls counts as a super
    /// line.
    /// </summary>
    public int conta;
    public bool fezSuperLinha;

    public GameObject piao;

    /// <summary>
    /// Shows or hides piao and copies the choice into varcolorHot.pausa, so pausa is true exactly
    /// while piao is shown.
    /// </summary>
    public virtual void showPiao(bool bShow)
    {
        piao.SetActive(bShow);
        if(bShow)
        {
            varcolorHot.pausa = true;
        }else
        {
            varcolorHot.pausa = false;
        }
    }

    public virtual bool superLinha()
    {
        return fezSuperLinha;
    }

    public virtual void setAcumulado(int acu)
    {
        valorAcumulado = acu;
    }

    /// <summary>
    /// Restores the look of the four corner cells and clears fez_canto. curPatern is left as it is,
    /// so a later pisca call with all four corners marked runs the corner-complete branch again;
    /// notificoucanto keeps the sound from repeating.
    /// </summary>
    public virtual void limpaCanto()
    {
        for(int i = 0; i < 4; i ++)
        setNormal(cantoPatern[i]);
        fez_canto = false;
    }

    /// <summary>
    /// check finds cells by comparing this text with the drawn ball's text, so every cell must be
    /// filled before balls are checked.
    /// </summary>
    public virtual void setNum(int pedra, int numero)
    {
        Numero[pedra].text = numero.ToString(string.Empty);
        Numero[pedra].color = Color.black;
    }

    /// <summary>
    /// Sets the cell to animator state 3 and takes it off the flash list, because it is no longer
    /// the missing cell.
    /// </summary>
    public virtual void setMarcado(int n)
    {
        vm[n] = false;
        corFundo[n].SetInteger("state", 3);
    }

    public virtual void setNormal(int num)
    {
        corFundo[num].SetInteger("state", 0);
        Numero[num].color = Color.black;
    }

    /// <summary>
    /// Blinks a completed cell between state 2 and normal twice, 0.1 seconds apart, and ends on
    /// state 2 about 0.4 seconds after it starts.
    /// </summary>
    public virtual IEnumerator setFeito(int num)
    {        
        corFundo[num].SetInteger("state", 2);
        vm[num] = false;
        for (int count = 0; count < 2; count ++)
        {
            yield return new WaitForSeconds(0.1f);
            setNormal(num);
            yield return new WaitForSeconds(0.1f);
            corFundo[num].SetInteger("state", 2);
        }
    }

    /// <summary>
    /// Flags the cell as the one still needed: it gets animator state 255 and a vm entry that
    /// doPiscada picks up.
    /// </summary>
    public virtual void setPos(int num)
    {
        corFundo[num].SetInteger("state", 255);
        vm[num] = true;
    }

    /// <summary>
    /// Each tick plays the yellow or the pink clip on the flagged cells and on the arrows,
    /// alternating by cvm, which produces a two-colour flash.
    /// </summary>
    public virtual void doPiscada()
    {
        if (!cvm)
        {
            for(int i = 0; i < 15; i ++)
            {
                if(vm[i])
                ((Animator)corFundo[i].GetComponent(typeof(Animator))).Play("amarelo", 0);
            }
            for(int i = 0; i < 3; i ++)
            ((Animator)setas[i].GetComponent(typeof(Animator))).Play("setaAmarela", 0);
        }
        else
        {
            for(int i = 0; i < 15; i ++)
            {
                if(vm[i])
                ((Animator)corFundo[i].GetComponent(typeof(Animator))).Play("pink", 0);

                for(int j = 0; j < 3; j ++)
                ((Animator)setas[j].GetComponent(typeof(Animator))).Play("setaPink", 0);
            }
        }
        cvm = !cvm;
    }

    /// <summary>
    /// Marks only the first cell whose text equals n, then re-evaluates the patterns; a ball that
    /// is not on the card only advances conta. Example: on the 19th call conta becomes 19, so
    /// piscasuperlinha is switched off and the super-line block below no longer runs.
    /// </summary>
    public virtual void check(int n)
    {
        string num = n.ToString(string.Empty);        
        this.conta++;
        if(this.conta > 18)
        {
           varcolorHot.piscasuperlinha = false; 
        }
        int i = 0;
        for (; i < 15; i++)
        {            
            if (Numero[i].text == num)
            {
                setMarcado(i);
                curPatern[i] = true;
                // pisca must run before checkPremio, because checkPremio reads the fez_ and
                // piscando_ flags that pisca has just updated.
                pisca();
                checkPremio();
                break;
            }
        }

        // When a line is completed within the first 18 balls, this shows piao and the reached
        // lines; fezSuperLinha limits this to once per round.
        if(this.conta <= 18 && !fezSuperLinha)
        {
           if(fez_linha1 || fez_linha2 || fez_linha3)
           {
            fezSuperLinha = true;
            showPiao(true);
           linhas[0].SetActive(fez_linha1); 
           linhas[1].SetActive(fez_linha2);
           linhas[2].SetActive(fez_linha3);
           } 
        }
    }

    /// <summary>
    /// Counts the marked cells in each row and among the corners. One short (4 of 5, or 3 of 4)
    /// flags the missing cell once. All marked starts the blink on every cell of the pattern and
    /// plays its sound once. Example: with cells 0, 3, 6 and 9 marked, row one counts 4, so
    /// piscando_l1 is set and setPos(12) flags the last cell.
    /// </summary>
    public virtual void pisca()
    {

	    bool igual = true;
		int count;
		count = 0;
		int cont;
		cont = 0;

	    for ( count = 0; count < 5; count ++)
	    {
			if(curPatern[l1p[count]] == igual )
			cont ++;
	    }
	    // Because of the else, a count of 4 never completes the row, and the piscando_ flag keeps
	    // the missing cell from being flagged again on later balls.
	    if(cont == 4 && !piscando_l1)
	    {
			piscando_l1 = true;
			sndPisca.Play();
			for ( count = 0; count < 5; count ++)
			{
				if(!curPatern[l1p[count]])
					{
						setPos(l1p[count]);
						break;
					}
			}
	    }
	    else
	    if(cont == 5 && !fez_linha1 )
	    {
			// Completing the row clears piscando_l1, so Update hides this row's arrow.
			for ( count = 0; count < 5; count ++)
			StartCoroutine(setFeito(l1p[count]));
			fez_linha1 = true;
			piscando_l1 = false;
			if(!notificou1)
			{
				sndLinha.Play();
				notificou1 = true;
			}
	    }

	    cont = 0;
		count = 0;
		count = 0;

	    for ( count = 0; count < 5; count ++)
	    {
	        if(curPatern[l2p[count]] == igual)
			cont ++;
	    }

	    if(cont == 4 && !piscando_l2)
	    {
			sndPisca.Play();
			piscando_l2 = true;
			for ( count = 0; count < 5; count ++)
			{
				if(!curPatern[l2p[count]])
					{
						setPos(l2p[count]);
						break;
					}
			}
	    }
	    else
	    if(cont == 5 && !fez_linha2 )
	    {
			for ( count = 0; count < 5; count ++)
			StartCoroutine(setFeito(l2p[count]));
			fez_linha2 = true;
			piscando_l2 = false;
			if(!notificou2)
			{
				sndLinha.Play();
				notificou2 = true;
			}
	    }

	    cont = 0;
		count = 0;
		count = 0;

	    for ( count = 0; count < 5; count ++)
	    {
	        if(curPatern[l3p[count]] == igual)
			cont ++;
	    }

	    if(cont == 4 && !piscando_l3)
	    {
			piscando_l3 = true;
			sndPisca.Play();
			for ( count = 0; count < 5; count ++)
			{
				if(!curPatern[l3p[count]])
					{
						setPos(l3p[count]);
						break;
					}
			}
	    }
	    else
	    if(cont == 5 && !fez_linha3 )
	    {
			for ( count = 0; count < 5; count ++)
			StartCoroutine(setFeito(l3p[count]));
			fez_linha3 = true;
			piscando_l3 = false;
			
			if(!notificou3)
			{
				sndLinha.Play();
				notificou3 = true;
			}
	    }

	    cont = 0;
		count = 0;
		count = 0;

	    for ( count = 0; count < 4; count ++)
	    {
	        if(curPatern[cantoPatern[count]] == igual)
			cont ++;
	    }

	    // Corners have four cells, so 3 marked is the one-short state.
	    if(cont == 3 && !piscando_canto)
	    {
			piscando_canto = true;
			sndPisca.Play();
			for ( count = 0; count < 4; count ++)
			{
				if(!curPatern[cantoPatern[count]])
					{
						setPos(cantoPatern[count]);
						break;
					}
			}
	    }
	    else
	    if(cont == 4 && !fez_canto )
	    {
			for ( count = 0; count < 4; count ++)
			StartCoroutine(setFeito(cantoPatern[count]));
			fez_canto = true;
			piscando_canto = false;
			
			if(!notificoucanto)
			{
				sndCanto.Play();
				notificoucanto = true;
			}
	    }
    }

    /// <summary>
    /// Returns the value computed by the last checkPremio call.
    /// </summary>
    public virtual int valorExtra()
    {
        return extraPrice;
    }

    /// <summary>
    /// Becomes true once a line is complete while another line is one short. saiExtra then stays
    /// true until reset, even if that state ends.
    /// </summary>
    public virtual bool temExtra()
    {
        if(
        (fez_linha1 && piscando_l2) ||
        (fez_linha1 && piscando_l3) ||
        (fez_linha2 && piscando_l1) ||
        (fez_linha2 && piscando_l3) ||
        (fez_linha3 && piscando_l1) ||
        (fez_linha3 && piscando_l2)
        )
        saiExtra = true;
        return saiExtra;
    }

    public virtual void notifica()
    {
    
    }

    /// <summary>
    /// The bet amount is also passed as the title animator's state, so the bet selects the title
    /// animation.
    /// </summary>
    public virtual void setAposta(int ap)
    {
        txtAposta.text = "APOSTA: " + ap.ToString(string.Empty);
        corTit.SetInteger("state", ap);

    }

    /// <summary>
    /// Returns the card's flags and the shared varcolorHot flags to the start of a round and turns
    /// the super-line display back on. The Numero texts are not cleared, so a new card needs
    /// setNum.
    /// </summary>
    public virtual void reset()
    {
        pagouAcumulado = false;
        for (int i = 0; i < 15; i ++)
        {
            xMark[i].SetActive(false);
            corFundo[i].SetInteger("state", 0);
            curPatern[i] = false;
            if(i < 3)
            setas[i].SetActive(false);
        }
        premio = 0;
        extraPrice = 0;
        saiExtra = false;
        piscando_l1 = false;
        piscando_l2 = false;
        piscando_l3 = false;
        notificou1 = false;
        notificou2 = false;
        notificou3 = false;
        notificou4 = false;
        notDupla1 = false;
        notDupla2 = false;
        notDupla3 = false;
        notTrip = false;
        notBingo = false;
        this.conta = 0;
        fezSuperLinha = false;
        varcolorHot.piscabingo = false;
        varcolorHot.piscadupla = false;
        varcolorHot.piscalinha = false;
        varcolorHot.piscacanto = false;
        varcolorHot.parou = false;
        varcolorHot.pararpiao = false;
        varcolorHot.mult = 0;
        showPiao(false);
        fez_linha1 = false;
        fez_linha2 = false;
        fez_linha3 = false;
        fez_cheia = false;
        fez_canto = false;
        piscando_canto = false;
        notificoucanto = false;

        for(int i = 0; i < 3; i ++)
        linhas[i].SetActive(false);
        varcolorHot.piscasuperlinha = true;
        txtSuper.SetActive(false);
        // A fresh array means no cell from the last round keeps flashing.
        vm = new bool[] {false, false, false, false, false, false, false, false, false, false, false, false, false, false, false};
    }

    public virtual void Start()
    {
        reset();
        // Zero delay, so flashing starts right after reset.
        InvokeRepeating("doPiscada", 0, 0.3f);
    }

    /// <summary>
    /// Each row's arrow is visible exactly while that row is one short.
    /// </summary>
    public virtual void Update()
    {
        setas[0].SetActive(piscando_l1);
        setas[1].SetActive(piscando_l2);
        setas[2].SetActive(piscando_l3);
    }

    /// <summary>
    /// True only when all 15 cells are marked. While notificou4 is false it also calls notifica,
    /// whose body is empty here.
    /// </summary>
    public virtual bool marcouCheia()
    {
        bool val;
        if (curPatern.SequenceEqual(fullPatern))
        {
			if(!notificou4)
			notifica();
            return true;
        }
		else
		val = false;
        return val;
    }

    /// <summary>
    /// Reads the row directly from curPatern, whatever the fez_ flags say; marcouLinha_2 and
    /// marcouLinha_3 do the same for the other rows.
    /// </summary>
    public virtual bool marcouLinha_1()
    {
        bool igual = true;
        return (curPatern[0] == igual &&
            curPatern[3] == igual &&
            curPatern[6] == igual &&
            curPatern[9] == igual &&
            curPatern[12] == igual);
    }

    public virtual bool marcouLinha_2()
    {
        bool igual = true;
        return (curPatern[1] == igual &&
            curPatern[4] == igual &&
            curPatern[7] == igual &&
            curPatern[10] == igual &&
            curPatern[13] == igual);
    }

    public virtual bool marcouLinha_3()
    {
        bool igual = true;
        return (curPatern[2] == igual &&
            curPatern[5] == igual &&
            curPatern[8] == igual &&
            curPatern[11] == igual &&
            curPatern[14] == igual);
    }

    /// <summary>
    /// First sets extraPrice: 30 when two rows are done and the third is one short, 3 when one row
    /// is done and another is one short, 1 when any row is one short, and 0 otherwise. Then it sets
    /// premio from the best pattern reached. Example: two rows done and the third at 4 of 5 gives
    /// extraPrice 30 and premio premios[2] = 100.
    /// </summary>
    public virtual void checkPremio()
    {

        bool igual = true;
        extraPrice = 0;
        if((fez_linha1 && fez_linha2 && piscando_l3)
                || (fez_linha1 && fez_linha3 && piscando_l2)
                || (fez_linha2 && fez_linha3 && piscando_l1))        
        {extraPrice = 30;}
        else if
                ((fez_linha1 && piscando_l2)
                || (fez_linha1 && piscando_l3)
                || (fez_linha2 && piscando_l1)
                || (fez_linha2 && piscando_l3)
                || (fez_linha3 && piscando_l1)
                || (fez_linha3  && piscando_l2))        
                { extraPrice = 3; }
        else if(piscando_l1 || piscando_l2 || piscando_l3) extraPrice = 1;
        // On a full card the other varcolorHot flashes stop and every cell blinks.
        if(curPatern.SequenceEqual(fullPatern))
        {
            fez_cheia = true;
            varcolorHot.piscabingo = true;
            varcolorHot.piscadupla = false;
            varcolorHot.piscalinha = false;
            varcolorHot.piscacanto = false;
            for(int i = 0; i < 15; i ++)
            StartCoroutine(setFeito(i));
        }

        // The full-card prize replaces all others. When isAcumulado is set, valorAcumulado
        // replaces premios[3], and mult applies to neither.
        if(fez_cheia == igual)
        {            
            premio = premios[3];
            if(!isAcumulado)   
                sndBingo.Play();
            else
            {
                premio = valorAcumulado;
                pagouAcumulado = true;
                sndAcumulado.Play();
            }
        }
        else
        {
            
            if((fez_linha1 && fez_linha2)
                || (fez_linha1 && fez_linha3)
                || (fez_linha3 && fez_linha2))
                { premio = premios[2];
                varcolorHot.piscadupla = true;
                varcolorHot.piscalinha = false;
                varcolorHot.piscacanto = false;

                }
            else if(fez_linha1 || fez_linha2 || fez_linha3){ premio = premios[1]; varcolorHot.piscalinha = true;
            varcolorHot.piscacanto = false;
            }
            else if(fez_canto){premio = premios[0];  varcolorHot.piscacanto = true;}
            else premio = 0;

            // mult scales only line and corner prizes, and only when it is above zero. Example:
            // one line with mult 3 pays 4 × 3 = 12.
            if(varcolorHot.mult > 0)
            {
                premio = (premio * varcolorHot.mult);
            }
        }
    }
}
