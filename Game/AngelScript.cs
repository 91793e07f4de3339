/// <summary>
/// Pushes an integer state into the Animator's "state" parameter every frame. setState is a
/// coroutine, so callers must start it with StartCoroutine.
/// </summary>
[System.Serializable]
public class AngelScript : UnityEngine.MonoBehaviour
{
    public UnityEngine.Animator anim;
    public int i_state;

    public AngelScript()
    {
    }

    public virtual System.Collections.IEnumerator setState(int state)
    {
        this.i_state = state;
        if (state == 1)
        {
            yield return new UnityEngine.WaitForSeconds(2.251f);
            // Reverts to 0 only if no later call changed the state during the wait.
            if (this.i_state == 1)
                this.i_state = 0;
        }
        yield break;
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
