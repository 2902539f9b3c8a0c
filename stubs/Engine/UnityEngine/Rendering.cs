// Stand-in for the engine (UnityEngine): cameras, canvases, renderers, meshes, lights, particles and 2D physics; they keep the values set on them and draw nothing.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

    public class Camera : Behaviour
    {
        static readonly List<Camera> cameras = new List<Camera>();
        Matrix4x4? m_projection;
        // The first enabled camera on an active scene object, not a prefab's (the engine takes the one tagged MainCamera).
        public static Camera main { get { lock (cameras) { cameras.RemoveAll(c => c.destroyed); return cameras.Find(c => c.isActiveAndEnabled && c.go.live); } } }
        // Set only while a camera renders; nothing renders here.
        public static Camera current => null;
        public Camera() { lock (cameras) cameras.Add(this); }

        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public bool orthographic { get; set; }
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public RenderTexture targetTexture { get; set; }
        public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height);
        public float aspect => (float)Screen.width / Screen.height;
        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (m_projection.HasValue) return m_projection.Value;
                float f = 1f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f), n = nearClipPlane, r = farClipPlane;
                return new Matrix4x4 { m00 = f / aspect, m11 = f, m22 = -(r + n) / (r - n), m23 = -2f * r * n / (r - n), m32 = -1f };
            }
            set => m_projection = value;
        }
        // A plain linear map: the camera looks along +z, the screen's centre is its position and the screen's height spans 10 units.
        static float PixelsPerUnit => Screen.height / 10f;
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            return new Vector3(d.x * PixelsPerUnit + Screen.width * 0.5f, d.y * PixelsPerUnit + Screen.height * 0.5f, d.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (position.x - Screen.width * 0.5f) / PixelsPerUnit, p.y + (position.y - Screen.height * 0.5f) / PixelsPerUnit, p.z + position.z);
        }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
        public static void ForceUpdateCanvases() { }
    }

    public class Renderer : Component
    {
        bool instanced;
        public Material sharedMaterial { get; set; }
        // The first read gives this renderer its own copy of the shared material, as the engine does.
        public Material material
        {
            get { if (!instanced && sharedMaterial != null) { sharedMaterial = new Material(sharedMaterial); instanced = true; } return sharedMaterial; }
            set { sharedMaterial = value; instanced = true; }
        }
        public bool receiveShadows { get; set; } = true;
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        // Nothing is culled: a renderer counts as seen by a camera.
        public bool isVisible => true;
        public void SetPropertyBlock(MaterialPropertyBlock properties) { }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class TextMesh : Component
    {
        public string text { get; set; }
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
        public Color color { get; set; } = Color.white;
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static Color fogColor { get; set; }
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static Color ambientSkyColor { get; set; }
    }

    public class ParticleSystem : Component
    {
        public float time { get; set; }
        public void Play() { }
        public void Play(bool withChildren) { }
        public void Stop() { }
        public void Clear() { }
        // Emits nothing, so there is never a live particle.
        public bool IsAlive() => false;
    }

    public class Rigidbody : Component
    {
        public bool freezeRotation { get; set; }
    }

    public class Collider2D : Behaviour { }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    // There are no 2D colliders in the scenes here, so a ray hits nothing.
    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => default;
    }
}
