using UnityEngine;

/// <summary>
/// Game time over UnityEngine.Time, with pause and slow motion. Pause stops game time (time scale
/// 0) and Resume brings back the scale that was running before it, so a pause in the middle of a
/// slow-motion shot resumes in slow motion. While paused, SlowTime and NormalTime only change the
/// scale that Resume will bring back.
/// </summary>
public static class TimeHelper
{
    /// <summary>
    /// The longest frame that CheckDeltaTime reports, so a stall (loading, the app coming back
    /// from the background) does not make eased motion jump.
    /// </summary>
    private const float MAX_CHECK_DELTA_TIME = 0.1f;

    private static float m_ResumeTimeScale = 1f;

    /// <summary>
    /// Game time in seconds: scaled, so it stands still while paused and runs slow in slow motion.
    /// </summary>
    public static float time
    {
        get { return Time.time; }
    }

    /// <summary>
    /// Real time since start, unaffected by pause and slow motion.
    /// </summary>
    public static float realtimeSinceStartup
    {
        get { return Time.realtimeSinceStartup; }
    }

    /// <summary>
    /// The current time scale: 0 while paused, below 1 in slow motion, 1 otherwise.
    /// </summary>
    public static float timeScale
    {
        get { return Time.timeScale; }
    }

    /// <summary>
    /// Game time of this frame: 0 while paused, shortened in slow motion. For motion in the world.
    /// </summary>
    public static float updateDeltaTime
    {
        get { return Time.deltaTime; }
    }

    /// <summary>
    /// Real time of this frame, held to at most MAX_CHECK_DELTA_TIME. For camera, sound and screen
    /// effects that keep their own pace through slow motion and pause.
    /// </summary>
    public static float CheckDeltaTime
    {
        get { return Mathf.Min(Time.unscaledDeltaTime, MAX_CHECK_DELTA_TIME); }
    }

    /// <summary>
    /// Game time passed since startTime, a value read earlier from TimeHelper.time.
    /// </summary>
    public static float DurationTime(float startTime)
    {
        return Time.time - startTime;
    }

    /// <summary>
    /// Stops game time. A second Pause keeps the scale saved by the first.
    /// </summary>
    public static void Pause()
    {
        if (Time.timeScale > 0f)
        {
            m_ResumeTimeScale = Time.timeScale;
        }
        Time.timeScale = 0f;
    }

    /// <summary>
    /// Starts game time again at the scale it had before Pause.
    /// </summary>
    public static void Resume()
    {
        Time.timeScale = m_ResumeTimeScale > 0f ? m_ResumeTimeScale : 1f;
    }

    /// <summary>
    /// Slow motion: game time runs at timePower (clamped to 0..1, so it never speeds up).
    /// </summary>
    public static void SlowTime(float timePower)
    {
        SetTimeScale(Mathf.Clamp01(timePower));
    }

    /// <summary>
    /// Ends slow motion: game time runs at normal speed.
    /// </summary>
    public static void NormalTime()
    {
        SetTimeScale(1f);
    }

    private static void SetTimeScale(float scale)
    {
        // While paused, the new scale waits for Resume.
        if (Time.timeScale <= 0f)
        {
            m_ResumeTimeScale = scale;
        }
        else
        {
            Time.timeScale = scale;
        }
    }
}
