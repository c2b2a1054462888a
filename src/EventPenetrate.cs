using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Raycast filter that blocks input everywhere except inside the target's rect. With no target set,
/// it blocks everything.
/// </summary>
public class EventPenetrate : MonoBehaviour, ICanvasRaycastFilter
{
    /// <summary>
    /// 穿透目标
    /// </summary>
    private Transform target;

    /// <summary>
    /// 设置穿透目标
    /// </summary>
    /// <param name="tg"></param>
    public void SetTarget(Transform tg)
    {
        target = tg;
    }

    /// <summary>
    /// 射线检测
    /// </summary>
    /// <param name="sp"></param>
    /// <param name="eventCamera"></param>
    /// <returns></returns>
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        if (target == null)
            return true;

        // Returning false inside the target makes this graphic ignore the ray, so the target
        // underneath gets the click.
        return !RectTransformUtility.RectangleContainsScreenPoint(target as RectTransform, sp, eventCamera);
    }
}
