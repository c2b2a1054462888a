// Stand-in for the Unbiased Time plug-in (UnbiasedTime), which gives a clock that the player cannot
// move by changing the device's time. Here the machine's own clock is taken as that clock.
using System;
using UnityEngine;

public class UnbiasedTime : MonoBehaviour
{
    public DateTime Now()
    {
        return DateTime.Now;
    }

    // The plug-in keeps its clock's offset across the app's sessions here; the machine's clock has
    // no offset to keep.
    public void SessionStart()
    {
    }

    public void SessionEnd()
    {
    }
}
