/*
 * Drives a circular cut-out mask over a target UI rectangle. SetTarget hands the target to the
 * raycast filter so clicks inside it reach the UI beneath, writes the target's centre into the
 * material's _Center, then tweens the material's _Slider radius. The radius starts at the distance
 * to the farthest canvas corner and shrinks to half the target's diagonal, with both values in the
 * root canvas's local space.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CircleShaderController : MonoBehaviour
{
    public EventPenetrate m_EventPenetrate;

    private Vector3[] m_Corners = new Vector3[4];
    private float m_ShrinkTime = 0.5f;

    private Vector4 m_Center;
    private float m_Radius;
    private Material m_Material;
    
    
    private float m_CurrentRadius;
    /// <summary>
    /// Treats the point's x and y as a screen position.
    /// </summary>
    Vector2 WorldToCanvasPos(Canvas canvas, Vector3 world)
    {
        Vector2 pos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, world, 
            canvas.GetComponent<Camera>(), out pos);
        return pos;
    }

    public void SetTarget(Transform target)
    {
        m_EventPenetrate.SetTarget(target);
        var canvas = Singleton<UiManager>.Instance.UICanvas;
        (target as RectTransform).GetWorldCorners(m_Corners);// 获取四个角的坐标（Corner 0, Corner 1, Corner 2, Corner 3）

        // 以Corner 0和Corner 2点来计算半径的一半，实际上是用对角线两点计算出对角线的距离，除以2得到半角
        m_Radius = Vector2.Distance(WorldToCanvasPos(canvas, m_Corners[0]), WorldToCanvasPos(canvas, m_Corners[2])) / 2;


        // 计算中点位置
        var pntX = m_Corners[0].x + (m_Corners[3].x - m_Corners[0].x) / 2;
        var pntY = m_Corners[0].y + (m_Corners[1].y - m_Corners[0].y) / 2;
        var pnt = new Vector3(pntX, pntY, 0);
        var pos = WorldToCanvasPos(canvas, pnt);//获取到中心的Canvas坐标

        // 设置圆心和半径
        var center = new Vector4(pos.x, pos.y, 0, 0);
        m_Material = GetComponent<Image>().material;
        m_Material.SetVector("_Center", center);  
        /// 动态计算当前最大覆盖范围（确保背景图片完全覆盖屏幕的最小半径）
        var rootRect = canvas.transform as RectTransform;
        if (rootRect != null)
        {
            rootRect.GetWorldCorners(m_Corners);
            for (int i = 0; i < m_Corners.Length; i++)
            {
                // Keeps the largest corner-to-centre distance; m_CurrentRadius is not reset here,
                // so a later call starts from at least the previous maximum.
                m_CurrentRadius = Mathf.Max(Vector3.Distance(WorldToCanvasPos(canvas, m_Corners[i]), pos) , m_CurrentRadius);
            }
        }
        m_Material.SetFloat("_Slider", m_CurrentRadius);

        // 渐变大小
        var tempRadius = m_CurrentRadius;
        // Tweens a local copy over m_ShrinkTime (0.5 s) and pushes each step to _Slider through
        // UpdateTween.
        DOTween.To(() => { return tempRadius; }, (temp) => { tempRadius = temp; }, 
            m_Radius, m_ShrinkTime).OnUpdate(() => { UpdateTween(tempRadius); });
        
    }

    /// <summary>
    /// 更新Tween的变化量
    /// </summary>
    /// <param name="radius"></param>
    private void UpdateTween(float radius)
    {
        m_Material.SetFloat("_Slider", radius);
    }
}
