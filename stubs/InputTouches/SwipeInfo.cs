// Stand-in for Input.Touches' SwipeInfo: one detected swipe.
using System;
using UnityEngine;

public class SwipeInfo
{
    /// <summary>The drag's direction from the press point, as a unit vector.</summary>
    public Vector2 direction;

    public SwipeInfo(Vector2 start, Vector2 end)
    {
        float dx = end.x - start.x, dy = end.y - start.y;
        float length = (float)Math.Sqrt(dx * dx + dy * dy);
        direction = length > 0f ? new Vector2(dx / length, dy / length) : new Vector2(0f, 0f);
    }
}
