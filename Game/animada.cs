/*
 * Moves the object around the myPath waypoints in a loop, in x and y only. Update starts at
 * waypoint 0 once anim is set and the path is not empty. It then steps toward pos each frame and
 * moves pos on to the next waypoint, wrapping to the first after the last. setCor passes its value
 * to the animator's state integer.
 */
using System;

[Serializable()]
public class animada : UnityEngine.MonoBehaviour
{
    public UnityEngine.Transform[] myPath;
    
    public bool terminou;
    
    public int curPath;
    
    public UnityEngine.Transform pos;
    
    public float speed;
    
    public UnityEngine.GameObject pfinal;
    
    public bool moveu;
    
    public bool girar;
    
    public UnityEngine.Animator anim;
    
    private int cor;
    
    public bool esquerda;
    
    public bool iniciou;
    
    /// <summary>
    /// Speed is in world units per second because Update scales it by Time.deltaTime.
    /// </summary>
    public  animada (){
        speed = 30f;
    }
    
    public virtual  void  setCor ( int c  ){
        cor = c;
        anim.SetInteger("state", c);
    }
    
    public virtual  void  Start (){
    }
    
    public virtual  void  Update (){
        // This runs only once, since iniciou stays true afterwards and later frames keep the
        // current waypoint.
        if (anim!=null && (!iniciou) && myPath.Length > 0) {
            iniciou = true;
            curPath = 0;
            pos = myPath[0];
        }
        if (girar) {
            // Spins 9 degrees clockwise about z every frame, so the spin rate follows the frame
            // rate.
            transform.Rotate(0, 0, -9);
        }
        // Vector2.MoveTowards drops z, so z becomes 0 while moving and only x and y are compared;
        // at speed 30 and 60 fps each step is 0.5 units.
        if ((UnityEngine.Vector2)transform.position != (UnityEngine.Vector2)pos.position) {
            transform.position = UnityEngine.Vector2.MoveTowards(transform.position, pos.position, UnityEngine.Time.deltaTime * speed);
        }
        else if ((UnityEngine.Vector2)transform.position == (UnityEngine.Vector2)pos.position) {
            // For example, with three waypoints, reaching index 2 makes 3 < 3 false, so pos goes
            // back to index 0.
            if ((curPath + 1) < myPath.Length && iniciou) {
                curPath++;
                pos = myPath[curPath];
            }
            else {
                curPath = 0;
                pos = myPath[curPath];
            }
        }
    }
    
    public virtual  void  Main (){
    }
}
