// Stand-in for the Unity engine, written for this project; not the engine.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static string dataFolder = DefaultPersistentDataPath();

        /// <summary>
        /// Where the game keeps its saves; the host or a test may set another folder. As in the
        /// engine, the folder exists when it is read.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                try
                {
                    Directory.CreateDirectory(dataFolder);
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
                return dataFolder;
            }
            // Stand-in only: the setter, for the host and tests.
            set { dataFolder = value ?? DefaultPersistentDataPath(); }
        }

        /// <summary>
        /// The folder that holds the game's assets: the parent of the Resources folder.
        /// </summary>
        public static string dataPath
        {
            get { return Path.GetDirectoryName(Path.GetFullPath(Resources.Folder).TrimEnd(Path.DirectorySeparatorChar)); }
        }

        // Stand-in only: true once Quit has been called; the host ends its run when it sees it.
        public static bool QuitRequested { get; private set; }

        /// <summary>Asks the host to end the run.</summary>
        public static void Quit()
        {
            QuitRequested = true;
        }

        internal static void ResetStandIn()
        {
            dataFolder = DefaultPersistentDataPath();
            QuitRequested = false;
        }

        private static string DefaultPersistentDataPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "StandInGame");
        }
    }
}
