/*
 * A Graphic that draws no geometry, because each populate override clears the mesh, yet it still
 * takes part in raycasts.
 */
using UnityEngine;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Hitbox : Graphic
    {
        protected override void OnFillVBO(List<UIVertex> vbo)
        {
            vbo.Clear();
        }

        protected override void OnPopulateMesh(Mesh m)
        {
            m.Clear(false);
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }
}
