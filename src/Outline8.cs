/*
 * Draws an eight-way outline by running ApplyShadow once for each neighbour in a 3x3 grid of
 * effectDistance offsets, skipping the centre, with each pass taking a window the size of the
 * original vertex count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Outline8 : ModifiedShadow
{
    public override void ModifyVertices(List<UIVertex> verts)
    {
        if (!IsActive())
        {
            return;
        }

        // Space for the original vertices plus eight shifted copies, so 6 vertices need a capacity
        // of 54.
        var neededSpace = verts.Count * 9;
        if (verts.Capacity < neededSpace)
            verts.Capacity = neededSpace;

        var end = verts.Count;
        var startIndex = 0;
        for (var x = -1; x <= 1; x++)
        {
            for (var y = -1; y <= 1; y++)
            {
                if (x == 0 && y == 0) continue;
                var curEnd = startIndex + end;
                ApplyShadow(verts, effectColor, startIndex, curEnd, effectDistance.x * x, effectDistance.y * y);
                startIndex = curEnd;
            }
        }
    }
}
