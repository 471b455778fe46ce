/*
 * Pairs an ID with a coroutine so it can be found by that ID and stopped.
 */
using System.Collections;

public class DetectionTracker
{
    public int trackerID;
    public IEnumerator trackerCoroutine;

    public DetectionTracker(int id, IEnumerator coroutine)
    {
        trackerID = id;
        trackerCoroutine = coroutine;
    }

    public bool Equal (int id)
    {
        return id == trackerID;
    }
}
