using DG.Tweening;
using UnityEngine;

/// <summary>
/// Shared helpers for the offset raycasts, absolute values and the parabola tween.
/// </summary>
public static class MyTools
{
    public static RaycastHit2D CreateOffsetRaycast(Vector2 origin, Vector2 offset, Vector2 direction, float distance, int layerMask)
    {
        return Physics2D.Raycast(origin + offset, direction, distance, layerMask);
    }
    public static float GetAbs(float value)
    {
        return Mathf.Abs(value);
    }
    /// <summary>
    /// Moves target along the parabola that leaves start, passes middle at half time and ends on end.
    /// </summary>
    public static Tweener 抛物线(Vector3 start, Vector3 middle, Vector3 end, float duration, Transform target)
    {
        float progress = 0;
        return DOTween.To(() => progress, t =>
        {
            progress = t;
            target.position = start * (2 * (t - 0.5f) * (t - 1)) + middle * (-4 * t * (t - 1)) + end * (2 * t * (t - 0.5f));
        }, 1, duration).SetEase(Ease.Linear);
    }
}
