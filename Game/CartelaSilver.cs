/*
 * Runs one 15-cell bingo card. Each drawn number passed to check marks the matching cell. pisca
 * then scans the three five-cell lines to flag any line that is one cell short or complete, and
 * checkPremio turns those flags into the line, double-line or full-card prize plus an extra price.
 * Cell i belongs to line i % 3, so the lines are indices 0,3,…,12, then 1,4,…,13, then 2,5,…,14.
 * Cell visuals go through the ctlSilver components, and cells that are the last one missing blink
 * through the vm flags that doPiscada toggles every 0.3 s. Reset clears all round state before the
 * card is reused.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

[Serializable]
public class CartelaSilver : MonoBehaviour
{
    public AudioSource bingo;
    public AudioSource umalinha;
    public AudioSource duaslinha;
    public bool pagouAcumulado;
    public AudioSource acumulado;
    /// <summary>
    /// Paid instead of the fixed full-card prize when isAcumulado is true; it is set only through
    /// setAcumulado.
    /// </summary>
    int valorAcumulado;
    /// <summary>
    /// Recomputed from zero on every checkPremio call from the line and one-to-go flags, so it only
    /// ever holds 0, 1, 3 or 30.
    /// </summary>
    int extraPrice;
    public bool saiExtra;
    public Text[] num;
    public GameObject[] ped;
    public ctlSilver[] ctl;
    public Animation anim;
    /// <summary>
    /// Every slot is true; checkPremio and marcouCheia compare curPatern against it to detect a
    /// full card.
    /// </summary>
    bool[] fullPatern = new bool[] { true, true, true, true, true, true, true, true, true, true, true, true, true, true, true };
    /// <summary>
    /// One flag per cell, set by check and cleared only by Reset.
    /// </summary>
    bool[] curPatern = new bool[15];
    int[] fullPaternIndex = new int[] { 0, 3, 6, 9, 12, 1, 4, 7, 10, 13, 2, 5, 8, 11, 14 };
    int[] l1p = new int[] { 0, 3, 6, 9, 12 };
    int[] l2p = new int[] { 1, 4, 7, 10, 13 };
    int[] l3p = new int[] { 2, 5, 8, 11, 14 };
    /// <summary>
    /// Prizes for one line, two lines and a full card when no accumulated prize is in play.
    /// </summary>
    int[] premios = new int[] { 4, 100, 1000 };
    public int premio;
    /// <summary>
    /// True while the line has exactly four marked cells; notifica clears it when the line
    /// completes, and checkPremio clears all three on a full card.
    /// </summary>
    bool piscando_l1;
    bool piscando_l2;
    bool piscando_l3;
    /// <summary>
    /// Latched when the line is complete; only Reset clears these.
    /// </summary>
    bool fez_linha1;
    bool fez_linha2;
    bool fez_linha3;
    bool fez_cheia;
    bool notificou1;
    bool notificou2;
    bool notificou3;
    bool notificou4;
    bool notDupla1;
    bool notDupla2;
    bool notDupla3;
    bool notTrip;
    bool notBingo;
    bool notAcumulado;
    public bool isAcumulado;
    /// <summary>
    /// Cells that currently blink as the last missing cell of a line. setPos sets the flag,
    /// setMarcado and setFeito clear it, and doPiscada reads it.
    /// </summary>
    bool[] vm = new bool[15];
    /// <summary>
    /// Phase of the doPiscada toggle.
    /// </summary>
    bool cvm;
    /// <summary>
    /// Next position in fullPaternIndex for simula.
    /// </summary>
    int sIndex;

    public virtual bool anySound()
    {
        return umalinha.isPlaying || duaslinha.isPlaying || acumulado.isPlaying || bingo.isPlaying;
    }
    public virtual void notifica()
    {
        if (fez_linha1 && fez_linha2 && fez_linha3) return;
        if (fez_linha1 && !notificou1)
        {
            notificou1 = true;
            umalinha.Play();
            piscando_l1 = false;
        }
        if (fez_linha2 && !notificou2)
        {
            notificou2 = true;
            umalinha.Play();
            piscando_l2 = false;
        }
        if (fez_linha3 && !notificou3)
        {
            notificou3 = true;
            umalinha.Play();
            piscando_l3 = false;
        }
        if (fez_linha1 && fez_linha2)
        {
            if (!notDupla1)
            {
                notDupla1 = true;
                duaslinha.Play();
            }
        }
        if (fez_linha1 && fez_linha3)
        {
            if (!notDupla2)
            {
                notDupla2 = true;
                duaslinha.Play();
            }
        }
        if (fez_linha3 && fez_linha2)
        {
            if (!notDupla3)
            {
                notDupla3 = true;
                duaslinha.Play();
            }
        }
    }

    public virtual void desativaAcumulado(bool bativa)
    {
        isAcumulado = bativa;
    }

    public virtual void setAcumulado(int acu)
    {
        valorAcumulado = acu;
    }

    /// <summary>
    /// Restores every cell to NORMAL with black text and clears all line, sound and prize flags;
    /// isAcumulado, valorAcumulado and cvm keep their values.
    /// </summary>
    public virtual void Reset()
    {
        pagouAcumulado = false;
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
        fez_linha1 = false;
        fez_linha2 = false;
        fez_linha3 = false;
        fez_cheia = false;
        sIndex = 0;
        for (int j = 0; j < 15; j++)
        {
            setNormal(j);
            curPatern[j] = false;
            num[j].color = Color.black;
        }
        // A fresh array drops every pending blink, so doPiscada has no cells to animate.
        vm = new bool[15];
    }
    /// <summary>
    /// For each line this counts the marked cells. With four marked, it flags the first unmarked
    /// cell as the missing one, once per line, guarded by piscando. With five, it sets all five
    /// cells to FEITO, latches fez_linha and calls notifica. For example, if cells 0,3,6,9 are
    /// marked the count is 4, so cell 12 gets POSITIVO and starts blinking.
    /// </summary>
    public virtual void pisca()
    {
        bool igual = true;
        int i = 0, qntNaLinha = 0;
        for (i = 0; i < 5; i++)
            if (curPatern[l1p[i]] == igual)
                qntNaLinha++;

        if (qntNaLinha == 4)
        {
            if (!piscando_l1)
            {
                piscando_l1 = true;
                for (i = 0; i < 5; i++)
                    if (curPatern[l1p[i]] == false)
                    {
                        setPos(l1p[i]);
                        break;
                    }
            }
        }
        else if (qntNaLinha == 5)
        {
            for (i = 0; i < 5; i++)
                setFeito(l1p[i]);

            fez_linha1 = true;
            // notifica runs here, before check calls checkPremio, so piscando for this line is
            // already cleared when the prize is computed.
            if (!notificou1) notifica();
        }

        qntNaLinha = 0;
        for (i = 0; i < 5; i++)
            if (curPatern[l2p[i]] == igual)
                qntNaLinha++;

        if (qntNaLinha == 4)
        {
            if (!piscando_l2)
            {
                piscando_l2 = true;
                for (i = 0; i < 5; i++)
                    if (curPatern[l2p[i]] == false)
                    {
                        setPos(l2p[i]);
                        break;
                    }
            }
        }
        else if (qntNaLinha == 5)
        {
            for (i = 0; i < 5; i++)
                setFeito(l2p[i]);

            fez_linha2 = true;
            if (!notificou2) notifica();
        }

        qntNaLinha = 0;
        for (i = 0; i < 5; i++)
            if (curPatern[l3p[i]] == igual)
                qntNaLinha++;

        if (qntNaLinha == 4)
        {
            if (!piscando_l3)
            {
                piscando_l3 = true;
                for (i = 0; i < 5; i++)
                    if (curPatern[l3p[i]] == false)
                    {
                        setPos(l3p[i]);
                        break;
                    }
            }
        }
        else if (qntNaLinha == 5)
        {
            for (i = 0; i < 5; i++)
                setFeito(l3p[i]);

            fez_linha3 = true;
            if (!notificou3) notifica();
        }
    }

    /// <summary>
    /// Returns true only when every cell is marked; it sets neither fez_cheia nor the prize, which
    /// checkPremio handles.
    /// </summary>
    public virtual bool marcouCheia()
    {
        if (RuntimeServices.op_Equality(curPatern, fullPatern))
        {
            if (!notificou4) notifica();
            return true;
        }
        return false;
    }
    /// <summary>
    /// Tests the same cells as l1p directly and has no side effects.
    /// </summary>
    public virtual bool marcouLinha_1()
    {
        bool igual = true;
        return curPatern[0] == igual
               && curPatern[3] == igual
               && curPatern[6] == igual
               && curPatern[9] == igual
               && curPatern[12] == igual;
    }
    public virtual bool marcouLinha_2()
    {
        bool igual = true;
        return curPatern[1] == igual
               && curPatern[4] == igual
               && curPatern[7] == igual
               && curPatern[10] == igual
               && curPatern[13] == igual;
    }
    public virtual bool marcouLinha_3()
    {
        bool igual = true;
        return curPatern[2] == igual
               && curPatern[5] == igual
               && curPatern[8] == igual
               && curPatern[11] == igual
               && curPatern[14] == igual;
    }
    /// <summary>
    /// check and simula match numbers against this text, so it must equal the number exactly as
    /// int.ToString writes it.
    /// </summary>
    public virtual void setNum(int pedra, int numero)
    {
        num[pedra].text = numero.ToString(string.Empty);
    }

    /// <summary>
    /// Each call marks the next cell in fullPaternIndex order. After 15 calls sIndex points past
    /// the array and the next call throws until Reset clears it.
    /// </summary>
    public virtual void simula()
    {
        string s = num[fullPaternIndex[sIndex]].text;
        check(int.Parse(s));
        sIndex++;
    }

    /// <summary>
    /// Marks only the first cell whose text equals the number, and a number not on the card changes
    /// nothing. A number that is already marked matches again and reruns pisca and checkPremio.
    /// </summary>
    public virtual void check(int n)
    {
        string s = n.ToString(string.Empty);
        for (int i = 0; i < 15; i++)
        {
            if (num[i].text == s)
            {
                setMarcado(i);
                curPatern[i] = true;
                num[i].color = Color.white;
                pisca();
                // Must follow pisca so the prize sees the line flags that this mark just changed.
                checkPremio();
                break;
            }
        }
    }
    public virtual void checkPremio()
    {
        bool igual = true;
        extraPrice = 0;
        if (fez_linha1 && fez_linha2 && piscando_l3
            || (fez_linha1 && fez_linha3 && piscando_l2)
            || (fez_linha2 && fez_linha3 && piscando_l1))
            extraPrice = 30;
        else if (fez_linha1 && piscando_l2
                 || fez_linha1 && piscando_l3
                 || fez_linha2 && piscando_l1
                 || fez_linha2 && piscando_l3
                 || fez_linha3 && piscando_l1
                 || fez_linha3 && piscando_l2)
            extraPrice = 3;
        else if (piscando_l1 || piscando_l2 || piscando_l3)
            extraPrice = 1;


        if (RuntimeServices.op_Equality(curPatern, fullPatern))
        {
            print("Cartela Cheia");
            fez_cheia = true;
            for (int i = 0; i < 15; i++)
                setFeito(i);
        }
        if (fez_cheia == igual)
        {
            if (isAcumulado)
            {
                acumulado.Play();
                pagouAcumulado = true;
                premio = valorAcumulado;
            }
            else
            {
                bingo.Play();
                premio = premios[2];
            }
            // Clearing the one-to-go flags after a full card keeps later extra-price calculations
            // from using them.
            piscando_l1 = false;
            piscando_l2 = false;
            piscando_l3 = false;
        }
        else if ((fez_linha1 && fez_linha2)
                 || (fez_linha1 && fez_linha3)
                 || (fez_linha3 && fez_linha2))
            premio = premios[1];
        else if (fez_linha1 || fez_linha2 || fez_linha3)
            premio = premios[0];
        else
            premio = 0;
    }
    public virtual int valorExtra()
    {
        return extraPrice;
    }
    /// <summary>
    /// Sets saiExtra when a completed line coexists with a line that is one short; saiExtra stays
    /// true until Reset even after that condition ends.
    /// </summary>
    public virtual bool temExtra()
    {
        if (fez_linha1 && piscando_l2 == true
            || fez_linha1 && piscando_l3 == true
            || fez_linha2 && piscando_l1 == true
            || fez_linha2 && piscando_l3 == true
            || fez_linha3 && piscando_l1 == true
            || fez_linha3 && piscando_l2 == true)
            saiExtra = true;
        return saiExtra;
    }
    public virtual int Ganho()
    {
        return premio;
    }

    public virtual void setNormal(int num)
    {
        ctl[num].setState(ctlSilver.NORMAL);
    }
    public virtual void setMarcado(int num)
    {
        vm[num] = false;
        ctl[num].setState(ctlSilver.MARCADO);
    }
    public virtual void setFeito(int num)
    {
        vm[num] = false;
        ctl[num].setState(ctlSilver.FEITO);
    }
    /// <summary>
    /// Marks the cell as the missing one: POSITIVO state, white text, and flagged for doPiscada.
    /// </summary>
    public virtual void setPos(int nums)
    {
        vm[nums] = true;
        ctl[nums].setState(ctlSilver.POSITIVO);
        num[nums].color = Color.white;
    }
    /// <summary>
    /// Started every 0.3 s from Start. It alternates each flagged cell's Animator between "amarelo"
    /// and "silverNormal" and its text between white and black, with cvm as the phase.
    /// </summary>
    public virtual void doPiscada()
    {
        if (!cvm)
        {
            for (int i = 0; i < 15; i++)
                if (vm[i])
                {
                    ((Animator)(ped[i].GetComponent(typeof(Animator)))).Play("amarelo", 0);
                    num[i].color = Color.white;
                }
            cvm = true;
        }
        else
        {
            for (int j = 0; j < 15; j++)
                if (vm[j])
                {
                    ((Animator)(ped[j].GetComponent(typeof(Animator)))).Play("silverNormal", 0);
                    num[j].color = Color.black;
                }
            cvm = false;
        }
    }
    /// <summary>
    /// Coroutine that plays the bingo sound if asked and then waits; it runs only when started with
    /// StartCoroutine.
    /// </summary>
    public virtual System.Collections.IEnumerator showCoin(bool bshow)
    {
        if (bshow) bingo.Play();
        yield return new WaitForSeconds(3.417f);
    }

    /// <summary>
    /// Rebinds ctl and num from the children of ped, so ped, ctl and num each need 15 slots; the
    /// blink timer starts at once.
    /// </summary>
    public virtual void Start()
    {
        InvokeRepeating("doPiscada", 0f, 0.3f);
        for (int i = 0; i < 15; i++)
        {
            ctl[i] = ped[i].GetComponent("ctlSilver") as ctlSilver;
            num[i] = (Text)ped[i].GetComponentInChildren(typeof(Text));
        }
    }
    /// <summary>
    /// Restarts every cell's blink timer so blinking cells flash in step.
    /// </summary>
    public virtual void sync()
    {
        for (int i = 0; i < 15; i++)
            ctl[i].sync();
    }
}
