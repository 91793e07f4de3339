/// <summary>
/// Forwards i_state to the Animator's "state" integer every frame. cartelaFarao keeps one per cell
/// and sets it to 0, 1, 2 or 255 through setNormal, setMarcado, setFeito and setPos.
/// </summary>
[System.Serializable]
public class Ctrl : UnityEngine.MonoBehaviour
{
    public UnityEngine.Animator anim;
    public int i_state;

    public Ctrl()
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
