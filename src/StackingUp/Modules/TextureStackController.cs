using UnityEngine;

namespace StackingUp.Modules
{
    /// <summary>
    /// Controls a stack with a single mesh with texture mapping. (Clip a whole object from the mesh for the begining of a stack)
    /// Mainly for stacks which switch from single mesh mode to more than one.
    /// </summary>
    public class TextureStackController : StackController
    {
        private Mesh stackMesh;

        private Vector3 prefabScale;

        private float uvStartPosY;

        protected override void Awake()
        {
            base.Awake();
            stackMesh = GetComponent<MeshFilter>().mesh;

            prefabScale = transform.localScale;
        }

        void OnDestroy()
        {
            // GetComponent<MeshFilter>().mesh made a copy of the mesh for this piece.
            Destroy(stackMesh);
        }

        /// <summary>
        /// Cliping the UVs of the stack
        /// </summary>
        public override void SetUV(Rect clipedUV)
        {
            Vector2[] newUVs = stackMesh.uv;

            // 计算切片后所有面与原预制体的缩放比
            uvStartPosY = 1 - (transform.localScale.y / prefabScale.x);

            // 左面 uv修改
            newUVs[0] = new Vector2(clipedUV.xMin / prefabScale.x , uvStartPosY);
            newUVs[1] = new Vector2(clipedUV.xMax / prefabScale.x , uvStartPosY);
            newUVs[2] = new Vector2(clipedUV.xMin / prefabScale.x , 1);
            newUVs[3] = new Vector2(clipedUV.xMax / prefabScale.x , 1);

            // 右面 uv修改
            newUVs[7] = new Vector2((prefabScale.x - clipedUV.xMax)/ prefabScale.x, uvStartPosY);
            newUVs[6] = new Vector2((prefabScale.x - clipedUV.xMin)/ prefabScale.x, uvStartPosY);
            newUVs[11] = new Vector2((prefabScale.x - clipedUV.xMax)/ prefabScale.x, 1);
            newUVs[10] = new Vector2((prefabScale.x - clipedUV.xMin)/ prefabScale.x, 1);

            // 后面 uv修改
            newUVs[20] = new Vector2((prefabScale.x - clipedUV.yMax) / prefabScale.x, uvStartPosY);
            newUVs[23] = new Vector2((prefabScale.x - clipedUV.yMin) / prefabScale.x, uvStartPosY);
            newUVs[21] = new Vector2((prefabScale.x - clipedUV.yMax) / prefabScale.x, 1);
            newUVs[22] = new Vector2((prefabScale.x - clipedUV.yMin) / prefabScale.x, 1);

            // 前面 uv修改
            newUVs[16] = new Vector2(clipedUV.yMin / prefabScale.x, uvStartPosY);
            newUVs[19] = new Vector2(clipedUV.yMax / prefabScale.x, uvStartPosY);
            newUVs[17] = new Vector2(clipedUV.yMin / prefabScale.x, 1);
            newUVs[18] = new Vector2(clipedUV.yMax / prefabScale.x, 1);

            // 底面 uv修改
            newUVs[8] = new Vector2(clipedUV.xMin / prefabScale.x , clipedUV.yMin / prefabScale.x);
            newUVs[9] = new Vector2(clipedUV.xMax / prefabScale.x , clipedUV.yMin / prefabScale.x);
            newUVs[4] = new Vector2(clipedUV.xMin / prefabScale.x , clipedUV.yMax / prefabScale.x);
            newUVs[5] = new Vector2(clipedUV.xMax / prefabScale.x , clipedUV.yMax / prefabScale.x);

            // 顶面 uv修改
            newUVs[12] = new Vector2((prefabScale.x - clipedUV.xMax) / prefabScale.x, clipedUV.yMin / prefabScale.x);
            newUVs[15] = new Vector2((prefabScale.x - clipedUV.xMin) / prefabScale.x, clipedUV.yMin / prefabScale.x);
            newUVs[13] = new Vector2((prefabScale.x - clipedUV.xMax) / prefabScale.x, clipedUV.yMax / prefabScale.x);
            newUVs[14] = new Vector2((prefabScale.x - clipedUV.xMin) / prefabScale.x, clipedUV.yMax / prefabScale.x);
            
            stackMesh.uv = newUVs;
        }

    }
}
