// Stand-in for the Unity engine, written for this project; not the engine.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Layout groups keep their settings; they do not move their children.
    /// </summary>
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] private TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        public TextAnchor childAlignment
        {
            get { return m_ChildAlignment; }
            set { m_ChildAlignment = value; }
        }
    }

    public class HorizontalLayoutGroup : LayoutGroup
    {
    }
}
