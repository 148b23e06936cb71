/// <summary>
/// Easing functions: each goes from start (t = 0) to end (t = 1).
/// </summary>
public static class EasingCurves
{
    /// <summary>
    /// Quadratic ease in and out: slow at both ends, fastest at t = 0.5, where it is halfway.
    /// </summary>
    public static float easeInOutQuad(float start, float end, float t)
    {
        t /= 0.5f;
        end -= start;
        if (t < 1f)
        {
            return end * 0.5f * t * t + start;
        }
        t--;
        return -end * 0.5f * (t * (t - 2f) - 1f) + start;
    }
}
