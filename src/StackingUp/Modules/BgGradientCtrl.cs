using UnityEngine;
using UnityEngine.UI;

namespace StackingUp.Modules
{
    /// <summary>
    /// Controls color gradients.
    /// </summary>
    public class BgGradientCtrl : MonoBehaviour
    {
        /// <summary>
        /// Background image (Other than default camera.)
        /// </summary>
        public Image bgImage;

        /// <summary>
        /// The top color at the beginning of the gradient.
        /// </summary>
        private Color startTopColor;

        /// <summary>
        /// The bottom color at the beginning of the gradient.
        /// </summary>
        private Color startBottomColor;

        /// <summary>
        /// The current top color during the gradient.
        /// </summary>
        private Color currentTopColor;

        /// <summary>
        /// The current bottom color during the gradient.
        /// </summary>
        private Color currentBottomColor;

        /// <summary>
        /// The top color at the end of the gradient.
        /// </summary>
        private Color endTopColor;

        /// <summary>
        /// The bottom color at the end of the gradient.
        /// </summary>
        private Color endBottomColor;

        /// <summary>
        /// The time that has been passed since the gradient has started.
        /// </summary>
        private float elaspedTime;

        /// <summary>
        /// If the gradient has started.
        /// </summary>
        private bool isGradientUpdate;

        /// <summary>
        /// The total time of the gradient ( [General]8 for StackingUp )
        /// </summary>
        private float gradientTime = 8;

        void Start()
        {

        }

        void Update()
        {
            ColorGradient();
        }

        /// <summary>
        /// Enable the gradient effect when the game starts.
        /// </summary>
        private void ColorGradient()
        {
            if (isGradientUpdate)
            {
                elaspedTime += Time.deltaTime;

                float normalizedTime = elaspedTime / gradientTime;

                // If total time not reached...
                if (normalizedTime < 1)
                {
                    // Update the colors during the gradient
                    currentTopColor = Color.Lerp(startTopColor, endTopColor, normalizedTime);
                    currentBottomColor = Color.Lerp(startBottomColor, endBottomColor, normalizedTime);

                    bgImage.material.SetColor("_FrontTopColor", currentTopColor);
                    bgImage.material.SetColor("_FrontBottomColor", currentBottomColor);
                }

                // If gradient reached its end colors:
                else
                {
                    bgImage.material.SetColor("_FrontTopColor", endTopColor);
                    bgImage.material.SetColor("_FrontBottomColor", endBottomColor);

                    currentTopColor = endTopColor;
                    currentBottomColor = endBottomColor;

                    startTopColor = endTopColor;
                    startBottomColor = endBottomColor;

                    elaspedTime = 0;

                    isGradientUpdate = false;
                }
            }
        }

        /// <summary>
        /// Set both the color of both side at once.
        /// Commonly for initialization only
        /// </summary>
        /// <param name="topColor"></param>
        /// <param name="bottomColor"></param>
        public void SetColor(Color topColor, Color bottomColor)
        {
            bgImage.material.SetColor("_FrontTopColor", topColor);
            bgImage.material.SetColor("_FrontBottomColor", bottomColor);

            startTopColor = topColor;
            startBottomColor = bottomColor;

            currentTopColor = topColor;
            currentBottomColor = bottomColor;

            Debug.Log("BgColor reset. StartTop: " + topColor + " StartBottom: " + bottomColor);
        }

        /// <summary>
        /// Changes the background into a specific color
        /// </summary>
        /// <param name="topColor"></param>
        /// <param name="bottomColor"></param>
        public void ChangeColor(Color topColor, Color bottomColor)
        {
            Debug.Log("currentTopColor = " + currentTopColor + "\ncurrentBottomColor = " + currentBottomColor);
            
            startTopColor = currentTopColor;
            startBottomColor = currentBottomColor;

            endTopColor = topColor;
            endBottomColor = bottomColor;

            elaspedTime = 0;

            gradientTime = 8;

            isGradientUpdate = true;

            Debug.Log("BgColor changed. EndTop: " + topColor + " EndBottom: " + bottomColor);
        }

        /// <summary>
        /// Changes the background into a specific color
        /// </summary>
        /// <param name="topColor"></param>
        /// <param name="bottomColor"></param>
        /// <param name="gradientTime"></param>
        public void ChangeColor(Color topColor, Color bottomColor, float gradientTime)
        {
             Debug.Log("currentTopColor = " + currentTopColor + "\ncurrentBottomColor = " + currentBottomColor);
            
            startTopColor = currentTopColor;
            startBottomColor = currentBottomColor;

            endTopColor = topColor;
            endBottomColor = bottomColor;

            elaspedTime = 0;

            this.gradientTime = gradientTime;

            isGradientUpdate = true;

            Debug.Log("BgColor changed. EndTop: " + topColor + " EndBottom: " + bottomColor);
        }

        public bool GetGradientUpdateStatus()
        {
            return isGradientUpdate;
        }

    }
}
