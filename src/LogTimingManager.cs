using UnityEngine;

/// <summary>
/// Real time of the current run for the progression event; StopTimer freezes it until the next
/// StartTimer.
/// </summary>
public class LogTimingManager : Singleton<LogTimingManager>
{
    private float _startTime;
    private float? _stopTime;

    public float TimePassed
    {
        get { return (_stopTime ?? Time.realtimeSinceStartup) - _startTime; }
    }

    public void StartTimer()
    {
        _startTime = Time.realtimeSinceStartup;
        _stopTime = null;
    }

    public void StopTimer()
    {
        if (_stopTime == null)
            _stopTime = Time.realtimeSinceStartup;
    }
}
