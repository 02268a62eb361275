// Stand-in for the Unity engine, written for this project; not the engine.
using System;

namespace UnityEngine
{
    public static class RenderSettings
    {
        private static readonly Color DefaultAmbientLight = new Color(0.212f, 0.227f, 0.259f, 1f);

        public static Color ambientLight { get; set; } = DefaultAmbientLight;

        internal static void ResetStandIn()
        {
            ambientLight = DefaultAmbientLight;
        }
    }

    public static class QualitySettings
    {
        private const int DefaultVSyncCount = 1;

        private static int vSync = DefaultVSyncCount;

        /// <summary>0 = no vsync, 1 = every vertical blank, up to 4; kept only.</summary>
        public static int vSyncCount
        {
            get { return vSync; }
            set { vSync = Math.Min(Math.Max(value, 0), 4); }
        }

        internal static void ResetStandIn()
        {
            vSync = DefaultVSyncCount;
        }
    }

    /// <summary>Editor debug drawing: keeps the colour, draws nothing.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        internal static void ResetStandIn()
        {
            color = Color.white;
        }
    }
}
