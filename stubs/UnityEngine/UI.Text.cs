// Stand-in for the Unity engine, written for this project; not the engine.

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        LowerCenter
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// A UI text: keeps its string and style; renders nothing.
    /// </summary>
    public class Text : Graphic
    {
        [SerializeField] private string m_Text = "";

        public Text()
        {
            color = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f);
        }

        /// <summary>
        /// Never null: setting null stores an empty string.
        /// </summary>
        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }
}
