/// <summary>
/// Each frame, colors this object's UI Text gold when the text contains "Gr" and pale cream
/// otherwise, so the color follows text changes without any callback.
/// </summary>
[System.Serializable]
public class CorFarao : UnityEngine.MonoBehaviour
{
    public CorFarao()
    {
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        if (((UnityEngine.UI.Text)this.GetComponent(typeof(UnityEngine.UI.Text))).text.Contains("Gr")) ((UnityEngine.UI.Text)this.GetComponent(typeof(UnityEngine.UI.Text))).color = new UnityEngine.Color32(0xfe, 0xcb, 0, 0xff);
        else ((UnityEngine.UI.Text)this.GetComponent(typeof(UnityEngine.UI.Text))).color = new UnityEngine.Color32(0xef, 0xe1, 0xbe, 0xff);
    }
}
