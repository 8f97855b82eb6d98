/*
 * Multi-mesh stack piece that maps a clipped part of a texture onto its six child faces. After the
 * base class collects renderers, Awake collects each child's mesh and records the prefab's
 * starting scale. SetUV rewrites four UVs per face from a clip rectangle in world-scale units,
 * dividing by the prefab's X scale to get 0..1 texture coordinates. OnDestroy frees the
 * per-instance mesh copies.
 */
using UnityEngine;

namespace StackingUp.Modules
{
    /// <summary>
    /// Controls a multimesh stack with texture mapping. (Clip an object from the mesh for the begining of a stack)
    /// </summary>
    public class MultiMeshTextureStackController : MultiMeshStackController
    {
        /// <summary>
        /// Meshes of the stack cubes
        /// </summary>
        protected Mesh[] stackMeshes;

        /// <summary>
        /// The scale of the original prefab
        /// </summary>
        private Vector3 prefabScale;

        /// <summary>
        /// The startpoint's Y value that the cliped uv should be at.
        /// </summary>
        private float uvStartPosY;

        protected override void Awake()
        {
            base.Awake();
            
            // Index i matches child i, and SetUV relies on this face order: 0 left, 1 right, 2
            // back, 3 front, 4 bottom, 5 top.
            stackMeshes = new Mesh[transform.childCount];

            for (int i = 0; i < transform.childCount; i++)
            {
                stackMeshes[i] = transform.GetChild(i).GetComponent<MeshFilter>().mesh;

                if (stackMeshes[i] == null)
                {
                    Debug.LogWarning("Child " + transform.GetChild(i).name + " missing MeshFilter or should not be a child.");
                }
            }

            // Captured once in Awake; X serves as the reference width for both texture axes in
            // SetUV.
            prefabScale = transform.localScale;
        }

        void OnDestroy()
        {
            // GetComponent<MeshFilter>().mesh made a copy of each mesh for this piece.
            foreach (Mesh mesh in stackMeshes)
            {
                // Without this, each destroyed piece would leave its mesh copies alive in memory.
                Destroy(mesh);
            }
        }

        /// <summary>
        /// Side faces use the V range uvStartPosY..1. With a prefab X scale of 10 and a piece
        /// height of 0.5, uvStartPosY = 1 - 0.05 = 0.95, so the sides sample the top 5% strip of
        /// the texture.
        /// </summary>
        public override void SetUV(Rect clipedUV)
        {
            // 计算切片后所有面与原预制体的缩放比
            uvStartPosY = 1 - (transform.localScale.y / prefabScale.x);

            Vector2[] newUVs;

            // 左面 uv修改
            newUVs = stackMeshes[0].uv;
            // Vertices 3 and 0 form the lower edge and 1 and 2 the upper edge. For clip xMin 2,
            // xMax 6 and prefab X 10, U runs 0.2..0.6.
            newUVs[3] = new Vector2(clipedUV.xMin / prefabScale.x, uvStartPosY);
            newUVs[0] = new Vector2(clipedUV.xMax / prefabScale.x, uvStartPosY);
            newUVs[1] = new Vector2(clipedUV.xMin / prefabScale.x, 1);
            newUVs[2] = new Vector2(clipedUV.xMax / prefabScale.x, 1);
            // Mesh.uv returns a copy, so the edited array must be assigned back before the change
            // shows.
            stackMeshes[0].uv = newUVs;

            // 右面 uv修改
            newUVs = stackMeshes[1].uv;
            // Mirrors the left face's U range: with the same example, (10-6)/10..(10-2)/10 gives
            // 0.4..0.8.
            newUVs[3] = new Vector2((prefabScale.x - clipedUV.xMax) / prefabScale.x, uvStartPosY);
            newUVs[0] = new Vector2((prefabScale.x - clipedUV.xMin) / prefabScale.x, uvStartPosY);
            newUVs[1] = new Vector2((prefabScale.x - clipedUV.xMax) / prefabScale.x, 1);
            newUVs[2] = new Vector2((prefabScale.x - clipedUV.xMin) / prefabScale.x, 1);
            stackMeshes[1].uv = newUVs;

            // 后面 uv修改
            newUVs = stackMeshes[2].uv;
            // The back face takes the rectangle's Y range mirrored the same way, and the front
            // face takes it directly.
            newUVs[3] = new Vector2((prefabScale.x - clipedUV.yMax) / prefabScale.x, uvStartPosY);
            newUVs[0] = new Vector2((prefabScale.x - clipedUV.yMin) / prefabScale.x, uvStartPosY);
            newUVs[1] = new Vector2((prefabScale.x - clipedUV.yMax) / prefabScale.x, 1);
            newUVs[2] = new Vector2((prefabScale.x - clipedUV.yMin) / prefabScale.x, 1);
            stackMeshes[2].uv = newUVs;

            // 前面 uv修改
            newUVs = stackMeshes[3].uv;
            newUVs[3] = new Vector2(clipedUV.yMin / prefabScale.x, uvStartPosY);
            newUVs[0] = new Vector2(clipedUV.yMax / prefabScale.x, uvStartPosY);
            newUVs[1] = new Vector2(clipedUV.yMin / prefabScale.x, 1);
            newUVs[2] = new Vector2(clipedUV.yMax / prefabScale.x, 1);
            stackMeshes[3].uv = newUVs;

            // 底面 uv修改
            newUVs = stackMeshes[4].uv;
            // The bottom face takes both axes from the rectangle; both are divided by the X scale.
            newUVs[3] = new Vector2(clipedUV.xMin / prefabScale.x, clipedUV.yMin / prefabScale.x);
            newUVs[0] = new Vector2(clipedUV.xMax / prefabScale.x, clipedUV.yMin / prefabScale.x);
            newUVs[1] = new Vector2(clipedUV.xMin / prefabScale.x, clipedUV.yMax / prefabScale.x);
            newUVs[2] = new Vector2(clipedUV.xMax / prefabScale.x, clipedUV.yMax / prefabScale.x);
            stackMeshes[4].uv = newUVs;

            // 顶面 uv修改
            newUVs = stackMeshes[5].uv;
            // The top face mirrors U like the right face and keeps V from the rectangle's Y range.
            newUVs[3] = new Vector2((prefabScale.x - clipedUV.xMax) / prefabScale.x, clipedUV.yMin / prefabScale.x);
            newUVs[0] = new Vector2((prefabScale.x - clipedUV.xMin) / prefabScale.x, clipedUV.yMin / prefabScale.x);
            newUVs[1] = new Vector2((prefabScale.x - clipedUV.xMax) / prefabScale.x, clipedUV.yMax / prefabScale.x);
            newUVs[2] = new Vector2((prefabScale.x - clipedUV.xMin) / prefabScale.x, clipedUV.yMax / prefabScale.x);
            stackMeshes[5].uv = newUVs;
        }
    }
}
