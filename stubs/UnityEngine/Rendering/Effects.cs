// Stand-in for Unity's Light, ParticleSystem and ReflectionProbe: nothing is lit or emitted; values are stored and read back, and a particle system is playing from Play until Stop.
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
    }

    public sealed class ReflectionProbe : Behaviour
    {
        static int lastRenderId;

        /// <summary>Nothing is rendered; answers the id of the render, as Unity does.</summary>
        public int RenderProbe()
        {
            return ++lastRenderId;
        }
    }

    public sealed class ParticleSystem : Component
    {
        float durationValue = 5f;
        MinMaxGradient startColorValue = Color.white;
        bool playing;

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        /// <summary>Plays this system and, by default, those of its children, as Unity does.</summary>
        public void Play(bool withChildren = true)
        {
            SetPlaying(true, withChildren);
        }

        public void Stop(bool withChildren = true)
        {
            SetPlaying(false, withChildren);
        }

        public bool isPlaying
        {
            get { return playing; }
        }

        void SetPlaying(bool value, bool withChildren)
        {
            playing = value;
            if (withChildren)
            {
                foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
                {
                    p.playing = value;
                }
            }
        }

        /// <summary>A view of the system's main settings; writes go to the system.</summary>
        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float duration
            {
                get { return system.durationValue; }
                // Set even while playing here; Unity refuses that with an error.
                set { system.durationValue = value; }
            }

            public MinMaxGradient startColor
            {
                get { return system.startColorValue; }
                set { system.startColorValue = value; }
            }
        }

        public struct MinMaxGradient
        {
            public Color color { get; set; }

            public MinMaxGradient(Color color)
            {
                this.color = color;
            }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }
        }
    }
}
