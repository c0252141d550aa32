// Part of the stand-in for the Unity engine: Resources and the assets it loads (TextAsset, Texture2D, Sprite, AudioClip).
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_bytes;
        public TextAsset(byte[] bytes) { m_bytes = bytes; }
        public byte[] bytes { get { return m_bytes; } }
        public string text { get { return Encoding.UTF8.GetString(m_bytes).TrimStart('\uFEFF'); } }
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public int width { get; private set; }
        public int height { get; private set; }

        /// <summary>Takes the size from a PNG header; false when the data is no PNG.</summary>
        internal bool LoadImage(byte[] data)
        {
            // Only the width and height are read here, and only from PNG data; Unity's LoadImage
            // also decodes the pixels and accepts JPG data too.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            width = BigEndian(data, 16);
            height = BigEndian(data, 20);
            return true;
        }
        static int BigEndian(byte[] d, int i) { return d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3]; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The pivot argument is ignored here, while Unity's Sprite keeps the pivot it is
            // given.
            return new Sprite { texture = texture, rect = rect, name = texture.name };
        }
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }

        /// <summary>Length from a RIFF/WAVE header: the data chunk's size over the byte rate.</summary>
        internal static AudioClip FromWav(byte[] d)
        {
            if (d.Length < 12 || Encoding.ASCII.GetString(d, 0, 4) != "RIFF" || Encoding.ASCII.GetString(d, 8, 4) != "WAVE") return null;
            int byteRate = 0, i = 12;
            while (i + 8 <= d.Length)
            {
                string id = Encoding.ASCII.GetString(d, i, 4);
                int size = BitConverter.ToInt32(d, i + 4);
                if (id == "fmt ") byteRate = BitConverter.ToInt32(d, i + 16);
                if (id == "data") return new AudioClip { length = byteRate == 0 ? 0 : (float)size / byteRate };
                i += 8 + size + (size & 1);
            }
            return null;
        }
    }

    public static class Resources
    {
        static readonly string[] s_text = { ".bytes", ".txt", ".xml", ".json" };

        /// <summary>
        /// Assets are read as loose files from a Resources folder beside the running program at
        /// each call, whereas Unity loads them from the packed assets of the built player.
        /// </summary>
        static string Folder { get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        static Object Load(string path, Type type)
        {
            if (type.IsAssignableFrom(typeof(GameObject)))
            {
                var prefab = PlayerLoop.Prefab(path);
                if (prefab != null) return prefab;
            }
            string dir = Path.GetDirectoryName(Path.Combine(Folder, path));
            string name = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir, name + ".*").OrderBy(f => f, StringComparer.Ordinal))
            {
                if (Path.GetFileNameWithoutExtension(file) != name) continue;
                Object asset = Read(file, type);
                if (asset != null) { asset.name = name; return asset; }
            }
            return null;
        }

        static Object Read(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            if (s_text.Contains(ext) && type.IsAssignableFrom(typeof(TextAsset))) return new TextAsset(File.ReadAllBytes(file));
            if (ext == ".wav" && type.IsAssignableFrom(typeof(AudioClip))) return AudioClip.FromWav(File.ReadAllBytes(file));
            if (ext != ".png") return null;
            var texture = new Texture2D(0, 0);
            if (!texture.LoadImage(File.ReadAllBytes(file))) return null;
            if (type.IsAssignableFrom(typeof(Texture2D))) return texture;
            if (type != typeof(Sprite)) return null;
            texture.name = Path.GetFileNameWithoutExtension(file);
            return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }

        /// <summary>
        /// Nothing is freed here and the operation is returned at once; Unity's call unloads assets
        /// that are no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }
}
