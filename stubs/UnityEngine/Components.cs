// Stand-in for the Unity engine (UnityEngine): cameras with a plain perspective/orthographic projection, colliders
// and Physics.Raycast/RaycastAll (boxes and spheres around their transforms), canvases, animations that report their clip
// finished after its length, particle systems (play/stop), art types and the inspector attributes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped here, while Unity's HeaderAttribute keeps it in its header
        /// field.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    // No sound device here: a played clip is written to the log.
    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Unity creates a temporary object with an AudioSource at the position to play the clip.
        /// This stub creates no object and ignores the position.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            Debug.Log("[Audio] " + (clip != null ? clip.name : "(none)"));
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 GetPoint(float distance)
        {
            return origin + direction * distance;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Vector2 textureCoord;

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float farClipPlane = 1000f;
        public Color backgroundColor;
        public bool orthographic;
        public float orthographicSize = 5f;
        public RenderTexture targetTexture;

        // The first enabled camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineHost.LiveObjects())
                {
                    if (go.tag == "MainCamera" && go.activeInHierarchy)
                    {
                        Camera c = go.GetComponent<Camera>();
                        if (c != null && c.enabled)
                        {
                            return c;
                        }
                    }
                }
                return null;
            }
        }

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        private float HalfHeightAt(float depth)
        {
            return orthographic ? orthographicSize : depth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        // A world point to pixels, with z the depth in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float half = HalfHeightAt(local.z);
            float nx = local.x / (half * aspect);
            float ny = local.y / half;
            return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, local.z);
        }

        // Pixels and a depth in front of the camera to a world point.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float nx = position.x / Screen.width * 2f - 1f;
            float ny = position.y / Screen.height * 2f - 1f;
            float half = HalfHeightAt(position.z);
            Vector3 local = new Vector3(nx * half * aspect, ny * half, position.z);
            return transform.position + transform.rotation * local;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            if (orthographic)
            {
                return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.forward);
            }
            Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, 1f));
            // The ray starts at the camera's own position, while Unity's ScreenPointToRay starts
            // it on the near clip plane. RaycastHit.distance here is therefore measured from the
            // camera itself.
            return new Ray(transform.position, far - transform.position);
        }
    }

    public class Canvas : Behaviour, IRectComponent
    {
        public Camera worldCamera;
    }

    public class CanvasGroup : Behaviour
    {
        public bool blocksRaycasts = true;
        public float alpha = 1f;
    }

    public abstract class Collider : Behaviour
    {
        // Where the ray meets this collider, as the distance along it; negative for a miss.
        internal abstract float Intersect(Ray ray, out Vector3 localHit);

        // The texture coordinate at a local point where a ray met this collider.
        internal virtual Vector2 TextureCoord(Vector3 localHit)
        {
            return Vector2.zero;
        }

        // Where the ray meets this collider, if it does within the distance.
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            if (!enabled || !gameObject.activeInHierarchy)
            {
                return false;
            }
            float t = Intersect(ray, out Vector3 local);
            if (t < 0f || t > maxDistance)
            {
                return false;
            }
            hitInfo = new RaycastHit { collider = this, distance = t, point = ray.GetPoint(t), textureCoord = TextureCoord(local) };
            return true;
        }

        // The ray in the collider's local space: the parameter along it stays the world distance.
        internal void ToLocal(Ray ray, out Vector3 origin, out Vector3 direction)
        {
            origin = transform.InverseTransformPoint(ray.origin);
            direction = transform.InverseTransformVector(ray.direction);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override float Intersect(Ray ray, out Vector3 localHit)
        {
            return IntersectBox(this, ray, center, size, out localHit);
        }

        // Where the ray meets a box in the collider's local space.
        internal static float IntersectBox(Collider collider, Ray ray, Vector3 center, Vector3 size, out Vector3 localHit)
        {
            collider.ToLocal(ray, out Vector3 o, out Vector3 d);
            Vector3 min = center - size * 0.5f;
            Vector3 max = center + size * 0.5f;
            float near = float.NegativeInfinity;
            float far = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z };
            float[] ds = { d.x, d.y, d.z };
            float[] mins = { min.x, min.y, min.z };
            float[] maxs = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-8f)
                {
                    if (os[i] < mins[i] || os[i] > maxs[i])
                    {
                        localHit = Vector3.zero;
                        return -1f;
                    }
                    continue;
                }
                float t1 = (mins[i] - os[i]) / ds[i];
                float t2 = (maxs[i] - os[i]) / ds[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            localHit = o + d * near;
            return near <= far && near >= 0f ? near : -1f;
        }
    }

    // An upright capsule, hit as the box around it.
    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;

        internal override float Intersect(Ray ray, out Vector3 localHit)
        {
            return BoxCollider.IntersectBox(this, ray, center, new Vector3(radius * 2f, Math.Max(height, radius * 2f), radius * 2f), out localHit);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        /// <summary>
        /// The test runs in local space, so a non-uniformly scaled object becomes an ellipsoid
        /// here. Unity keeps a sphere and scales the radius by the largest scale axis.
        /// </summary>
        internal override float Intersect(Ray ray, out Vector3 localHit)
        {
            ToLocal(ray, out Vector3 o, out Vector3 d);
            Vector3 oc = o - center;
            float a = Vector3.Dot(d, d);
            float b = 2f * Vector3.Dot(oc, d);
            float c = Vector3.Dot(oc, oc) - radius * radius;
            float disc = b * b - 4f * a * c;
            float t = disc < 0f ? -1f : (-b - Mathf.Sqrt(disc)) / (2f * a);
            localHit = o + d * t;
            return t;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;

        // The nearest active collider on the ray, among those whose layer is in the mask.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            bool hit = false;
            foreach (RaycastHit found in RaycastAll(ray, maxDistance, layerMask))
            {
                if (!hit || found.distance <= hitInfo.distance)
                {
                    hit = true;
                    hitInfo = found;
                }
            }
            return hit;
        }

        // Every active collider on the ray, among those whose layer is in the mask, in no set order.
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (GameObject go in EngineHost.LiveObjects())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
                {
                    continue;
                }
                foreach (Collider c in go.GetComponents<Collider>())
                {
                    if (c.Raycast(ray, out RaycastHit found, maxDistance))
                    {
                        hits.Add(found);
                    }
                }
            }
            return hits.ToArray();
        }
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public AnimationClip[] clips = new AnimationClip[0];

        [NonSerialized] private AnimationClip m_Playing;
        [NonSerialized] private float m_EndTime;

        private AnimationClip Find(string name)
        {
            return name == null ? clip : clips.FirstOrDefault(c => c != null && c.name == name) ?? (clip != null && clip.name == name ? clip : null);
        }

        public bool Play()
        {
            return Play(null);
        }

        public bool Play(string animation)
        {
            AnimationClip found = Find(animation);
            if (found == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            m_Playing = found;
            m_EndTime = Time.time + found.length;
            return true;
        }

        // No blending here: the clip plays at once.
        public void CrossFade(string animation, float fadeLength)
        {
            Play(animation);
        }

        public void Stop()
        {
            m_Playing = null;
        }

        /// <summary>
        /// A clip counts as finished one length after Play, whatever its wrap mode. In Unity a
        /// looping clip keeps isPlaying true until it is stopped.
        /// </summary>
        public bool isPlaying
        {
            get { return m_Playing != null && Time.time < m_EndTime - 1e-4f; }
        }

        public bool IsPlaying(string name)
        {
            return isPlaying && m_Playing.name == name;
        }
    }

    public class ParticleSystem : Component
    {
        [NonSerialized] private bool m_Playing;

        public bool isPlaying
        {
            get { return m_Playing && gameObject.activeInHierarchy; }
        }

        /// <summary>
        /// withChildren is ignored by Play and Stop, so only this system's own flag changes. When
        /// it is true, Unity also plays or stops the child particle systems.
        /// </summary>
        public void Play(bool withChildren = true)
        {
            m_Playing = true;
        }

        public void Stop(bool withChildren = true)
        {
            m_Playing = false;
        }
    }
}
