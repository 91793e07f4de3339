/*
 * Moves one numbered ball in a UI rect. It starts at StartPosition, first moves vertically to
 * EndPosition's height while keeping its start x, then moves horizontally to EndPosition. It moves
 * Speed units per second and raises OnAnimationEnd when done. Setting Number also swaps the
 * sprite.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Gameplay 
{
    public class Ball : MonoBehaviour
    {
        [SerializeField] List<Sprite> sprites; //There should be sprites from 1 to 75.

        int number;
        RectTransform rectTransform;
        Image image;
        Coroutine animationCoroutine;

        public int Number
        {
            get { return number; }
            set
            {
                number = value;
                // Numbers are 1-based: number 1 uses sprites[0], and number 75 uses sprites[74].
                image.sprite = sprites[number - 1];
            }
        }
        public Vector2 StartPosition { get; set; }
        public Vector2 EndPosition { get; set; }
        public float Speed { get; set; }
        public event Action<Ball> OnAnimationEnd;

        void Awake() 
        {
            rectTransform = transform as RectTransform;
            image = GetComponent<Image>();
        }

        public void RunAnimation()
        {
            // A second call while the ball is moving is ignored. The field is cleared only after
            // the end event has been raised.
            if (animationCoroutine != null)
            {
                return;
            }

            animationCoroutine = StartCoroutine(AnimationProcess());
        }

        IEnumerator AnimationProcess()
        {
            rectTransform.anchoredPosition = StartPosition;

            Vector2 endPosition = EndPosition;
            endPosition.x = StartPosition.x;
            yield return StartCoroutine(MoveTo(endPosition));

            endPosition = EndPosition;
            yield return StartCoroutine(MoveTo(endPosition));

            if (OnAnimationEnd != null)
            {
                OnAnimationEnd(this);
            }

            animationCoroutine = null;
        }

        IEnumerator MoveTo(Vector2 endPosition)
        {
            // MoveTowards lands exactly on the target, so exact equality ends the loop. Speed must
            // be positive or the ball never arrives. The wait comes before the step, so movement
            // starts on the next frame.
            while (rectTransform.anchoredPosition != endPosition)
            {
                yield return null;
                rectTransform.anchoredPosition = Vector2.MoveTowards(rectTransform.anchoredPosition, endPosition, Time.deltaTime * Speed);
            }
        }
    }
}
