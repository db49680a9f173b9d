// Stand-in for the Unity engine: animation, sound, camera, sprites and particles, all plain.
// Nothing is drawn; each sound that plays prints one line, the stand-in's speaker.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public string functionName;
        public float time;
        public string stringParameter;
    }

    public class AnimationClip : Object
    {
        public float length = 1;
        public bool isLooping;
        public readonly List<AnimationEvent> events = new List<AnimationEvent>();

        public void AddEvent(AnimationEvent evt) => events.Add(evt);
    }

    public class Animator : Behaviour
    {
        // Stand-in only: the clips the scene gives it; the first plays when it is enabled.
        public List<AnimationClip> clips = new List<AnimationClip>();
        public float speed = 1;
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        AnimationClip clip;
        float clipTime;
        bool fresh;

        public void Play(string stateName, int layer = -1, float normalizedTime = 0)
        {
            clip = clips.FirstOrDefault(c => c.name == stateName);
            clipTime = normalizedTime * (clip?.length ?? 0);
            fresh = true;
        }

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;

        internal override void OnEnabled()
        {
            if (clips.Count > 0)
                Play(clips[0].name);
        }

        internal override void Tick(float dt)
        {
            if (clip == null)
                return;
            float from = fresh ? clipTime - 1e-4f : clipTime, to = clipTime + dt * speed;
            fresh = false;
            if (to > clip.length && clip.isLooping)
            {
                Fire(from, clip.length);
                from = -1e-4f;
                to -= clip.length;
            }
            clipTime = Math.Min(to, clip.length);
            Fire(from, clipTime);
        }

        void Fire(float from, float to)
        {
            foreach (AnimationEvent e in clip.events.Where(e => e.time > from && e.time <= to).ToList())
                Engine.Send(gameObject, e.functionName, e.stringParameter);
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>
        /// Channels and stream are ignored and no samples are stored; only the name and the length
        /// (samples over frequency, as Unity computes it) are set.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = lengthSamples / (float)frequency };
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool loop;
        public bool playOnAwake = true;
        public float time;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            time = 0;
            isPlaying = clip != null;
            if (isPlaying)
                Console.WriteLine($"♪ {clip.name} (volume {volume * AudioListener.volume:0.##}, pitch {pitch:0.##})");
        }

        public void Stop() => isPlaying = false;

        internal override void OnEnabled()
        {
            if (playOnAwake)
                Play();
        }

        internal override void Tick(float dt)
        {
            if (!isPlaying)
                return;
            time += dt * pitch;
            if (time >= clip.length)
            {
                if (loop)
                    time %= clip.length;
                else
                    isPlaying = false;
            }
        }
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main => Engine.All<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

        /// <summary>
        /// Treats the camera as orthographic and unrotated; Unity's version projects through the
        /// camera's full view, rotation and perspective included.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / (2 * orthographicSize * aspect) + 0.5f, (p.y - c.y) / (2 * orthographicSize) + 0.5f, p.z - c.z);
        }
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public string sortingLayerName = "Default";

        // A blank sprite is one unit square, sized by the transform's scale.
        public bool isVisible
        {
            get
            {
                // Checks only the main camera's view rectangle, worked out on each read; in Unity
                // the flag is set by rendering and counts any camera.
                Camera cam = Camera.main;
                Vector3 p = transform.position, s = transform.lossyScale, c = cam.transform.position;
                float w = cam.orthographicSize * cam.aspect, h = cam.orthographicSize;
                return Mathf.Abs(p.x - c.x) < w + Mathf.Abs(s.x) / 2 && Mathf.Abs(p.y - c.y) < h + Mathf.Abs(s.y) / 2;
            }
        }
    }

    public class ParticleSystem : Component
    {
        float rateOverTimeValue, rateOverDistanceValue, rateOverDistanceMultiplierValue = 1;
        Color startColorValue = Color.white;
        public float time;
        public bool isPlaying { get; private set; }

        public EmissionModule emission => new EmissionModule { system = this };
        public MainModule main => new MainModule { system = this };

        /// <summary>
        /// Only sets the flag: nothing is emitted and time never advances, while Unity simulates
        /// the system as it plays.
        /// </summary>
        public void Play() => isPlaying = true;

        public struct EmissionModule
        {
            internal ParticleSystem system;
            public float rateOverTime { get => system.rateOverTimeValue; set => system.rateOverTimeValue = value; }
            public float rateOverDistance { get => system.rateOverDistanceValue; set => system.rateOverDistanceValue = value; }
            public float rateOverDistanceMultiplier { get => system.rateOverDistanceMultiplierValue; set => system.rateOverDistanceMultiplierValue = value; }
        }

        public struct MainModule
        {
            internal ParticleSystem system;
            public Color startColor { get => system.startColorValue; set => system.startColorValue = value; }
        }
    }
}
