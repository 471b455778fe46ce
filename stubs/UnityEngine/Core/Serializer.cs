// Stand-in for Unity's serializer, the part the scripts can observe: the fields Unity serializes (public or
// [SerializeField], of serializable types) and, when a component is created, null ones filled with new empty
// values (string, List<T>, array, UnityEvent, [Serializable] class), recursively, as the inspector leaves them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Serializer
    {
        /// <summary>
        /// Filling goes no deeper than 7 levels here, while Unity's serializer allows nesting up to
        /// its depth limit of 10.
        /// </summary>
        const int MaxDepth = 7;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>The fields Unity serializes on this type, base classes included.</summary>
        public static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] cached))
            {
                return cached;
            }
            List<FieldInfo> fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool marked = f.IsPublic || f.IsDefined(typeof(SerializeField), true);
                    if (marked && !f.IsInitOnly && !f.IsNotSerialized && IsSerializableType(f.FieldType))
                    {
                        fields.Add(f);
                    }
                }
            }
            cached = fields.ToArray();
            fieldCache[type] = cached;
            return cached;
        }

        public static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                // Element types are checked recursively, so jagged arrays and arrays or lists of
                // lists pass here, though Unity's serializer does not serialize a collection whose
                // elements are themselves arrays or lists.
                return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableType(t.GetGenericArguments()[0]);
            }
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericTypeDefinition)
            {
                return false;
            }
            // A [Serializable] library type such as Dictionary passes this test, though Unity does
            // not serialize dictionaries, so a null Dictionary field gets an empty one here.
            return t.IsSerializable || typeof(Events.UnityEventBase).IsAssignableFrom(t);
        }

        static bool FilledByUnity(Type t)
        {
            return !t.IsValueType && !typeof(Object).IsAssignableFrom(t) && IsSerializableType(t);
        }

        /// <summary>Gives every null serialized field of the object the empty value Unity's serializer gives it.</summary>
        public static void FillNullFields(object target)
        {
            Fill(target, 0);
        }

        static void Fill(object target, int depth)
        {
            if (depth > MaxDepth)
            {
                return;
            }
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                object value = f.GetValue(target);
                if (value == null && FilledByUnity(f.FieldType))
                {
                    value = NewEmpty(f.FieldType, depth);
                    f.SetValue(target, value);
                }
                else if (value != null && f.FieldType.IsValueType && !f.FieldType.IsPrimitive && !f.FieldType.IsEnum && f.FieldType.IsSerializable)
                {
                    Fill(value, depth + 1);
                    f.SetValue(target, value);
                }
                else if (value != null && !(value is Object) && !(value is string) && !(value is IList) && depth < MaxDepth)
                {
                    Fill(value, depth + 1);
                }
                if (value is IList list && !(value is Array))
                {
                    Type element = f.FieldType.GetGenericArguments()[0];
                    if (FilledByUnity(element))
                    {
                        for (int i = 0; i < list.Count; i++)
                        {
                            list[i] = list[i] ?? NewEmpty(element, depth + 1);
                            Fill(list[i], depth + 1);
                        }
                    }
                }
                else if (value is Array array && FilledByUnity(f.FieldType.GetElementType()))
                {
                    for (int i = 0; i < array.Length; i++)
                    {
                        array.SetValue(array.GetValue(i) ?? NewEmpty(f.FieldType.GetElementType(), depth + 1), i);
                        Fill(array.GetValue(i), depth + 1);
                    }
                }
            }
        }

        static object NewEmpty(Type t, int depth)
        {
            if (t == typeof(string))
            {
                return string.Empty;
            }
            if (t.IsArray)
            {
                return Array.CreateInstance(t.GetElementType(), 0);
            }
            object value = Activator.CreateInstance(t, true);
            if (!(value is IList))
            {
                Fill(value, depth + 1);
            }
            return value;
        }
    }
}
