/*
 * Draws a four-way outline by adding tinted copies of the UI mesh, each shifted to one diagonal of
 * effectDistance and drawn beneath the original.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/ToJ Effects/ToJ Outline", 15)]
public class ToJOutline : Shadow
{

    protected ToJOutline()
    { }

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
            return;

        var verts = new List<UIVertex>();
        vh.GetUIVertexStream(verts);

        int initialCount = verts.Count;
        // Room for the original vertices plus four offset copies; one quad of 6 vertices reserves
        // 30.
        int neededCpacity = verts.Count * 5;

        if (verts.Capacity < neededCpacity)
            verts.Capacity = neededCpacity;


        int start = 0;
        int end = verts.Count;
        // Each pass tints and offsets the vertices in its range and appends unshifted copies.
        // After four passes, the first four fifths are outline and the last fifth is the original.
        ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, effectDistance.x, effectDistance.y);

        start = end;
        end = verts.Count;
        ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, effectDistance.x, -effectDistance.y);

        start = end;
        end = verts.Count;
        ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, -effectDistance.x, effectDistance.y);

        start = end;
        end = verts.Count;
        ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, -effectDistance.x, -effectDistance.y);

        var outlinetext = GetComponent<Text>();

        if (outlinetext != null)
        {
            if (outlinetext.material.shader == Shader.Find("Text Effects/Fancy Text"))
            {
                // Only the outline vertices have their second UV zeroed, and only when the Text
                // uses the Fancy Text shader.
                for (var i = 0; i < verts.Count - initialCount; i++)
                {
                    UIVertex v = verts[i];
                    v.uv1 = new Vector2(0, 0);
                    verts[i] = v;
                }
            }
        }

        vh.Clear();
        vh.AddUIVertexTriangleStream(verts);
    }
}
