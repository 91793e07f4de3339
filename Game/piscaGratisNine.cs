/*
 * Makes flashingText blink. From two seconds after Start, blink runs every 0.3 seconds and
 * alternates between empty text and the "Bola Extra Grátis!" message, with bv recording which one
 * is due next.
 */
using System;

[Serializable()]
public class PiscaGratisNine : UnityEngine.MonoBehaviour
{
    public UnityEngine.UI.Text flashingText;
    private bool bv;
    
    
    public virtual  void  blink (){
        if ((!bv)) {
            flashingText.text = System.String.Empty;
            bv = true;
        }
        else {
            flashingText.text = "Bola Extra Grátis!";
            bv = false;
        }
    }
    
    public virtual  void  Start (){
        InvokeRepeating("blink", 2, 0.3f);
    }
    
    public virtual  void  Update (){
    }
    
    public virtual  void  Main (){
    }
}
