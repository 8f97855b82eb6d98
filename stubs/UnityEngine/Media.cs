// Stand-in for the Unity engine's AudioSource, AudioClip, Animator and ParticleSystem: plain
// values, nothing is heard or drawn. An audio source is playing from Play until Stop. The
// animator's current state lasts one second and plays at its speed in game time; a particle system
// is alive for its duration after it starts (at its creation, or at Play) until Stop.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;

        public float volume = 1f;

        public float pitch = 1f;

        public bool loop;

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }

        public void Stop() { isPlaying = false; }
    }

    public struct AnimatorStateInfo
    {
        internal float time;

        public float normalizedTime { get { return time; } }
    }

    public sealed class Animator : Behaviour
    {
        [NonSerialized] private float played;                 // state time up to the last speed change
        [NonSerialized] private float since = Time.now;       // game time of the last speed change
        private float playSpeed = 1f;

        public float speed
        {
            get { return playSpeed; }
            set
            {
                played += (Time.now - since) * playSpeed;
                since = Time.now;
                playSpeed = value;
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { time = played + (Time.now - since) * playSpeed };
        }
    }

    public sealed class ParticleSystem : Component
    {
        public struct MainModule
        {
            internal ParticleSystem system;

            public float duration { get { return system.length; } }
        }

        private float length = 5f;
        [NonSerialized] private float startedAt = Time.now;
        [NonSerialized] private bool playing = true;

        public MainModule main { get { return new MainModule { system = this }; } }

        public void Play()
        {
            playing = true;
            startedAt = Time.now;
        }

        public void Stop() { playing = false; }

        public bool IsAlive() { return playing && Time.now - startedAt < length; }
    }
}
