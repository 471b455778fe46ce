// Stand-in for Object.Instantiate: copies the whole hierarchy, each component field by field as Unity's serializer
// copies it, with references into the copied hierarchy pointed at the copies; then the copies wake up.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        public static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                return CloneAsset(original);
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = null;
            EngineHost.Deferred(() =>
            {
                copy = CopyObjects(source, map);
                foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
                {
                    if (pair.Key is Component c && !(c is Transform))
                    {
                        CopyFields(c, pair.Value, map);
                    }
                }
                copy.name = source.name + "(Clone)";
                Transform t = copy.transform;
                if (parent != null)
                {
                    t.SetParent(parent, false);
                }
                if (position.HasValue)
                {
                    t.position = position.Value;
                    t.rotation = rotation.Value;
                }
                else if (parent != null && worldSpace)
                {
                    t.position = source.transform.position;
                    t.rotation = source.transform.rotation;
                }
            });
            return original is GameObject ? copy : map[original];
        }

        static GameObject CopyObjects(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.activeSelfValue = source.activeSelfValue;
            copy.tag = source.tag;
            copy.layer = source.layer;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (!(c is Transform) && !c.destroyed)
                {
                    Component cc = copy.GetComponent(c.GetType()) != null && IsRequiredBy(copy, c.GetType()) ? copy.GetComponent(c.GetType()) : copy.AddComponent(c.GetType());
                    map[c] = cc;
                }
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyObjects(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        static bool IsRequiredBy(GameObject copy, Type type)
        {
            foreach (Component c in copy.components)
            {
                foreach (RequireComponent r in c.GetType().GetCustomAttributes(typeof(RequireComponent), true))
                {
                    if (r.m_Type0 == type || r.m_Type1 == type || r.m_Type2 == type)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        static Object CloneAsset(Object original)
        {
            Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, new Dictionary<Object, Object>());
            copy.name = original.name + "(Clone)";
            return copy;
        }

        public static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            CopyEngineState(from, to, map);
            foreach (FieldInfo f in Serializer.SerializedFields(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, 0));
            }
            if (from is Behaviour fb && to is Behaviour tb)
            {
                tb.enabled = fb.enabled;
            }
        }

        /// <summary>The built-in components keep their state in private fields: copied as they are.</summary>
        static void CopyEngineState(object from, object to, Dictionary<Object, Object> map)
        {
            if (from.GetType().Assembly != typeof(Object).Assembly)
            {
                return;
            }
            for (Type t = from.GetType(); t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(from);
                    f.SetValue(to, value is Object o && map.TryGetValue(o, out Object mapped) ? mapped : value);
                }
            }
        }

        static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                // A null field stays null in the copy. Unity's serializer puts an empty array or
                // list, or a new instance of a serializable class, in its place instead.
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _:
                    return value;
                case Events.UnityEventBase e:
                    return e.CloneRemapped(target => target is Object t && map.TryGetValue(t, out Object m) ? m : target);
                case Array array:
                    Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        newArray.SetValue(CopyValue(array.GetValue(i), array.GetType().GetElementType(), map, depth + 1), i);
                    }
                    return newArray;
                case IList list:
                    IList newList = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object item in list)
                    {
                        newList.Add(CopyValue(item, null, map, depth + 1));
                    }
                    return newList;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || depth > 7 || !t.IsSerializable)
            {
                return value;
            }
            // The copy keeps the value's runtime type. Unity's serializer, without
            // SerializeReference, rebuilds the field as its declared type, so a derived instance
            // loses its extra fields there.
            object copy = t.IsValueType ? value : Activator.CreateInstance(t, true);
            foreach (FieldInfo f in Serializer.SerializedFields(t))
            {
                f.SetValue(copy, CopyValue(f.GetValue(value), f.FieldType, map, depth + 1));
            }
            return copy;
        }
    }
}
