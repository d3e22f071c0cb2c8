// Stand-in for the Unity engine (UnityEngine: Camera, Canvas, CanvasGroup, renderers, Sprite, Texture, Material, ParticleSystem, Gradient, Gizmos): they hold their values; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour { }

    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera;
        public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }
        // Layout is plain stored values here, so there is nothing to bring up to date.
        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    public class Renderer : Component
    {
        public int sortingOrder;
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public sealed class MeshRenderer : Renderer { }

    public class Texture : Object
    {
        [SerializeField] int m_Width, m_Height;
        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
    }

    public sealed class Texture2D : Texture
    {
        Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public sealed class Sprite : Object
    {
        [SerializeField] Rect m_Rect;
        [SerializeField] float m_PixelsPerUnit = 100f;
        [SerializeField] Texture2D m_Texture;
        [SerializeField] Vector2[] m_Vertices, m_UV;
        [SerializeField] ushort[] m_Triangles;

        public Rect rect { get { return m_Rect; } }
        public float pixelsPerUnit { get { return m_PixelsPerUnit; } }
        // A sprite always sits on a texture; a blank one gets a texture of its own size.
        public Texture2D texture
        {
            get { return m_Texture ?? (m_Texture = new Texture2D((int)m_Rect.width, (int)m_Rect.height) { name = name }); }
        }
        // Without mesh data a sprite is the quad over its rect: vertices in local units around its centre.
        public Vector2[] vertices
        {
            get
            {
                if (m_Vertices != null && m_Vertices.Length > 0) return m_Vertices;
                float w = m_Rect.width / m_PixelsPerUnit / 2f, h = m_Rect.height / m_PixelsPerUnit / 2f;
                return new[] { new Vector2(-w, -h), new Vector2(-w, h), new Vector2(w, h), new Vector2(w, -h) };
            }
        }
        public Vector2[] uv
        {
            get { return m_UV != null && m_UV.Length > 0 ? m_UV : new[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) }; }
        }
        public ushort[] triangles
        {
            get { return m_Triangles != null && m_Triangles.Length > 0 ? m_Triangles : new ushort[] { 0, 1, 2, 2, 3, 0 }; }
        }
    }

    // Properties are plain named values; a copy (new Material(m) or Instantiate) has its own.
    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();

        Material() { }
        internal Material(string name) { this.name = name; }

        public void SetFloat(string n, float value) { props[n] = value; }
        public void SetVector(string n, Vector4 value) { props[n] = value; }
        public void SetColor(string n, Color value) { props[n] = value; }
        public void SetTexture(string n, Texture value) { props[n] = value; }
    }

    // A blank system emits nothing; once played it stays alive for its duration (1 s unless the asset says otherwise), or until stopped when looping.
    public sealed class ParticleSystem : Component
    {
        [SerializeField] float m_Duration = 1f;
        [SerializeField] bool m_Looping;
        bool playing;
        float startedAt;

        public bool isPlaying { get { return playing && (m_Looping || Time.time - startedAt < m_Duration); } }
        public void Play() { Play(true); }
        public void Play(bool withChildren) { playing = true; startedAt = Time.time; }
        public void Stop() { playing = false; }
        public void Clear() { }
        public bool IsAlive() { return isPlaying; }
    }

    public struct GradientColorKey
    {
        public Color color; public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    public struct GradientAlphaKey
    {
        public float alpha, time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    // Blends linearly between keys; a new gradient is white and opaque, as Unity's is.
    [System.Serializable]
    public class Gradient
    {
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public Color Evaluate(float time)
        {
            Color c = Sample(colorKeys.Length, i => colorKeys[i].time, i => (Vector4)colorKeys[i].color, time);
            c.a = Sample(alphaKeys.Length, i => alphaKeys[i].time, i => new Vector4(alphaKeys[i].alpha, 0, 0, 0), time).x;
            return c;
        }

        static Vector4 Sample(int n, System.Func<int, float> timeOf, System.Func<int, Vector4> valueOf, float t)
        {
            if (n == 0) return Vector4.one;
            int lo = -1, hi = -1;
            for (int i = 0; i < n; i++)
            {
                if (timeOf(i) <= t && (lo < 0 || timeOf(i) >= timeOf(lo))) lo = i;
                if (timeOf(i) >= t && (hi < 0 || timeOf(i) < timeOf(hi))) hi = i;
            }
            if (lo < 0) return valueOf(hi);
            if (hi < 0 || timeOf(hi) == timeOf(lo)) return valueOf(lo);
            return Vector4.Lerp(valueOf(lo), valueOf(hi), (t - timeOf(lo)) / (timeOf(hi) - timeOf(lo)));
        }
    }

    // Editor drawing only: nothing to draw here.
    public static class Gizmos
    {
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
