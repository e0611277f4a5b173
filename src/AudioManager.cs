/*
 * Keeps one audio object alive across scene loads, gives every configured Sound its own
 * AudioSource, and plays sounds by name with a small random spread in volume and pitch. It starts
 * the "Music" entry as soon as setup is done.
 */
using UnityEngine;
using UnityEngine.Audio;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    public Sound[] sounds;

    private void Awake()
    {
        // A second copy, such as one in a reloaded scene, destroys itself before building sources,
        // so the music does not start again.
        if(instance != null)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        foreach(Sound s in sounds)
        {
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;
            s.source.loop = s.loop;
            s.source.outputAudioMixerGroup = s.mixerGroup;
        }

        Play("Music");
    }

    public void Play(string sound)
    {
        Sound s = Array.Find(sounds, item => item.name == sound);

        if(s == null)
        {
            Debug.LogWarning("Sound: " + sound + " not found!");
            return;
        }
        // The spread is a fraction of the base value. For example, volume 0.75 with variance 0.1
        // gives a factor between 0.95 and 1.05, so the volume lands between 0.7125 and 0.7875.
        s.source.volume = s.volume * (1f + UnityEngine.Random.Range(-s.volumeVariance / 2f, s.volumeVariance / 2f));
        s.source.pitch = s.pitch * (1f + UnityEngine.Random.Range(-s.pitchVariance / 2f, s.pitchVariance / 2f));

        s.source.Play();
    }

}
