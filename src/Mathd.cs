/// <summary>
/// Mathf helpers for doubles.
/// </summary>
public static class Mathd
{
    /// <summary>
    /// Like Mathf.Lerp, t is clamped to 0..1.
    /// </summary>
    public static double Lerp(double a, double b, float t)
    {
        if (t < 0f) t = 0f;
        if (t > 1f) t = 1f;
        return a + (b - a) * t;
    }
}
