/*
 * Shows a short-lived "reach level N" message next to a locked game, then fades it away. Show
 * fills in the level, places and activates the panel, and starts HideProcess. HideProcess waits
 * showTime seconds, fades the CanvasGroup alpha to zero over hideTime seconds, and then
 * deactivates the panel.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIGameLockedMessage : MonoBehaviour
{

    private const string MESSAGE = "Atinja o nível #level para desbloquear esse jogo";

    [SerializeField]
    private float showTime;

    [SerializeField]
    private float hideTime;

    [SerializeField]
    private Text message;

    private bool initialized = false;

    private RectTransform rectTransform;
    private CanvasGroup canvasGroup;

    private Coroutine hideProcess;

    private void Initialize()
    {
        rectTransform = transform as RectTransform;
        canvasGroup = GetComponent<CanvasGroup>();
        initialized = true;
    }

    public void Show(int level, Vector2 position, bool leftPivot)
    {
        // Components are fetched lazily on the first Show rather than in Awake.
        if (!initialized) Initialize();

        // A second click restarts the timer, so an earlier fade cannot hide the new message.
        if (hideProcess != null)
            StopCoroutine(hideProcess);

        message.text = MESSAGE.Replace("#level", level.ToString());

        // Pivot on the left edge to grow rightward from the anchor, or on the right edge to grow
        // leftward.
        rectTransform.pivot = leftPivot ? new Vector3(0f, 0.5f) : new Vector3(1f, 0.5f);
        rectTransform.position = position;
        canvasGroup.alpha = 1f;
        // The object must be active before StartCoroutine, because Unity cannot start a coroutine
        // on an inactive object.
        gameObject.SetActive(true);
        hideProcess = StartCoroutine(HideProcess());
    }

    IEnumerator HideProcess()
    {
        yield return new WaitForSeconds(showTime);

        float hideSpeed = 1f / hideTime;

        // Example: with hideTime 0.5, i rises by 2 per second, so alpha goes from 1 to 0 in about
        // half a second.
        for (float i = 0f; i < 1f; i += hideSpeed * Time.deltaTime)
        {
            canvasGroup.alpha = Mathf.Lerp(1f, 0f, i);
            yield return null;
        }

        gameObject.SetActive(false);
        hideProcess = null;
    }

}
