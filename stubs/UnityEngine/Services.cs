// Stand-in for the Unity engine, not Unity's code: time, input set by the host, random numbers, PlayerPrefs in
// memory, quitting, and placeholder audio, animation, sprite, physics and UI components (no output of their own);
// only the members that the game's scripts and the start call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float time { get => (float)Engine.now; }
    }

    /// <summary>
    /// The host sets the mouse button and presses buttons; the Down and Up calls answer in the next frame only.
    /// </summary>
    public static class Input
    {
        private static bool held, wasHeld, down, up;
        private static string pressed, button;

        public static void SetMouseButton(bool value) => held = value;
        public static void PressButton(string buttonName) => pressed = buttonName;
        public static bool GetMouseButtonDown(int index) => index == 0 && down;
        public static bool GetMouseButtonUp(int index) => index == 0 && up;
        public static bool GetButtonDown(string buttonName) => buttonName == button;

        internal static void NextFrame()
        {
            down = held && !wasHeld;
            up = wasHeld && !held;
            wasHeld = held;
            button = pressed;
            pressed = null;
        }
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static void InitState(int seed) => random = new System.Random(seed);

        /// <summary>
        /// The upper bound is excluded.
        /// </summary>
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key) => values.TryGetValue(key, out object value) && value is int i ? i : 0;
        public static float GetFloat(string key) => values.TryGetValue(key, out object value) && value is float f ? f : 0;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public static class Application
    {
        public static event Action quitting;

        public static void Quit() => quitting?.Invoke();
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Animator : Component
    {
        private readonly Dictionary<string, bool> flags = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => flags[name] = value;
        public bool GetBool(string name) => flags.TryGetValue(name, out bool value) && value;
    }

    public class SpriteRenderer : Component
    {
        public Vector2 size;
    }

    public class Collider2D : Component
    {
    }

    public class Collision2D
    {
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Slider : Component
    {
        private float current;

        public float value
        {
            get => current;
            set => current = Math.Clamp(value, 0, 1);
        }
    }
}
