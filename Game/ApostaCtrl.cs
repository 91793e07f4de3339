/// <summary>
/// Copies i_state, set through setState, into the Animator's "state" integer every frame; Start
/// must run first to fetch the Animator.
/// </summary>
[System.Serializable]
public class ApostaCtrl : UnityEngine.MonoBehaviour
{
    public UnityEngine.Animator anim;
    public int i_state;

    public ApostaCtrl()
    {
    }

    public virtual void setState(int state)
    {
        this.i_state = state;
    }

    public virtual void Start()
    {
        this.anim = (UnityEngine.Animator)this.GetComponent(typeof(UnityEngine.Animator));
    }

    public virtual void Update()
    {
        this.anim.SetInteger("state", this.i_state);
    }
}
