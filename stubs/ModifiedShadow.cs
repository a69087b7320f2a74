// Stand-in for the ModifiedShadow UI effect base (outside code): a UnityEngine.UI.Shadow whose
// vertex work is done in the overridable ModifyVertices.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ModifiedShadow : Shadow
{
    /// <summary>Adds one shadow copy of the vertices, offset by effectDistance.</summary>
    public virtual void ModifyVertices(List<UIVertex> verts)
    {
        if (!IsActive()) return;
        ApplyShadow(verts, effectColor, 0, verts.Count, effectDistance.x, effectDistance.y);
    }
}
