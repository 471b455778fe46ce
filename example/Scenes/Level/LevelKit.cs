// What the level builders share: the inspector's way of setting fields, labels and wired buttons, the layers the
// raycasts see, and blank assets (mixers with their snapshots, audio sources with their clips, sound banks, string
// lists, data assets).
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example.Scenes.Level
{
    public static class LevelKit
    {
        /// <summary>Sets a serialized field as the inspector does, private [SerializeField] ones included.</summary>
        public static void Set(object target, string field, object value)
        {
            foreach (FieldInfo f in Serializer.SerializedFields(target.GetType()))
            {
                if (f.Name == field)
                {
                    f.SetValue(target, value);
                    return;
                }
            }
            throw new ArgumentException(target.GetType().Name + " has no serialized field " + field);
        }

        /// <summary>Gives each empty widget field of a panel script (sliders, dropdowns, texts...) a widget of its own
        /// under the panel (or the part of it that shows them), as the panel's inspector links one per field.</summary>
        public static void Widgets(Component panel, Transform parent = null)
        {
            parent = parent ?? panel.transform;
            foreach (FieldInfo f in Serializer.SerializedFields(panel.GetType()))
            {
                if ((typeof(Selectable).IsAssignableFrom(f.FieldType) || typeof(Graphic).IsAssignableFrom(f.FieldType)) && f.GetValue(panel) == null)
                {
                    GameObject widget = typeof(Selectable).IsAssignableFrom(f.FieldType) ? SceneKit.Widget(f.Name, parent) : SceneKit.New(f.Name, parent);
                    f.SetValue(panel, widget.AddComponent(f.FieldType));
                }
            }
        }

        /// <summary>A UI text showing this text.</summary>
        public static Text Label(string name, Transform parent, string text)
        {
            Text label = SceneKit.Add<Text>(name, parent);
            label.text = text;
            return label;
        }

        /// <summary>A button wired to its onClick calls as the inspector does; answers its label, which shows its name.</summary>
        public static Text Button(string name, Transform parent, params UnityAction[] onClick)
        {
            Button button = SceneKit.Widget(name, parent).AddComponent<Button>();
            foreach (UnityAction call in onClick)
            {
                button.onClick.AddPersistentListener(call);
            }
            return Label("Label", button.transform, name);
        }

        /// <summary>What the raycasts of the player, the spirits and the managers see: every layer but Ignore Raycast
        /// (the spirits' sight spheres) and Candle (the house candles' regen spheres), the player's own included (a ray
        /// from inside its capsule passes out of it).</summary>
        public static int WorldMask()
        {
            return ~(1 << LayerMask.NameToLayer("Ignore Raycast") | 1 << LayerMask.NameToLayer("Candle"));
        }

        /// <summary>A mixer and its snapshots, in the order the scripts weigh them.</summary>
        public static AudioMixerSnapshot[] Snapshots(string mixerName, params string[] snapshotNames)
        {
            AudioMixer mixer = new AudioMixer { name = mixerName };
            AudioMixerSnapshot[] snapshots = new AudioMixerSnapshot[snapshotNames.Length];
            for (int i = 0; i < snapshots.Length; i++)
            {
                snapshots[i] = new AudioMixerSnapshot { name = snapshotNames[i], audioMixer = mixer };
            }
            return snapshots;
        }

        /// <summary>An audio source on the object, holding a blank clip that the scripts play.</summary>
        public static AudioSource Sound(GameObject owner, string clipName, float seconds)
        {
            AudioSource source = owner.AddComponent<AudioSource>();
            source.playOnAwake = false;
            source.clip = SceneKit.Clip(clipName, seconds);
            return source;
        }

        /// <summary>The same on an object of its own.</summary>
        public static AudioSource Sound(string name, Transform parent, float seconds)
        {
            return Sound(SceneKit.New(name, parent), name, seconds);
        }

        /// <summary>A bank of blank clips named after the bank.</summary>
        public static SoundBankScript Bank(string name, int clips, float seconds)
        {
            SoundBankScript bank = ScriptableObject.CreateInstance<SoundBankScript>();
            bank.name = name;
            for (int i = 0; i < clips; i++)
            {
                bank.soundToPlay.Add(SceneKit.Clip(name + " " + i, seconds));
            }
            return bank;
        }

        public static StringListScriptableObject Strings(string name, int count)
        {
            StringListScriptableObject list = ScriptableObject.CreateInstance<StringListScriptableObject>();
            list.name = name;
            for (int i = 0; i < count; i++)
            {
                list.stringTextList.Add(name + " " + i);
            }
            return list;
        }

        public static T Data<T>(string name) where T : ScriptableObject
        {
            T data = ScriptableObject.CreateInstance<T>();
            data.name = name;
            return data;
        }
    }
}
