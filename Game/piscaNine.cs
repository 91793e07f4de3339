/*
 * Blinks this GameObject's own Text between "Bola Extra" and empty every 0.3 seconds, starting two
 * seconds after Start, by reading the current text.
 */
using System;

[Serializable()]
public class piscaNine : UnityEngine.MonoBehaviour
{
    public UnityEngine.UI.Text flashingText;
    
    
    public virtual  void  blink (){
        // The text stays as it is while it reads "Aposta". Any other value, not only empty,
        // becomes "Bola Extra".
        if ((flashingText.text != "Aposta")) {
            if ((flashingText.text == "Bola Extra")) {
                flashingText.text = System.String.Empty;
            }
            else {
                flashingText.text = "Bola Extra";
            }
        }
    }
    
    public virtual  void  Start (){
        flashingText = (this.GetComponent(typeof(UnityEngine.UI.Text)) as UnityEngine.UI.Text);
        InvokeRepeating("blink", 2, 0.3f);
    }
    
    public virtual  void  Update (){
    }
    
    public virtual  void  Main (){
    }
}
