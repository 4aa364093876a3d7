// Stand-in for Unity's rendering, audio and platform types: Camera, renderers, particles, meshes, textures, sprites, materials, audio, Animator, Canvas, AndroidJavaClass. Nothing is drawn or played.
using System;
using System.Text;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        /// <summary>The first enabled camera tagged MainCamera, else any enabled camera.</summary>
        public static Camera main
        {
            get
            {
                Camera any = null;
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                {
                    if (c.enabled && c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                    // Unity's Camera.main gives null when no enabled camera has the MainCamera
                    // tag. This stub instead falls back to the first enabled camera it finds.
                    any = any ?? (c.enabled ? c : null);
                }
                return any;
            }
        }

        float UnitsPerPixel { get { return 2 * orthographicSize / Screen.height; } }

        /// <summary>Orthographic, unrotated: the screen centre is the camera position.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // Unity also handles perspective projection and a rotated camera. Here only an
            // unrotated orthographic camera is worked out, with orthographicSize as half the
            // screen height in world units: a size of 5 on a 1000-pixel-high screen gives 0.01
            // units per pixel.
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Unity's Shader.Find returns null for a name it does not know. This one always returns a
        /// new shader with that name.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        Material() { }
        /// <summary>
        /// The shader argument is not kept, unlike Unity's Material, which uses it.
        /// </summary>
        public Material(Shader shader) { }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }
        public int sortingOrder { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Color[] colors { get; set; } = new Color[0];
        public void RecalculateNormals() { }
        public void RecalculateBounds() { }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public enum LineAlignment
    {
        View,
        TransformZ
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, value); }
        }

        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }
        public LineAlignment alignment { get; set; }
        public int numCornerVertices { get; set; }
        public int numCapVertices { get; set; }

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }

        public void SetPositions(Vector3[] newPositions)
        {
            Array.Copy(newPositions, positions, Math.Min(newPositions.Length, positions.Length));
        }

        [Obsolete("Use startWidth and endWidth")]
        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }

        [Obsolete("Use startColor and endColor")]
        public void SetColors(Color start, Color end)
        {
            startColor = start;
            endColor = end;
        }

        [Obsolete("Use positionCount")]
        public void SetVertexCount(int count) { positionCount = count; }
    }

    public class Sprite : Object
    {
        Sprite() { }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 size { get; set; } = new Vector2(1, 1);
    }

    /// <summary>Holds its play state and settings; no particles are made.</summary>
    public class ParticleSystem : Component
    {
        MinMaxGradient color = new MinMaxGradient(Color.white);
        bool playing;

        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color) { this.color = color; }
            public Color color { get; set; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }

            public MinMaxGradient startColor
            {
                get { return system.color; }
                set { system.color = value; }
            }
        }

        public MainModule main { get { return new MainModule(this); } }

        [Obsolete("Use main.startLifetime")]
        public float startLifetime { get; set; } = 5f;

        public bool isPlaying { get { return playing; } }
        public bool isStopped { get { return !playing; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        public void Clear() { }
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    /// <summary>A blank image in memory; EncodeToJPG writes the pixels as a binary PPM, which LoadImage reads back.</summary>
    public class Texture2D : Texture
    {
        Color[] pixels;

        Texture2D() : this(2, 2) { }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
        }

        public TextureFormat format { get; private set; }

        Color[] Pixels { get { return pixels ?? (pixels = new Color[width * height]); } }

        /// <summary>Nothing is rendered, so there is no screen to read.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }
        public void Apply() { }
        /// <summary>
        /// The miplevel argument is ignored and only one full-size level is held, while Unity reads
        /// or writes the given mip level.
        /// </summary>
        public Color[] GetPixels(int miplevel = 0) { return (Color[])Pixels.Clone(); }
        public void SetPixels(Color[] colors, int miplevel = 0) { Array.Copy(colors, Pixels, Math.Min(colors.Length, Pixels.Length)); }

        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * width - 0.5f, y = v * height - 0.5f;
            int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y);
            Color bottom = Color.LerpUnclamped(At(x0, y0), At(x0 + 1, y0), x - x0);
            Color top = Color.LerpUnclamped(At(x0, y0 + 1), At(x0 + 1, y0 + 1), x - x0);
            return Color.LerpUnclamped(bottom, top, y - y0);
        }

        /// <summary>
        /// Samples past an edge clamp to the border pixel whatever the wrap setting. Unity's
        /// GetPixelBilinear follows the texture's wrapMode, which is Repeat by default.
        /// </summary>
        Color At(int x, int y) { return Pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)]; }

        public byte[] EncodeToJPG()
        {
            byte[] head = Encoding.ASCII.GetBytes("P6\n" + width + " " + height + "\n255\n");
            byte[] data = new byte[head.Length + width * height * 3];
            head.CopyTo(data, 0);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Color c = Pixels[(height - 1 - y) * width + x];
                    int i = head.Length + (y * width + x) * 3;
                    data[i] = Byte(c.r);
                    data[i + 1] = Byte(c.g);
                    data[i + 2] = Byte(c.b);
                }
            }
            return data;
        }

        static byte Byte(float f) { return (byte)Math.Clamp((int)Math.Round(f * 255), 0, 255); }

        /// <summary>Reads what EncodeToJPG writes; other data is not decoded and gives false.</summary>
        public bool LoadImage(byte[] data)
        {
            string[] head = data.Length > 2 && data[0] == 'P' && data[1] == '6' ? Encoding.ASCII.GetString(data, 0, Math.Min(data.Length, 64)).Split('\n') : null;
            if (head == null || head.Length < 4)
            {
                return false;
            }
            string[] size = head[1].Split(' ');
            width = int.Parse(size[0]);
            height = int.Parse(size[1]);
            int start = head[0].Length + head[1].Length + head[2].Length + 3;
            pixels = new Color[width * height];
            for (int i = 0; i < pixels.Length && start + i * 3 + 2 < data.Length; i++)
            {
                int x = i % width, y = i / width;
                pixels[(height - 1 - y) * width + x] = new Color(data[start + i * 3] / 255f, data[start + i * 3 + 1] / 255f, data[start + i * 3 + 2] / 255f);
            }
            return true;
        }
    }

    public class AudioClip : Object
    {
        AudioClip() { }
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Stand-in only: the clip PlayOneShot was last given.</summary>
        public AudioClip lastOneShot { get; private set; }
        public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }
        public void Stop() { }
        public void Pause() { }
        public void UnPause() { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    public class Animator : Behaviour
    {
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    /// <summary>Java classes exist on Android only; elsewhere making one throws, as Unity's does.</summary>
    public class AndroidJavaClass : IDisposable
    {
        public AndroidJavaClass(string className) { throw new PlatformNotSupportedException("AndroidJavaClass " + className + " exists on Android only"); }
        public void CallStatic(string methodName, params object[] args) { throw new PlatformNotSupportedException(); }
        public T CallStatic<T>(string methodName, params object[] args) { throw new PlatformNotSupportedException(); }
        public void Dispose() { }
    }
}
