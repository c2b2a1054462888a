/*
 * Rebuilds a UI text mesh for a per-character reveal. GetUIVertexStream delivers each glyph as six
 * vertices; the effects clear the helper and re-add four of them per glyph (stream positions 0, 1,
 * 4, 3), with two triangles over indices (0,1,2) and (1,3,2). NullEffect re-adds every glyph
 * unchanged, while ChangeWholeWordAlpha keeps only the first currentWordIndex glyphs and sets the
 * alpha of the last of them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public abstract class WordAlphaEffectBase
{
    public abstract void ModifyMesh(VertexHelper vh, int currentWordIndex, int updateNum);

    protected abstract void SetColor(List<UIVertex> verts, int currentWordIndex, int updateNum);

    protected int _wordUpdateTimes;   // 字体渐变间隔时间
    protected float _alphaOffset;     // 渐变偏移量

    /// <summary>
    /// Must run before ChangeWholeWordAlpha's ModifyMesh, since SetColor reads _alphaOffset.
    /// </summary>
    public void Init(float alphaOffset, int wordUpdateTimes)
    {
        _wordUpdateTimes = wordUpdateTimes;
        _alphaOffset = alphaOffset;
    }
}



/// <summary>
/// 无渐变
/// </summary>
public class NullEffect : WordAlphaEffectBase
{
    public override void ModifyMesh(VertexHelper vh, int currentWordIndex, int updateNum)
    {
        List<UIVertex> tempVerts = new List<UIVertex>();
        vh.GetUIVertexStream(tempVerts);
        vh.Clear();
        if (tempVerts.Count == 0)
        {
            return;
        }
        // Glyph count; a trailing group of fewer than six vertices is dropped.
        int count = tempVerts.Count / 6;

        AddVert(vh, tempVerts, count * 6);
        AddTriangle(vh, count * 4);
    }

    protected override void SetColor(List<UIVertex> verts, int currentWordIndex, int updateNum)
    {
    }

    void AddVert(VertexHelper vh, List<UIVertex> verts, int count)
    {
        for (int i = 0; i < count; i += 6)
        {
            UIVertex leftTopVerts = verts[i + 0];
            UIVertex rightTopVerts = verts[i + 1];
            UIVertex rightBotomVerts = verts[i + 4];
            UIVertex leftBotomVerts = verts[i + 3];

            vh.AddVert(leftTopVerts);
            vh.AddVert(rightTopVerts);
            vh.AddVert(rightBotomVerts);
            vh.AddVert(leftBotomVerts);
        }
    }

    void AddTriangle(VertexHelper vh, int count)
    {
        for (int i = 0; i < count; i += 4)
        {
            vh.AddTriangle(i + 0, i + 1, i + 2);
            vh.AddTriangle(i + 1, i + 3, i + 2);
        }
    }
}

/// <summary>
/// 透明度
/// </summary>
public class ChangeWholeWordAlpha : WordAlphaEffectBase
{
    protected override void SetColor(List<UIVertex> verts, int currentWordIndex, int updateNum)
    {
        // currentWordIndex is 1-based, so index 3 touches stream vertices 12 to 17, the third
        // glyph.
        for (int i = (currentWordIndex - 1) * 6; i < currentWordIndex * 6 && i < verts.Count; i++)
        {
            UIVertex origin = verts[i];
            Color temp = origin.color;
            // Alpha is the offset times updateNum, so 0.1 after 4 updates gives 0.4; earlier
            // glyphs keep their own alpha.
            temp.a = 0 + _alphaOffset * updateNum;
            origin.color = temp;
            // UIVertex is a struct, so the list indexer returns a copy that must be stored back.
            verts[i] = origin; /// 需要给verts从新赋值
        }
    }

    public override void ModifyMesh(VertexHelper vh, int currentWordIndex, int updateNum)
    {
        List<UIVertex> tempVerts = new List<UIVertex>();
        vh.GetUIVertexStream(tempVerts);   // 获取已经有的文字的顶点及索引信息
        vh.Clear();
        SetColor(tempVerts, currentWordIndex, updateNum);

        // Only the first currentWordIndex glyphs are emitted, so later text is not drawn.
        AddVert(vh, tempVerts, currentWordIndex * 6);
        AddTriangle(vh, currentWordIndex * 4);
    }

    void AddVert(VertexHelper vh, List<UIVertex> verts, int count)
    {
        for (int i = 0; i < count; i += 6)
        {
            UIVertex leftTopVerts = verts[i + 0];
            UIVertex rightTopVerts = verts[i + 1];
            UIVertex rightBotomVerts = verts[i + 4];
            UIVertex leftBotomVerts = verts[i + 3];

            vh.AddVert(leftTopVerts);
            vh.AddVert(rightTopVerts);
            vh.AddVert(rightBotomVerts);
            vh.AddVert(leftBotomVerts);
        }
    }

    void AddTriangle(VertexHelper vh, int count)
    {
        for (int i = 0; i < count; i += 4)
        {
            vh.AddTriangle(i + 0, i + 1, i + 2);
            vh.AddTriangle(i + 1, i + 3, i + 2);
        }
    }
}
