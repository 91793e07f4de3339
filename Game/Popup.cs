/*
 * Base popup that slides its content between a stored shown position and a serialized hidden
 * position using iTween. It reports progress through events: OnHide fires immediately when hiding
 * starts. OnShown or OnHidden fires half the animation time later. Registration calls are
 * forwarded to the assigned PopupManager.
 */
using System;
using System.Collections;
using UnityEngine;

public class Popup : MonoBehaviour
{
    public event Action<Popup> OnShown;
    public event Action<Popup> OnHide;
    public event Action<Popup> OnHidden;

    /// <summary>
    /// Higher values are shown first when PopupManager orders its game-finish queue.
    /// </summary>
    [SerializeField]
    private int priority;
    [SerializeField]
    private PopupManager popupManager;
    [SerializeField]
    private GameObject content;
    [SerializeField]
    private float animationTime;
    [SerializeField]
    private Vector3 hidePosition;
    private Vector3 showPosition;
    private bool visible;

    public bool Visible
    {
        get { return visible; }
    }

    public int Priority
    {
        get { return priority; }
    }

    /// <summary>
    /// Records the content's starting local position as the shown position, so subclasses that
    /// override Awake must call base.Awake.
    /// </summary>
    protected virtual void Awake()
    {
        showPosition = content.transform.localPosition;
    }

    public bool IsRegisteredToShow(PopupManager.TimeToShow timeToShow)
    {
        return popupManager.IsRegisteredToShow(this, timeToShow);
    }

    public void RegisterToShow(PopupManager.TimeToShow timeToShow = PopupManager.TimeToShow.Now)
    {
        popupManager.RegisterToShow(this, timeToShow);
    }

    public void UnregisterToShow(PopupManager.TimeToShow timeToShow)
    {
        popupManager.UnregisterToShow(this, timeToShow);
    }

    /// <summary>
    /// Content is placed at the hidden position first so the animation always starts from off
    /// screen.
    /// </summary>
    public virtual void Show()
    {
        visible = true;
        content.transform.localPosition = hidePosition;
        StartAnimation(showPosition);
        content.SetActive(true);
    }

    /// <summary>
    /// OnHide is raised before the animation finishes, while the content is still active.
    /// </summary>
    public virtual void Hide()
    {
        visible = false;
        content.transform.localPosition = showPosition;
        StartAnimation(hidePosition);
        if (OnHide != null) OnHide(this);
    }

    private void StartAnimation(Vector3 toPosition)
    {
        iTween.MoveTo(
            content,
            iTween.Hash(
                "position", toPosition,
                "time", animationTime,
                "easetype", iTween.EaseType.easeOutExpo,
                "isLocal", true
            )
        );
        StartCoroutine(HandleAnimationTime());
    }

    /// <summary>
    /// Waits only half the animation time; `visible` is checked at that moment, so a Show or Hide
    /// in between decides which event fires.
    /// </summary>
    private IEnumerator HandleAnimationTime()
    {
        yield return new WaitForSeconds(animationTime * 0.5f);
        if (visible)
        {
            if (OnShown != null) OnShown(this);
        }
        else
        {
            content.SetActive(false);
            if (OnHidden != null) OnHidden(this);
        }
    }
}
