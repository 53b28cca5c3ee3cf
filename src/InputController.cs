using System;
using System.Collections.Generic;
using Lean;
using UnityEngine;

/// <summary>
/// Turns fingers into game controls: on the left half of the screen a swipe up or down and its
/// release; on the right half the attack drag and its release.
/// </summary>
public class InputController : SingletonNotPersistent<InputController>
{
    public enum LeftControlType
    {
        Up,
        Down
    }

    /// <summary>
    /// Vertical distance in pixels that makes a swipe.
    /// </summary>
    public float SwipeDistance = 50f;

    public Action<LeftControlType> OnLeftControlChanged = delegate { };
    public Action<bool> OnControlRelease = delegate { };
    public Action<LeanFinger> OnFingerAttackDrag = delegate { };
    public Action OnFingerAttackRelease = delegate { };

    /// <summary>
    /// Left fingers that already swiped: one swipe per touch.
    /// </summary>
    private readonly HashSet<int> _swipedFingers = new HashSet<int>();

    private void OnEnable()
    {
        LeanTouch.OnFingerSet += OnFingerSet;
        LeanTouch.OnFingerUp += OnFingerUp;
    }

    private void OnDisable()
    {
        LeanTouch.OnFingerSet -= OnFingerSet;
        LeanTouch.OnFingerUp -= OnFingerUp;
    }

    private static bool IsLeft(LeanFinger finger)
    {
        return finger.StartScreenPosition.x < Screen.width / 2f;
    }

    private void OnFingerSet(LeanFinger finger)
    {
        if (!IsLeft(finger))
        {
            OnFingerAttackDrag(finger);
            return;
        }

        float swipe = finger.ScreenPosition.y - finger.StartScreenPosition.y;
        if (_swipedFingers.Contains(finger.Index) || Mathf.Abs(swipe) < SwipeDistance)
            return;

        _swipedFingers.Add(finger.Index);
        OnLeftControlChanged(swipe > 0 ? LeftControlType.Up : LeftControlType.Down);
    }

    private void OnFingerUp(LeanFinger finger)
    {
        if (!IsLeft(finger))
        {
            OnFingerAttackRelease();
            return;
        }

        _swipedFingers.Remove(finger.Index);
        OnControlRelease(false);
    }
}
