// Stand-in for the Unity engine's UnityEngine.UI: the UI components as plain fields on
// MonoBehaviours (no layout or drawing). Button.onClick runs its listeners when invoked; a UI
// component's object gets a RectTransform, as in Unity.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Selectable : MonoBehaviour
    {
        public enum Transition
        {
            None,
            ColorTint,
        }

        public Transition transition = Transition.ColorTint;

        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        public float value;
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    [RequireComponent(typeof(RectTransform))]
    public class Graphic : MonoBehaviour
    {
        private static Material defaultMaterial;
        private Material assigned;

        public Color color = Color.white;

        // Unity's shared default UI material unless one was given.
        public Material material
        {
            get
            {
                if (assigned != null) return assigned;
                if (defaultMaterial == null) defaultMaterial = new Material { name = "Default UI Material" };
                return defaultMaterial;
            }
            set { assigned = value; }
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;

        private Sprite overridden;

        // Reads back the sprite shown: the override, or else the sprite.
        public Sprite overrideSprite
        {
            get { return overridden != null ? overridden : sprite; }
            set { overridden = value; }
        }

        public float fillAmount = 1f;

        // The RectTransform takes the size of the sprite.
        public void SetNativeSize()
        {
            Sprite s = overrideSprite;
            if (s == null) return;
            ((RectTransform)transform).sizeDelta = new Vector2(s.rect.xMax - s.rect.xMin, s.rect.yMax - s.rect.yMin);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : MonoBehaviour
    {
        public float horizontalNormalizedPosition;

        public float verticalNormalizedPosition;
    }
}
