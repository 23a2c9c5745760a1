// Stand-ins of Unity's built-in components and assets: plain state holders; nothing is drawn or played.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float farClipPlane = 1000f;
        public float nearClipPlane = 0.3f;

        // The enabled camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (Component c in Scene.AllComponents(typeof(Camera)))
                    if (((Camera)c).enabled && c.tag == "MainCamera") return (Camera)c;
                return null;
            }
        }

        // Orthographic: the screen's height spans twice orthographicSize.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // Ignores the camera's rotation and treats it as orthographic in every case, where
            // Unity's ScreenToWorldPoint uses the camera's full projection and orientation.
            float unit = 2f * orthographicSize / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        bool m_Playing;

        public bool isPlaying { get { return m_Playing; } }
        /// <summary>
        /// Once started, it stays playing until Pause or Stop, where Unity's isPlaying turns false
        /// by itself when a clip that does not loop reaches its end.
        /// </summary>
        public void Play() { m_Playing = clip != null; }
        /// <summary>
        /// Ignores the delay and starts at once, where Unity begins playback only after that many
        /// seconds.
        /// </summary>
        public void PlayDelayed(float delay) { Play(); }
        public void Pause() { m_Playing = false; }
        public void Stop() { m_Playing = false; }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public Material sharedMaterial = new Material();
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        public readonly int width, height;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Sprite : Object
    {
        public Rect rect;

        /// <summary>
        /// Keeps only the rect and drops the texture and pivot, where Unity's sprite holds all
        /// three.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { rect = rect }; }
    }

    public struct AnimationInfo { }

    // Keeps the parameters it is given.
    public class Animator : Behaviour
    {
        readonly System.Collections.Generic.Dictionary<string, object> m_Params = new System.Collections.Generic.Dictionary<string, object>();

        public void SetFloat(string name, float value) { m_Params[name] = value; }
        public void SetBool(string name, bool value) { m_Params[name] = value; }
        public bool GetBool(string name) { return m_Params.TryGetValue(name, out object v) && (bool)v; }
        /// <summary>
        /// Always gives an empty array, where Unity lists the clips playing on that layer.
        /// </summary>
        public AnimationInfo[] GetCurrentAnimationClipState(int layerIndex) { return new AnimationInfo[0]; }
    }

    // Its Renderer is a separate component, as in Unity (a prefab lists "ParticleSystemRenderer").
    public class ParticleSystem : Component
    {
        public float startSize = 1f;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Clear() { }
    }

    public class ParticleSystemRenderer : Renderer { }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        // The box in world space: size and offset times scale, axis-aligned.
        internal Rect WorldBox()
        {
            Vector3 s = transform.lossyScale, p = transform.position;
            float w = System.Math.Abs(size.x * s.x), h = System.Math.Abs(size.y * s.y);
            return new Rect(p.x + offset.x * s.x - w / 2, p.y + offset.y * s.y - h / 2, w, h);
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        internal TextAsset(string name, byte[] bytes) { m_Name = name; m_Bytes = bytes; }
        public string text { get { return new System.IO.StreamReader(new System.IO.MemoryStream(m_Bytes)).ReadToEnd(); } }
        public byte[] bytes { get { return m_Bytes; } }
    }
}
