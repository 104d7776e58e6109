// Stand-in for Unity's camera, rendering and sound: nothing is drawn or heard, but each keeps the
// state the game sets. The orthographic Camera looks along +z and maps the world to the screen
// from its position, orthographicSize and the screen size. An AudioSource plays while it loops or
// until its clip's length has passed.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;

        /// <summary>
        /// The first enabled, active camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (Component c in Engine.ActiveComponents(typeof(Camera)))
                {
                    if (((Camera)c).enabled && c.tag == "MainCamera")
                        return (Camera)c;
                }
                return null;
            }
        }

        float halfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(
                (position.x - c.x) / halfWidth * Screen.width / 2f + Screen.width / 2f,
                (position.y - c.y) / orthographicSize * Screen.height / 2f + Screen.height / 2f,
                position.z - c.z);
        }

        /// <summary>
        /// z of the point is the distance in front of the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(
                c.x + (position.x - Screen.width / 2f) / (Screen.width / 2f) * halfWidth,
                c.y + (position.y - Screen.height / 2f) / (Screen.height / 2f) * orthographicSize,
                c.z + position.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), Vector3.forward);
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();

        /// <summary>
        /// Any non-empty name gives a shader; there are no shader files to miss.
        /// </summary>
        public static Shader Find(string name)
        {
            return string.IsNullOrEmpty(name) ? null : new Shader { name = name };
        }

        public static int PropertyToID(string name)
        {
            int id;
            if (!s_Ids.TryGetValue(name, out id))
            {
                id = s_Ids.Count + 1;
                s_Ids[name] = id;
            }
            return id;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();

        public Material(Shader shader) { this.shader = shader; }

        public Shader shader { get; set; }

        public Vector2 mainTextureOffset { get; set; }

        public void SetFloat(int nameID, float value) { m_Floats[nameID] = value; }

        public float GetFloat(int nameID)
        {
            float value;
            m_Floats.TryGetValue(nameID, out value);
            return value;
        }
    }

    public class Sprite : Object { }

    public class Renderer : Component
    {
        Material m_Material;

        /// <summary>
        /// The renderer's own material, made at first use.
        /// </summary>
        public Material material
        {
            get
            {
                if (m_Material == null)
                    m_Material = new Material(Shader.Find("Default")) { name = name + " (Instance)" };
                return m_Material;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        [SerializeField]
        Vector3[] m_Positions = new Vector3[0];

        public void SetPositions(Vector3[] positions) { m_Positions = (Vector3[])positions.Clone(); }
    }

    public enum ParticleSystemCurveMode
    {
        Constant
    }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode;
            public float constant;

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve { mode = ParticleSystemCurveMode.Constant, constant = constant };
            }
        }

        /// <summary>
        /// Writes through to its particle system, as Unity's module does.
        /// </summary>
        public struct MainModule
        {
            internal ParticleSystem m_System;

            public MinMaxCurve startRotation
            {
                get { return m_System.m_StartRotation; }
                set { m_System.m_StartRotation = value; }
            }
        }

        [SerializeField]
        internal MinMaxCurve m_StartRotation;

        public MainModule main { get { return new MainModule { m_System = this }; } }
    }

    /// <summary>
    /// Keeps what was drawn since the last Engine.Reset.
    /// </summary>
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static readonly List<(Vector3 from, Vector3 to)> lines = new List<(Vector3 from, Vector3 to)>();

        public static readonly List<(Vector3 center, float radius)> spheres = new List<(Vector3 center, float radius)>();

        public static void DrawLine(Vector3 from, Vector3 to) { lines.Add((from, to)); }

        public static void DrawWireSphere(Vector3 center, float radius) { spheres.Add((center, radius)); }

        internal static void Reset()
        {
            lines.Clear();
            spheres.Clear();
        }
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        double m_PlayedAt = -1;

        public void Play() { m_PlayedAt = Engine.now; }

        public bool isPlaying
        {
            get { return m_PlayedAt >= 0 && clip != null && (loop || Engine.now - m_PlayedAt < clip.length); }
        }
    }
}
