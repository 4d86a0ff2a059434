/*
 * Reads touches each frame and tracks one gesture at a time. Began starts a SwipeAction and
 * raycasts for a car to press. Moved measures from the start point and raises OnSwipeTrue once per
 * touch. Ended or Canceled releases the pressed car. Press and swipe are independent, so a swipe
 * that begins on a car does both.
 */
using UnityEngine;

/// <summary>
/// Turns touches into car presses and swipes. A press that begins on a car goes to that car.
/// </summary>
public class InputController : MonoBehaviour
{
    public delegate void swipe();
    public static swipe OnSwipeTrue;

    public float minSwipeDistance = 100f;
    public SwipeAction currentSwipe;

    CarMovement pressedCar;
    bool swiped;

    void Update()
    {
        foreach (Touch touch in InputHelper.GetTouches())
        {
            if (touch.phase == TouchPhase.Began)
            {
                currentSwipe = new SwipeAction();
                currentSwipe.startPosition = touch.position;
                currentSwipe.startTime = Time.time;
                swiped = false;

                RaycastHit hit;
                if (Physics.Raycast(Camera.main.ScreenPointToRay(touch.position), out hit))
                {
                    // Only a CarMovement on the hit collider's own object is pressed.
                    pressedCar = hit.collider.GetComponent<CarMovement>();
                    if (pressedCar)
                    {
                        pressedCar.OnMouseDownUpdate();
                    }
                }
            }
            else if (touch.phase == TouchPhase.Moved)
            {
                currentSwipe.endPosition = touch.position;
                currentSwipe.rawDirection = touch.position - currentSwipe.startPosition;
                currentSwipe.distance = currentSwipe.rawDirection.magnitude;
                // longestDistance keeps the farthest point reached, even if the finger comes back.
                if (currentSwipe.distance > currentSwipe.longestDistance)
                {
                    currentSwipe.longestDistance = currentSwipe.distance;
                }
                // Fires at the first move reaching the threshold: from (100, 100), a move to (100,
                // 220) is 120 pixels, at least 100, and gives Up.
                if (!swiped && currentSwipe.distance >= minSwipeDistance)
                {
                    swiped = true;
                    currentSwipe.endTime = Time.time;
                    currentSwipe.duration = currentSwipe.endTime - currentSwipe.startTime;
                    currentSwipe.direction = getDirection(currentSwipe.rawDirection);
                    Debug.Log(currentSwipe);
                    if (OnSwipeTrue != null)
                    {
                        OnSwipeTrue();
                    }
                }
            }
            else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                if (pressedCar)
                {
                    pressedCar.OnMouseUpUpdate();
                }
                pressedCar = null;
            }
        }
    }

    SwipeDirection getDirection(Vector2 delta)
    {
        // Ties go to the vertical axis: a delta of (50, 50) returns Up.
        if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
        {
            return delta.x > 0 ? SwipeDirection.Right : SwipeDirection.Left;
        }
        return delta.y > 0 ? SwipeDirection.Up : SwipeDirection.Down;
    }
}
