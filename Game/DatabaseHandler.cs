using UnityEngine;

/// <summary>
/// Tells every active object of the scene that the credits were set, through its OnSetCredits method.
/// </summary>
public class DatabaseHandler : MonoBehaviour
{
    public class OnSetCreditsEvent
    {
        public int Value;
    }

    public void RaiseOnSetCredits(object sender, int credits)
    {
        OnSetCreditsEvent evt = new OnSetCreditsEvent();
        evt.Value = credits;
        foreach (var go in FindObjectsOfType<GameObject>())
        {
            go.SendMessage("OnSetCredits", evt, SendMessageOptions.DontRequireReceiver);
        }
    }
}
