// Stand-in for Unity's rendering, audio and animation components: textures (decoded and encoded by StbImageSharp
// and StbImageWriteSharp), sprites, materials, cameras, renderers, AudioSource, Animator, ParticleSystem.
// Nothing is drawn or heard: each keeps what it is told, and a render texture reads back blank.
using System;
using System.IO;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public partial class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public partial class Texture2D : Texture
    {
        /// <summary>RGBA, 4 bytes a pixel, rows from the bottom as in Unity.</summary>
        internal byte[] m_pixels;
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width; this.height = height; this.format = format;
            m_pixels = new byte[Math.Max(0, width * height * 4)];
        }

        /// <summary>Decodes a PNG or JPEG and takes its size; false (and unchanged) when the bytes are no image.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0) return false;
            try
            {
                var img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                width = img.Width; height = img.Height;
                m_pixels = new byte[img.Data.Length];
                int row = width * 4;
                for (int y = 0; y < height; y++) Array.Copy(img.Data, y * row, m_pixels, (height - 1 - y) * row, row);
                return true;
            }
            catch (Exception) { return false; }
        }

        public byte[] EncodeToPNG()
        {
            int row = width * 4;
            var top = new byte[m_pixels.Length];
            for (int y = 0; y < height; y++) Array.Copy(m_pixels, y * row, top, (height - 1 - y) * row, row);
            using (var ms = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WritePng(top, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
                return ms.ToArray();
            }
        }

        public void SetPixel(int x, int y, Color c)
        {
            int i = (y * width + x) * 4;
            m_pixels[i] = (byte)(Mathf.Clamp01(c.r) * 255); m_pixels[i + 1] = (byte)(Mathf.Clamp01(c.g) * 255);
            m_pixels[i + 2] = (byte)(Mathf.Clamp01(c.b) * 255); m_pixels[i + 3] = (byte)(Mathf.Clamp01(c.a) * 255);
        }

        /// <summary>Copies a rectangle of the active render texture (blank here: nothing is rendered) into this texture.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var src = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    if (destX + x < width && destY + y < height) SetPixel(destX + x, destY + y, format == TextureFormat.RGB24 ? Color.black : Color.clear);
        }
        public void Apply() { }
    }

    public partial class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public sealed partial class Sprite : Object
    {
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { rect = rect, name = texture?.name };
    }

    public partial class Material : Object { }

    public sealed partial class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public sealed partial class TextAsset : Object { }

    public partial class Behaviour
    {
        internal virtual void OnBecameActive() { }
        internal virtual void OnBecameInactive() { }
    }

    public partial class Renderer : Component
    {
        public Material material;
    }
    public partial class SkinnedMeshRenderer : Renderer { }

    /// <summary>Plays from Play until the clip's length has passed (real time), or until Stop when looping.</summary>
    public partial class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        [NonSerialized] bool m_playing;
        [NonSerialized] float m_started;
        public bool isPlaying => m_playing && clip != null && gameObject.activeInHierarchy && (loop || Time.unscaledTime - m_started < clip.length);
        public void Play() { m_playing = true; m_started = Time.unscaledTime; }
        public void Stop() { m_playing = false; }
        internal override void OnBecameInactive() { m_playing = false; }
    }

    /// <summary>Keeps the speed it is given; triggers and states animate nothing.</summary>
    public partial class Animator : Behaviour
    {
        public float speed = 1;
        public void SetTrigger(string name) { }
        public void Play(string stateName, int layer, float normalizedTime) { }
    }

    public partial class ParticleSystem : Component
    {
        public Color startColor = Color.white;
    }


    public partial class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);

        /// <summary>The enabled camera of an active object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (var go in Player.SceneObjects)
                    if (go.tag == "MainCamera" && go.activeInHierarchy) { var c = go.GetComponent<Camera>(); if (c != null && c.enabled) return c; }
                return null;
            }
        }

        /// <summary>Viewport point by the perspective projection: (0,0) bottom left, (1,1) top right, z the distance along the view.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float aspect = (float)Screen.width / Screen.height;
            float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float z = Math.Abs(v.z) < 1e-6f ? 1e-6f : v.z;
            return new Vector3(0.5f + v.x / (z * t * aspect) * 0.5f, 0.5f + v.y / (z * t) * 0.5f, v.z);
        }
    }
}
