// Stand-in for Input.Touches' IT_Gesture: detects a swipe and a tap from the stand-in UnityEngine.Input each frame.
using System;
using UnityEngine;

/// <summary>
/// Each frame (Engine.PreUpdate) the mouse button 0 state is read. A press whose drag passes
/// the threshold raises onSwipeE once, while still held; a press released before that raises
/// onMultiTapE at the release position.
/// </summary>
public static class IT_Gesture
{
    public static event Action<SwipeInfo> onSwipeE;
    public static event Action<Tap> onMultiTapE;

    /// <summary>How far a drag must move to be a swipe, as a part of Screen.width.</summary>
    const float SwipeThresholdOfWidth = 0.05f;

    static bool pressing;
    static bool swiped;
    static Vector2 startPos;

    static IT_Gesture()
    {
        Engine.PreUpdate += Detect;
        // A fresh world has none of the old subscribers and no press under way.
        Engine.Resetting += () =>
        {
            onSwipeE = null;
            onMultiTapE = null;
            pressing = false;
            swiped = false;
        };
    }

    static void Detect()
    {
        Vector2 pos = Input.mousePosition;

        if (Input.GetMouseButtonDown(0))
        {
            pressing = true;
            swiped = false;
            startPos = pos;
        }

        if (!pressing)
            return;

        float dx = pos.x - startPos.x, dy = pos.y - startPos.y;
        float threshold = Math.Max(1f, Screen.width * SwipeThresholdOfWidth);
        if (!swiped && dx * dx + dy * dy > threshold * threshold)
        {
            swiped = true;
            if (onSwipeE != null)
                onSwipeE(new SwipeInfo(startPos, pos));
        }

        if (Input.GetMouseButtonUp(0) || !Input.GetMouseButton(0))
        {
            pressing = false;
            if (!swiped && onMultiTapE != null)
                onMultiTapE(new Tap(pos));
        }
    }
}
