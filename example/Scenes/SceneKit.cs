// Helpers the scene builders share: objects under a parent, UI widgets laid out in a column, blank placeholder art
// and audio.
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

        /// <summary>A UI widget's object: a RectTransform with an Image, the graphic a pointer's raycast hits.</summary>
        public static GameObject Widget(string name, Transform parent, bool active = true)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            go.SetActive(active);
            go.AddComponent<UnityEngine.UI.Image>();
            return go;
        }

        /// <summary>Lays a panel's widgets out as its designer did: a column of rows 40 pixels apart from the top.</summary>
        public static void Column(Transform panel, float top)
        {
            float y = top;
            foreach (Transform child in panel)
            {
                if (child is RectTransform row)
                {
                    row.localPosition = new Vector3(0f, y, 0f);
                    row.sizeDelta = new Vector2(240f, 30f);
                    y -= 40f;
                }
            }
        }

        /// <summary>A blank placeholder for a missing audio clip: silence of the given length.</summary>
        public static AudioClip Clip(string name, float seconds)
        {
            return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
        }
    }
}
