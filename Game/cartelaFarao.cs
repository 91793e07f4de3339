/// <summary>
/// A 15-cell card. check(n) marks the cell whose Text shows n, then pisca() scans three five-cell
/// lines (cells 0–4, l2p and l3p) and checkPremio() recomputes extraPrice and premio from the line
/// flags. A line with four marked cells sets its piscando flag and makes its missing cell blink; a
/// full line sets its fez_linha flag and calls notifica for sounds and the angel animation.
/// doPiscada, repeated by Start every 0.3 s, swaps blinking cells between two animator clips. Reset
/// clears the round, setNum fills the numbers, and Ganho, valorExtra and temExtra read results.
/// </summary>
[System.Serializable]
public class cartelaFarao : UnityEngine.MonoBehaviour
{
    public UnityEngine.AudioSource bingo;
    public UnityEngine.AudioSource umalinha;
    public UnityEngine.AudioSource duaslinha;
    public UnityEngine.AudioSource treslinha;
    public UnityEngine.AudioSource acumulado;
    /// <summary>
    /// Set when a full card is paid with valorAcumulado; cleared by Reset.
    /// </summary>
    public bool pagouAcumulado;
    /// <summary>
    /// num, ped and ctl share the cell index 0–14, so each needs at least 15 slots.
    /// </summary>
    public UnityEngine.UI.Text[] num;
    public UnityEngine.GameObject[] ped;
    public Ctrl[] ctl;
    public AngelScript angel;
    /// <summary>
    /// Becomes premio when the card fills while isAcumulado is true.
    /// </summary>
    private int valorAcumulado;
    /// <summary>
    /// Shown by showCoin for 17 or 33 seconds.
    /// </summary>
    public UnityEngine.GameObject drop;
    public UnityEngine.Animation anim;
    /// <summary>
    /// All-true reference; curPatern equal to it means every cell is marked.
    /// </summary>
    public bool[] fullPatern;
    public bool[] curPatern;
    /// <summary>
    /// Last tier chosen by checkPremio: 30, 10, 3, 1 or 0.
    /// </summary>
    private int extraPrice;
    public bool saiExtra;
    public int[] l2p;
    public int[] l3p;
    public int[] premios;
    public int premio;
    public bool meladoBingo;
    /// <summary>
    /// Set once a line reaches four marked cells and kept until Reset, even after that line
    /// completes.
    /// </summary>
    public bool piscando_l1;
    public bool piscando_l2;
    public bool piscando_l3;
    public bool fez_linha1;
    public bool fez_linha2;
    public bool fez_linha3;
    public bool fez_cheia;
    /// <summary>
    /// These flags make each sound or angel state fire at most once per round.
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
    /// <summary>
    /// Holds desativaAcumulado's argument as given; true selects the accumulated payout and the
    /// longer coin display.
    /// </summary>
    private bool isAcumulado;
    /// <summary>
    /// vm[i] true makes cell i blink in doPiscada.
    /// </summary>
    private bool[] vm;
    /// <summary>
    /// Blink phase, flipped on each doPiscada call.
    /// </summary>
    private bool cvm;

    public cartelaFarao()
    {
        this.fullPatern = new bool[15] { true, true, true, true, true, true, true, true, true, true, true, true, true, true, true };
        this.curPatern = new bool[15];
        this.l2p = new int[5] { 0, 8, 9, 13, 14 };
        this.l3p = new int[5] { 4, 5, 11, 12, 14 };
        this.premios = new int[4] { 4, 70, 200, 1000 };
        this.vm = new bool[15];
    }

    /// <summary>
    /// Called when a line or the full card first completes. It restarts the angel's state 1 and
    /// plays each sound whose condition is met and not yet flagged.
    /// </summary>
    public virtual void notifica()
    {
        this.StartCoroutine(angel.setState(1));

        if (this.fez_linha1 && !this.notificou1)
        {
            this.notificou1 = true;
            this.umalinha.Play();
        }

        if (this.fez_linha2 && !this.notificou2)
        {
            this.notificou2 = true;
            this.umalinha.Play();
        }

        if (this.fez_linha3 && !this.notificou3)
        {
            this.notificou3 = true;
            this.umalinha.Play();
        }

        if (this.fez_linha1 && this.fez_linha2 && !this.notDupla1)
        {
            this.notDupla1 = true;
            this.duaslinha.Play();
        }

        if (this.fez_linha1 && this.fez_linha3 && !this.notDupla2)
        {
            this.notDupla2 = true;
            this.duaslinha.Play();
        }

        if (this.fez_linha3 && this.fez_linha2 && !this.notDupla3)
        {
            this.notDupla3 = true;
            this.duaslinha.Play();
        }

        if (this.fez_linha1 && this.fez_linha2 && this.fez_linha3 && !this.notTrip)
        {
            this.notTrip = true;
            // Three lines replace the two-line sound rather than overlap it.
            this.duaslinha.Stop();
            this.treslinha.Play();
        }

        if (this.fez_cheia && !this.notBingo)
        {
            this.notBingo = true;
            // The setState(1) coroutine started above finds i_state at 2 after its wait and leaves
            // it, so state 2 stays.
            this.StartCoroutine(angel.setState(2));
        }

        return;
    }

    public virtual bool anySound()
    {
        // True while any of the five sources is playing.
        return this.umalinha.isPlaying || this.duaslinha.isPlaying || this.treslinha.isPlaying || this.acumulado.isPlaying || this.bingo.isPlaying;
    }

    public virtual void desativaAcumulado(bool bativa)
    {
        this.isAcumulado = bativa;
    }

    public virtual void setAcumulado(int acu)
    {
        this.valorAcumulado = acu;
    }

    /// <summary>
    /// Clears per-round flags, cell states and colors; the numbers, isAcumulado and valorAcumulado
    /// are kept.
    /// </summary>
    public virtual void Reset()
    {
        this.pagouAcumulado = false;
        this.premio = 0;
        this.meladoBingo = false;
        this.extraPrice = 0;
        this.saiExtra = false;
        this.piscando_l1 = false;
        this.piscando_l2 = false;
        this.piscando_l3 = false;
        this.notificou1 = false;
        this.notificou2 = false;
        this.notificou3 = false;
        this.notificou4 = false;
        this.notDupla1 = false;
        this.notDupla2 = false;
        this.notDupla3 = false;
        this.notTrip = false;
        this.notBingo = false;
        this.fez_linha1 = false;
        this.fez_linha2 = false;
        this.fez_linha3 = false;
        this.fez_cheia = false;
        for (var i = 0; i < 15; i++)
        {
            this.setNormal(i);
            this.curPatern[i] = false;
            this.num[i].color = UnityEngine.Color.black;
        }

        // A fresh mask stops all blinking.
        this.vm = new bool[15];
        return;
    }

    /// <summary>
    /// Runs after every mark, so a completed line has setFeito reapplied on each later call.
    /// </summary>
    public virtual void pisca()
    {
        int i;
        int marcados = 0;
        for (i = 0; i < 5; i++)
        {
            if (!this.curPatern[i]) continue;
            marcados++;
        }

        // Cells 0, 1, 2 and 3 marked gives marcados 4, so cell 4 is set to 255 and starts
        // blinking; the flag stops this from repeating.
        if (marcados == 4 && !this.piscando_l1)
        {
            this.piscando_l1 = true;
            for (i = 0; i < 5; i++)
            {
                if (this.curPatern[i])
                    continue;

                this.setPos(i);
                break;
            }
        }
        else if (marcados == 5)
        {
            for (i = 0; i < 5; i++)
                this.setFeito(i);

            this.fez_linha1 = true;
            // The notificou guard makes notifica run only on the first completion, not on each
            // later call.
            if (!this.notificou1)
                this.notifica();
        }

        marcados = 0;
        for (i = 0; i < 5; i++)
        {
            if (!this.curPatern[this.l2p[i]])
                continue;

            marcados++;
        }

        if (marcados == 4 && !this.piscando_l2)
        {
            this.piscando_l2 = true;
            for (i = 0; i < 5; i++)
            {
                if (this.curPatern[this.l2p[i]])
                    continue;

                this.setPos(this.l2p[i]);
                break;
            }
        }
        else if (marcados == 5)
        {
            for (i = 0; i < 5; i++)
                this.setFeito(this.l2p[i]);

            this.fez_linha2 = true;
            if (!this.notificou2)
                this.notifica();
        }

        marcados = 0;
        for (i = 0; i < 5; i++)
        {
            if (!this.curPatern[this.l3p[i]])
                continue;

            marcados++;
        }

        if (marcados == 4 && !this.piscando_l3)
        {
            this.piscando_l3 = true;
            for (i = 0; i < 5; i++)
            {
                if (this.curPatern[this.l3p[i]])
                    continue;

                this.setPos(this.l3p[i]);
                break;
            }
        }
        else if (marcados == 5)
        {
            for (i = 0; i < 5; i++)
                this.setFeito(this.l3p[i]);

            this.fez_linha3 = true;
            if (!this.notificou3)
                this.notifica();
        }

        return;
    }

    public virtual bool marcouCheia()
    {
        var cheia = false;

        // Matches only when all 15 cells are marked.
        if (Boo.Lang.Runtime.RuntimeServices.op_Equality(this.curPatern, this.fullPatern))
        {
            if (!this.notificou4)
            {
                this.notificou4 = true;
                this.notifica();
            }

            cheia = true;
        }

        return cheia;
    }

    public virtual bool marcouLinha_1()
    {
        return this.curPatern[0] && this.curPatern[1] && this.curPatern[2] && this.curPatern[3] && this.curPatern[4];
    }

    public virtual bool marcouLinha_2()
    {
        // Checks the same cells as l2p, straight from curPatern rather than the fez_linha flags.
        return this.curPatern[0] && this.curPatern[8] && this.curPatern[9] && this.curPatern[13] && this.curPatern[14];
    }

    public virtual bool marcouLinha_3()
    {
        // Checks the same cells as l3p.
        return this.curPatern[4] && this.curPatern[5] && this.curPatern[11] && this.curPatern[12] && this.curPatern[14];
    }

    public virtual void setNum(int pedra, int numero)
    {
        // check compares against this text, so numbers must be written in the same decimal form.
        this.num[pedra].text = numero + string.Empty;
    }

    public virtual void check(int n)
    {
        // check(7) looks for the text "7". Only the first matching cell is marked, and a number
        // shown on no cell changes nothing.
        var str = n + string.Empty;
        for (var i = 0; i < 15; i++)
        {
            if (this.num[i].text != str)
                continue;

            this.setMarcado(i);
            this.curPatern[i] = true;
            this.pisca();
            this.checkPremio();
            break;
        }

        return;
    }

    /// <summary>
    /// Tiers are tried from highest to lowest. Because piscando flags stay set after a line
    /// completes, a finished line also counts as having reached four.
    /// </summary>
    public virtual void checkPremio()
    {
        this.extraPrice = 0;
        if (this.fez_linha1 && this.fez_linha2 && this.piscando_l3
            && (this.curPatern[10] && this.curPatern[7] && !this.curPatern[6]
                || (!this.curPatern[10] && this.curPatern[7] && this.curPatern[6] || this.curPatern[10] && !this.curPatern[7] && this.curPatern[6])))
        {
            this.extraPrice = 30;
            this.meladoBingo = true;
        }
        else if (this.fez_linha1 && this.fez_linha2 && this.piscando_l3 || (this.fez_linha1 && this.fez_linha3 && this.piscando_l2 || this.fez_linha2 && this.fez_linha3 && this.piscando_l1))
            this.extraPrice = 10;
        else if (this.fez_linha1 && this.piscando_l2
            || (this.fez_linha1 && this.piscando_l3
                || (this.fez_linha2 && this.piscando_l1 || (this.fez_linha2 && this.piscando_l3 || (this.fez_linha3 && this.piscando_l1 || this.fez_linha3 && this.piscando_l2)))))
            this.extraPrice = 3;
        else if (this.piscando_l1 || this.piscando_l2 || this.piscando_l3)
            this.extraPrice = 1;

        // A full card starts the coin display, sets fez_cheia and turns every cell to state 2.
        if (Boo.Lang.Runtime.RuntimeServices.op_Equality(this.curPatern, this.fullPatern))
        {
            UnityEngine.MonoBehaviour.print("Cartela Cheia");
            this.StartCoroutine(this.showCoin(true));
            this.fez_cheia = true;
            for (var i = 0; i < 15; i++)
                this.setFeito(i);
        }

        if (this.fez_cheia)
            if (this.isAcumulado)
            {
                this.treslinha.Stop();
                this.acumulado.Play();
                this.pagouAcumulado = true;
                this.premio = this.valorAcumulado;
            }
            else
            {
                this.treslinha.Stop();
                this.bingo.Play();
                this.premio = this.premios[3];
            }
        else if (this.fez_linha1 && this.fez_linha2 && this.fez_linha3)
            this.premio = this.premios[2];
        else if (this.fez_linha1 && this.fez_linha2 || (this.fez_linha1 && this.fez_linha3 || this.fez_linha3 && this.fez_linha2))
            this.premio = this.premios[1];
        else if (this.fez_linha1 || this.fez_linha2 || this.fez_linha3)
            this.premio = this.premios[0];
        else
            this.premio = 0;
    }

    public virtual int valorExtra()
    {
        return this.extraPrice;
    }

    public virtual bool temExtra()
    {
        // saiExtra latches: once true it stays true until Reset.
        if (this.fez_linha1 && this.piscando_l2 || (this.fez_linha1 && this.piscando_l3
            || (this.fez_linha2 && this.piscando_l1
                || (this.fez_linha2 && this.piscando_l3 || (this.fez_linha3 && this.piscando_l1 || (this.fez_linha3 && this.piscando_l2 || this.meladoBingo))))))
            this.saiExtra = true;

        return this.saiExtra;
    }

    public virtual int Ganho()
    {
        return this.premio;
    }

    public virtual void setNormal(int pedra)
    {
        // Ctrl states set by these helpers are 0 normal, 1 from setMarcado, 2 from setFeito and
        // 255 from setPos.
        this.ctl[pedra].setState(0);
    }

    public virtual void setMarcado(int pedra)
    {
        this.ctl[pedra].setState(1);
        // A cell that gets marked stops blinking.
        this.vm[pedra] = false;
        this.num[pedra].color = UnityEngine.Color.white;
    }

    public virtual void setFeito(int pedra)
    {
        this.vm[pedra] = false;
        this.ctl[pedra].setState(2);
    }

    public virtual void setPos(int pedra)
    {
        // Adds the cell to the blink mask used by doPiscada.
        this.vm[pedra] = true;
        this.ctl[pedra].setState(255);
        this.num[pedra].color = UnityEngine.Color.white;
    }

    /// <summary>
    /// Each call plays "vermelho" or "amarelo" on layer 0 for every cell in vm and then flips the
    /// phase, so at a 0.3 s repeat a full cycle takes 0.6 s.
    /// </summary>
    public virtual void doPiscada()
    {
        if (!this.cvm)
        {
            for (var i = 0; i < 15; i++)
            {
                if (!this.vm[i])
                    continue;

                ((UnityEngine.Animator)this.ped[i].GetComponent(typeof(UnityEngine.Animator))).Play("vermelho", 0);
            }

            this.cvm = true;
        }
        else
        {
            for (var j = 0; j < 15; j++)
            {
                if (!this.vm[j])
                    continue;

                ((UnityEngine.Animator)this.ped[j].GetComponent(typeof(UnityEngine.Animator))).Play("amarelo", 0);
            }

            this.cvm = false;
        }

        return;
    }

    public virtual System.Collections.IEnumerator showCoin(bool bshow)
    {
        this.drop.SetActive(bshow);
        // isAcumulado is read once when the coroutine starts; a later change does not alter this
        // wait.
        if (this.isAcumulado)
            yield return new UnityEngine.WaitForSeconds(33f);
        else
            yield return new UnityEngine.WaitForSeconds(17f);
        
        this.drop.SetActive(false);
        
        yield break;
    }

    public virtual void Start()
    {
        this.drop.SetActive(false);
        for (var i = 0; i < 15; i++)
        {
            // GetComponent by type name returns null when the object has no Ctrl, and setState on
            // that cell would then fail.
            this.ctl[i] = this.ped[i].GetComponent("Ctrl") as Ctrl;
        }

        // The method is called by name, so renaming doPiscada stops the blinking.
        this.InvokeRepeating("doPiscada", 0f, 0.3f);
    }

    public virtual void Update()
    {
    }
}
