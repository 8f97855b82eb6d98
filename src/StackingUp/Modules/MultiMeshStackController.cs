/*
 * Stack piece whose visuals are spread across its direct children. Awake collects one MeshRenderer
 * per child into an array indexed like the children. Color changes are written to the first
 * material of every entry instead of a single renderer.
 */
using UnityEngine;

namespace StackingUp.Modules
{
    /// <summary>
    /// Controls a stack with more than one mesh,
    /// such as StackingUp's transparent stack and drop piece.
    /// </summary>
    public class MultiMeshStackController : StackController
    {
        protected MeshRenderer[] stackMRs;

        protected override void Awake()
        {
            // base.Awake is not called, so stackMr stays unset here; the SetMatColor override does
            // not use it.
            stackRb = GetComponent<Rigidbody>();

            stackMRs = new MeshRenderer[transform.childCount];

            for (int i = 0; i < transform.childCount; i++)
            {
                stackMRs[i] = transform.GetChild(i).GetComponent<MeshRenderer>();

                if (stackMRs[i] == null)
                {
                    Debug.LogWarning("Child " + transform.GetChild(i).name + " missing MeshRenderer or should not be a child.");
                }
            }
        }

        public override void SetMatColor(Color color)
        {
            for (int i = 0; i < stackMRs.Length; i++)
            {
                stackMRs[i].materials[0].SetColor("_Color", color);
            }
        }
    }
}
