/*
 * Base behaviour for a stack piece. It caches the Rigidbody and MeshRenderer, keeps the piece
 * kinematic once spawned, and turns physics on to drop it or blast it away. Resize and Move
 * animate it with coroutines; OnDespawned stops those coroutines and clears the resize flag, so a
 * recycled piece starts idle. Subclasses override Awake, SetMatColor and SetUV for multi-mesh or
 * textured pieces.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace StackingUp.Modules
{
    public class StackController : MonoBehaviour
    {
        /// <summary>
        /// Rigidbody of the piece
        /// </summary>
        protected Rigidbody stackRb;

        /// <summary>
        /// Meshrenderer of the piece
        /// </summary>
        protected MeshRenderer stackMr;

        /// <summary>
        /// If the piece is scaling
        /// </summary>
        protected bool resize;

        /// <summary>
        /// The scale/position-changing time of the resizing
        /// </summary>
        protected float resizeTime;

        /// <summary>
        /// Vertical Speed
        /// </summary>
        protected float verticalSpeed = 3;

        #region Awake Start OnSpawned

        protected virtual void Awake()
        {
            stackRb = GetComponent<Rigidbody>();
            stackMr = GetComponent<MeshRenderer>();
        }

        void OnSpawned()
        {
            if (stackRb != null)
            {
                // Holds a reused piece in place until a Drop or BlastAway call releases it; pieces
                // without a Rigidbody skip this.
                stackRb.isKinematic = true;
            }
        }

        void Start()
        {
            // Set in Start, so a Resize started before Start sees a duration of 0 and snaps
            // straight to its target.
            resizeTime = 0.3f;
        }
        #endregion

        public void SetStackScale(Vector3 size)
        {
            transform.localScale = size;
        }

        public Vector3 GetStackScale()
        {
            return transform.localScale;
        }

        #region Drop: Drop downward

        public virtual void Drop()
        {
            if (stackRb != null)
            {
                stackRb.isKinematic = false;
            }
        }


        public virtual void Drop(Vector3 force)
        {
            if (stackRb != null)
            {
                stackRb.isKinematic = false;
                // Velocity and spin are cleared first, so the torque acts on a piece at rest.
                stackRb.velocity = Vector3.zero;
                stackRb.angularVelocity = Vector3.zero;
                stackRb.AddTorque(force);
            }
        }

        public virtual void Drop(float velocityY)
        {
            if (stackRb != null)
            {
                stackRb.isKinematic = false;
                // Replaces any motion with a purely vertical one: for example, -5 sends the piece
                // straight down at 5 units per second with no spin.
                stackRb.velocity = new Vector3(0, velocityY, 0);
                stackRb.angularVelocity = Vector3.zero;
            }
        }

        #endregion

        #region BlastAway: Cannonball drop for 碰墙 effect

        public virtual void BlastAway(float force)
        {
            if (stackRb != null)
            {
                stackRb.isKinematic = false;
                // Random explosion centre 25 units up and 5 to 10 units along X and Z. Force
                // applies only within the 100-unit radius of that point.
                Vector3 explosionPos = new Vector3(Random.Range(5f,10f), 25, Random.Range(5f,10f));
                stackRb.AddExplosionForce(force, explosionPos, 100.0F);
            }
        }

        public virtual void BlastAway(float force, Vector3 explosionPos)
        {
            if (stackRb != null)
            {
                stackRb.isKinematic = false;
                stackRb.AddExplosionForce(force, explosionPos, 100.0F);
            }
        }

        #endregion

        #region Material Setting: 

        /// <summary>
        /// Set the color of the stack
        /// </summary>
        /// <param name="color"></param>
        public virtual void SetMatColor(Color color)
        {
            stackMr.material.color = color;
        }

        /// <summary>
        /// Set UV mapping for stack's texture material
        /// </summary>
        /// <param name="clipedUV"></param>
        public virtual void SetUV(Rect clipedUV)
        {

        }

        #endregion

        #region Resize / Move

        /// <summary>
        /// Resize this piece from the current state to the target state.
        /// </summary>
        /// <param name="targetPos"></param>
        /// <param name="targetScale"></param>
        public virtual void Resize(Vector3 targetPos, Vector3 targetScale)
        {
            // While a resize runs, further calls are ignored rather than queued, so the first
            // call's target wins.
            if (!resize)
            {
                resize = true;

                StartCoroutine(ResizeCoroutine(targetPos, targetScale));
            }
        }

        protected virtual IEnumerator ResizeCoroutine(Vector3 targetPos, Vector3 targetScale)
        {
            Vector3 startPos = transform.position;
            Vector3 startScale = transform.localScale;

            float elaspedTime = 0f;
            float duration = resizeTime;

            // The fraction is elapsed/duration, and time is added after the lerp, so the first
            // frame uses 0. With a duration of 0.3, the piece is halfway after 0.15 s.
            while (elaspedTime < duration)
            {
                transform.localScale = Vector3.Lerp(startScale, targetScale, elaspedTime / duration);
                transform.position = Vector3.Lerp(startPos, targetPos, elaspedTime / duration);
                
                elaspedTime += Time.deltaTime;
                yield return null;
            }

            // Snaps to the exact targets because the loop exits before the fraction reaches 1.
            transform.localScale = targetScale;
            transform.position = targetPos;

            resize = false;
        }

        public virtual void Move(Vector3 targetPos)
        {
            StartCoroutine(MoveCoroutine(targetPos));
        }

        protected virtual IEnumerator MoveCoroutine(Vector3 targetPos)
        {
            // Only the height decides when the loop ends, though X and Z are lerped too. Each
            // frame closes verticalSpeed*deltaTime of the gap, about 5% at 3 and 60 fps, so the
            // motion eases out.
            while (Mathf.Abs(transform.position.y - targetPos.y) > 0.01f)
            {
                transform.position = Vector3.Lerp(transform.position, targetPos, verticalSpeed * Time.deltaTime);
                yield return null;
            }

            transform.position = targetPos;
        }

        #endregion

        void OnDespawned()
        {
            // Stops resize and move animations on a recycled piece. The resize flag is reset here
            // because the coroutine's own reset never ran.
            StopAllCoroutines();
            resize = false;
        }
    }
}
