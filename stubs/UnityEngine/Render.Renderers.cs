// Stand-in for the Unity engine, written for this project; not the engine.

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's SpriteDrawMode, which also has Sliced = 1, this stub defines only Simple and
    /// Tiled, so code that names Sliced will not compile against it.
    /// </summary>
    public enum SpriteDrawMode
    {
        Simple = 0,
        Tiled = 2
    }

    /// <summary>Base of the renderers: keeps what is set, draws nothing.</summary>
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private int m_SortingOrder;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_FlipX;
        [SerializeField] private bool m_FlipY;
        [SerializeField] private SpriteDrawMode m_DrawMode = SpriteDrawMode.Simple;
        [SerializeField] private Vector2 m_Size = new Vector2(1f, 1f);

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public bool flipX
        {
            get { return m_FlipX; }
            set { m_FlipX = value; }
        }

        public bool flipY
        {
            get { return m_FlipY; }
            set { m_FlipY = value; }
        }

        public SpriteDrawMode drawMode
        {
            get { return m_DrawMode; }
            set { m_DrawMode = value; }
        }

        /// <summary>The drawn size used by the Sliced and Tiled draw modes.</summary>
        public Vector2 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }
    }

    /// <summary>Masks sprites in the sorting-order range from backSortingOrder to frontSortingOrder; kept only.</summary>
    public class SpriteMask : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private int m_FrontSortingOrder;
        [SerializeField] private int m_BackSortingOrder;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public int frontSortingOrder
        {
            get { return m_FrontSortingOrder; }
            set { m_FrontSortingOrder = value; }
        }

        public int backSortingOrder
        {
            get { return m_BackSortingOrder; }
            set { m_BackSortingOrder = value; }
        }
    }

    public class TrailRenderer : Renderer
    {
        [SerializeField] private float m_StartWidth = 1f;

        public float startWidth
        {
            get { return m_StartWidth; }
            set { m_StartWidth = value; }
        }
    }

    /// <summary>World-space text: keeps its text and style.</summary>
    public class TextMesh : Component
    {
        [SerializeField] private string m_Text = "";
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private float m_CharacterSize = 1f;

        public string text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public float characterSize
        {
            get { return m_CharacterSize; }
            set { m_CharacterSize = value; }
        }
    }

    public class Light : Behaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private float m_Range = 10f;

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public float range
        {
            get { return m_Range; }
            set { m_Range = value; }
        }
    }
}
