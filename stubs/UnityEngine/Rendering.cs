// Stand-in for the Unity engine (UnityEngine): textures, materials, meshes, renderers and the Animator with its
// controller. There is no GPU and no rig here: a render texture holds its size, a Texture2D holds real pixels (missing
// art is a small white one), a material holds its textures by property name, a mesh only its bounds (a MeshCollider is
// the box of its mesh's bounds), a renderer is a blank placeholder for a model's mesh, and an Animator has no pose to play
// its states into; a controller is an asset description listing its clips.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public enum RenderTextureFormat
    {
        ARGB32
    }

    public class RenderTexture : Texture
    {
        public int depth;
        public int antiAliasing = 1;
        public RenderTextureFormat format;

        private RenderTexture()
        {
        }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth)
        {
            this.format = format;
        }

        // No GPU here: there is nothing to create or free.
        public bool Create()
        {
            return true;
        }

        public void Release()
        {
        }
    }

    // A pixel: red, green, blue and alpha bytes.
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

        public override string ToString()
        {
            return string.Format("RGBA({0}, {1}, {2}, {3})", r, g, b, a);
        }

        public static implicit operator Color(Color32 c)
        {
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }

        // Each channel clamped to 0..1 and rounded to the nearest byte.
        public static implicit operator Color32(Color c)
        {
            return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
        }

        private static byte ToByte(float value)
        {
            return (byte)Math.Round(Mathf.Clamp01(value) * 255f);
        }
    }

    // A texture with its pixels, row by row from the bottom left. SetPixels32 writes them at once; Apply has no GPU
    // to upload to.
    public class Texture2D : Texture
    {
        private const int BlankSize = 4;
        private static Texture2D s_White;

        [NonSerialized] private Color32[] m_Pixels;

        // Missing art: a small white texture.
        private Texture2D() : this(BlankSize, BlankSize)
        {
            Color32[] white = new Color32[BlankSize * BlankSize];
            for (int i = 0; i < white.Length; i++)
            {
                white[i] = new Color32(255, 255, 255, 255);
            }
            m_Pixels = white;
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            m_Pixels = new Color32[width * height];
        }

        public static Texture2D whiteTexture
        {
            get { return s_White ?? (s_White = new Texture2D { name = "white" }); }
        }

        public Color32[] GetPixels32()
        {
            return (Color32[])m_Pixels.Clone();
        }

        public void SetPixels32(Color32[] colors)
        {
            Array.Copy(colors, m_Pixels, m_Pixels.Length);
        }

        public void Apply()
        {
        }
    }

    // A material's textures by shader property name; mainTexture is "_MainTex".
    public class Material : Object
    {
        [NonSerialized] private readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

        internal Material()
        {
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Texture GetTexture(string name)
        {
            Texture texture;
            return m_Textures.TryGetValue(name, out texture) ? texture : null;
        }

        public void SetTexture(string name, Texture value)
        {
            m_Textures[name] = value;
        }
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }
    }

    // A mesh: only its bounds, which a MeshCollider on it takes as its box. Missing art has none.
    public class Mesh : Object
    {
        public Bounds bounds;
    }

    public class Renderer : Component
    {
        [NonSerialized] private Material[] m_Materials;

        // The renderer's own materials; material is the first.
        public Material[] materials
        {
            get { return m_Materials ?? (m_Materials = new[] { new Material { name = name } }); }
            set { m_Materials = value; }
        }

        public Material material
        {
            get { return materials[0]; }
            set { materials = new[] { value }; }
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones = new Transform[0];
        public Mesh sharedMesh;
    }

    // A collider of the box of its mesh's bounds; where a ray meets it gives the texture coordinate there, the box's
    // front face spanning the texture.
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        internal override float Intersect(Ray ray, out Vector3 localHit)
        {
            if (sharedMesh == null)
            {
                localHit = Vector3.zero;
                return -1f;
            }
            return BoxCollider.IntersectBox(this, ray, sharedMesh.bounds.center, sharedMesh.bounds.size, out localHit);
        }

        internal override Vector2 TextureCoord(Vector3 localHit)
        {
            Vector3 min = sharedMesh.bounds.center - sharedMesh.bounds.size * 0.5f;
            return new Vector2(Mathf.Clamp01((localHit.x - min.x) / sharedMesh.bounds.size.x), Mathf.Clamp01((localHit.y - min.y) / sharedMesh.bounds.size.y));
        }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    // The rig the animator drives; there is none here.
    public class Avatar : Object
    {
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public Avatar avatar;

        public void Play(string stateName)
        {
        }

        // The state at a normalized time of its clip; no pose is drawn here.
        public void Play(string stateName, int layer, float normalizedTime)
        {
        }

        // Applies the state's pose after the time; there is no pose here.
        public void Update(float deltaTime)
        {
        }

        // No blending here: the state changes at once.
        public void CrossFade(string stateName, float normalizedTransitionDuration)
        {
        }
    }
}
