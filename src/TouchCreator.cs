using UnityEngine;

/// <summary>
/// A settable touch, so mouse input can be handed on as a Touch.
/// </summary>
public class TouchCreator
{
    public TouchPhase phase;
    public Vector2 position;
    public Vector2 deltaPosition;
    public int fingerId;

    public Touch Create()
    {
        Touch touch = new Touch();
        touch.phase = phase;
        touch.position = position;
        touch.deltaPosition = deltaPosition;
        touch.fingerId = fingerId;
        return touch;
    }
}

public enum SwipeDirection
{
    None,
    Up,
    Down,
    Left,
    Right
}
