/*
 * Records where the left button went down and, on the first frame it is no longer held, compares
 * only the horizontal distance to that point. It then raises the matching static event, which
 * every subscriber hears.
 */
using UnityEngine;

/// <summary>
/// Raises OnSwipeLeft or OnSwipeRight when a horizontal drag of the mouse or finger is released.
/// </summary>
public class SwipeDetector : MonoBehaviour
{
    private const float MIN_SWIPE_DISTANCE = 50f;

    public delegate void SwipeLeft();
    public delegate void SwipeRight();

    public static event SwipeLeft OnSwipeLeft;
    public static event SwipeRight OnSwipeRight;

    private Vector3 startPosition;
    private bool swiping;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            startPosition = Input.mousePosition;
            swiping = true;
        }
        else if (swiping && !Input.GetMouseButton(0))
        {
            swiping = false;
            // Screen pixels, release minus press: pressing at x 300 and releasing at 240 gives
            // -60, a left swipe. A 40-pixel move raises nothing.
            float distance = Input.mousePosition.x - startPosition.x;

            if (distance <= -MIN_SWIPE_DISTANCE)
            {
                if (OnSwipeLeft != null) OnSwipeLeft();
            }
            else if (distance >= MIN_SWIPE_DISTANCE)
            {
                if (OnSwipeRight != null) OnSwipeRight();
            }
        }
    }
}
