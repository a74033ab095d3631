using UnityEngine;

/// <summary>
/// A wait of waitSeconds on the system clock. The end time is saved under clockKey, so a running
/// wait goes on across restarts; once it has passed the clock stops and raises OnFinishWait once.
/// </summary>
public class ClockManager : MonoBehaviour
{
    [Header("Clock")]
    public string clockKey = "ClockEndTime";
    public int waitSeconds = 3600;

    public event EventManager.NoParametersDelegate OnRestart;
    public event EventManager.NoParametersDelegate OnFinishWait;

    // UTC ticks of the end of the wait; 0 when the clock is stopped.
    private long endTicks;

    void Awake()
    {
        endTicks = System.Convert.ToInt64(SerializationManager.ReadFileObject(clockKey, 0L));
    }

    void Update()
    {
        if (endTicks != 0 && System.DateTime.UtcNow.Ticks >= endTicks)
        {
            SaveEnd(0);
            if (OnFinishWait != null) OnFinishWait();
        }
    }

    public void RestartTime()
    {
        SaveEnd(System.DateTime.UtcNow.AddSeconds(waitSeconds).Ticks);
        if (OnRestart != null) OnRestart();
    }

    /// <summary>
    /// The time left as "mm:ss" (minutes may pass 59), or "hh:mm:ss" when withHours is true.
    /// </summary>
    public string GetCurrentTime(bool withHours)
    {
        System.TimeSpan left = System.TimeSpan.FromSeconds(GetTimeLeftTotalSeconds());
        if (withHours)
            return ((int)left.TotalHours).ToString("00") + ":" + left.Minutes.ToString("00") + ":" + left.Seconds.ToString("00");
        return ((int)left.TotalMinutes).ToString("00") + ":" + left.Seconds.ToString("00");
    }

    /// <summary>
    /// Whole seconds left of the wait, 0 when the clock is stopped.
    /// </summary>
    public int GetTimeLeftTotalSeconds()
    {
        if (endTicks == 0)
            return 0;
        double left = System.TimeSpan.FromTicks(endTicks - System.DateTime.UtcNow.Ticks).TotalSeconds;
        return left > 0 ? (int)System.Math.Ceiling(left) : 0;
    }

    void SaveEnd(long ticks)
    {
        endTicks = ticks;
        SerializationManager.SaveFile(clockKey, ticks);
    }
}
