// Stand-in for the Unity engine, written for this project; not the engine.
using System;

namespace UnityEngine
{
    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1
    }

    /// <summary>Base of textures: a size and a filter mode, nothing is drawn.</summary>
    public class Texture : Object
    {
        [SerializeField] private FilterMode m_FilterMode = FilterMode.Bilinear;

        protected Texture()
        {
        }

        public virtual int width { get; set; }

        public virtual int height { get; set; }

        public FilterMode filterMode
        {
            get { return m_FilterMode; }
            set { m_FilterMode = value; }
        }
    }

    /// <summary>
    /// A texture whose pixels are kept in memory: SetPixel stores a colour and GetPixel returns it.
    /// Reads outside the texture are clamped to the nearest edge pixel.
    /// </summary>
    public class Texture2D : Texture
    {
        private readonly int textureWidth;
        private readonly int textureHeight;
        private Color[] pixels;

        /// <summary>A new texture; its pixels start transparent black.</summary>
        public Texture2D(int width, int height)
        {
            if (width < 0 || height < 0)
            {
                throw new ArgumentException("Texture2D size must not be negative: " + width + "x" + height);
            }
            textureWidth = width;
            textureHeight = height;
        }

        public override int width
        {
            get { return textureWidth; }
            set { throw new InvalidOperationException("Texture2D.width cannot be set; create a new texture."); }
        }

        public override int height
        {
            get { return textureHeight; }
            set { throw new InvalidOperationException("Texture2D.height cannot be set; create a new texture."); }
        }

        // Stand-in only: how many times Apply has been called, so tests can see an upload was asked for.
        public int ApplyCount { get; private set; }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= textureWidth || y >= textureHeight)
            {
                return;
            }
            EnsurePixels();
            pixels[y * textureWidth + x] = color;
        }

        public Color GetPixel(int x, int y)
        {
            if (pixels == null)
            {
                return new Color(0f, 0f, 0f, 0f);
            }
            x = Math.Min(Math.Max(x, 0), textureWidth - 1);
            y = Math.Min(Math.Max(y, 0), textureHeight - 1);
            return pixels[y * textureWidth + x];
        }

        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
        {
            ApplyCount++;
        }

        private void EnsurePixels()
        {
            if (pixels == null)
            {
                pixels = new Color[textureWidth * textureHeight];
            }
        }
    }

    /// <summary>A rectangle of a texture with a pivot; drawing is not done.</summary>
    public sealed class Sprite : Object
    {
        private Texture2D spriteTexture;

        private Sprite()
        {
        }

        public Texture2D texture
        {
            get { return spriteTexture; }
        }

        /// <summary>Creates a sprite; the pivot is given as a fraction of the rect (0..1).</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            if (texture == null)
            {
                throw new ArgumentNullException(nameof(texture));
            }
            var sprite = new Sprite();
            sprite.spriteTexture = texture;
            return sprite;
        }
    }
}
