[System.Serializable]
public class CorFarao : UnityEngine.MonoBehaviour
{
    public CorFarao()
    {
    }

    public virtual void Start()
    {
    }

    /// <summary>
    /// Text containing "Gr" is drawn gold, anything else cream; rechecked every frame as the text
    /// changes.
    /// </summary>
    public virtual void Update()
    {
        if (((UnityEngine.UI.Text)this.GetComponent(typeof(UnityEngine.UI.Text))).text.Contains("Gr")) ((UnityEngine.UI.Graphic)(UnityEngine.UI.Text)this.GetComponent(typeof(UnityEngine.UI.Text))).color = (UnityEngine.Color)new UnityEngine.Color32((byte)0xfe, (byte)0xcb, (byte)0, (byte)0xff);
        else ((UnityEngine.UI.Graphic)(UnityEngine.UI.Text)this.GetComponent(typeof(UnityEngine.UI.Text))).color = (UnityEngine.Color)new UnityEngine.Color32((byte)0xef, (byte)0xe1, (byte)0xbe, (byte)0xff);
    }
}
