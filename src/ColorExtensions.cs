using UnityEngine;

public static class ColorExtensions
{
    /// <summary>
    /// Equal within a small tolerance, so a lerp that only halves the gap still settles.
    /// </summary>
    public static bool IsEqualTo(this Color a, Color b)
    {
        float tolerance = 0.01f;
        return Mathf.Abs(a.r - b.r) < tolerance && Mathf.Abs(a.g - b.g) < tolerance && Mathf.Abs(a.b - b.b) < tolerance && Mathf.Abs(a.a - b.a) < tolerance;
    }
}
