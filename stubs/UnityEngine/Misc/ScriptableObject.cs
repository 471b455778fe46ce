// Stand-in for Unity's ScriptableObject and Resources: data assets made by CreateInstance, and Resources.Load answering what the host registered under a path or else a blank placeholder.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        /// <summary>A new instance with its serialized fields filled as Unity's serializer leaves them; then its
        /// Awake and OnEnable run.</summary>
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Serializer.FillNullFields(so);
            foreach (string message in new[] { "Awake", "OnEnable" })
            {
                MethodInfo m = MessageCache.Find(type, message);
                try
                {
                    m?.Invoke(so, m.GetParameters().Length == 0 ? null : new object[1]);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
            }
            return so;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>The asset registered under the path (null if of another type), or else a blank placeholder named
        /// after the path (a silent one-second clip for AudioClip), kept so that the next load answers the same one.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (assets.TryGetValue(path, out Object found))
            {
                return systemTypeInstance.IsInstanceOfType(found) ? found : null;
            }
            Object placeholder;
            if (systemTypeInstance == typeof(AudioClip))
            {
                placeholder = AudioClip.Create(path, 44100, 1, 44100, false);
            }
            else if (typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance))
            {
                placeholder = ScriptableObject.CreateInstance(systemTypeInstance);
            }
            else if (systemTypeInstance == typeof(GameObject))
            {
                placeholder = EngineHost.Prefab(() => new GameObject());
            }
            else if (typeof(Component).IsAssignableFrom(systemTypeInstance) || systemTypeInstance.IsAbstract)
            {
                return null;
            }
            else
            {
                placeholder = (Object)Activator.CreateInstance(systemTypeInstance, true);
            }
            placeholder.name = path;
            assets[path] = placeholder;
            return placeholder;
        }

        internal static void Reset()
        {
            assets.Clear();
        }
    }
}
