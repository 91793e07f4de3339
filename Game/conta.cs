/// <summary>
/// Holds two shared static integers, credito and kv, which Unity does not serialize; the component
/// does nothing else.
/// </summary>
[System.Serializable]
public class conta : UnityEngine.MonoBehaviour
{
    [System.NonSerialized]
    public static int credito;
    [System.NonSerialized]
    public static int kv;

    public conta()
    {
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }
}
