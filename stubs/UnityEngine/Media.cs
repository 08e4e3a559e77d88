// Stand-in for the Unity engine's cameras, textures, renderers, sound and WWW: data holders for what
// a renderer or a sound device would do, Texture2D read and written as PNG (BigGustave), and WWW as
// a real HTTP GET. WWW_BASE_URL, when set, sends every request to that scheme, host and port.
// AndroidJavaClass/AndroidJavaObject fail as on a machine with no Android runtime.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using BigGustave;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    /// <summary>Orthographic, as the game's cameras are.</summary>
    public class Camera : Behaviour
    {
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public float orthographicSize = 5;

        public static Camera main => allCameras.FirstOrDefault(c => c.gameObject.tag == "MainCamera");
        public static Camera[] allCameras => Engine.All<Camera>().Where(c => c.enabled).ToArray();

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unit = 2 * orthographicSize / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipChain = true)
        {
            this.width = width; this.height = height;
            pixels = new Color[width * height];
        }

        /// <summary>Counted from the bottom row; out-of-range coordinates are clamped.</summary>
        public Color GetPixel(int x, int y) => pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];

        /// <summary>Reads the screen, which nothing draws on here: black.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < source.height && destY + y < height; y++)
                for (int x = 0; x < source.width && destX + x < width; x++)
                    pixels[(destY + y) * width + destX + x] = Color.black;
        }

        /// <summary>Uploads to the graphics card, which there is none of.</summary>
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var png = PngBuilder.Create(width, height, true);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color c = GetPixel(x, height - 1 - y);
                    png.SetPixel(new Pixel((byte)(c.r * 255), (byte)(c.g * 255), (byte)(c.b * 255), (byte)(c.a * 255), false), x, y);
                }
            using var stream = new MemoryStream();
            png.Save(stream);
            return stream.ToArray();
        }

        internal static Texture2D Decode(byte[] data)
        {
            Png png = Png.Open(new MemoryStream(data));
            var tex = new Texture2D(png.Width, png.Height);
            for (int y = 0; y < png.Height; y++)
                for (int x = 0; x < png.Width; x++)
                {
                    Pixel p = png.GetPixel(x, y);
                    tex.pixels[(png.Height - 1 - y) * png.Width + x] = new Color(p.R / 255f, p.G / 255f, p.B / 255f, p.A / 255f);
                }
            return tex;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>The area on the texture that the image samples; no atlas here, so the sprite's rect.</summary>
        public Rect textureRect => rect;

        /// <summary>Refuses a rect that does not lie within the texture, as the engine does.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            if (rect.x < 0 || rect.y < 0 || rect.x + rect.width > texture.width || rect.y + rect.height > texture.height)
                throw new ArgumentException($"Could not create sprite ({rect.x}, {rect.y}, {rect.width}, {rect.height}) from a {texture.width}x{texture.height} texture.");
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class LineRenderer : Component
    {
        public Material material;
        public float startWidth = 1, endWidth = 1;
        Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get => positions.Length;
            set { Vector3[] p = positions; Array.Resize(ref p, value); positions = p; }
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
    }

    public class AudioClip : Object { }

    /// <summary>Plays nothing; it keeps what it was asked to play.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;
        public bool isPlaying { get; private set; }
        public AudioClip lastOneShot { get; private set; }

        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
        public void UnPause() => isPlaying = true;
        public void PlayOneShot(AudioClip clip) => lastOneShot = clip;
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class Event { }

    /// <summary>A real HTTP GET, waited for by yielding it.</summary>
    public class WWW : YieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task task;
        byte[] bytes;
        string failure;

        public WWW(string url)
        {
            string baseUrl = Environment.GetEnvironmentVariable("WWW_BASE_URL");
            if (!string.IsNullOrEmpty(baseUrl)) url = baseUrl.TrimEnd('/') + new Uri(url).PathAndQuery;
            task = Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage r = await client.GetAsync(url);
                    if (r.IsSuccessStatusCode) bytes = await r.Content.ReadAsByteArrayAsync();
                    else failure = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
                catch (Exception e) { failure = e.Message; }
            });
        }

        public bool isDone => task.IsCompleted;
        /// <summary>Frames run faster than real time: a coroutine waiting on it waits for the answer.</summary>
        internal override bool keepWaiting => !task.Wait(client.Timeout);
        /// <summary>Null on success, the reason on failure.</summary>
        public string error => isDone ? failure : null;
        public string text => bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes);

        /// <summary>The body decoded as PNG; when it is none (or no answer came), a small blank placeholder, as the engine gives.</summary>
        public Texture2D texture
        {
            get { try { return Texture2D.Decode(bytes); } catch (Exception) { return new Texture2D(8, 8); } }
        }

        public void Dispose() => bytes = null;
    }

    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) => throw NoRuntime();
        protected static Exception NoRuntime() => new InvalidOperationException("no Android runtime on this machine");
        public T GetStatic<T>(string fieldName) => throw NoRuntime();
        public T Call<T>(string methodName, params object[] args) => throw NoRuntime();
        public void Call(string methodName, params object[] args) => throw NoRuntime();
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
