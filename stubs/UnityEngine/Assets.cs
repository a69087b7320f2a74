// Stand-in for Unity's assets and scene parts that the scripts touch: textures (EncodeToPNG gives a
// blank PNG of the texture's size), AudioClip and AudioSource (the clip played is kept and
// logged; no sound is made), Camera, Renderer, TextMesh, and SceneManager.LoadSceneAsync, whose
// activation runs the host's builder for the scene (see Engine).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat { ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        /// <summary>
        /// An empty body in this stub: Unity copies the given rectangle of the active render target
        /// into the texture, while here the texture gets no pixels and EncodeToPNG stays blank
        /// either way.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        /// <summary>A blank (black) PNG image of the texture's size.</summary>
        public byte[] EncodeToPNG()
        {
            var ms = new MemoryStream();
            ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new MemoryStream();
            WriteInt(ihdr, width); WriteInt(ihdr, height);
            ihdr.Write(new byte[] { 8, 2, 0, 0, 0 }, 0, 5);
            Chunk(ms, "IHDR", ihdr.ToArray());
            var raw = new byte[(width * 3 + 1) * height];
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
            Chunk(ms, "IDAT", z.ToArray());
            Chunk(ms, "IEND", new byte[0]);
            return ms.ToArray();
        }

        static void WriteInt(Stream s, int v) { s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4); }

        static void Chunk(Stream s, string type, byte[] data)
        {
            WriteInt(s, data.Length);
            byte[] t = Encoding.ASCII.GetBytes(type);
            s.Write(t, 0, 4);
            s.Write(data, 0, data.Length);
            uint crc = 0xffffffff;
            foreach (byte b in Concat(t, data))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
            }
            WriteInt(s, (int)~crc);
        }

        static IEnumerable<byte> Concat(byte[] a, byte[] b) { foreach (byte x in a) yield return x; foreach (byte x in b) yield return x; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public static RenderTexture active { get; set; }
    }

    public class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // Only the name is kept; the sample count, channels, frequency and stream flag are
            // ignored, whereas Unity creates a clip of that length and format.
            return new AudioClip { name = name };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public bool mute;
        [NonSerialized] bool playing;
        /// <summary>Every clip started on any source, for the host and tests to read back.</summary>
        public static readonly List<string> Played = new List<string>();

        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; Log("Play", clip); }
        public void PlayOneShot(AudioClip c) { Log("PlayOneShot", c); }
        public void Stop() { playing = false; Debug.Log("AudioSource.Stop " + (clip != null ? clip.name : "")); }

        static void Log(string how, AudioClip c)
        {
            string n = c != null ? c.name : "(none)";
            Played.Add(n);
            Debug.Log("AudioSource." + how + " " + n);
        }
    }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;
        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                if (cached && cached.gameObject.activeInHierarchy && cached.gameObject.tag == "MainCamera") return cached;
                cached = null;
                // Unlike Unity, which takes only an enabled Camera component, this search checks
                // just the object's tag and active state.
                foreach (GameObject g in Engine.Live())
                    if (g.tag == "MainCamera" && g.activeInHierarchy && g.GetComponent<Camera>() != null) return cached = g.GetComponent<Camera>();
                return null;
            }
        }
        static Camera cached;
        /// <summary>
        /// Returns the position unchanged, unlike Unity, which projects a world point to screen
        /// pixels.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
    }

    public class MeshRenderer : Renderer { }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text;
        public Font font;
        public TextAnchor anchor;
        public int fontSize;
        public Color color;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        public bool allowSceneActivation { get; set; } = true;
        public float progress { get; private set; }
        public bool isDone { get; private set; }
        internal void Ready() { if (progress < 0.9f) progress = 0.9f; }
        internal void Done() { progress = 1f; isDone = true; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene loads in the background; once allowSceneActivation is true, at the end of a frame the host's builder for it runs and the old scene's objects go.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { sceneName = sceneName };
            Engine.pendingScene = op;
            return op;
        }
    }
}
