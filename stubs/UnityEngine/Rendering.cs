// Stand-in for UnityEngine's rendering and animation pieces. Nothing is drawn: Camera keeps a real
// perspective projection, Renderer.isVisible is the renderer's position inside the main camera's
// view, materials keep their colours and textures, and Animation plays blank clips of one length,
// forwards or backwards (negative speed).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        internal static Camera s_main;

        // The vertical field of view, in degrees: the game keeps Unity's default.
        private const float FieldOfView = 60f;

        public float nearClipPlane = 0.3f;

        /// <summary>
        /// Read-only here and always the screen's ratio, where Unity lets a camera's aspect be set.
        /// </summary>
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public static Camera main
        {
            get
            {
                if (s_main != null && s_main.enabled && s_main.gameObject.activeInHierarchy) return s_main;
                GameObject go = GameObject.FindWithTag("MainCamera");
                s_main = go != null ? go.GetComponent<Camera>() : null;
                return s_main;
            }
        }

        public Vector3 WorldToViewportPoint(Vector3 world)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            float halfHeight = HalfHeightAt(local.z);
            float halfWidth = halfHeight * aspect;
            return new Vector3(0.5f + local.x / (2f * halfWidth), 0.5f + local.y / (2f * halfHeight), local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 viewport)
        {
            float halfHeight = HalfHeightAt(viewport.z);
            float halfWidth = halfHeight * aspect;
            Vector3 local = new Vector3((viewport.x - 0.5f) * 2f * halfWidth, (viewport.y - 0.5f) * 2f * halfHeight, viewport.z);
            return transform.position + transform.rotation * local;
        }

        private float HalfHeightAt(float depth)
        {
            // A negative depth lies behind the camera: as in Unity, the point mirrors through it.
            if (Math.Abs(depth) < 1e-4f) depth = 1e-4f;
            return depth * (float)Math.Tan(FieldOfView * 0.5f * Mathf.Deg2Rad);
        }
    }

    public class Shader : Object { }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();

        public Shader shader = new Shader();
        public Texture mainTexture;

        public Material() { }
        public Material(Material source)
        {
            shader = source.shader;
            mainTexture = source.mainTexture;
            // Only colours and the main texture carry over, and textures stored under other names
            // are left out, whereas Unity's copy constructor copies every property.
            foreach (KeyValuePair<string, Color> c in source.m_colors) m_colors[c.Key] = c.Value;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetColor(string property, Color value) { m_colors[property] = value; }
        public Color GetColor(string property) { return m_colors.TryGetValue(property, out Color c) ? c : Color.white; }
        public void SetTexture(string property, Texture value) { if (property == "_MainTex") mainTexture = value; else m_textures[property] = value; }
        public Texture GetTexture(string property) { return property == "_MainTex" ? mainTexture : m_textures.TryGetValue(property, out Texture t) ? t : null; }
    }

    public class Renderer : Component
    {
        [SerializeField] private Material m_sharedMaterial;
        private Material m_material;

        public bool enabled = true;

        public Material sharedMaterial
        {
            // With no material assigned, a blank one named after the renderer is made, where
            // Unity's sharedMaterial gives null.
            get { return m_material ?? (m_sharedMaterial ??= new Material { name = name }); }
            set { m_sharedMaterial = value; m_material = null; }
        }

        public Material material
        {
            // The copy keeps an empty name, where Unity names the instance after the shared
            // material with " (Instance)" added.
            get { return m_material ??= new Material(sharedMaterial); }
            set { m_material = value; }
        }

        /// <summary>
        /// Always one material here, where Unity returns every material the renderer has.
        /// </summary>
        public Material[] materials { get { return new[] { material }; } }

        public bool isVisible
        {
            get
            {
                Camera cam = Camera.main;
                if (cam == null || !enabled || !gameObject.activeInHierarchy) return false;
                Vector3 v = cam.WorldToViewportPoint(transform.position);
                // Only the renderer's position counts, against the main camera's view, where
                // Unity's isVisible uses the renderer's bounds as seen by any camera, the scene
                // view included.
                return v.z > cam.nearClipPlane && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider { }

    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public bool enableEmission = true;
    }

    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object
    {
        /// <summary>Art is missing: every clip is a blank clip of this length.</summary>
        public const float BlankLength = 1f;

        public float length = BlankLength;
    }

    public class AnimationState
    {
        internal bool m_playing;

        public string name;
        public AnimationClip clip;
        public float time;
        public float speed = 1f;
        public bool enabled;
        public WrapMode wrapMode;

        public float length { get { return clip != null ? clip.length : AnimationClip.BlankLength; } }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        private readonly List<AnimationState> m_states = new List<AnimationState>();
        private readonly List<AnimationState> m_queue = new List<AnimationState>();

        [SerializeField] private List<AnimationClip> m_clips = new List<AnimationClip>();

        public AnimationState this[string name] { get { return State(name); } }

        public bool isPlaying { get { return m_states.Any(s => s.m_playing); } }

        public IEnumerator GetEnumerator() { return m_states.ToList().GetEnumerator(); }

        public void AddClip(AnimationClip c, string name)
        {
            if (!m_clips.Contains(c)) m_clips.Add(c);
            AnimationState s = m_states.FirstOrDefault(x => x.name == name);
            if (s == null) m_states.Add(s = new AnimationState { name = name });
            s.clip = c;
        }

        public AnimationClip GetClip(string name) { return State(name)?.clip; }

        private AnimationState State(string name)
        {
            if (m_states.Count == 0) foreach (AnimationClip c in m_clips) AddClip(c, c.name);
            return m_states.FirstOrDefault(s => s.name == name);
        }

        public bool Play(string name)
        {
            AnimationState s = State(name);
            if (s == null) return false;
            foreach (AnimationState other in m_states) if (other != s) other.m_playing = other.enabled = false;
            m_queue.Clear();
            s.m_playing = s.enabled = true;
            // A state played backwards (negative speed) starts where its time was set, or at its end.
            if (s.speed < 0f) { if (s.time <= 0f || s.time > s.length) s.time = s.length; }
            else if (s.time >= s.length || s.time < 0f || s.wrapMode == WrapMode.Once) s.time = 0f;
            return true;
        }

        /// <summary>
        /// No blending: the state starts at once, where Unity fades into it over 0.3 seconds by
        /// default.
        /// </summary>
        public void CrossFade(string name) { Play(name); }

        public AnimationState PlayQueued(string name)
        {
            AnimationState s = State(name);
            if (s == null) return null;
            if (!isPlaying) { Play(name); return s; }
            m_queue.Add(s);
            return s;
        }

        public AnimationState CrossFadeQueued(string name) { return PlayQueued(name); }

        public bool IsPlaying(string name)
        {
            AnimationState s = State(name);
            return s != null && s.m_playing;
        }

        internal void Advance(float dt)
        {
            foreach (AnimationState s in m_states.Where(x => x.m_playing).ToArray())
            {
                s.time += dt * s.speed;
                WrapMode mode = s.wrapMode;
                if (s.time >= 0f && s.time < s.length) continue;
                // PingPong wraps like Loop here instead of running back and forth as in Unity.
                if (mode == WrapMode.Loop || mode == WrapMode.PingPong) s.time = (s.time % s.length + s.length) % s.length;
                else if (mode == WrapMode.ClampForever) s.time = s.time < 0f ? 0f : s.length;
                else
                {
                    s.m_playing = s.enabled = false;
                    s.time = 0f;
                    if (m_queue.Count > 0)
                    {
                        AnimationState next = m_queue[0];
                        m_queue.RemoveAt(0);
                        List<AnimationState> rest = m_queue.ToList();
                        Play(next.name);
                        m_queue.AddRange(rest);
                    }
                }
            }
        }
    }
}
