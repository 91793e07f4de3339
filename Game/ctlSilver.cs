/*
 * Drives one card cell. setState either stores a display state, which Update feeds every frame to
 * the Animator's "state" parameter, or, for BLINK, starts a 0.5 s timer that alternates the sprite
 * and text colors. Any non-BLINK state stops blinking and resets the sprite to white, while BLINK
 * leaves i_state unchanged.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ctlSilver : MonoBehaviour
{
    public const int NORMAL = 0;
    public const int MARCADO = 1;
    public const int FEITO = 2;
    public const int BLINK = 3;
    public const int POSITIVO = 255;

    public Animator anim;
    public int i_state;
    SpriteRenderer rend;
    Text txtblink;
    /// <summary>
    /// True while blinking; blink and sync do nothing otherwise.
    /// </summary>
    bool pisca;
    /// <summary>
    /// Phase of the blink toggle.
    /// </summary>
    bool vm;
    public virtual void setState(int state)
    {
        if (state != BLINK)
        {
            rend.color = Color.white;
            i_state = state;
            CancelInvoke("blink");
            pisca = false;
        }
        else
        {
            pisca = true;
            // A running blink is cancelled first, so calling BLINK twice keeps a single invoke.
            CancelInvoke("blink");
            InvokeRepeating("blink", 0f, 0.5f);
        }
    }
    /// <summary>
    /// Restarts the timer from its first phase so several cells blink in step.
    /// </summary>
    public virtual void sync()
    {
        if (pisca == true)
        {
            CancelInvoke("blink");
            InvokeRepeating("blink", 0f, 0.5f);
        }
    }

    void blink()
    {
        if (pisca == true)
            if (!vm)
            {
                vm = true;
                rend.color = Color.white;
                txtblink.color = Color.black;
            }
            else
            {
                rend.color = new Color32(220, 171, 61, 255);
                txtblink.color = Color.white;
                vm = false;
            }
    }

    public virtual void Start()
    {
        anim = (Animator)(GetComponent(typeof(Animator)));
        rend = (SpriteRenderer)(GetComponent(typeof(SpriteRenderer)));
        txtblink = (Text) (GetComponentInChildren(typeof(Text)));
    }

    public virtual void Update()
    {
        anim.SetInteger("state", i_state);
    }
}
