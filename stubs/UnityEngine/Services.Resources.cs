// Stand-in for the Unity engine, written for this project; not the engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    /// <summary>The text of a non-image file under Resources.</summary>
    public class TextAsset : Object
    {
        private readonly string assetText;

        public TextAsset()
            : this("")
        {
        }

        public TextAsset(string text)
        {
            assetText = text ?? "";
        }

        internal TextAsset(byte[] bytes)
        {
            assetText = Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
        }

        public string text
        {
            get { return assetText; }
        }

        public override string ToString()
        {
            return assetText;
        }
    }

    /// <summary>
    /// Loads assets from the files under Resources.Folder. A path is relative to that folder, uses
    /// '/' or '\' and has no file extension; an asset's name is its file name without extension.
    /// A .png file loads as a Sprite (or its Texture2D) of the image's size, read from the PNG
    /// header; the pixels are not decoded. Any other file loads as a TextAsset. A request for a
    /// type the file cannot give returns null (or leaves it out of LoadAll). Loaded assets are
    /// cached by file, so the same file gives the same object for the whole run, as the engine's assets do.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.Ordinal);
        private static string folder = DefaultFolder();

        // Stand-in only: the folder Load and LoadAll read (default: "Resources" next to the program).
        public static string Folder
        {
            get { return folder; }
            set { folder = value ?? DefaultFolder(); }
        }

        public static T Load<T>(string path) where T : Object
        {
            string[] parts = SplitPath(path);
            if (parts.Length == 0)
            {
                return null;
            }
            string directory = Path.Combine(new[] { folder }.Concat(parts.Take(parts.Length - 1)).ToArray());
            string name = parts[parts.Length - 1];
            foreach (string file in FilesIn(directory))
            {
                if (string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.Ordinal))
                {
                    T asset = LoadFile(file, typeof(T)) as T;
                    if (asset != null)
                    {
                        return asset;
                    }
                }
            }
            return null;
        }

        /// <summary>Every asset of type T directly in the folder (not in its subfolders), in ordinal file-name order.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string directory = Path.Combine(new[] { folder }.Concat(SplitPath(path)).ToArray());
            var assets = new List<T>();
            foreach (string file in FilesIn(directory))
            {
                T asset = LoadFile(file, typeof(T)) as T;
                if (asset != null)
                {
                    assets.Add(asset);
                }
            }
            return assets.ToArray();
        }

        internal static void ResetStandIn()
        {
            folder = DefaultFolder();
        }

        private static string DefaultFolder()
        {
            return Path.Combine(AppContext.BaseDirectory, "Resources");
        }

        private static string[] SplitPath(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }
            return path.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>The asset files directly in a folder, in ordinal file-name order.</summary>
        private static IEnumerable<string> FilesIn(string directory)
        {
            if (!Directory.Exists(directory))
            {
                return Enumerable.Empty<string>();
            }
            return Directory.GetFiles(directory)
                .Where(f => !f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal);
        }

        private static Object LoadFile(string file, Type type)
        {
            bool image = string.Equals(Path.GetExtension(file), ".png", StringComparison.OrdinalIgnoreCase);
            if (image)
            {
                if (type == typeof(Sprite))
                {
                    return Cached(file + "|sprite", () => MakeSprite(file));
                }
                if (type.IsAssignableFrom(typeof(Texture2D)))
                {
                    return Cached(file + "|texture", () => MakeTexture(file));
                }
                return null;
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                return Cached(file + "|text", () => MakeTextAsset(file));
            }
            return null;
        }

        private static Object Cached(string key, Func<Object> make)
        {
            Object asset;
            if (!cache.TryGetValue(key, out asset) || asset == null)
            {
                asset = make();
                cache[key] = asset;
            }
            return asset;
        }

        private static Sprite MakeSprite(string file)
        {
            var texture = (Texture2D)Cached(file + "|texture", () => MakeTexture(file));
            Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100f);
            sprite.name = Path.GetFileNameWithoutExtension(file);
            return sprite;
        }

        private static Texture2D MakeTexture(string file)
        {
            int width = 1, height = 1;
            ReadPngSize(file, ref width, ref height);
            var texture = new Texture2D(width, height);
            texture.name = Path.GetFileNameWithoutExtension(file);
            return texture;
        }

        private static TextAsset MakeTextAsset(string file)
        {
            var asset = new TextAsset(File.ReadAllBytes(file));
            asset.name = Path.GetFileNameWithoutExtension(file);
            return asset;
        }

        /// <summary>Reads the size from a PNG's IHDR chunk; leaves the values as they are if the header is not there.</summary>
        private static void ReadPngSize(string file, ref int width, ref int height)
        {
            var header = new byte[24];
            int read;
            using (FileStream stream = File.OpenRead(file))
            {
                read = stream.Read(header, 0, header.Length);
            }
            byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            if (read < header.Length || !header.Take(8).SequenceEqual(signature) || Encoding.ASCII.GetString(header, 12, 4) != "IHDR")
            {
                return;
            }
            int w = (header[16] << 24) | (header[17] << 16) | (header[18] << 8) | header[19];
            int h = (header[20] << 24) | (header[21] << 16) | (header[22] << 8) | header[23];
            if (w > 0 && h > 0)
            {
                width = w;
                height = h;
            }
        }
    }
}
