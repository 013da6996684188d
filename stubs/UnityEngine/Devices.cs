// Stand-in for the Unity engine, not the engine: sound, animation, materials, gizmos and the gamepad,
// each doing its plain work. Sounds and gizmos are written to standard output; a host sets the
// gamepad state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;
        float? startTime;

        float played => (Time.time - startTime.Value) * pitch;

        /// <summary>
        /// Stands in for the speaker by writing the clip's name and pitch.
        /// </summary>
        public void Play()
        {
            startTime = Time.time;
            Console.WriteLine($"sound {clip.name} pitch {pitch:F2}");
        }

        public bool isPlaying => startTime.HasValue && played < clip.length;
        public float time => isPlaying ? played : 0;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.GetValueOrDefault(name);
    }

    public class Material : Object
    {
    }

    public class Renderer : Component
    {
        Material[] materials = new Material[0];

        /// <summary>
        /// Reads and writes a copy of the slots.
        /// </summary>
        public Material[] sharedMaterials
        {
            get => (Material[])materials.Clone();
            set => materials = (Material[])value.Clone();
        }
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawSphere(Vector3 center, float radius) => Draw("sphere", center, radius);
        public static void DrawWireSphere(Vector3 center, float radius) => Draw("wire sphere", center, radius);

        static void Draw(string shape, Vector3 center, float radius) =>
            Console.WriteLine($"gizmo {shape} at {center} radius {radius:F2} {color}");
    }

    /// <summary>
    /// The gamepad state that a host sets: axis values by name, and the buttons held with the time
    /// their press began, so GetButtonDown reads true for the one frame in which a press starts.
    /// </summary>
    public static class Input
    {
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static readonly Dictionary<string, float> held = new Dictionary<string, float>();

        public static void SetButton(string name, bool down)
        {
            if (!down) held.Remove(name);
            else held.TryAdd(name, Time.time);
        }

        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
        public static bool GetButton(string buttonName) => held.ContainsKey(buttonName);
        public static bool GetButtonDown(string buttonName) => held.TryGetValue(buttonName, out var t) && t == Time.time;
    }
}
