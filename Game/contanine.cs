/// <summary>
/// Static, so the value is shared by NineBals and SilverBall and survives scene objects being destroyed.
/// </summary>
[System.Serializable]
public class contanine : UnityEngine.MonoBehaviour
{
    [System.NonSerialized]
    public static int conta;
}
