// Plain stand-in for the Unity engine: audio, animation, rendering, cameras and physics. Not Unity's code.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>
    /// Plays from Play until the clip's length has passed on Time.time, or Stop.
    /// </summary>
    public class AudioSource : Behaviour
    {
        bool playing;
        float playedAt;

        public AudioClip clip;
        public float volume = 1;

        public bool isPlaying { get { return playing && enabled && clip != null && Time.time - playedAt < clip.length; } }

        public void Play()
        {
            playing = true;
            playedAt = Time.time;
        }

        public void Stop()
        {
            playing = false;
        }
    }

    public class AudioLowPassFilter : Behaviour
    {
    }

    public class AnimationClip : Object
    {
    }

    public class AnimationState
    {
        public string name;
        public float speed = 1;
    }

    /// <summary>
    /// Clips are named states; the one last played or faded to plays until another is.
    /// </summary>
    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        string playing;

        public void AddClip(AnimationClip clip, string newName)
        {
            // Only the name is kept here, and the clip object is dropped.
            states.Add(new AnimationState { name = newName });
        }

        public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }

        public bool Play()
        {
            playing = states.FirstOrDefault()?.name;
            return playing != null;
        }

        public void CrossFade(string animation, float fadeLength = 0.3f)
        {
            playing = this[animation]?.name;
        }

        /// <summary>
        /// In this stub a state stays playing until another one plays, whereas Unity reports a
        /// non-looping clip as stopped once it ends.
        /// </summary>
        public bool IsPlaying(string name)
        {
            return playing == name;
        }

        public IEnumerator GetEnumerator()
        {
            return states.GetEnumerator();
        }
    }

    public class Shader : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        static Texture2D white;

        public Texture2D(int width, int height)
        {
        }

        public static Texture2D whiteTexture { get { return white ?? (white = new Texture2D(4, 4) { name = "white" }); } }
    }

    public class MovieTexture : Texture
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { rect = rect };
        }
    }

    /// <summary>
    /// Keeps textures, their offsets and scales, and colours by property name.
    /// </summary>
    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material(Shader shader)
        {
        }

        public Material(Material source)
        {
            textures = new Dictionary<string, Texture>(source.textures);
            offsets = new Dictionary<string, Vector2>(source.offsets);
            scales = new Dictionary<string, Vector2>(source.scales);
            colors = new Dictionary<string, Color>(source.colors);
        }

        public Color color { get { return colors.GetValueOrDefault("_Color", Color.white); } set { colors["_Color"] = value; } }

        public bool HasProperty(string name)
        {
            // Here only names that were set count, whereas Unity answers from the material's
            // shader.
            return textures.ContainsKey(name) || colors.ContainsKey(name);
        }

        public Texture GetTexture(string name)
        {
            return textures.GetValueOrDefault(name);
        }

        public void SetTexture(string name, Texture value)
        {
            textures[name] = value;
        }

        public Vector2 GetTextureOffset(string name)
        {
            return offsets.GetValueOrDefault(name);
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            offsets[name] = value;
        }

        public Vector2 GetTextureScale(string name)
        {
            return scales.GetValueOrDefault(name, new Vector2(1, 1));
        }

        public void SetTextureScale(string name, Vector2 value)
        {
            scales[name] = value;
        }
    }

    public class Renderer : Behaviour
    {
        bool ownMaterial;

        public Material sharedMaterial = new Material((Shader)null);

        /// <summary>
        /// This renderer's own copy of its material, made on first use.
        /// </summary>
        public Material material
        {
            get
            {
                if (!ownMaterial)
                {
                    sharedMaterial = new Material(sharedMaterial);
                    ownMaterial = true;
                }
                return sharedMaterial;
            }
        }

        internal override Component Clone()
        {
            Renderer copy = (Renderer)base.Clone();
            copy.ownMaterial = false;
            return copy;
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); } }

        /// <summary>
        /// A perspective projection with a field of view of 60 degrees to pixels, y from the bottom; z is the depth in front of the camera.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            // The field of view is fixed at 60 degrees here, whereas Unity uses the camera's
            // fieldOfView.
            float scale = 1 / (p.z * (float)System.Math.Tan(System.Math.PI / 6));
            float aspect = (float)Screen.width / Screen.height;
            return new Vector3((p.x * scale / aspect + 1) / 2 * Screen.width, (p.y * scale + 1) / 2 * Screen.height, p.z);
        }
    }

    public class Collider : Behaviour
    {
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public static class Physics
    {
        /// <summary>
        /// Whether a ray of any length hits the bounds of an enabled BoxCollider.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction)
        {
            return Object.FindObjectsOfType<BoxCollider>().Any(box => box.enabled && Hits(box, origin, direction));
        }

        static bool Hits(BoxCollider box, Vector3 origin, Vector3 direction)
        {
            // Boxes stay axis-aligned here and ignore the transform's rotation, unlike Unity's
            // BoxCollider, which turns with its object.
            Vector3 middle = box.transform.position + box.center;
            Vector3 half = Vector3.Scale(box.size, box.transform.localScale) * 0.5f;
            // Because near starts at 0, a ray whose origin lies inside a box counts as a hit,
            // whereas Unity does not detect colliders that contain the origin.
            float near = 0;
            float far = float.PositiveInfinity;
            float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z };
            float[] min = { middle.x - half.x, middle.y - half.y, middle.z - half.z }, max = { middle.x + half.x, middle.y + half.y, middle.z + half.z };
            for (int i = 0; i < 3; i++)
            {
                if (d[i] == 0)
                {
                    if (o[i] < min[i] || o[i] > max[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i];
                float t2 = (max[i] - o[i]) / d[i];
                near = System.Math.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, System.Math.Max(t1, t2));
            }
            return near <= far;
        }
    }
}
