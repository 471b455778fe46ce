// Stand-in for UnityEngine.SceneManagement.SceneManager: a scene is the builder the host registered under its name
// (EngineHost.RegisterScene). LoadScene loads at the end of the frame; LoadSceneAsync climbs to 0.9 over a few
// frames, waits for allowSceneActivation, then loads. As in Unity, the operations run one after another: one that
// waits for its activation stalls those started after it, which stay at 0 until it has loaded.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        /// <summary>How much loading progress a frame makes.</summary>
        const float ProgressPerFrame = 0.15f;
        static readonly List<KeyValuePair<AsyncOperation, KeyValuePair<string, LoadSceneMode>>> queue = new List<KeyValuePair<AsyncOperation, KeyValuePair<string, LoadSceneMode>>>();

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = Enqueue(sceneName, mode);
            op.progressValue = 0.9f;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return Enqueue(sceneName, mode);
        }

        static AsyncOperation Enqueue(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            queue.Add(new KeyValuePair<AsyncOperation, KeyValuePair<string, LoadSceneMode>>(op, new KeyValuePair<string, LoadSceneMode>(sceneName, mode)));
            return op;
        }

        /// <summary>End of frame: the first operation in line progresses, and the first ones that may activate do.</summary>
        internal static void Step()
        {
            if (queue.Count > 0)
            {
                AsyncOperation op = queue[0].Key;
                op.progressValue = System.Math.Min(0.9f, op.progressValue + ProgressPerFrame);
            }
            while (queue.Count > 0 && queue[0].Key.progressValue >= 0.9f && queue[0].Key.allowSceneActivation)
            {
                KeyValuePair<AsyncOperation, KeyValuePair<string, LoadSceneMode>> entry = queue[0];
                queue.RemoveAt(0);
                EngineHost.BuildScene(entry.Value.Key, entry.Value.Value == LoadSceneMode.Single);
                entry.Key.progressValue = 1f;
                entry.Key.isDoneValue = true;
            }
        }

        internal static void Reset()
        {
            queue.Clear();
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal float progressValue;
        internal bool isDoneValue;

        public bool allowSceneActivation = true;

        public float progress
        {
            get { return progressValue; }
        }

        public bool isDone
        {
            get { return isDoneValue; }
        }
    }
}
