/*
 * Switches lane objects through their setState component: the mid lane, every center lane, or both
 * at once with the same value.
 */
using UnityEngine;

public class lanesController : MonoBehaviour
{
    public setState midLane;
    public setState[] centerLanes;

    public void deactivateBoth(bool value)
    {
        activateMidlane(value);
        activateCenterLanes(value);
    }

    public void activateMidlane(bool value)
    {
        midLane.state(value);
    }

    public void activateCenterLanes(bool value)
    {
        for (int i = 0; i < centerLanes.Length; i++)
        {
            centerLanes[i].state(value);
        }
    }
}
