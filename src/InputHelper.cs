/*
 * Builds the touch list for the current frame from the real touches, plus one synthetic touch made
 * from the left mouse button. A static TouchCreator keeps the mouse touch between calls, so Moved
 * and Ended can measure movement from the previous call. It is dropped whenever the button is not
 * held, so the next press starts fresh.
 */
using System.Collections.Generic;
using UnityEngine;

public static class InputHelper {
    private static TouchCreator lastFakeTouch;

    public static List<Touch> GetTouches() {
        List<Touch> list = new List<Touch>();
        list.AddRange(Input.touches);
        if (lastFakeTouch == null) {
            lastFakeTouch = new TouchCreator();
        }
        // A press resets the delta to zero and records where the synthetic touch starts.
        if (Input.GetMouseButtonDown(0)) {
            lastFakeTouch.phase = TouchPhase.Began;
            lastFakeTouch.deltaPosition = new Vector2(0f, 0f);
            lastFakeTouch.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            lastFakeTouch.fingerId = 0;
        }
        else if (Input.GetMouseButtonUp(0)) {
            lastFakeTouch.phase = TouchPhase.Ended;
            Vector2 position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            // The delta is measured from the position stored on the previous call, e.g. (100,200)
            // then (130,180) gives (30,-20).
            lastFakeTouch.deltaPosition = position - lastFakeTouch.position;
            lastFakeTouch.position = position;
            lastFakeTouch.fingerId = 0;
        }
        else if (Input.GetMouseButton(0)) {
            lastFakeTouch.phase = TouchPhase.Moved;
            Vector2 position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            lastFakeTouch.deltaPosition = position - lastFakeTouch.position;
            lastFakeTouch.position = position;
            lastFakeTouch.fingerId = 0;
        }
        else {
            // With no button activity the synthetic touch is discarded and nothing is appended
            // below.
            lastFakeTouch = null;
        }
        if (lastFakeTouch != null) {
            list.Add(lastFakeTouch.Create());
        }
        return list;
    }
}
