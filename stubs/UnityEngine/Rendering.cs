// Stand-in of the Unity engine: camera, renderers, materials, meshes, textures, sprites, lights, particles and animation
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // A perspective camera looking along its forward; the main one is the first enabled camera tagged MainCamera
    public sealed class Camera : Behaviour
    {
        public static Camera main { get { return (Camera)Engine.components.Find(c => c is Camera && !c.destroyed && ((Camera)c).enabled && c.tag == "MainCamera" && c.gameObject.activeInHierarchy); } }
        public float fieldOfView { get; set; } = 60f;
        public float orthographicSize { get; set; } = 5f;
        float Tan { get { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
        float Aspect { get { return (float)Screen.width / Screen.height; } }
        /// <summary>
        /// The projection is always perspective and orthographicSize is never used here. Unity uses
        /// orthographicSize for a camera set to orthographic.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Transform t = transform;
            float h = position.z * Tan, w = h * Aspect;
            return t.position + t.forward * position.z + t.right * ((position.x * 2f - 1f) * w) + t.up * ((position.y * 2f - 1f) * h);
        }
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 d = position - t.position;
            float z = Vector3.Dot(d, t.forward), h = z * Tan, w = h * Aspect;
            return new Vector3(Vector3.Dot(d, t.right) / w * 0.5f + 0.5f, Vector3.Dot(d, t.up) / h * 0.5f + 0.5f, z);
        }
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        [NonSerialized] bool visible;
        public bool isVisible { get { return visible; } }
        public Material material { get; set; }
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public Material[] materials { get; set; }

        internal virtual List<Vector3> Points() { return new List<Vector3> { transform.position }; }

        // Each frame: visible while enabled, active and its position (a line: the box around its points) is in the main camera's view
        internal static void UpdateVisibility()
        {
            Camera cam = Camera.main;
            foreach (Component c in Engine.components.ToArray())
            {
                Renderer r = c as Renderer;
                if (r == null || r.destroyed) continue;
                bool live = r.gameObject.activeInHierarchy, now = false;
                // Only the main camera counts here. In Unity a renderer is visible when any
                // camera, the scene view included, would draw it.
                if (live && r.enabled && cam != null)
                {
                    List<Vector3> v = r.Points().ConvertAll(p => cam.WorldToViewportPoint(p));
                    now = v.TrueForAll(p => p.z > 0f) && v.Exists(p => p.x >= 0f) && v.Exists(p => p.x <= 1f) && v.Exists(p => p.y >= 0f) && v.Exists(p => p.y <= 1f);
                }
                if (now == r.visible) continue;
                r.visible = now;
                if (live) r.gameObject.SendMessage(now ? "OnBecameVisible" : "OnBecameInvisible");
            }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class LineRenderer : Renderer
    {
        List<Vector3> points = new List<Vector3>();
        public void SetVertexCount(int count) { while (points.Count < count) points.Add(Vector3.zero); points.RemoveRange(count, points.Count - count); }
        public void SetPosition(int index, Vector3 position) { while (points.Count <= index) points.Add(Vector3.zero); points[index] = position; }
        internal override List<Vector3> Points() { return points.Count > 0 ? points : base.Points(); }
        public void SetWidth(float start, float end) { }
        public void SetColors(Color start, Color end) { }
    }

    public sealed class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
    }

    public sealed class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public sealed class Mesh : Object
    {
        Vector3[] v = new Vector3[0];
        public Vector3[] vertices { get { return (Vector3[])v.Clone(); } set { v = (Vector3[])value.Clone(); } }
        public void RecalculateNormals() { }
        public void MarkDynamic() { }
    }

    public sealed class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, while Unity's Shader.Find gives null for a shader it
        /// cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Shader shader { get; set; }
        public Color GetColor(string propertyName) { Color c; colors.TryGetValue(propertyName, out c); return c; }
        public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
    }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public sealed class Texture2D : Texture
    {
        Color[] pixels;
        internal Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
        public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
        public void Apply() { }
    }

    public sealed class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) { return new Sprite { name = texture.name }; }
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; }
    }

    public sealed class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
        public Color color { get; set; } = Color.white;
    }

    public sealed class ParticleSystem : Component
    {
        public bool enableEmission { get; set; } = true;
        public float startSize { get; set; } = 1f;
        public float gravityModifier { get; set; }
        public bool loop { get; set; } = true;
        public void Play() { }
        public void Stop() { }
        /// <summary>
        /// Play and Stop do nothing and IsAlive is always false here. Unity's particle system stays
        /// alive while it emits or has live particles.
        /// </summary>
        public bool IsAlive() { return false; }
    }

    public sealed class Animator : Behaviour
    {
        [NonSerialized] string state = "";
        public float speed { get; set; } = 1f;
        public void Play(string stateName) { state = stateName; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(state); }
        /// <summary>
        /// Triggers, bools, floats and look-at settings are dropped here, so only Play changes the
        /// state. In Unity, parameters drive transitions between states.
        /// </summary>
        public void SetTrigger(string name) { }
        public void ResetTrigger(string name) { }
        public void SetBool(string name, bool value) { }
        public void SetFloat(string name, float value) { }
        public void SetLookAtPosition(Vector3 lookAtPosition) { }
        public void SetLookAtWeight(float weight) { }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        public bool IsName(string name) { return name == state; }
    }
}
