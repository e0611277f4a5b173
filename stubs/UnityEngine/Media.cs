// Stand-in for the Unity engine, for running the game here: art and sound are blank placeholders
// that carry only a name; an AudioSource prints what it plays, in the speaker's place.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public int sortingOrder;
    }

    /// <summary>
    /// Keeps its parameters for the host to show: an integer's value, and how many times a
    /// trigger was set.
    /// </summary>
    public class Animator : Behaviour
    {
        public readonly Dictionary<string, int> parameters = new Dictionary<string, int>();

        public void SetTrigger(string name)
        {
            parameters.TryGetValue(name, out int times);
            parameters[name] = times + 1;
        }

        public void SetInteger(string name, int value)
        {
            parameters[name] = value;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public AudioMixerGroup outputAudioMixerGroup;
        public float volume = 1;
        public float pitch = 1;

        public void Play()
        {
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Sound: {0} (volume {1:0.000}, pitch {2:0.000})", clip.name, volume, pitch));
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }

    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return values.TryGetValue(name, out value);
        }
    }
}
