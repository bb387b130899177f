// Stand-in for Input.Touches' Tap: one detected tap.
using UnityEngine;

public class Tap
{
    /// <summary>The screen position of the tap.</summary>
    public Vector2 pos;

    public Tap(Vector2 pos)
    {
        this.pos = pos;
    }
}
