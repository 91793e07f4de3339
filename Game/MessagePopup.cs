/*
 * A popup with two text labels that its setters write to directly, used for short messages.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessagePopup : Popup
{
    [SerializeField]
    private Text topMessageText;
    [SerializeField]
    private Text bottomMessageText;

    public string TopMessage
    {
        set
        {
            topMessageText.text = value;
        }
    }

    public string BottomMessage
    {
        set
        {
            bottomMessageText.text = value;
        }
    }
}
