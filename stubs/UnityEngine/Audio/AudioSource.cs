// Stand-in for Unity's audio (AudioClip, AudioSource, AudioListener): nothing is heard; a clip has a name and a
// length, and a source is playing from Play until Stop or the clip's length has passed (forever when looping).
using UnityEngine.Audio;

namespace UnityEngine
{
    public enum AudioRolloffMode
    {
        Logarithmic,
        Linear,
        Custom
    }

    public sealed class AudioClip : Object
    {
        float lengthValue;

        public float length
        {
            get { return lengthValue; }
        }

        /// <summary>A clip of silence: lengthSamples / frequency seconds long (the host's blank placeholders).</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, lengthValue = (float)lengthSamples / frequency };
        }
    }

    public class AudioListener : Behaviour
    {
        public static bool pause;
        public static float volume = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public bool ignoreListenerPause;
        public bool bypassReverbZones;
        public float spatialBlend;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public AudioRolloffMode rolloffMode;
        public AudioMixerGroup outputAudioMixerGroup;
        bool playing;
        float playEnd;
        float oneShotEnd;
        float pausedAt = -1f;

        static float Now
        {
            get { return Time.unscaledTime; }
        }

        /// <summary>Stand-in only: the clip this source last started, by Play or PlayOneShot.</summary>
        public AudioClip lastPlayed { get; private set; }

        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled)
                {
                    return false;
                }
                float now = pausedAt >= 0f ? pausedAt : Now;
                return playing && (loop || now < playEnd) || now < oneShotEnd;
            }
        }

        float Duration(AudioClip c)
        {
            return c == null ? 0f : c.length / Mathf.Abs(pitch == 0f ? 1f : pitch);
        }

        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            playing = clip != null;
            pausedAt = -1f;
            playEnd = Now + Duration(clip);
            if (clip != null)
            {
                lastPlayed = clip;
                EngineHost.TraceLine("[Audio] " + name + " plays " + clip.name + (loop ? " (loop)" : ""));
            }
        }

        public void PlayDelayed(float delay)
        {
            Play();
            playEnd += delay;
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !isActiveAndEnabled)
            {
                return;
            }
            lastPlayed = clip;
            oneShotEnd = Mathf.Max(oneShotEnd, Now + Duration(clip));
            EngineHost.TraceLine("[Audio] " + name + " plays one shot " + clip.name);
        }

        public void Stop()
        {
            playing = false;
            oneShotEnd = 0f;
            pausedAt = -1f;
        }

        internal override void EngineEnable()
        {
            if (playOnAwake && clip != null)
            {
                Play();
            }
        }

        internal override void EngineDisable()
        {
            playing = false;
            oneShotEnd = 0f;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            PlayClipAtPoint(clip, position, 1f);
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            // A null clip is skipped quietly here; Unity reads clip.length further on and so fails
            // on null.
            if (clip == null)
            {
                return;
            }
            GameObject go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            // Unity also sets the new source's spatialBlend to 1 and scales this delay by
            // Time.timeScale (no less than 0.01); this stub leaves the source 2D and waits
            // clip.length, so with a clip of 2 s and timeScale 0.5 Unity destroys the object after
            // 1 s and this stub after 2 s.
            Destroy(go, clip.length);
        }
    }
}
