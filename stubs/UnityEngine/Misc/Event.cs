// Stand-in for Unity's IMGUI Event: the keys pressed or released in a frame reach the scripts' OnGUI as key events, with Event.current set; outside OnGUI it is null.
using System;

namespace UnityEngine
{
    public sealed class Event
    {
        static readonly KeyCode[] keyboard = Array.FindAll((KeyCode[])Enum.GetValues(typeof(KeyCode)), k => k != KeyCode.None && k < KeyCode.Mouse0);

        public static Event current { get; internal set; }

        public bool isKey { get; private set; }
        public KeyCode keyCode { get; set; }

        /// <summary>Called each frame after Update: one KeyDown or KeyUp event per keyboard key that changed.</summary>
        internal static void DeliverKeyEvents()
        {
            foreach (KeyCode k in keyboard)
            {
                if (Input.GetKeyDown(k) || Input.GetKeyUp(k))
                {
                    current = new Event { isKey = true, keyCode = k };
                    foreach (MonoBehaviour mb in EngineHost.AllComponents<MonoBehaviour>())
                    {
                        if (mb.running && mb.started && !mb.destroyed && MessageCache.Find(mb.GetType(), "OnGUI") != null)
                        {
                            EngineHost.CallMessage(mb, "OnGUI");
                        }
                    }
                    current = null;
                }
            }
        }
    }
}
