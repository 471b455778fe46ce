// Stand-in for UnityEngine.Application: Quit ends the host's loop; persistentDataPath is the folder named by the
// environment setting UNITY_PERSISTENT_DATA_PATH (tests point it at a temporary folder), else a folder in the
// user's local application data; streamingAssetsPath is the StreamingAssets folder beside the host's program.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static int targetFrameRate = -1;

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    // Unity on Windows uses the LocalLow folder under the company and product
                    // names, not this folder.
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "YourPursuer");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>The read-only folder of the files the game ships as they are: a built player's
        /// StreamingAssets folder in its data folder, here beside the host's program.</summary>
        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        public static void Quit()
        {
            EngineHost.Quit();
        }
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState = CursorLockMode.None;
    }
}
