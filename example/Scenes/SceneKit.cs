// Helpers the scene builders share: objects under a parent, blank placeholder art and audio.
using UnityEngine;

namespace Example.Scenes
{
    public static class SceneKit
    {
        public static GameObject New(string name, Transform parent = null, bool active = true)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            go.SetActive(active);
            return go;
        }

        public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
        {
            return New(name, parent, active).AddComponent<T>();
        }

        /// <summary>A blank placeholder for a missing audio clip: silence of the given length.</summary>
        public static AudioClip Clip(string name, float seconds)
        {
            return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
        }
    }
}
