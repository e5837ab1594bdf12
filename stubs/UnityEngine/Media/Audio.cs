// Stand-in for Unity's AudioSource, AudioClip and AudioMixer (plain .NET; nothing is heard, a play only keeps time).
using System.Collections.Generic;

namespace UnityEngine {
    public sealed class AudioClip : Object {
        int samples, frequency = 1;

        public float length { get { return (float)samples / frequency; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
            return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
        }
    }

    // A play lasts its clip's length in real (unscaled) time, as sound does.
    public sealed class AudioSource : Behaviour {
        public AudioClip clip;
        public float volume = 1f;
        float time = -1f;
        readonly List<float> shots = new List<float>();

        public bool isPlaying { get { return time >= 0f || shots.Count > 0; } }

        public void Play() {
            time = clip == null ? -1f : 0f;
        }

        public void Stop() {
            time = -1f;
            shots.Clear();
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) {
            if (clip != null) shots.Add(clip.length);
        }

        void Update() {
            float dt = Time.unscaledDeltaTime;
            if (time >= 0f && (clip == null || (time += dt) >= clip.length)) time = -1f;
            for (int i = shots.Count - 1; i >= 0; i--)
                if ((shots[i] -= dt) <= 0f) shots.RemoveAt(i);
        }
    }
}

namespace UnityEngine.Audio {
    public class AudioMixer : Object {
    }
}
