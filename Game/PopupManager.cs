/*
 * Decides when popups appear and controls a shared background shadow. Popups registered for Now
 * are shown at once. Popups registered for OnGameFinish are queued and shown one at a time,
 * highest priority first, after RaffleManager reports the game finished. When the gain is nonzero,
 * the queue waits for OnSetCredits instead. shadowRequest counts the shown popups that still need
 * the shadow.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PopupManager : MonoBehaviour
{
    public enum TimeToShow { Now, OnGameFinish }

    [SerializeField]
    private GameObject shadow;
    private int shadowRequest;
    private List<Popup> popupsToOpen = new List<Popup>();
    private bool waitingSetCredits;

    /// <summary>
    /// Waits one frame before looking up RaffleManager.Instance; if it is still null then,
    /// game-finish events are never received.
    /// </summary>
    private IEnumerator Start()
    {
        yield return null;
        if (RaffleManager.Instance != null)
        {
            RaffleManager.Instance.OnGameFinished += RaffleManager_OnGameFinished;
        }
    }

    private void OnDestroy()
    {
        if (RaffleManager.Instance != null)
        {
            RaffleManager.Instance.OnGameFinished -= RaffleManager_OnGameFinished;
        }
    }

    private void RaffleManager_OnGameFinished(int gain)
    {
        if (gain == 0)
        {
            TryToShowNextOnGameFinishPopup();
        }
        else
        {
            waitingSetCredits = true;
        }
    }

    /// <summary>
    /// Acts only once per nonzero game finish, because the waitingSetCredits flag is cleared after
    /// use.
    /// </summary>
    private void OnSetCredits(DatabaseHandler.OnSetCreditsEvent evt)
    {
        if (!waitingSetCredits) return;
        TryToShowNextOnGameFinishPopup();
        waitingSetCredits = false;
    }

    private void TryToShowNextOnGameFinishPopup()
    {
        if (popupsToOpen.Count == 0)
        {
            return;
        }

        // Re-sorted on every call, so popups queued while others are showing still come out in
        // priority order.
        popupsToOpen = popupsToOpen.OrderByDescending(p => p.Priority
                                                      ).ToList();
        ShowNextOnGameFinishPopup();
    }

    private void ShowNextOnGameFinishPopup()
    {
        Popup popup = popupsToOpen[0];
        popupsToOpen.RemoveAt(0);
        ShowShadow();
        popup.Show();
        // The last popup drops the shadow as soon as it starts hiding. Earlier ones wait for
        // OnHidden, so the next popup appears only after the previous one has animated out.
        if (popupsToOpen.Count == 0)
        {
            popup.OnHide += OnGameFinishPopup_OnHide;
        }
        else
        {
            popup.OnHidden += OnGameFinishPopup_OnHidden;
        }
    }

    private void OnGameFinishPopup_OnHide(Popup popup)
    {
        popup.OnHide -= OnGameFinishPopup_OnHide;
        HideShadow();
    }

    private void OnGameFinishPopup_OnHidden(Popup popup)
    {
        popup.OnHidden -= OnGameFinishPopup_OnHidden;
        HideShadow();
        TryToShowNextOnGameFinishPopup();
    }

    public bool IsRegisteredToShow(Popup popup, TimeToShow timeToShow)
    {
        if (timeToShow == TimeToShow.Now)
        {
            return popup.Visible;
        }
        // For OnGameFinish this checks queue membership only. A popup already taken from the queue
        // and shown reports false.
        return popupsToOpen.Contains(popup);
    }

    public void RegisterToShow(Popup popup, TimeToShow timeToShow)
    {
        if (timeToShow == TimeToShow.Now)
        {
            ShowShadow();
            popup.Show();
            popup.OnHide += NowPopup_OnHide;
        }
        else
        {
            // Add does not check for duplicates, so registering twice queues the popup twice, and
            // Remove drops only one entry.
            popupsToOpen.Add(popup);
        }
    }

    public void UnregisterToShow(Popup popup, TimeToShow timeToShow)
    {
        if (timeToShow == TimeToShow.Now)
        {
            popup.Hide();
        }
        else
        {
            popupsToOpen.Remove(popup);
        }
    }

    private void NowPopup_OnHide(Popup popup)
    {
        popup.OnHide -= NowPopup_OnHide;
        HideShadow();
    }

    /// <summary>
    /// e.g. a Now popup over a game-finish popup raises the count to 2; closing one brings it to 1
    /// and the shadow stays on.
    /// </summary>
    private void ShowShadow()
    {
        shadowRequest++;
        if (shadowRequest > 0)
        {
            shadow.SetActive(true);
        }
    }

    private void HideShadow()
    {
        shadowRequest--;
        if (shadowRequest == 0)
        {
            shadow.SetActive(false);
        }
    }
}
