/*
 * Runs one 15-cell bingo card. check(n) marks the cell showing n. pisca() then finds the rows and
 * the corner pattern that are complete or one cell short, and checkPremio() turns those flags into
 * premio and extraPrice. Cells are indexed column by column, so index = column * 3 + row, and the
 * three rows are l1p, l2p and l3p. doPiscada flashes cells and arrows on a 0.3 s timer, Update
 * shows the row flags on arrows and lines, and the static varcolorTurbo flags tell the separate
 * prize labels which one to blink. Only reset() clears the round flags, so it has to run between
 * rounds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class CartelaTurbo : MonoBehaviour
{
	public Text[] Numero;

	public Text txtAposta;

	public Animator corTit;

	public Animator[] corFundo;

	public GameObject[] xMark;

	public GameObject[] setas;

	public GameObject[] linhas;

	public bool pagouAcumulado;

	private int valorAcumulado;

	private int extraPrice;

	public bool saiExtra;

	/// <summary>
	/// All fifteen cells marked; curPatern is compared with it to detect a full card.
	/// </summary>
	public bool[] fullPatern = new bool[]
	{
		true,
		true,
		true,
		true,
		true,
		true,
		true,
		true,
		true,
		true,
		true,
		true,
		true,
		true,
		true
	};

	/// <summary>
	/// Marked state per cell, in the same index order as Numero, xMark and corFundo.
	/// </summary>
	public bool[] curPatern = new bool[15];

	public int[] fullPaternIndex = new int[]
	{
		0,
		3,
		6,
		9,
		12,
		1,
		4,
		7,
		10,
		13,
		2,
		5,
		8,
		11,
		14
	};

	/// <summary>
	/// Cells that setPos flagged as the one missing cell of a nearly complete pattern; doPiscada
	/// flashes only these.
	/// </summary>
	private bool[] vm = new bool[15];

	private bool cvm;

	/// <summary>
	/// Row 0 under index = column * 3 + row; l2p and l3p hold rows 1 and 2, e.g. column 3 of row 1
	/// is 3 * 3 + 1 = 10.
	/// </summary>
	public int[] l1p = new int[]
	{
		0,
		3,
		6,
		9,
		12
	};

	public int[] l2p = new int[]
	{
		1,
		4,
		7,
		10,
		13
	};

	public int[] l3p = new int[]
	{
		2,
		5,
		8,
		11,
		14
	};

	/// <summary>
	/// The four corners: columns 0 and 4 of row 0 (0, 12) and of row 2 (2, 14).
	/// </summary>
	public int[] cantoPatern = new int[]
	{
		0,
		12,
		2,
		14
	};

	/// <summary>
	/// Indexed by checkPremio: [0] corner, [1] one row, [2] two rows, [3] full card.
	/// </summary>
	public int[] premios = new int[]
	{
		1,
		4,
		100,
		1000
	};

	/// <summary>
	/// Recomputed from scratch by each checkPremio call, not added up across calls.
	/// </summary>
	public int premio;

	/// <summary>
	/// True while the row has exactly four of its five cells marked; Update and checkPremio read
	/// it.
	/// </summary>
	public bool piscando_l1;

	public bool piscando_l2;

	public bool piscando_l3;

	public bool fez_linha1;

	public bool fez_linha2;

	public bool fez_linha3;

	public bool fez_cheia;

	public bool fez_canto;

	public bool piscando_canto;

	public bool notificoucanto;

	/// <summary>
	/// One-shot guards so each row and corner sound plays once per round.
	/// </summary>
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

	public virtual void sync()
	{
		// Jumps every cell and arrow animator to the end of its current state with time stopped,
		// then restores normal speed; expects 15 corFundo entries.
		Time.timeScale = 0f;
		for (int i = 0; i < 15; i++)
		{
			corFundo[i].ForceStateNormalizedTime(1f);
		}
		for (int j = 0; j < setas.Length; j++)
		{
			((Animator)setas[j].GetComponent(typeof(Animator))).ForceStateNormalizedTime(1f);
		}
		Time.timeScale = 1f;
	}

	public virtual void setNum(int pedra, int numero)
	{
		// check() compares against this text, so both sides must format numbers the same way.
		Numero[pedra].text = numero.ToString(string.Empty);
	}

	public virtual void setMarcado(int n)
	{
		vm[n] = false;
		xMark[n].SetActive(true);
	}

	public virtual void setNormal(int num)
	{
		corFundo[num].SetInteger("state", 0);
	}

	public virtual void setFeito(int num)
	{
		// State 2 with the X hidden and flashing stopped; used for finished corners and for every
		// cell on a full card.
		corFundo[num].SetInteger("state", 2);
		vm[num] = false;
		xMark[num].SetActive(false);
	}

	public virtual void setPos(int num)
	{
		// State 255 plus the vm flag makes this the missing cell that doPiscada flashes.
		corFundo[num].SetInteger("state", 255);
		vm[num] = true;
	}

	public virtual void doPiscada()
	{
		int i;
		// Each call switches phase: the first phase plays yellow on flagged cells and arrows, the
		// second plays pink and red; expects at least six arrows.
		if (!cvm)
		{
			for (i = 0; i < 15; i++)
			{
				if (vm[i])
				{
					((Animator)corFundo[i].GetComponent(typeof(Animator))).Play("amarelo", 0);
				}
			}
			for (i = 0; i < 6; i++)
			{
				((Animator)setas[i].GetComponent(typeof(Animator))).Play("setaAmarela", 0);
			}
			cvm = true;
		}
		else
		{
			for (i = 0; i < 15; i++)
			{
				if (vm[i])
				{
					((Animator)corFundo[i].GetComponent(typeof(Animator))).Play("pink", 0);
				}
				for (int j = 0; j < 6; j++)
				{
					((Animator)setas[j].GetComponent(typeof(Animator))).Play("setaVermelha", 0);
				}
			}
			cvm = false;
		}
	}

	public virtual void setAcumulado(int acu)
	{
		valorAcumulado = acu;
	}

	public virtual void check(int n)
	{
		// Only the first cell whose text equals n is marked; a number not on the card changes
		// nothing. pisca must run before checkPremio, because the prize reads the flags that pisca
		// sets.
		string numTexto = n.ToString(string.Empty);
		int i = 0;
		checked
		{
			while (i < 15)
			{
				if (Numero[i].text == numTexto)
				{
					setMarcado(i);
					curPatern[i] = true;
					pisca();
					checkPremio();
					break;
				}
				i++;
			}
		}
	}

	public virtual void pisca()
	{
		int marcados = 0;
		int i = 0;
		checked
		{
			// At four marks the row starts blinking, once, and its single unmarked cell gets
			// setPos. At five the row returns to normal, is recorded as done, and its sound plays
			// once. Rows 1 and 2 repeat this below.
			while (i < 5)
			{
				if (curPatern[l1p[i]])
				{
					marcados++;
				}
				i++;
			}
			if (marcados == 4 && !piscando_l1)
			{
				piscando_l1 = true;
				sndPisca.Play();
				i = 0;
				while (i < 5)
				{
					if (!curPatern[l1p[i]])
					{
						setPos(l1p[i]);
						break;
					}
					i++;
				}
			}
			else if (marcados == 5)
			{
				i = 0;
				while (i < 5)
				{
					setNormal(l1p[i]);
					i++;
				}
				fez_linha1 = true;
				piscando_l1 = false;
				if (!notificou1)
				{
					sndLinha.Play();
					notificou1 = true;
				}
			}
			marcados = 0;
			i = 0;
			while (i < 5)
			{
				if (curPatern[l2p[i]])
				{
					marcados++;
				}
				i++;
			}
			if (marcados == 4 && !piscando_l2)
			{
				sndPisca.Play();
				piscando_l2 = true;
				i = 0;
				while (i < 5)
				{
					if (!curPatern[l2p[i]])
					{
						setPos(l2p[i]);
						break;
					}
					i++;
				}
			}
			else if (marcados == 5)
			{
				i = 0;
				while (i < 5)
				{
					setNormal(l2p[i]);
					i++;
				}
				fez_linha2 = true;
				piscando_l2 = false;
				if (!notificou2)
				{
					sndLinha.Play();
					notificou2 = true;
				}
			}
			marcados = 0;
			i = 0;
			while (i < 5)
			{
				if (curPatern[l3p[i]])
				{
					marcados++;
				}
				i++;
			}
			if (marcados == 4 && !piscando_l3)
			{
				piscando_l3 = true;
				sndPisca.Play();
				i = 0;
				while (i < 5)
				{
					if (!curPatern[l3p[i]])
					{
						setPos(l3p[i]);
						break;
					}
					i++;
				}
			}
			else if (marcados == 5)
			{
				i = 0;
				while (i < 5)
				{
					setNormal(l3p[i]);
					i++;
				}
				fez_linha3 = true;
				piscando_l3 = false;
				if (!notificou3)
				{
					sndLinha.Play();
					notificou3 = true;
				}
			}
			marcados = 0;
			i = 0;
			while (i < 4)
			{
				if (curPatern[cantoPatern[i]])
				{
					marcados++;
				}
				i++;
			}
			// The corner uses the same rule, with three of four counting as nearly done;
			// completing it marks all four corners finished.
			if (marcados == 3 && !piscando_canto)
			{
				piscando_canto = true;
				sndPisca.Play();
				i = 0;
				while (i < 4)
				{
					if (!curPatern[cantoPatern[i]])
					{
						setPos(cantoPatern[i]);
						break;
					}
					i++;
				}
			}
			else if (marcados == 4)
			{
				i = 0;
				while (i < 4)
				{
					setFeito(cantoPatern[i]);
					i++;
				}
				fez_canto = true;
				piscando_canto = false;
				if (!notificoucanto)
				{
					sndCanto.Play();
					notificoucanto = true;
				}
			}
		}
	}

	public virtual int valorExtra()
	{
		return extraPrice;
	}

	public virtual bool temExtra()
	{
		// saiExtra becomes true when one row is done and another is one cell short; only reset
		// sets it back to false.
		if (fez_linha1 && piscando_l2)
		{
			saiExtra = true;
		}
		if (fez_linha1 && piscando_l3)
		{
			saiExtra = true;
		}
		if (fez_linha2 && piscando_l1)
		{
			saiExtra = true;
		}
		if (fez_linha2 && piscando_l3)
		{
			saiExtra = true;
		}
		if (fez_linha3 && piscando_l1)
		{
			saiExtra = true;
		}
		if (fez_linha3 && piscando_l2)
		{
			saiExtra = true;
		}
		return saiExtra;
	}

	public virtual void notifica()
	{
	}

	public virtual void setAposta(int ap)
	{
		txtAposta.text = "APOSTA: " + ap.ToString(string.Empty);
		// The bet value also selects the title animator state.
		corTit.SetInteger("state", ap);
	}

	public virtual void reset()
	{
		int i = 0;
		checked
		{
			// Clears marks, colours, arrows, lines and the round flags, including the shared
			// varcolorTurbo flags; isAcumulado and valorAcumulado are kept.
			pagouAcumulado = false;
			while (i < 15)
			{
				xMark[i].SetActive(false);
				corFundo[i].SetInteger("state", 0);
				curPatern[i] = false;
				i++;
			}
			i = 0;
			while (i < 6)
			{
				setas[i].SetActive(false);
				i++;
			}
			premio = 0;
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
			extraPrice = 0;
			saiExtra = false;
			varcolorTurbo.piscabingo = false;
			varcolorTurbo.piscadupla = false;
			varcolorTurbo.piscalinha = false;
			varcolorTurbo.piscacanto = false;
			fez_linha1 = false;
			fez_linha2 = false;
			fez_linha3 = false;
			fez_cheia = false;
			fez_canto = false;
			piscando_canto = false;
			notificoucanto = false;
			i = 0;
			while (i < 3)
			{
				linhas[i].SetActive(false);
				i++;
			}
			vm = new bool[15];
		}
	}

	public virtual void Start()
	{
		reset();
		// reset runs first so the flash timer starts with no cells queued.
		InvokeRepeating("doPiscada", 0f, 0.3f);
	}

	public virtual void Update()
	{
		checked
		{
			// Each row drives a pair of arrows: row 0 uses 0 and 5, row 1 uses 1 and 4, row 2 uses
			// 2 and 3.
			setas[0].SetActive(piscando_l1);
			setas[5].SetActive(piscando_l1);
			setas[1].SetActive(piscando_l2);
			setas[4].SetActive(piscando_l2);
			setas[2].SetActive(piscando_l3);
			setas[3].SetActive(piscando_l3);
			linhas[0].SetActive(fez_linha1);
			linhas[1].SetActive(fez_linha2);
			linhas[2].SetActive(fez_linha3);
		}
	}

	public virtual bool marcouCheia()
	{
		bool result;
		// Uses the Boo runtime equality between curPatern and fullPatern; calls notifica, which is
		// empty here, unless notificou4 is set.
		if (Boo.Lang.Runtime.RuntimeServices.op_Equality(curPatern, fullPatern))
		{
			if (!notificou4)
			{
				notifica();
			}
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	public virtual bool marcouLinha_1()
	{
		bool igual = true;
		return curPatern[0] == igual && curPatern[3] == igual && curPatern[6] == igual && curPatern[9] == igual && curPatern[12] == igual;
	}

	public virtual bool marcouLinha_2()
	{
		bool igual = true;
		return curPatern[1] == igual && curPatern[4] == igual && curPatern[7] == igual && curPatern[10] == igual && curPatern[13] == igual;
	}

	public virtual bool marcouLinha_3()
	{
		bool igual = true;
		return curPatern[2] == igual && curPatern[5] == igual && curPatern[8] == igual && curPatern[11] == igual && curPatern[14] == igual;
	}

	public virtual void checkPremio()
	{
		bool igual = true;
		// Two rows done and the third one short gives 30, one row done and another one short gives
		// 3, a row one short alone gives 1, otherwise 0. Example: row 0 done and row 2 at four
		// marks reaches the fez_linha1 && piscando_l3 branch, giving 3.
		extraPrice = 0;
		if (fez_linha1 && fez_linha2 && piscando_l3)
		{
			extraPrice = 30;
		}
		else if (fez_linha1 && fez_linha3 && piscando_l2)
		{
			extraPrice = 30;
		}
		else if (fez_linha2 && fez_linha3 && piscando_l1)
		{
			extraPrice = 30;
		}
		else if (fez_linha1 && piscando_l2)
		{
			extraPrice = 3;
		}
		else if (fez_linha1 && piscando_l3)
		{
			extraPrice = 3;
		}
		else if (fez_linha2 && piscando_l1)
		{
			extraPrice = 3;
		}
		else if (fez_linha2 && piscando_l3)
		{
			extraPrice = 3;
		}
		else if (fez_linha3 && piscando_l1)
		{
			extraPrice = 3;
		}
		else if (fez_linha3 && piscando_l2)
		{
			extraPrice = 3;
		}
		else if (piscando_l1)
		{
			extraPrice = 1;
		}
		else if (piscando_l2)
		{
			extraPrice = 1;
		}
		else if (piscando_l3)
		{
			extraPrice = 1;
		}
		// On a full card every cell is set to finished and the bingo label flag is raised.
		if (Boo.Lang.Runtime.RuntimeServices.op_Equality(curPatern, fullPatern))
		{
			print("Cartela Cheia");
			fez_cheia = true;
			varcolorTurbo.piscabingo = true;
			for (int i = 0; i < 15; i++)
			{
				setFeito(i);
			}
		}
		// The highest tier wins. A full card pays premios[3] (1000), or valorAcumulado when
		// isAcumulado; two rows pay 100, one row 4, the corner 1. Example: rows 0 and 2 done plus
		// the corner gives 100, because the two-row test comes first.
		if (fez_cheia == igual)
		{
			premio = premios[3];
			if (!isAcumulado)
			{
				sndBingo.Play();
			}
			else
			{
				premio = valorAcumulado;
				sndAcumulado.Play();
				pagouAcumulado = true;
			}
		}
		else if ((fez_linha1 && fez_linha2) || (fez_linha1 && fez_linha3) || (fez_linha3 && fez_linha2))
		{
			premio = premios[2];
			varcolorTurbo.piscadupla = true;
		}
		else if (fez_linha1 || fez_linha2 || fez_linha3)
		{
			premio = premios[1];
			varcolorTurbo.piscalinha = true;
		}
		else if (fez_canto)
		{
			premio = premios[0];
			varcolorTurbo.piscacanto = true;
		}
		else
		{
			premio = 0;
		}
	}
}
