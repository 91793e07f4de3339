/*
 * Runs one 5x5 bingo card of a pachinko-style game. check marks a drawn number on the 25 cells,
 * then checkPremio walks the prize patterns in a fixed order: full card, almost-full, lines,
 * square, cross, dw, perimeter, corners and velha, with the round's single letter checked
 * alongside. Each prize can be won once per round. Each marcou method counts marked cells of
 * curPatern against an index pattern and returns whether it is complete; when exactly one cell is
 * missing it flags that prize slot in premioMelado and blinks the missing cell with the amount it
 * would pay. Awards play a sound, flash cells, update mini cards and call setGanho, and the
 * coroutines hold the static varcolorpachinko.pausa flag and poll anySound so awards play one
 * after another until reset prepares the next round.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Linq;

[System.Serializable]
public class CartelaPachinko : MonoBehaviour
{
    /// <summary>
    /// Set through setRaffleManager; Start and reset push the current letter index to it only when
    /// it is non-null, so it may be assigned before or after Start.
    /// </summary>
    private PachinkoRaffleManager raffleManager;
    private Pachinko pachinko;
    /// <summary>
    /// Becomes true when the full card is one cell short (marcouCheia); filar reports it, and reset
    /// or a full-card win clears it.
    /// </summary>
    bool melada = false;
    /// <summary>
    /// One label per prize slot; setPos turns a slot's label red while a near-miss shows that
    /// slot's amount, and rp and reset turn it white again.
    /// </summary>
    public Text[] txtPremios;
    public int premioAnterior;
    public GameObject[] destaques;
    /// <summary>
    /// Set when the round's letter is won; reset reads it to advance letra to the next letter.
    /// </summary>
    bool fezLetra = false;
    public Database dbase;
    /// <summary>
    /// Tick counter for piscaGanho: the first tick sets pausa, and once the count passes 5 the
    /// blinking stops.
    /// </summary>
    int contaP = 0;
    /// <summary>
    /// Rebuilt on every checkPremio pass: zeroed at the start, then calculaExtra adds the extra for
    /// each near-miss slot.
    /// </summary>
    public float extraPrice = 0;
    public bool saiExtra;
    public int cn;
    public GameObject posPremio;
    public GameObject[] posP;
    /// <summary>
    /// Filled in Start by the same index as posP, so it must be at least as long as posP.
    /// </summary>
    public Pos_premios[] posP_script;
    public Letras LetraAnimada;
    public bool pagouAcumulado;
    /// <summary>
    /// Set through setAcumulado and paid by calculaPremio instead of the slot 11 amount.
    /// </summary>
    int valorAcumulado;                                    //valor do acumuolado

    public AudioSource sndDw;
    public AudioSource sndBingoReal;
    public AudioSource sndPerimetro;
    public AudioSource sndTripla;
    public AudioSource sndQuadrupla;
    public AudioSource sndCruz;
    public AudioSource sndQuad;
    public AudioSource sndPisca;
    public AudioSource sndCanto;
    public AudioSource sndLinha;
    public AudioSource sndDupla;
    public AudioSource sndBingo;
    public AudioSource sndVelha;
    public AudioSource sndAcumulado;
    public AudioSource sndLetraP;
    public AudioSource sndLetraA;
    public AudioSource sndLetraC;
    public AudioSource sndLetraH;
    public AudioSource sndLetraI;
    public AudioSource sndLetraN;
    public AudioSource sndLetraK;
    public AudioSource sndLetraO;
    public AudioSource sndPachinko;

    /// <summary>
    /// Index of the round's letter, 0 to 7, matched by checkLetras in the order P, A, C, H, I, N,
    /// K, O; reloaded from Database in Start and at each checkPremio.
    /// </summary>
    public int letra;
    public GameObject miniPremio;

    public Text[] Numero;
    public Text txtAposta;
    public Animator corTit;
    public Animator[] corFundo;

    public Text txtGanho;
    public GameObject[] linhas;

    public GameObject letra_p;
    public GameObject letra_a;
    public GameObject letra_c;
    public GameObject letra_h;
    public GameObject letra_i;
    public GameObject letra_n;
    public GameObject letra_k;
    public GameObject letra_o;

    public GameObject canto;
    public GameObject quadrado;
    public GameObject velha;
    public GameObject perimetro;
    public GameObject cruz;
    public GameObject dw;


    /// <summary>
    /// Position inside a pattern for the simula helpers; shared by all of them and zeroed only by
    /// reset.
    /// </summary>
    public int sIndex = 0;
    /// <summary>
    /// Round total, recomputed from scratch by calculaPremio on every setGanho.
    /// </summary>
    public int premio = 0;
    public bool piscando_l1;
    public bool piscando_l2;
    public bool piscando_l3;
    public bool piscando_l4;
    public bool piscando_l5;
    public bool piscando_canto;
    bool fez_linha1;
    bool fez_linha2;
    bool fez_linha3;
    bool fez_linha4;
    bool fez_linha5;
    bool fez_canto;
    bool fez_dupla;
    bool fez_cruz;
    bool fez_quad;
    bool fez_dw;
    bool fez_tripla;
    bool fez_LetraP;
    bool fez_LetraA;
    bool fez_LetraC;
    bool fez_LetraH;
    bool fez_LetraI;
    bool fez_LetraN;
    bool fez_LetraK;
    bool fez_LetraO;
    bool fez_velha;
    bool fez_perimetro;
    bool fez_quadrupla;
    bool fez_almost;
    bool fez_cheia;
    /// <summary>
    /// Set to true by every reset; together with conta ≤ 30 it decides whether a full card pays
    /// valorAcumulado.
    /// </summary>
    public bool isAcumulado = false;
    /// <summary>
    /// Draw counter: incremented once per check call and zeroed by reset.
    /// </summary>
    public int conta = 0;
    public float waitTime = 0.5f;
    public bool isChecking;
    /// <summary>
    /// Base amount per prize slot, multiplied by aposta everywhere it is paid: 0 corners, 1 double
    /// line, 2 cross, 3 square, 4 dw, 5 triple, 6 letter, 7 velha, 8 perimeter, 9 quadruple, 10
    /// almost-full, 11 full card. premioMelado, extras, adcional, MiniCartela, txtPremios and
    /// destaques use the same slot numbers.
    /// </summary>
    public int[] premios = { 2, 8, 10, 10, 25, 50, 100, 150, 250, 500, 1500, 3000 };
    /// <summary>
    /// Extra amount per slot; calculaExtra reads only slots 2 to 11.
    /// </summary>
    int[] extras = { 0, 0, 1, 1, 2, 3, 4, 6, 8, 16, 50, 100 };
    /// <summary>
    /// Near-miss flag per slot. checkPremio clears it at the start of each pass, so it reflects
    /// only the marcou calls made in that pass.
    /// </summary>
    bool[] premioMelado = new bool[12];
    /// <summary>
    /// Fractional additions per slot used by calculaAdicional, read only for slots 2 to 11.
    /// </summary>
    float[] adcional = { 0, 0, 0.3f, 0.3f, 0.4f, 0.4f, 0.5f, 0.5f, 0.5f, 1, 1, 3 };
    /// <summary>
    /// Count of lines that are one cell short. check_linhas zeroes it and the marcouLinha methods
    /// raise it.
    /// </summary>
    int linhasMeladas = 0;
    /// <summary>
    /// Only its Length (25) is read, in marcouCheia.
    /// </summary>
    bool[] fullPatern = {
        true,true,true,true,true,true,true,true,true,true,true,true,true,true,
        true,true,true,true,true,true,true,true,true,true,true
    };
    /// <summary>
    /// Which of the 25 cells are marked. The center, index 12, starts marked as a free cell, and
    /// reset rebuilds the array the same way.
    /// </summary>
    bool[] curPatern = {
        false,false,false,false,false,false,false,false,false,false,false,false,true,false,
        false,false,false,false,false,false,false,false,false,false,false
    };
    bool[] zeroPatern = {
        false,false,false,false,false,false,false,false,false,false,false,false,true,false,
        false,false,false,false,false,false,false,false,false,false,false
    };

    /// <summary>
    /// All 25 cell indexes grouped as the five lines l1p to l5p. The order decides which unmarked
    /// cell marcouCheia blinks first and the sequence simulacc feeds to check.
    /// </summary>
    int[] fullPaternIndex = {
        0,5,10,15,20,
        1,6,11,16,21,
        2,7,12,17,22,
        3,8,13,18,23,
        4,9,14,19,24
    };

    /// <summary>
    /// The five lines step by 5 through the indexes and together cover each cell 0 to 24 exactly
    /// once, so a single drawn cell can complete at most one line.
    /// </summary>
    int[] l1p = { 0, 5, 10, 15, 20 };
    int[] l2p = { 1, 6, 11, 16, 21 };
    int[] l3p = { 2, 7, 12, 17, 22 };
    int[] l4p = { 3, 8, 13, 18, 23 };
    int[] l5p = { 4, 9, 14, 19, 24 };

    public int quantasLinha;

    /// <summary>
    /// Letter shapes as cell index lists. Each counts as complete when all its cells are marked,
    /// and all of them share prize slot 6.
    /// </summary>
    int[] pPatern =
    {
        0,5,10,15,16,17,12,7,1,2,3,4,
    };

    public int[] aPatern =
    {
        0, 5, 10, 15, 16, 17, 18, 19, 1, 2, 3, 4, 7
    };

    public int[] cPatern =
    {
        0,5,10,15,1,2,3,4,9,14,19
    };

    public int[] hPatern =
    {
        0,1,2,3,4,7,15,16,17,18,19
    };

    public int[] iPatern =
    {
        0,5,10,6,7,8,9,4,14
    };

    public int[] nPatern =
    {
        0,1,2,3,4,6,7,13,15,16,17,18,19
    };

    public int[] kPatern =
    {
        0,1,2,3,4,7,13,19,11,15
    };

    public int[] oPatern =
   {
        0,5,10,15,1,2,3,4,9,14,19,18,17,16
    };

    /// <summary>
    /// Every cell except 7, 11, 12, 13 and 17. It contains the corner, perimeter and dw patterns,
    /// which is why those awards are guarded by fez_almost.
    /// </summary>
    public int[] almostPatern =
    {
        0, 5, 10, 15, 20, 1, 6, 16, 21, 2, 22, 3, 8, 18, 23, 4, 9, 14, 19, 24
    };

    /// <summary>
    /// Contains all of lines l2p and l4p plus 5, 7, 9, 15, 17 and 19, and so also every cell of
    /// quadPatern.
    /// </summary>
    public int[] velhaPatern =
    {
       1,6,11,16,21,3,8,13,18,23,5,7,9,15,17,19
    };

    /// <summary>
    /// Lines l1p and l5p plus the first and last cells of the three middle lines; it includes all
    /// four corners.
    /// </summary>
    int[] perPatern =
    {
        0,5,10,15,20,1,21,2,22,3,23,4,9,14,19,24
    };

    /// <summary>
    /// The even cell indexes, including all four corners.
    /// </summary>
    int[] dwPatern =
    {
        0,2,4,6,8,10,14,16,18,20,22,24
    };

    /// <summary>
    /// The eight cells around the center; all of them lie in lines l2p, l3p and l4p.
    /// </summary>
    int[] quadPatern =
    {
        6,11,16,7,17,8,13,18
    };

    /// <summary>
    /// Line l3p without the center, plus 10, 11, 13 and 14, the middle member of each other line.
    /// </summary>
    int[] cruzPatern =
    {
        10,11,2,7,17,22,13,14
    };

    public int[] cantoPatern =
    {
        0,4,20,24
    };
    /// <summary>
    /// Bet multiplier applied to every amount; changed only through setAposta.
    /// </summary>
    public int aposta = 1;
    /// <summary>
    /// Completion of each line, rewritten on every call of the matching marcouLinha method, so they
    /// reflect the card at the last call.
    /// </summary>
    public bool fez1;
    public bool fez2;
    public bool fez3;
    public bool fez4;
    public bool fez5;

    /// <summary>
    /// setPos picks one of these at random for each near-miss blink and hands the same choice to
    /// the mini card and the cell overlay.
    /// </summary>
    public int[] piscaAnim = { 1, 4, 5, 6, 7, 8, 9, 10 };  //animacoes de pisca
    /// <summary>
    /// Per cell, not per slot. The center starts true, so setPos skips it unless alterou is set.
    /// </summary>
    public bool[] piscando = {         //ta piscando
        false,false,false,false,false,false,false,false,false,false,false,false,
        true,false,false,false,false,false,false,false,false,false,false,false,false
    };

    /// <summary>
    /// Mini card per prize slot; all letters use slot 6.
    /// </summary>
    public miniCartela[] MiniCartela;

    /// <summary>
    /// One-shot override: while true, the next setPos runs even on a cell already blinking and then
    /// clears it. Every near-miss branch sets it just before piscaBloco.
    /// </summary>
    public bool alterou = false;
    /// <summary>
    /// Sum of the near-miss amounts shown during the current draw. check zeroes it, setPos adds to
    /// it and rp subtracts from it.
    /// </summary>
    private int pos_Premio;
    private bool gpisca;
    public Text txtGanhoMain;
    /// <summary>
    /// Number of check coroutines in progress; IsChecking reads it, while isChecking is a single
    /// flag that any finishing run clears.
    /// </summary>
    public int checkingCount;

    /// <summary>
    /// True while any prize or letter sound plays; sndPisca and sndPachinko are not tested. check
    /// and checkPremio poll this so one award's sound finishes before the next step runs.
    /// </summary>
    public virtual bool anySound() { return ((sndDw.isPlaying || sndBingoReal.isPlaying || sndBingo.isPlaying || sndAcumulado.isPlaying || sndLinha.isPlaying
      || sndDupla.isPlaying || sndTripla.isPlaying || sndQuadrupla.isPlaying || sndQuad.isPlaying || sndCanto.isPlaying || sndCruz.isPlaying || sndVelha.isPlaying
      || sndPerimetro.isPlaying || sndLetraP.isPlaying || sndLetraA.isPlaying || sndLetraC.isPlaying || sndLetraH.isPlaying || sndLetraI.isPlaying
      || sndLetraN.isPlaying || sndLetraK.isPlaying || sndLetraO.isPlaying));

    }

    public virtual void setAcumulado(int acu)
    {
        valorAcumulado = acu;
    }

    public virtual int getPosPremio()
    {
        return pos_Premio;
    }

    /// <summary>
    /// Counts marked cells over all 25 and returns true only when all are marked. With 24 marked it
    /// blinks the one unmarked cell with slot 11 and sets melada. Because the center starts marked,
    /// a fresh card already counts 1.
    /// </summary>
    public virtual bool marcouCheia()
    {
        int marcadas = 0;
        for (var i = 0; i < fullPaternIndex.Length; i++)
        {
            if (curPatern[fullPaternIndex[i]])
            {
                marcadas++;
            }
        }

        // Exactly one cell short: the first unmarked cell in fullPaternIndex order gets the blink,
        // and the loop stops there.
        if (marcadas == fullPaternIndex.Length - 1)
        {

            for (int x = 0; x < fullPaternIndex.Length; x++)
            {
                if (!curPatern[fullPaternIndex[x]])
                {
                    alterou = true;
                    piscaBloco(fullPaternIndex[x], 11, false);
                    break;
                }

            }
            premioMelado[11] = true;
            melada = true;
        }

        // fullPatern has 25 entries like fullPaternIndex, so a complete card clears the near-miss
        // flag just set.
        if (fullPatern.Length == marcadas) premioMelado[11] = false;

        return (fullPaternIndex.Length == marcadas);
    }

    /// <summary>
    /// Counts the five cells of this line and stores completion in fez5, so every call both reports
    /// and refreshes state. With four of five marked it counts a near-miss, and only if some other
    /// line is already complete it blinks the missing cell with the next line tier.
    /// </summary>
    public virtual bool marcouLinha5()
    {
        int marcadas = 0;
        for (var i = 0; i < l5p.Length; i++)
        {
            if (curPatern[l5p[i]])
                marcadas++;
        }

        if (marcadas == l5p.Length - 1)
        {
            linhasMeladas++;
            if (fez4 || fez3 || fez2 || fez1)
            {
                // x is the tier slot the blink shows: 1 (double) before any double, 5 (triple)
                // after a double, 9 (quadruple) after a triple; with all three won it stays 0.
                // Example: at aposta 2 with no double yet the cell shows premios[1]*2 = 16.
                int x = 0;
                if (!fez_dupla)
                {
                    x = 1;
                }
                else if (fez_dupla && !fez_tripla)
                {
                    x = 5;
                }
                else if (fez_dupla && fez_tripla && !fez_quadrupla)
                {
                    x = 9;
                }

                for (int i = 0; i < l5p.Length; i++)
                {
                    if (!curPatern[l5p[i]])
                    {
                        alterou = true;
                        piscaBloco(l5p[i], x, false);

                        break;
                    }

                }
            }
        }
        fez5 = (l5p.Length == marcadas);
        return (fez5);

    }

    /// <summary>
    /// Same counting, near-miss and tier choice as marcouLinha5 for cells 3, 8, 13, 18, 23; the
    /// other-line test reads fez1, fez2, fez3 and fez5 as left by their own latest calls.
    /// </summary>
    public virtual bool marcouLinha4()
    {
        int marcadas = 0;
        for (var i = 0; i < l4p.Length; i++)
        {
            if (curPatern[l4p[i]])
                marcadas++;
        }

        if (marcadas == l4p.Length - 1)
        {
            linhasMeladas++;
            if (fez1 || fez3 || fez2 || fez5)
            {
                int x = 0;
                if (!fez_dupla)
                {
                    x = 1;
                }
                else if (fez_dupla && !fez_tripla)
                {
                    x = 5;
                }
                else if (fez_dupla && fez_tripla && !fez_quadrupla)
                {
                    x = 9;
                }

                for (int i = 0; i < l4p.Length; i++)
                {
                    if (!curPatern[l4p[i]])
                    {
                        alterou = true;
                        piscaBloco(l4p[i], x, false);
                        break;
                    }

                }
            }
        }
        fez4 = (l4p.Length == marcadas);
        return (fez4);

    }

    /// <summary>
    /// Same scheme for line l3p, which holds the center and so needs only four drawn cells.
    /// </summary>
    public virtual bool marcouLinha3()
    {
        int marcadas = 0;
        for (var i = 0; i < l3p.Length; i++)
        {
            if (curPatern[l3p[i]])
                marcadas++;
        }

        if (marcadas == l3p.Length - 1)
        {
            // Unlike the other four line checks, linhasMeladas is raised here only when another
            // line is already complete.
            if (fez4 || fez1 || fez2 || fez5)
            {
                linhasMeladas++;
                int x = 0;
                if (!fez_dupla)
                {
                    x = 1;
                }
                else if (fez_dupla && !fez_tripla)
                {
                    x = 5;
                }
                else if (fez_dupla && fez_tripla && !fez_quadrupla)
                {
                    x = 9;
                }
                for (int i = 0; i < l3p.Length; i++)
                {
                    if (!curPatern[l3p[i]])
                    {
                        alterou = true;
                        piscaBloco(l3p[i], x, false);
                        break;
                    }

                }
            }
        }
        fez3 = (l3p.Length == marcadas);
        return (fez3);

    }

    /// <summary>
    /// Same scheme for line l2p; within check_linhas it runs after marcouLinha1, so fez1 is current
    /// but fez3 to fez5 still hold the previous pass's values.
    /// </summary>
    public virtual bool marcouLinha2()
    {
        int marcadas = 0;
        for (var i = 0; i < l2p.Length; i++)
        {
            if (curPatern[l2p[i]])
                marcadas++;
        }

        if (marcadas == l2p.Length - 1)
        {
            linhasMeladas++;
            if (fez4 || fez3 || fez1 || fez5)
            {
                int x = 0;
                if (!fez_dupla)
                {
                    x = 1;
                }
                else if (fez_dupla && !fez_tripla)
                {
                    x = 5;
                }
                else if (fez_dupla && fez_tripla && !fez_quadrupla)
                {
                    x = 9;
                }
                for (int i = 0; i < l2p.Length; i++)
                {
                    if (!curPatern[l2p[i]])
                    {
                        alterou = true;
                        piscaBloco(l2p[i], x, false);
                        break;
                    }
                }
            }
        }
        fez2 = (l2p.Length == marcadas);
        return (fez2);

    }

    /// <summary>
    /// Same scheme for line l1p. It runs first in check_linhas, so fez2 to fez5 here come from the
    /// previous pass.
    /// </summary>
    public virtual bool marcouLinha1()
    {
        int marcadas = 0;
        for (var i = 0; i < l1p.Length; i++)
        {
            if (curPatern[l1p[i]])
                marcadas++;
        }

        if (marcadas == l1p.Length - 1)
        {
            linhasMeladas++;
            if (fez4 || fez3 || fez2 || fez5)
            {
                int x = 0;
                if (!fez_dupla)
                {
                    x = 1;
                }
                else if (fez_dupla && !fez_tripla)
                {
                    x = 5;
                }
                else if (fez_dupla && fez_tripla && !fez_quadrupla)
                {
                    x = 9;
                }

                for (int i = 0; i < l1p.Length; i++)
                {
                    if (!curPatern[l1p[i]])
                    {
                        alterou = true;
                        piscaBloco(l1p[i], x, false);
                        break;
                    }
                }
            }
        }
        fez1 = (l1p.Length == marcadas);
        return (fez1);

    }

    /// <summary>
    /// Letter N check. All letter checks share near-miss slot 6. The code passed to piscaBloco (20
    /// to 27 across the letters) travels with letras = true, so setPos uses mini card 6 and
    /// premios[6] and forwards the code only to showPos.
    /// </summary>
    public virtual bool marcouLetraN()
    {
        int marcadas = 0;
        for (var i = 0; i < nPatern.Length; i++)
        {
            if (curPatern[nPatern[i]])
                marcadas++;
        }

        if (marcadas == nPatern.Length - 1)
        {
            premioMelado[6] = true;
            for (int x = 0; x < nPatern.Length; x++)
            {
                if (!curPatern[nPatern[x]])
                {
                    alterou = true;
                    piscaBloco(nPatern[x], 25, true);
                    break;
                }

            }

        }

        if (nPatern.Length == marcadas) premioMelado[6] = false;

        return (nPatern.Length == marcadas);
    }

    /// <summary>
    /// Letter K check, same scheme with code 26.
    /// </summary>
    public virtual bool marcouLetraK()
    {
        int marcadas = 0;
        for (var i = 0; i < kPatern.Length; i++)
        {
            if (curPatern[kPatern[i]])
                marcadas++;
        }

        if (marcadas == kPatern.Length - 1)
        {
            premioMelado[6] = true;
            for (int x = 0; x < kPatern.Length; x++)
            {
                if (!curPatern[kPatern[x]])
                {
                    alterou = true;
                    piscaBloco(kPatern[x], 26, true);
                    break;
                }

            }

        }

        if (kPatern.Length == marcadas) premioMelado[6] = false;

        return (kPatern.Length == marcadas);
    }

    /// <summary>
    /// Letter O check, same scheme with code 27; O pays ten times slot 6 in calculaPremio, but the
    /// blink shows the plain slot 6 amount.
    /// </summary>
    public virtual bool marcouLetraO()
    {
        int marcadas = 0;
        for (var i = 0; i < oPatern.Length; i++)
        {
            if (curPatern[oPatern[i]])
                marcadas++;
        }

        if (marcadas == oPatern.Length - 1)
        {
            premioMelado[6] = true;
            for (int x = 0; x < oPatern.Length; x++)
            {
                if (!curPatern[oPatern[x]])
                {
                    alterou = true;
                    piscaBloco(oPatern[x], 27, true);
                    break;
                }

            }

        }

        if (oPatern.Length == marcadas) premioMelado[6] = false;

        return (oPatern.Length == marcadas);
    }

    public virtual bool marcouLetraI()
    {
        int marcadas = 0;
        for (var i = 0; i < iPatern.Length; i++)
        {
            if (curPatern[iPatern[i]])
                marcadas++;
        }

        if (marcadas == iPatern.Length - 1)
        {
            premioMelado[6] = true;
            for (int x = 0; x < iPatern.Length; x++)
            {
                if (!curPatern[iPatern[x]])
                {
                    alterou = true;
                    piscaBloco(iPatern[x], 24, true);
                    break;
                }

            }

        }

        if (iPatern.Length == marcadas) premioMelado[6] = false;

        return (iPatern.Length == marcadas);
    }

    /// <summary>
    /// Letter H check, same scheme with code 23.
    /// </summary>
    public virtual bool marcouLetraH()
    {
        int marcadas = 0;
        for (var i = 0; i < hPatern.Length; i++)
        {
            if (curPatern[hPatern[i]])
                marcadas++;
        }

        if (marcadas == hPatern.Length - 1)
        {
            premioMelado[6] = true;
            for (int x = 0; x < hPatern.Length; x++)
            {
                if (!curPatern[hPatern[x]])
                {
                    alterou = true;
                    piscaBloco(hPatern[x], 23, true);
                    break;
                }

            }

        }

        if (hPatern.Length == marcadas) premioMelado[6] = false;

        return (hPatern.Length == marcadas);
    }

    /// <summary>
    /// Letter C check, same scheme with code 22.
    /// </summary>
    public virtual bool marcouLetraC()
    {
        int marcadas = 0;
        for (var i = 0; i < cPatern.Length; i++)
        {
            if (curPatern[cPatern[i]])
                marcadas++;
        }

        if (marcadas == cPatern.Length - 1)
        {
            premioMelado[6] = true;
            for (int x = 0; x < cPatern.Length; x++)
            {
                if (!curPatern[cPatern[x]])
                {
                    alterou = true;
                    piscaBloco(cPatern[x], 22, true);
                    break;
                }

            }

        }

        if (cPatern.Length == marcadas) premioMelado[6] = false;

        return (cPatern.Length == marcadas);
    }

    /// <summary>
    /// Letter P check, same scheme with code 20. pPatern includes the pre-marked center, so it
    /// needs one cell fewer from the draw.
    /// </summary>
    public virtual bool marcouLetraP()
    {
        int marcadas = 0;
        for (var i = 0; i < pPatern.Length; i++)
        {
            if (curPatern[pPatern[i]])
                marcadas++;
        }

        if (marcadas == pPatern.Length - 1)
        {
            premioMelado[6] = true;
            for (int x = 0; x < pPatern.Length; x++)
            {
                if (!curPatern[pPatern[x]])
                {
                    alterou = true;
                    piscaBloco(pPatern[x], 20, true);
                    break;
                }

            }

        }

        if (pPatern.Length == marcadas) premioMelado[6] = false;

        return (pPatern.Length == marcadas);
    }

    /// <summary>
    /// Letter A check, same scheme with code 21.
    /// </summary>
    public virtual bool marcouLetraA()
    {
        int marcadas = 0;
        for (var i = 0; i < aPatern.Length; i++)
        {
            if (curPatern[aPatern[i]])
                marcadas++;
        }

        if (marcadas == aPatern.Length - 1)
        {
            premioMelado[6] = true;
            for (int x = 0; x < aPatern.Length; x++)
            {
                if (!curPatern[aPatern[x]])
                {
                    alterou = true;
                    piscaBloco(aPatern[x], 21, true);
                    break;
                }

            }

        }

        if (aPatern.Length == marcadas) premioMelado[6] = false;

        return (aPatern.Length == marcadas);
    }

    /// <summary>
    /// Almost-full check on slot 10: one cell short flags and blinks it, complete clears the flag
    /// and returns true.
    /// </summary>
    public virtual bool marcouAlmost()
    {
        int marcadas = 0;
        for (var i = 0; i < almostPatern.Length; i++)
        {
            if (curPatern[almostPatern[i]])
                marcadas++;
        }

        if (marcadas == almostPatern.Length - 1)
        {
            premioMelado[10] = true;
            for (int x = 0; x < almostPatern.Length; x++)
            {
                if (!curPatern[almostPatern[x]])
                {
                    alterou = true;
                    piscaBloco(almostPatern[x], 10, false);
                    break;
                }

            }

        }
        if (almostPatern.Length == marcadas) premioMelado[10] = false;
        return (almostPatern.Length == marcadas);
    }

    /// <summary>
    /// Velha check on slot 7, same count, blink and clear scheme.
    /// </summary>
    public virtual bool marcouVelha()
    {
        int marcadas = 0;
        for (var i = 0; i < velhaPatern.Length; i++)
        {
            if (curPatern[velhaPatern[i]])
                marcadas++;
        }

        if (marcadas == velhaPatern.Length - 1)
        {
            premioMelado[7] = true;
            for (int x = 0; x < velhaPatern.Length; x++)
            {
                if (!curPatern[velhaPatern[x]])
                {
                    alterou = true;
                    piscaBloco(velhaPatern[x], 7, false);
                    break;
                }

            }

        }

        if (velhaPatern.Length == marcadas) premioMelado[7] = false;
        return (velhaPatern.Length == marcadas);
    }

    /// <summary>
    /// Perimeter check on slot 8, same scheme.
    /// </summary>
    public virtual bool marcouPerimetro()
    {
        int marcadas = 0;
        for (var i = 0; i < perPatern.Length; i++)
        {
            if (curPatern[perPatern[i]])
                marcadas++;
        }

        if (marcadas == perPatern.Length - 1)
        {
            premioMelado[8] = true;
            for (int x = 0; x < perPatern.Length; x++)
            {
                if (!curPatern[perPatern[x]])
                {
                    alterou = true;
                    piscaBloco(perPatern[x], 8, false);
                    break;
                }

            }

        }

        if (perPatern.Length == marcadas) premioMelado[8] = false;
        return (perPatern.Length == marcadas);
    }

    /// <summary>
    /// dw check on slot 4, same scheme.
    /// </summary>
    public virtual bool marcouDw()
    {
        int marcadas = 0;
        for (var i = 0; i < dwPatern.Length; i++)
        {
            if (curPatern[dwPatern[i]])
                marcadas++;
        }

        if (marcadas == dwPatern.Length - 1)
        {
            premioMelado[4] = true;
            for (int x = 0; x < dwPatern.Length; x++)
            {
                if (!curPatern[dwPatern[x]])
                {
                    alterou = true;
                    piscaBloco(dwPatern[x], 4, false);
                    break;
                }

            }

        }

        if (dwPatern.Length == marcadas) premioMelado[4] = false;
        return (dwPatern.Length == marcadas);
    }

    /// <summary>
    /// Square check on slot 3, same scheme over the eight cells around the center.
    /// </summary>
    public virtual bool marcouQuad()
    {
        int marcadas = 0;
        for (var i = 0; i < quadPatern.Length; i++)
        {
            if (curPatern[quadPatern[i]])
                marcadas++;
        }

        if (marcadas == quadPatern.Length - 1)
        {
            premioMelado[3] = true;
            for (int x = 0; x < quadPatern.Length; x++)
            {
                if (!curPatern[quadPatern[x]])
                {
                    alterou = true;
                    piscaBloco(quadPatern[x], 3, false);
                    break;
                }

            }

        }

        if (quadPatern.Length == marcadas) premioMelado[3] = false;
        return (quadPatern.Length == marcadas);
    }

    /// <summary>
    /// Cross check on slot 2, same scheme; the center is not in the list because it is always
    /// marked.
    /// </summary>
    public virtual bool marcouCruz()
    {
        int marcadas = 0;
        for (var i = 0; i < cruzPatern.Length; i++)
        {
            if (curPatern[cruzPatern[i]])
                marcadas++;
        }

        if (marcadas == cruzPatern.Length - 1)
        {
            premioMelado[2] = true;
            for (int x = 0; x < cruzPatern.Length; x++)
            {
                if (!curPatern[cruzPatern[x]])
                {
                    alterou = true;
                    piscaBloco(cruzPatern[x], 2, false);
                    break;
                }

            }

        }

        if (cruzPatern.Length == marcadas) premioMelado[2] = false;
        return (cruzPatern.Length == marcadas);
    }

    /// <summary>
    /// Corner check on slot 0, same scheme; three of four corners marked blinks the fourth.
    /// </summary>
    public virtual bool marcouCanto()
    {
        int marcadas = 0;
        for (var i = 0; i < cantoPatern.Length; i++)
        {
            if (curPatern[cantoPatern[i]])
                marcadas++;
        }

        if (marcadas == cantoPatern.Length - 1)
        {
            premioMelado[0] = true;
            for (int x = 0; x < cantoPatern.Length; x++)
            {
                if (!curPatern[cantoPatern[x]])
                {
                    alterou = true;
                    piscaBloco(cantoPatern[x], 0, false);
                    break;
                }

            }

        }

        if (cantoPatern.Length == marcadas) premioMelado[0] = false;
        return (cantoPatern.Length == marcadas);
    }

    /// <summary>
    /// Forwards to setPos: n is a cell index, and p is a prize slot, or a letter code when letras
    /// is true.
    /// </summary>
    public virtual void piscaBloco(int n, int p, bool letras)
    {
        setPos(n, p, letras);
    }

    /// <summary>
    /// Returns the four corner cells to the unmarked look and clears the corner award flag;
    /// curPatern is left as it is, so marcouCanto still sees them as marked.
    /// </summary>
    public virtual void limpaCanto()
    {
        for (int i = 0; i < 4; i++)
        {
            setNormal(cantoPatern[i]);
        }
        fez_canto = false;
    }

    /// <summary>
    /// Writes a number into a cell in black. The center always gets its fixed text, and a number
    /// addressed to index 12 is written into cell 13 instead.
    /// </summary>
    public virtual void setNum(int pedra, int numero)
    {
        if (pedra == 12)
        {
            Numero[pedra].text = "666";
            pedra = 13;
        }

        Numero[pedra].text = numero.ToString();
        Numero[pedra].color = Color.black;
    }

    /// <summary>
    /// Gives a cell the marked look (animator state 3, white text) and marks its prize overlay; the
    /// center is skipped because it starts marked.
    /// </summary>
    public virtual void setMarcado(int n)
    {
        if (n != 12)
        {

            corFundo[n].SetInteger("state", 3);
            Numero[n].color = Color.white;
            ((Pos_premios)posP[n].GetComponent(typeof(Pos_premios))).setMarcado();
        }
    }

    /// <summary>
    /// Lets every overlay refresh; setPos calls it after adding an amount.
    /// </summary>
    public virtual void sync()
    {
        for (int i = 0; i < posP.Length; i++)
        {
            ((Pos_premios)posP[i].GetComponent(typeof(Pos_premios))).sync();
        }
    }

    public virtual void setNormal(int num)
    {
        corFundo[num].SetInteger("state", 0);
        Numero[num].color = Color.black;

    }

    /// <summary>
    /// Flashes one cell between state 2 and normal, 0.2 s each, then leaves it marked. timer grows
    /// 0.45 per cycle: with timerMax 2.0 the loop runs at timer 0, 0.45, 0.9, 1.35 and 1.8, five
    /// cycles of about 0.4 s, roughly 2 s in all.
    /// </summary>
    public virtual IEnumerator setFeito(int num, float timerMax)
    {
        corFundo[num].SetInteger("state", 2);
        float timer = 0;
        while (timer < timerMax)
        {
            yield return new WaitForSeconds(0.2f);
            setNormal(num);
            yield return new WaitForSeconds(0.2f);
            corFundo[num].SetInteger("state", 2);
            timer += 0.45f;
        }
        corFundo[num].SetInteger("state", 3);
        Numero[num].color = Color.white;
        ((Pos_premios)posP[num].GetComponent(typeof(Pos_premios))).setMarcado();


    }

    /// <summary>
    /// Drops the listed cells to state 0 and after 0.1 s puts them back to state 3, one short blink
    /// of marked cells.
    /// </summary>
    public virtual IEnumerator animaFundo(int[] arr)
    {
        for (int i = 0; i < arr.Length; i++)
        {
            corFundo[arr[i]].SetInteger("state", 0);
        }

        yield return new WaitForSeconds(0.1f);

        for (int i = 0; i < arr.Length; i++)
        {
            corFundo[arr[i]].SetInteger("state", 3);
        }

    }

    /// <summary>
    /// Runs every 0.3 s through InvokeRepeating from setGanho. Each tick swaps the main win text
    /// between black and yellow. Once contaP passes 5, CancelInvoke stops every pending piscaGanho
    /// on this component, so overlapping setGanho calls end together, and it leaves the text yellow
    /// and releases pausa.
    /// </summary>
    public virtual void piscaGanho()
    {
        if (contaP == 0)
        {
            varcolorpachinko.pausa = true;
        }
        if (gpisca)
        {
            txtGanhoMain.color = Color.black;
            gpisca = false;
        }
        else
        {
            txtGanhoMain.color = Color.yellow;
            gpisca = true;
        }

        if (contaP > 5)
        {
            CancelInvoke("piscaGanho");
            txtGanhoMain.color = Color.yellow;
            varcolorpachinko.pausa = false;
            contaP = 0;
        }
        contaP++;
    }

    /// <summary>
    /// Shows a won pattern. Overlay objects are hidden first, each cell flashes for timeAnim
    /// seconds (callers pass the award sound's length), the slot's mini card marks the cells and
    /// destaque p lights; one frame later all active highlights are toggled together.
    /// </summary>
    public virtual IEnumerator piscaFeito(int[] arr, int p, float timeAnim)
    {
        limpaLinhas();
        for (int i = 0; i < arr.Length; i++)
        {
            StartCoroutine(setFeito(arr[i], timeAnim));
        }

        MiniCartela[p].setFeito(arr);
        destaques[p].SetActive(true);
        yield return null;
        syncDestaque();
    }

    /// <summary>
    /// Switches each active highlight off and on, so all of them rerun their enable-time behaviour
    /// at the same moment.
    /// </summary>
    public virtual void syncDestaque()
    {
        for (int i = 0; i < destaques.Length; i++)
        {
            if (destaques[i].activeInHierarchy)
            {
                destaques[i].SetActive(false);
                destaques[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Shows one near-miss. It acts only when the cell is not yet blinking or alterou is set, and
    /// consumes alterou. The slot's mini card (slot 6 for letters) blinks and its label turns red,
    /// the overlay shows the slot amount times aposta, and pos_Premio grows by the same amount.
    /// Example: cross slot 2 at aposta 3 shows 30.
    /// </summary>
    public virtual void setPos(int num, int p, bool letras)
    {

        // Drawn before the test, so a random value is consumed even when nothing is shown; the
        // same index goes to the mini card and the overlay.
        int animRng = Random.Range(0, piscaAnim.Length);
        if (!piscando[num] || alterou)
        {
            alterou = false;
            if (!letras)
            {
                MiniCartela[p].setPos(num, piscaAnim[animRng]);
                txtPremios[p].color = Color.red;
            }
            else
            {
                MiniCartela[6].setPos(num, piscaAnim[animRng]);
                txtPremios[6].color = Color.red;
            }

            piscando[num] = true;
            Numero[num].color = Color.black;
            if (!letras)
            {
                ((Pos_premios)posP[num].GetComponent(typeof(Pos_premios))).showPos(p, premios[p] * aposta, animRng);
                pos_Premio += premios[p] * aposta;
            }
            else
            {
                ((Pos_premios)posP[num].GetComponent(typeof(Pos_premios))).showPos(p, premios[6] * aposta, animRng);
                pos_Premio += premios[6] * aposta;
            }

            sync();
        }
    }

    /// <summary>
    /// Handles one drawn number. It waits, checking once a second, until no award sound plays,
    /// counts the draw in conta, marks the first cell whose text equals the number, and runs
    /// checkPremio to its end unless the full card is already won. A number found on no cell still
    /// counts as a draw and still runs checkPremio.
    /// </summary>
    public virtual IEnumerator check(int n)
    {
        checkingCount++;
        isChecking = true;

        while (anySound())
        {
            yield return new WaitForSeconds(1);
        }

        string ch = n.ToString();
        pos_Premio = 0;
        conta = conta + 1;
        for (int i = 0; i < 25; i++)
        {
            // While another coroutine holds pausa the scan stops at the current cell, so no number
            // is marked during an award display.
            while (varcolorpachinko.pausa)
            {
                yield return new WaitForSeconds(1);
            }
            if (Numero[i].text == ch)
            {
                // Matching the center's text ends the scan without marking, since the center is
                // already true in curPatern.
                if (i != 12)
                {
                    setMarcado(i);
                    curPatern[i] = true;
                }
                break;
            }
        }
        if (!fez_cheia)
        {
            yield return StartCoroutine(checkPremio());
        }
        syncDestaque();
        isChecking = false;
        checkingCount--;
    }

    public virtual bool IsChecking()
    {
        return checkingCount > 0;
    }

    /// <summary>
    /// Latches saiExtra once extraPrice exceeds aposta; at aposta 2 an extra of 3 sets it and 2
    /// does not. Only reset clears it.
    /// </summary>
    public virtual bool temExtra()
    {
        if (extraPrice > 1 * aposta)
            saiExtra = true;

        return saiExtra;
    }

    public virtual void notifica()
    {


    }

    /// <summary>
    /// Updates the bet label, sets the title animator state to the bet value and stores the
    /// multiplier; amounts already shown keep their old value.
    /// </summary>
    public virtual void setAposta(int ap)
    {
        txtAposta.text = "APOSTA: " + ap.ToString();

        corTit.SetInteger("state", ap);
        aposta = ap;
    }

    public virtual bool filar()
    {
        return melada;
    }
    /// <summary>
    /// Prepares a new round. If a letter was won, the next letter is stored through Database and
    /// given to the raffle manager. Then the card arrays are rebuilt with only the center marked,
    /// every award flag, overlay, mini card, highlight and label is cleared, and the draw count and
    /// win text return to zero.
    /// </summary>
    public virtual void reset()
    {
        sIndex = 0;
        melada = false;
        saiExtra = false;
        if (fezLetra)
        {
            fezLetra = false;

            // Letters cycle 0 to 7 and wrap: a win on letter 7 makes the next round use letter 0.
            if (letra < 7)
            {
                letra++;
            }
            else
            {
                letra = 0;
            }
            dbase.setLetra(letra);

            if (raffleManager != null)
            {
                raffleManager.Letter = letra;
            }
        }
        extraPrice = 0;
        pos_Premio = 0;
        // New arrays rather than clearing in place; the center starts true in both curPatern and
        // piscando.
        curPatern =
        new bool[]{
            false,false,false,false,false,false,false,false,false,false,false,false,true,false,
            false,false,false,false,false,false,false,false,false,false,false
        };
        premioMelado = new bool[12];
        piscando = new bool[]
        {
            false,false,false,false,false,false,false,false,false,false,false,false,true,false,
            false,false,false,false,false,false,false,false,false,false,false
        };
        miniPremio.SetActive(false);
        alterou = false;
        for (int i = 0; i < 25; i++)
        {
            corFundo[i].SetInteger("state", 0);
            Numero[i].color = Color.black;
            Numero[i].resizeTextForBestFit = false;
            Numero[i].fontSize = 22;
        }
        isAcumulado = true;
        premio = 0;
        piscando_l1 = false;
        piscando_l2 = false;
        piscando_l3 = false;
        conta = 0;
        // Clears shared static flags and the multiplier in varcolorpachinko, which other code
        // reads.
        varcolorpachinko.piscabingo = false;
        varcolorpachinko.piscadupla = false;
        varcolorpachinko.piscalinha = false;
        varcolorpachinko.piscacanto = false;
        varcolorpachinko.parou = false;
        varcolorpachinko.mult = 0;
        fez_linha1 = false;
        fez_linha2 = false;
        fez_linha3 = false;
        fez_linha4 = false;
        fez_linha5 = false;
        fez1 = false;
        fez2 = false;
        fez3 = false;
        fez4 = false;
        fez5 = false;
        fez_cheia = false;
        fez_canto = false;
        fez_dupla = false;
        fez_tripla = false;
        fez_quadrupla = false;
        fez_cruz = false;
        fez_quad = false;
        fez_perimetro = false;
        fez_dw = false;
        fez_almost = false;
        fez_velha = false;
        fez_cheia = false;
        fez_canto = false;
        fez_LetraP = false;
        fez_LetraA = false;
        fez_LetraC = false;
        fez_LetraH = false;
        fez_LetraI = false;
        fez_LetraN = false;
        fez_LetraK = false;
        fez_LetraO = false;

        piscando_canto = false;

        for (int i = 0; i < 5; i++)
        {
            linhas[i].SetActive(false);
        }
        cruz.SetActive(false);
        canto.SetActive(false);
        quadrado.SetActive(false);
        dw.SetActive(false);
        velha.SetActive(false);
        perimetro.SetActive(false);

        letra_p.SetActive(false);
        letra_a.SetActive(false);
        letra_c.SetActive(false);
        letra_h.SetActive(false);
        letra_i.SetActive(false);
        letra_n.SetActive(false);
        letra_k.SetActive(false);
        letra_o.SetActive(false);
        txtGanho.text = "GANHO: 0";
        LetraAnimada.Marcadas();

        for (int i = 0; i < MiniCartela.Length; i++)
        {
            MiniCartela[i].reset();

        }
        for (int i = 0; i < posP.Length; i++)
        {
            ((Pos_premios)posP[i].GetComponent(typeof(Pos_premios))).reset();
        }
        for (int i = 0; i < destaques.Length; i++)
        {
            destaques[i].SetActive(false);
        }

        for (int i = 0; i < txtPremios.Length; i++)
        {
            txtPremios[i].color = Color.white;
        }
    }

    /// <summary>
    /// Withdraws a slot's near-miss amount once that slot is awarded. Each listed cell's overlay
    /// runs removePos, the mini card resets, the label returns to white, and pos_Premio drops by
    /// the slot amount without going below zero. Example: pos_Premio 20 and perimeter slot 8 at
    /// aposta 1 (250) gives 0. A p above 11 is treated as a letter code and uses slot 6.
    /// </summary>
    public virtual IEnumerator rp(int[] arr, int p)
    {

        int i = 0;
        if (p > 11)
        {

            for (i = 0; i < arr.Length; i++)
            {
                StartCoroutine(posP_script[arr[i]].removePos(p, premios[6] * aposta));
            }
            MiniCartela[6].reset();
            if (pos_Premio >= premios[6] * aposta)
            {
                pos_Premio -= premios[6] * aposta;
                txtPremios[6].color = Color.white;
            }
            else
            {
                pos_Premio = 0;
            }
        }
        else
        {
            // This branch waits one frame after each removal, so the overlays clear one cell per
            // frame.
            for (i = 0; i < arr.Length; i++)
            {
                StartCoroutine(posP_script[arr[i]].removePos(p, premios[p] * aposta));
                yield return null;

            }
            MiniCartela[p].reset();
            txtPremios[p].color = Color.white;
            if (pos_Premio >= premios[p] * aposta)
                pos_Premio -= premios[p] * aposta;
            else
                pos_Premio = 0;
        }
        piscando[p] = false;
        yield break;
    }

    /// <summary>
    /// Adds extras[i]*aposta for each near-miss slot from 2 to 11, so corner and single-line
    /// near-misses never count, then tells Pachinko. Example: velha and perimeter near-misses at
    /// aposta 2 give 6*2 + 8*2 = 28.
    /// </summary>
    public virtual void calculaExtra()
    {
        for (int i = 2; i < 12; i++)
        {
            if (premioMelado[i])
            {
                extraPrice += extras[i] * aposta;
            }
        }
        pachinko.AtualizarExtraPrice();

    }

    /// <summary>
    /// Same loop with the adcional fractions, for example slot 9 at aposta 3 adds 1*3 = 3; unlike
    /// calculaExtra it does not notify Pachinko.
    /// </summary>
    public virtual void calculaAdicional()
    {
        for (int i = 2; i < 12; i++)
        {
            if (premioMelado[i])
            {
                extraPrice += adcional[i] * aposta;
            }
        }
    }

    public virtual void setRaffleManager(PachinkoRaffleManager raffleManager)
    {
        this.raffleManager = raffleManager;
    }

    /// <summary>
    /// Loads the saved letter, finds the Pachinko instance and creates one prize overlay per posP
    /// slot, placed over the matching cell background, then resets the card. posP must be no longer
    /// than corFundo or posP_script, since all three use the same index. fullPaternIndex is
    /// reassigned with the same values as its initializer.
    /// </summary>
    public virtual void Start()
    {
        dbase = new Database();
        letra = dbase.letraAtul();

        if (raffleManager != null)
        {
            raffleManager.Letter = letra;
        }
        pachinko = FindObjectOfType(typeof(Pachinko)) as Pachinko;
        for (int i = 0; i < posP.Length; i++)
        {
            posP[i] = Instantiate(posPremio);
            posP[i].transform.position = corFundo[i].transform.position;
            posP_script[i] = posP[i].GetComponent(typeof(Pos_premios)) as Pos_premios;
        }
        reset();
        fullPaternIndex = new int[]{
            0,5,10,15,20,
            1,6,11,16,21,
            2,7,12,17,22,
            3,8,13,18,23,
            4,9,14,19,24
        };
    }

    /// <summary>
    /// Marks mini card mc with the given cells and sets alterou, so the next setPos runs even on a
    /// blinking cell.
    /// </summary>
    public virtual void resetMini(int mc, int[] arr)
    {
        MiniCartela[mc].setFeito(arr);
        alterou = true;
    }

    /// <summary>
    /// Recomputes premio from all award flags, shows it, notifies Pachinko and starts the blink.
    /// Since calculaPremio rebuilds the whole total, the label always shows the round total, not
    /// the last award.
    /// </summary>
    public virtual void setGanho()
    {
        calculaPremio();
        txtGanho.text = "GANHO: " + premio;
        pachinko.AtualizarGanho();
        InvokeRepeating("piscaGanho", 0, 0.3f);
    }

    /// <summary>
    /// Evaluates prizes after a mark. Near-miss flags and extraPrice are cleared first and rebuilt
    /// by the marcou calls; because of short-circuit &amp;&amp;, those calls run only for prizes
    /// not yet won. A full card ends the pass after its display; otherwise the remaining steps run
    /// in order, each after an anySound wait, and calculaExtra totals the extra at the end.
    /// </summary>
    public virtual IEnumerator checkPremio()
    {
        letra = dbase.letraAtul();
        for (int i = 0; i < premioMelado.Length; i++)
        {
            premioMelado[i] = false;
        }
        extraPrice = 0;
        if (fez_cheia)
        {
            yield break;
        }

        /////////////////////////////cartela cheia/////////////////////////
        StartCoroutine(checkLetras());
        // checkLetras was started without waiting, so the letter check runs alongside this test.
        // marcouCheia runs first in the condition so a card one cell short still gets its blink
        // and melada.
        if (marcouCheia() && !fez_cheia)
        {
            fez_cheia = true;
            melada = false;
            for (int i = 0; i < 25; i++)
            {
                StartCoroutine(setFeito(i, sndBingoReal.clip.length));
            }


            // The accumulated value is paid only within 30 draws, as in calculaPremio.
            if (this.conta <= 30 && isAcumulado)
            {
                // Marks that the accumulated value was paid; calculaPremio applies the same conta
                // ≤ 30 and isAcumulado test to choose the amount.
                pagouAcumulado = true;
                sndAcumulado.Play();
            }
            else sndBingoReal.Play();

            // The full-card mini card is marked and slot 11's near-miss amount withdrawn before
            // setGanho shows the new total.
            resetMini(11, fullPaternIndex);
            StartCoroutine(rp(fullPaternIndex, 11));
            setGanho();
            varcolorpachinko.pausa = true;

            // pausa stays set for a fixed 32.026 s, so check scans freeze for the whole full-card
            // display.
            yield return new WaitForSeconds(32.026f);
            varcolorpachinko.pausa = false;
            calculaExtra();
            yield break;
        }

        /////////////////////////////quase cheia/////////////////////////
        else if (!fez_almost && marcouAlmost())
        {
            // Almost-full award: sound, flash of its 20 cells, withdraw slot 10, then pausa held
            // for 31.66 s.
            fez_almost = true;
            sndBingo.Play();
            StartCoroutine(piscaFeito(almostPatern, 10, sndBingo.clip.length));
            StartCoroutine(rp(almostPatern, 10));

            setGanho();
            varcolorpachinko.pausa = true;

            yield return new WaitForSeconds(31.66f);
            varcolorpachinko.pausa = false;
        }

        /////////////////////////////marcou linhas/////////////////////////
        while (anySound())
        {
            // These waits order the steps. StartCoroutine runs each check_ coroutine up to its
            // first yield, so any sound it starts is already playing when the next wait tests
            // anySound.
            yield return new WaitForSeconds(waitTime);
        }

        StartCoroutine(check_linhas());


        /////////////////////////////marcou quads/////////////////////////
        while (anySound())
        {
            yield return new WaitForSeconds(waitTime);
        }
        StartCoroutine(check_quadrado());

        /////////////////////////////marcou cruz/////////////////////////
        while (anySound())
        {
            yield return new WaitForSeconds(waitTime);
        }
        StartCoroutine(check_cruz());

        /////////////////////////////marcou dw/////////////////////////
        while (anySound())
        {
            yield return new WaitForSeconds(waitTime);
        }
        // dw is skipped after almost-full because all of its cells lie inside almostPatern.
        if (!fez_dw && marcouDw() && !fez_almost)
        {
            fez_dw = true;
            sndDw.Play();
            StartCoroutine(piscaFeito(dwPatern, 4, sndDw.clip.length));
            StartCoroutine(rp(dwPatern, 4));
            setGanho();

            varcolorpachinko.pausa = true;
            yield return new WaitForSeconds(8.411f);
            varcolorpachinko.pausa = false;
        }


        /////////////////////////////marcou perimetro/////////////////////////
        while (anySound())
        {
            yield return new WaitForSeconds(waitTime);
        }
        // Perimeter has the same almost-full guard, since its cells also lie inside almostPatern.
        if (!fez_perimetro && marcouPerimetro() && !fez_almost)
        {

            fez_perimetro = true;
            sndPerimetro.Play();

            StartCoroutine(piscaFeito(perPatern, 8, sndPerimetro.clip.length));

            StartCoroutine(rp(perPatern, 8));

            setGanho();
            varcolorpachinko.pausa = true;
            yield return new WaitForSeconds(9.717f);

            varcolorpachinko.pausa = false;
        }


        /////////////////////////////marcou canto/////////////////////////
        while (anySound())
        {
            yield return new WaitForSeconds(waitTime);
        }
        // All four corners lie inside the perimeter, dw and almost-full patterns, so a corner
        // award is not given after any of them.
        if (!fez_canto && marcouCanto() && !fez_almost && !fez_perimetro && !fez_dw)
        {
            fez_canto = true;

            sndCanto.Play();

            StartCoroutine(piscaFeito(cantoPatern, 0, sndCanto.clip.length));

            StartCoroutine(rp(cantoPatern, 0));

            setGanho();

            varcolorpachinko.pausa = true;
            yield return new WaitForSeconds(2.037f);

            varcolorpachinko.pausa = false;
        }


        /////////////////////////////marcou velha/////////////////////////
        while (anySound())
        {
            yield return new WaitForSeconds(waitTime);
        }
        // Unlike the steps before it, velha has no almost-full guard; its cells 7 and 17 are
        // outside almostPatern.
        if (!fez_velha && marcouVelha())
        {
            fez_velha = true;

            sndVelha.Play();

            StartCoroutine(piscaFeito(velhaPatern, 7, sndVelha.clip.length));

            StartCoroutine(rp(velhaPatern, 7));

            setGanho();

            varcolorpachinko.pausa = true;
            yield return new WaitForSeconds(10.396f);

            varcolorpachinko.pausa = false;
        }


        while (anySound())
        {
            yield return new WaitForSeconds(waitTime);
        }
        // Runs only when no full card ended the pass early, after every near-miss flag of this
        // pass is set.
        calculaExtra();
    }

    /// <summary>
    /// Tests only the letter whose index equals letra. Each block flags the win, plays the letter
    /// sound, flashes the shape and withdraws slot 6, starts LetraAnimada, sets fezLetra so reset
    /// advances the letter, lights the overlay, calls setGanho, waits for the animation and then
    /// holds pausa 1.201 s.
    /// </summary>
    public virtual IEnumerator checkLetras()
    {
        // Letter P, index 0; the other blocks differ only in index, shape, sound and overlay.
        if (letra == 0 && !fez_LetraP && marcouLetraP())
        {
            fez_LetraP = true;
            sndLetraP.Play();

            StartCoroutine(piscaFeito(pPatern, 6, sndLetraP.clip.length));

            StartCoroutine(rp(pPatern, 6));
            StartCoroutine(LetraAnimada.setFeito(letra));
            fezLetra = true;
            letra_p.SetActive(true);
            setGanho();

            while (LetraAnimada.animando)
            {
                yield return new WaitForSeconds(0.001f);
            }

            varcolorpachinko.pausa = true;
            yield return new WaitForSeconds(1.201f);
            varcolorpachinko.pausa = false;
        }

        if (letra == 1 && !fez_LetraA && marcouLetraA())
        {
            fez_LetraA = true;
            sndLetraA.Play();

            StartCoroutine(piscaFeito(aPatern, 6, sndLetraA.clip.length));

            StartCoroutine(rp(aPatern, 6));
            StartCoroutine(LetraAnimada.setFeito(letra));
            fezLetra = true;
            letra_a.SetActive(true);
            setGanho();

            while (LetraAnimada.animando)
            {
                yield return new WaitForSeconds(0.001f);
            }

            varcolorpachinko.pausa = true;
            yield return new WaitForSeconds(1.201f);
            varcolorpachinko.pausa = false;
        }

        if (letra == 2 && !fez_LetraC && marcouLetraC())
        {
            fez_LetraC = true;
            sndLetraC.Play();

            StartCoroutine(piscaFeito(cPatern, 6, sndLetraC.clip.length));

            StartCoroutine(rp(cPatern, 6));
            StartCoroutine(LetraAnimada.setFeito(letra));
            fezLetra = true;
            letra_c.SetActive(true);
            setGanho();

            while (LetraAnimada.animando)
            {
                yield return new WaitForSeconds(0.001f);
            }

            varcolorpachinko.pausa = true;
            yield return new WaitForSeconds(1.201f);
            varcolorpachinko.pausa = false;
        }

        if (letra == 3 && !fez_LetraH && marcouLetraH())
        {
            fez_LetraH = true;
            sndLetraH.Play();

            StartCoroutine(piscaFeito(hPatern, 6, sndLetraH.clip.length));

            StartCoroutine(rp(hPatern, 6));
            StartCoroutine(LetraAnimada.setFeito(letra));

            fezLetra = true;
            letra_h.SetActive(true);
            setGanho();

            while (LetraAnimada.animando)
            {
                yield return new WaitForSeconds(0.001f);
            }

            varcolorpachinko.pausa = true;
            yield return new WaitForSeconds(1.201f);
            varcolorpachinko.pausa = false;
        }

        if (letra == 4 && !fez_LetraI && marcouLetraI())
        {
            fez_LetraI = true;
            sndLetraI.Play();

            StartCoroutine(piscaFeito(iPatern, 6, sndLetraI.clip.length));

            StartCoroutine(rp(iPatern, 6));
            StartCoroutine(LetraAnimada.setFeito(letra));

            fezLetra = true;
            letra_i.SetActive(true);

            setGanho();

            while (LetraAnimada.animando)
            {
                yield return new WaitForSeconds(0.001f);
            }

            varcolorpachinko.pausa = true;
            yield return new WaitForSeconds(1.201f);
            varcolorpachinko.pausa = false;
        }

        if (letra == 5 && !fez_LetraN && marcouLetraN())
        {
            fez_LetraN = true;
            sndLetraN.Play();

            StartCoroutine(piscaFeito(nPatern, 6, sndLetraN.clip.length));

            StartCoroutine(rp(nPatern, 6));
            StartCoroutine(LetraAnimada.setFeito(letra));
            fezLetra = true;
            letra_n.SetActive(true);
            setGanho();

            while (LetraAnimada.animando)
            {
                yield return new WaitForSeconds(0.001f);
            }

            varcolorpachinko.pausa = true;
            yield return new WaitForSeconds(1.201f);
            varcolorpachinko.pausa = false;
        }

        if (letra == 6 && !fez_LetraK && marcouLetraK())
        {
            fez_LetraK = true;
            sndLetraK.Play();

            StartCoroutine(piscaFeito(kPatern, 6, sndLetraK.clip.length));

            StartCoroutine(rp(kPatern, 6));
            

            StartCoroutine(LetraAnimada.setFeito(letra));
            letra_k.SetActive(true);
            setGanho();

            while (LetraAnimada.animando)
            {
                yield return new WaitForSeconds(0.001f);
            }

            // For K, fezLetra is set only after the animation finishes, unlike the other letters.
            fezLetra = true;

            varcolorpachinko.pausa = true;
            yield return new WaitForSeconds(1.201f);
            varcolorpachinko.pausa = false;
        }

        if (letra == 7 && !fez_LetraO && marcouLetraO())
        {
            fez_LetraO = true;
            sndLetraO.Play();

            StartCoroutine(piscaFeito(oPatern, 6, sndLetraO.clip.length));

            StartCoroutine(rp(oPatern, 6));
            StartCoroutine(LetraAnimada.setFeito(letra));
            fezLetra = true;
            letra_o.SetActive(true);
            setGanho();

            while (LetraAnimada.animando)
            {
                yield return new WaitForSeconds(0.001f);
            }

            varcolorpachinko.pausa = true;
            yield return new WaitForSeconds(1.201f);
            varcolorpachinko.pausa = false;
            // Winning the last letter, O, also starts fezPachinko.
            StartCoroutine(fezPachinko());
        }
    }

    /// <summary>
    /// Plays the closing sound and holds pausa for a fixed 9.926 s; anySound does not test this
    /// source, so only the pausa flag holds back other steps.
    /// </summary>
    public virtual IEnumerator fezPachinko()
    {
        sndPachinko.Play();

        varcolorpachinko.pausa = true;
        yield return new WaitForSeconds(9.926f);

        varcolorpachinko.pausa = false;

    }

    /// <summary>
    /// Refreshes fez1 to fez5 and any near-miss blinks without awarding; linhasMeladas keeps
    /// growing because nothing here resets it.
    /// </summary>
    public virtual void atualizarLinhas()
    {
        marcouLinha1();
        marcouLinha2();
        marcouLinha3();
        marcouLinha4();
        marcouLinha5();
    }

    /// <summary>
    /// Finds complete lines, flags the next line tier as a near-miss when some line is one cell
    /// short, and awards a double, triple or quadruple once each.
    /// </summary>
    public virtual IEnumerator check_linhas()
    {
        quantasLinha = 0;
        linhasMeladas = 0;
        bool l1 = marcouLinha1();
        bool l2 = marcouLinha2();
        bool l3 = marcouLinha3();
        bool l4 = marcouLinha4();
        bool l5 = marcouLinha5();

        // The cell list starts with the center so it is never empty, and each complete line's five
        // cells are appended.
        int[] linhasPatern = { 12 };
        int[] temp = { 12 };
        if (l1)
        {
            quantasLinha++;

            linhasPatern = temp.Concat(l1p).ToArray();
            temp = linhasPatern;
        }

        if (l2)
        {
            quantasLinha++;
            linhasPatern = temp.Concat(l2p).ToArray();
            temp = linhasPatern;
        }

        if (l3)
        {
            quantasLinha++;
            linhasPatern = temp.Concat(l3p).ToArray();
            temp = linhasPatern;
        }

        if (l4)
        {
            quantasLinha++;
            linhasPatern = temp.Concat(l4p).ToArray();
            temp = linhasPatern;
        }

        if (l5)
        {
            quantasLinha++;
            linhasPatern = temp.Concat(l5p).ToArray();
            temp = linhasPatern;
        }

        // With at least one line one cell short, the flagged tier follows the complete count: 1
        // complete flags slot 1 (double), 2 flags slot 5 (triple), 3 flags slot 9 (quadruple).
        if (linhasMeladas > 0)
        {
            switch (quantasLinha)
            {
                case 1:
                    premioMelado[1] = true;
                    break;
                case 2:
                    premioMelado[5] = true;
                    break;
                case 3:
                    premioMelado[9] = true;
                    break;
            }
        }

        // Drops the leading center. Example: lines l1p and l3p complete give
        // {12,0,5,10,15,20,2,7,12,17,22}, which becomes {0,5,10,15,20,2,7,12,17,22}.
        if (quantasLinha > 1)
        {

            UnityScript.Lang.Array arr = temp.ToArray();
            arr.Shift();
            linhasPatern = (int[])arr.ToBuiltin(typeof(int));
            syncDestaque();
        }

        // One draw completes at most one line, so the count rises one step at a time and the tiers
        // are reached in order. Five lines cover every cell, a full card, which checkPremio
        // handles before this step.
        if (quantasLinha == 4 && !fez_quadrupla)
        {
            fez_quadrupla = true;
            sndQuadrupla.Play();
            StartCoroutine(piscaFeito(linhasPatern, 9, sndQuadrupla.clip.length));

            StartCoroutine(rp(linhasPatern, 9));

            setGanho();

            pachinko.AtualizarLinhas();
            varcolorpachinko.pausa = true;
            yield return new WaitForSeconds(10.187f);
            varcolorpachinko.pausa = false;
        }
        else if (quantasLinha == 3 && !fez_tripla)
        {
            fez_tripla = true;
            // The triple highlight is lit here and again by piscaFeito with slot 5; the double
            // does the same with slot 1.
            destaques[5].SetActive(true);
            sndTripla.Play();
            StartCoroutine(piscaFeito(linhasPatern, 5, sndTripla.clip.length));

            StartCoroutine(rp(linhasPatern, 5));
            setGanho();

            pachinko.AtualizarLinhas();
            varcolorpachinko.pausa = true;
            yield return new WaitForSeconds(7.888f);
            varcolorpachinko.pausa = false;
        }
        else if (quantasLinha == 2 && !fez_dupla)
        {
            fez_dupla = true;
            destaques[1].SetActive(true);
            sndDupla.Play();
            StartCoroutine(piscaFeito(linhasPatern, 1, sndDupla.clip.length));

            StartCoroutine(rp(linhasPatern, 1));
            setGanho();

            pachinko.AtualizarLinhas();
            varcolorpachinko.pausa = true;
            yield return new WaitForSeconds(1.985f);
            varcolorpachinko.pausa = false;
        }
    }

    /// <summary>
    /// Square award on slot 3, skipped after almost-full or quadruple.
    /// </summary>
    public virtual IEnumerator check_quadrado()
    {
        if (!fez_quad && marcouQuad() && !fez_almost && !fez_quadrupla)
        {

            // The square's cells all lie in lines l2p, l3p and l4p, so it is not awarded when all
            // three of those lines are complete.
            if (!fez2 || !fez3 || !fez4)
            {
                fez_quad = true;
                sndQuad.Play();

                StartCoroutine(piscaFeito(quadPatern, 3, sndQuad.clip.length));

                StartCoroutine(rp(quadPatern, 3));
                setGanho();

                varcolorpachinko.pausa = true;
                yield return new WaitForSeconds(1.88f);
                varcolorpachinko.pausa = false;
            }
        }
    }

    public virtual IEnumerator check_cruz()
    {

        if (!fez_cruz && marcouCruz() && !fez_almost)
        {
            fez_cruz = true;
            sndCruz.Play();

            StartCoroutine(piscaFeito(cruzPatern, 2, sndCruz.clip.length));

            StartCoroutine(rp(cruzPatern, 2));

            setGanho();
            varcolorpachinko.pausa = true;
            yield return new WaitForSeconds(2.142f);
            varcolorpachinko.pausa = false;
        }
    }

    /// <summary>
    /// Rebuilds premio from the award flags and shows the overlay for each counted prize. A full
    /// card pays alone; otherwise amounts add up, with rules that skip a prize whose cells are
    /// already covered by another counted one.
    /// </summary>
    public virtual void calculaPremio()
    {
        premio = 0;
        if (fez_cheia)
        {
            // Example: the full card on draw 30 pays valorAcumulado; on draw 31 it pays
            // premios[11]*aposta, 3000 at aposta 1.
            if (this.conta <= 30 && isAcumulado)
            {
                premio = valorAcumulado;
            }
            else
            {
                premio = premios[11] * aposta;
            }

        }
        else
        {
            // Almost-full replaces the corner, perimeter, letter C and dw amounts, while the
            // additions after this block still apply.
            if (fez_almost)
            {
                premio = premios[10] * aposta;

            }
            else
            {
                if (fez_canto)
                {
                    // Corners count only without perimeter or dw, and not when lines l1p and l5p
                    // are both complete, since those two lines hold all four corners.
                    if (!fez_perimetro && !fez_dw)
                    {
                        if (!fez1 || !fez5)
                        {
                            premio += premios[0] * aposta;
                            canto.SetActive(true);
                        }
                    }
                }
                // Perimeter and letter C share one else-chain, so letter C counts only when there
                // is no perimeter; the later letter chain does not test C.
                if (fez_perimetro)
                {
                    premio += premios[8] * aposta;
                    perimetro.SetActive(true);
                }
                else if (fez_LetraC)
                {
                    premio += premios[6] * aposta;
                    letra_c.SetActive(true);
                }
                if (fez_dw)
                {
                    premio += premios[4] * aposta;
                    dw.SetActive(true);
                }


            }

            // A square counts only without quadruple, when l2p, l3p and l4p are not all complete,
            // and without velha, whose cells include every square cell.
            if (fez_quad)
            {
                if (!fez_quadrupla)
                {
                    if (!fez2 || !fez3 || !fez4)
                    {
                        if (!fez_velha)
                        {
                            premio += premios[3] * aposta;
                            quadrado.SetActive(true);
                        }
                    }
                }
            }


            if (fez_velha)
            {
                premio += premios[7] * aposta;
                velha.SetActive(true);
            }

            if (fez_cruz)
            {
                premio += premios[2] * aposta;
                cruz.SetActive(true);
            }
            // Only the highest line tier won is paid.
            if (fez_quadrupla)
            {
                premio += premios[9] * aposta;
            }
            else if (fez_tripla)
            {

                premio += premios[5] * aposta;
            }
            else if (fez_dupla)
            {
                if (!fez_velha || !fez2 || !fez4)
                {
                    if (!fez_perimetro || !fez1 || !fez5)
                    {
                        if (!fez_almost || !fez1 || !fez5)
                        {
                            premio += premios[1] * aposta;
                        }
                    }
                }
            }

            // At most one letter counts, because a round plays a single letter.
            if (fez_LetraP)
            {
                premio += premios[6] * aposta;
                letra_p.SetActive(true);

            }
            else if (fez_LetraA)
            {
                premio += premios[6] * aposta;
                letra_a.SetActive(true);
            }

            else if (fez_LetraH)
            {
                premio += premios[6] * aposta;
                letra_h.SetActive(true);

            }

            else if (fez_LetraI)
            {
                premio += premios[6] * aposta;
                letra_i.SetActive(true);
            }

            else if (fez_LetraN)
            {
                premio += premios[6] * aposta;
                letra_n.SetActive(true);
            }
            else if (fez_LetraK)
            {
                premio += premios[6] * aposta;
                letra_k.SetActive(true);
            }

            else if (fez_LetraO)
            {
                // O pays ten times slot 6: 100*10 = 1000 at aposta 1.
                premio += premios[6] * 10 * aposta;
                letra_o.SetActive(true);
            }

            // Line overlays are shown only from two lines up, each matching its fez flag.
            if (quantasLinha > 1)
            {
                linhas[0].SetActive(fez1);
                linhas[1].SetActive(fez2);
                linhas[2].SetActive(fez3);
                linhas[3].SetActive(fez4);
                linhas[4].SetActive(fez5);
            }

        }
    }

    /// <summary>
    /// Hides every award overlay; piscaFeito calls this before each new award, and calculaPremio
    /// lights again the ones still counted.
    /// </summary>
    public virtual void limpaLinhas()
    {
        for (int i = 0; i < 5; i++)
        {
            linhas[i].SetActive(false);
        }
        cruz.SetActive(false);
        canto.SetActive(false);
        quadrado.SetActive(false);
        dw.SetActive(false);
        velha.SetActive(false);
        perimetro.SetActive(false);

        letra_p.SetActive(false);
        letra_a.SetActive(false);
        letra_c.SetActive(false);
        letra_h.SetActive(false);
        letra_i.SetActive(false);
        letra_n.SetActive(false);
        letra_k.SetActive(false);
        letra_o.SetActive(false);
    }

    /// <summary>
    /// Test helper: feeds the next corner's number through check. sIndex is shared by all simula
    /// helpers and reset only by reset; going past the pattern's end throws
    /// IndexOutOfRangeException, and int.Parse throws FormatException on text that is not a number.
    /// </summary>
    public virtual void simulacanto()
    {
        string num = Numero[cantoPatern[sIndex]].text;
        StartCoroutine(check(int.Parse(num)));
        sIndex++;
    }

    /// <summary>
    /// Same helper stepping through the cross cells.
    /// </summary>
    public virtual void simulacruz()
    {
        string num = Numero[cruzPatern[sIndex]].text;
        StartCoroutine(check(int.Parse(num)));
        sIndex++;
    }

    /// <summary>
    /// Same helper stepping through the square cells.
    /// </summary>
    public virtual void simulaquadrado()
    {
        string num = Numero[quadPatern[sIndex]].text;
        StartCoroutine(check(int.Parse(num)));
        sIndex++;
    }

    /// <summary>
    /// Same helper stepping through the perimeter cells.
    /// </summary>
    public virtual void simulaperimetro()
    {
        string num = Numero[perPatern[sIndex]].text;
        StartCoroutine(check(int.Parse(num)));
        sIndex++;
    }

    /// <summary>
    /// Same helper stepping through the dw cells.
    /// </summary>
    public virtual void simulaxadrez()
    {
        string num = Numero[dwPatern[sIndex]].text;
        StartCoroutine(check(int.Parse(num)));
        sIndex++;
    }

    /// <summary>
    /// Steps through all 25 cells. At the center its fixed text is parsed, and check matches cell
    /// 12, which it leaves unmarked, though the draw still counts in conta.
    /// </summary>
    public virtual void simulacc()
    {
        string num = Numero[fullPaternIndex[sIndex]].text;
        StartCoroutine(check(int.Parse(num)));
        sIndex++;
    }

    /// <summary>
    /// Same helper stepping through the velha cells.
    /// </summary>
    public virtual void simulacruzado()
    {
        string num = Numero[velhaPatern[sIndex]].text;
        StartCoroutine(check(int.Parse(num)));
        sIndex++;
    }
}
