// Stand-in for the Save Game Free asset (SaveGameFree.Saver): saves an object to a real file and loads it back,
// with the fields Unity serializes (public or [SerializeField], no properties). Every format the game names is
// written as JSON text; every path type is a folder under Application.persistentDataPath. The first Initialize wins.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace SaveGameFree
{
    public enum FormatType
    {
        Binary,
        JSON,
        XML,
        PlayerPrefs
    }

    public enum PathType
    {
        PersistentDataPath,
        Documents,
        Local,
        Normal,
        RelativeToApplication
    }

    public static class Saver
    {
        static FormatType format;
        static PathType pathType;

        public static bool Initialized { get; private set; }

        public static void Initialize(FormatType formatType)
        {
            Initialize(formatType, PathType.PersistentDataPath);
        }

        public static void Initialize(FormatType formatType, PathType path)
        {
            if (Initialized)
            {
                return;
            }
            format = formatType;
            pathType = path;
            Initialized = true;
        }

        /// <summary>Stand-in only: forgets the first Initialize (the engine reset of a new test).</summary>
        public static void Reset()
        {
            Initialized = false;
        }

        static string Folder
        {
            get
            {
                switch (pathType)
                {
                    case PathType.Documents:
                        return Path.Combine(Application.persistentDataPath, "Documents");
                    case PathType.Local:
                    case PathType.Normal:
                    case PathType.RelativeToApplication:
                        return Path.Combine(Application.persistentDataPath, "Local");
                    default:
                        return Application.persistentDataPath;
                }
            }
        }

        static string FileOf(string name)
        {
            return Path.Combine(Folder, name + (format == FormatType.XML ? ".xml" : format == FormatType.Binary ? ".bin" : ".json"));
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldsResolver(),
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            Formatting = Formatting.Indented
        };

        public static void Save(object obj, string name)
        {
            if (!Initialized)
            {
                Initialize(FormatType.JSON);
            }
            Directory.CreateDirectory(Folder);
            File.WriteAllText(FileOf(name), JsonConvert.SerializeObject(obj, settings));
        }

        public static T Load<T>(string name)
        {
            if (!Initialized)
            {
                Initialize(FormatType.JSON);
            }
            string file = FileOf(name);
            if (!File.Exists(file))
            {
                return (T)Activator.CreateInstance(typeof(T), true);
            }
            T loaded = (T)Activator.CreateInstance(typeof(T), true);
            JsonConvert.PopulateObject(File.ReadAllText(file), loaded, settings);
            return loaded;
        }

        /// <summary>Unity's rule: the public and [SerializeField] fields, never properties.</summary>
        class UnityFieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Unlike Unity's serializer, this check ignores the field's type: a
                        // Dictionary field, or a field whose class lacks [Serializable], is saved
                        // and loaded here, where Unity would skip it.
                        if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsNotSerialized && !f.IsInitOnly)
                        {
                            members.Add(f);
                        }
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                return p;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract c = base.CreateObjectContract(objectType);
                c.DefaultCreator = () => Activator.CreateInstance(objectType, true);
                return c;
            }
        }
    }
}
