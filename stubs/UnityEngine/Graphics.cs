// Stand-in for the Unity engine's rendering types: Color, Color32, Camera, Renderer,
// MeshRenderer, MeshFilter, Mesh, Material, Texture, Texture2D, Sprite, RenderSettings. Plain
// values, nothing is drawn: a read-back texture is blank.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public Color(float r, float g, float b) : this(r, g, b, 1f) { }

        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }

        public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        // Equal when closer than 1e-5 as a 4-vector, as Unity.
        public static bool operator ==(Color x, Color y)
        {
            float dr = x.r - y.r, dg = x.g - y.g, db = x.b - y.b, da = x.a - y.a;
            return dr * dr + dg * dg + db * db + da * da < 1e-10f;
        }

        public static bool operator !=(Color x, Color y) { return !(x == y); }

        public override bool Equals(object other) { return other is Color c && r == c.r && g == c.g && b == c.b && a == c.a; }

        public override int GetHashCode() { return r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ (a.GetHashCode() >> 1); }

        public override string ToString()
        {
            return "RGBA(" + r.ToString("F3") + ", " + g.ToString("F3") + ", " + b.ToString("F3") + ", " + a.ToString("F3") + ")";
        }
    }

    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
    }

    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1,
    }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public DepthTextureMode depthTextureMode;

        // The first enabled camera tagged MainCamera, or else the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (GameObject go in World.SceneObjects())
                {
                    if (!go.activeInHierarchy) continue;
                    Camera cam = go.GetComponent<Camera>();
                    if (cam == null || !cam.enabled) continue;
                    if (go.CompareTag("MainCamera")) return cam;
                    if (first == null) first = cam;
                }
                // With no enabled camera tagged MainCamera, this falls back to the first enabled
                // camera found, unlike Unity, where main is then null.
                return first;
            }
        }

        // Orthographic projection onto the screen: pixels from the bottom left, z the depth.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            // The projection is always orthographic over the whole screen here, whatever the
            // camera, while a Unity camera is perspective unless set to orthographic.
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float aspect = (float)Screen.width / Screen.height;
            float sx = (v.x / (orthographicSize * aspect) + 1f) * 0.5f * Screen.width;
            float sy = (v.y / orthographicSize + 1f) * 0.5f * Screen.height;
            return new Vector3(sx, sy, v.z);
        }
    }

    // Colour properties by shader property name; `color` is "_Color".
    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Color color
        {
            get { return colors.TryGetValue("_Color", out Color c) ? c : Color.white; }
            set { colors["_Color"] = value; }
        }

        public void SetColor(string name, Color value) { colors[name] = value; }

        public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : Color.clear; }

        internal Material Copy()
        {
            Material m = new Material();
            m.name = name + " (Instance)";
            foreach (KeyValuePair<string, Color> kv in colors) m.colors[kv.Key] = kv.Value;
            return m;
        }
    }

    // As in Unity, a renderer reading its materials first gives itself copies of them, so that a
    // change reaches this renderer only (not the prefab's or other copies' materials).
    public class Renderer : Component
    {
        private Material[] mats = new Material[0];
        [NonSerialized] private bool ownsMaterials;

        internal Material[] Own()
        {
            if (!ownsMaterials)
            {
                Material[] copies = new Material[mats.Length];
                for (int i = 0; i < mats.Length; i++) copies[i] = mats[i] == null ? null : mats[i].Copy();
                mats = copies;
                ownsMaterials = true;
            }
            return mats;
        }

        public Material material
        {
            get
            {
                if (Own().Length == 0) mats = new Material[1];
                if (mats[0] == null) mats[0] = new Material();
                return mats[0];
            }
            set
            {
                if (Own().Length == 0) mats = new Material[1];
                mats[0] = value;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
        public Material[] materials { get { return (Material[])Own().Clone(); } }
    }

    public sealed class Mesh : Object
    {
        private Vector2[] uvs = new Vector2[0];

        // A copy, as in Unity: changes show once assigned back.
        public Vector2[] uv
        {
            get { return (Vector2[])uvs.Clone(); }
            set { uvs = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        internal Mesh Copy()
        {
            Mesh m = new Mesh();
            m.name = name + " Instance";
            m.uvs = (Vector2[])uvs.Clone();
            return m;
        }
    }

    // As in Unity, a filter reading its mesh first gives itself a copy of it.
    public sealed class MeshFilter : Component
    {
        private Mesh shared;
        [NonSerialized] private bool ownsMesh;

        public Mesh mesh
        {
            get
            {
                if (!ownsMesh)
                {
                    shared = shared == null ? new Mesh() : shared.Copy();
                    ownsMesh = true;
                }
                return shared;
            }
            set
            {
                shared = value;
                ownsMesh = true;
            }
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }

        public int height { get; protected set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        // Nothing is rendered here: the pixels stay blank.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }

        /// <summary>
        /// Always clear, whatever x and y are, unlike Unity, which gives the stored pixel at that
        /// position.
        /// </summary>
        public Color GetPixel(int x, int y) { return Color.clear; }
    }

    public sealed class Sprite : Object
    {
        internal Rect rect;

        /// <summary>
        /// Only the rect is kept and the texture and pivot are dropped, whereas a Unity sprite
        /// keeps both.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { rect = rect }; }
    }

    public static class RenderSettings
    {
        public static AmbientMode ambientMode { get; set; }

        public static float ambientIntensity { get; set; } = 1f;

        public static Color ambientSkyColor { get; set; }

        public static Color ambientEquatorColor { get; set; }

        public static Color ambientGroundColor { get; set; }
    }
}

namespace UnityEngine.Rendering
{
    public enum AmbientMode
    {
        Trilight = 1,
        Flat = 3,
    }
}
