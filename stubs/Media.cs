// Stand-in for Unity's drawing, physics, resource, sound and device classes, written for running
// the game's scripts without Unity. No renderer is rebuilt: textures hold real pixels, but the
// screen reads blank. Cameras are orthographic views along +z. Physics casts against the mesh of
// a MeshCollider's MeshFilter. Resources: a TextAsset is read from the Resources folder beside
// the build; any other asset is a blank placeholder named after its path (a sound: 1 s of
// silence). Output devices (sound, movie, share sheet) print one line of what they output.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5;
        public RenderTexture targetTexture;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float k = 2 * orthographicSize / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * k, c.y + (p.y - Screen.height / 2f) * k, c.z + p.z);
        }

        public Ray ScreenPointToRay(Vector3 p) => new Ray { origin = ScreenToWorldPoint(new Vector3(p.x, p.y, 0)) };
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    /// In this stand-in a plain component beside the Transform: its size, for overlap tests.
    public class RectTransform : Component
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
        /// <summary>
        /// Both names return this renderer's own Material, while in Unity material hands out a
        /// per-renderer copy of sharedMaterial, which may be shared with other renderers.
        /// </summary>
        public Material sharedMaterial => material;
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class Material : Object
    {
        public Texture mainTexture;
        public Color color = Color.white;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        public Vector2[] uv;
        public int[] triangles;

        /// <summary>
        /// channel is ignored and uv is always returned, while in Unity channel picks one of the
        /// mesh's UV sets.
        /// </summary>
        public void GetUVs(int channel, List<Vector2> uvs)
        {
            uvs.Clear();
            uvs.AddRange(uv);
        }
    }

    public class Sprite : Object { }

    public class TextAsset : Object
    {
        public string text;
        public override string ToString() => text;
    }

    public enum TextureFormat { ARGB32, RGB24, RGBA32 }

    public class Texture : Object
    {
        public int width, height;
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        /// <summary>
        /// Out-of-range coordinates are always clamped, while Unity clamps or repeats them by the
        /// texture's wrap mode, which repeats by default.
        /// </summary>
        public Color GetPixel(int x, int y) => pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
        }

        public Color32[] GetPixels32() => pixels.Select(c => (Color32)c).ToArray();
        /// <summary>
        /// Takes an array of any length as the new pixels, while Unity rejects an array with fewer
        /// than width*height colors.
        /// </summary>
        public void SetPixels32(Color32[] colors) => pixels = colors.Select(c => (Color)c).ToArray();
        /// <summary>
        /// Does nothing because the pixels live only in memory, while Unity's Apply uploads changed
        /// pixels to the GPU.
        /// </summary>
        public void Apply(bool updateMipmaps = true) { }

        /// No renderer: the screen reads blank, so the pixels are left as they are.
        public void ReadPixels(Rect source, int destX, int destY) { }

        public byte[] EncodeToPNG()
        {
            MemoryStream raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[y * width + x];
                    raw.Write(new[] { c.r, c.g, c.b, c.a });
                }
            }
            MemoryStream packed = new MemoryStream();
            using (ZLibStream z = new ZLibStream(packed, CompressionLevel.Optimal, true)) raw.WriteTo(z);
            byte[] header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, width);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
            header[8] = 8;
            header[9] = 6;
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray(), word = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(word, data.Length);
            s.Write(word);
            s.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            BinaryPrimitives.WriteUInt32BigEndian(word, ~crc);
            s.Write(word);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider { }
    public class SphereCollider : Collider { }
    public class CapsuleCollider : Collider { }
    public class MeshCollider : Collider { }

    public struct Ray
    {
        public Vector3 origin;
    }

    public struct RaycastHit
    {
        public Transform transform;
        public Collider collider;
        public Vector2 textureCoord;
    }

    public static class Physics
    {
        /// The enabled MeshColliders of active objects whose mesh triangles contain the ray's
        /// point (the ray runs along +z), with the texture coordinate interpolated from the uv.
        public static RaycastHit[] RaycastAll(Ray ray)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (GameObject go in Engine.objects.Where(o => o.activeInHierarchy).ToArray())
            {
                MeshCollider collider = go.GetComponent<MeshCollider>();
                Mesh mesh = go.GetComponent<MeshFilter>()?.mesh;
                if (collider == null || !collider.enabled || mesh == null) continue;
                Vector3[] v = mesh.vertices.Select(p => go.transform.TransformPoint(p)).ToArray();
                for (int t = 0; t + 2 < mesh.triangles.Length; t += 3)
                {
                    int i = mesh.triangles[t], j = mesh.triangles[t + 1], k = mesh.triangles[t + 2];
                    float d = (v[j].y - v[k].y) * (v[i].x - v[k].x) + (v[k].x - v[j].x) * (v[i].y - v[k].y);
                    float a = ((v[j].y - v[k].y) * (ray.origin.x - v[k].x) + (v[k].x - v[j].x) * (ray.origin.y - v[k].y)) / d;
                    float b = ((v[k].y - v[i].y) * (ray.origin.x - v[k].x) + (v[i].x - v[k].x) * (ray.origin.y - v[k].y)) / d;
                    if (d == 0 || a < 0 || b < 0 || a + b > 1) continue;
                    hits.Add(new RaycastHit { transform = go.transform, collider = collider, textureCoord = mesh.uv[i] * a + mesh.uv[j] * b + mesh.uv[k] * (1 - a - b) });
                    break;
                }
            }
            return hits.ToArray();
        }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(TextAsset))
            {
                string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
                string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
                // The asset's name is the whole path as given, folders included, while Unity names
                // it after the file alone.
                return file == null ? null : (T)(Object)new TextAsset { name = path, text = File.ReadAllText(file) };
            }
            // Any other type gives a new asset even when no such resource exists, where Unity
            // returns null.
            T asset = Activator.CreateInstance<T>();
            asset.name = path;
            return asset;
        }
    }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        bool playing;
        float start;

        public bool isPlaying => playing && (loop || Time.time - start < clip.length);

        public void Play()
        {
            playing = true;
            start = Time.time;
            Console.WriteLine("sound: " + clip.name + (loop ? " (loop)" : ""));
        }

        public void Stop() { playing = false; }
    }

    public enum FullScreenMovieControlMode { Minimal }
    public enum FullScreenMovieScalingMode { AspectFit }

    /// The device's movie player: prints the movie it plays.
    public static class Handheld
    {
        public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) =>
            Console.WriteLine("movie: " + path);
    }
}

/// Stand-in for the device's share sheet: prints the file, title and text it would share.
public static class ShareSheet
{
    public static void Share(string file, string title, string text) => Console.WriteLine("share: " + file + " | " + title + " | " + text);
}
