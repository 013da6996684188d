using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the playlist in order and loops back to the first track.
/// </summary>
public class MusicManager : MonoBehaviour
{
    public List<AudioClip> Music = new List<AudioClip>();

    private AudioSource ASourceA;
    private AudioSource ASourceB;

    private AudioSource CurrentASource;

    private int CurrentTrack = 0;

    private void Start()
    {
        ASourceA = gameObject.AddComponent<AudioSource>();
        ASourceB = gameObject.AddComponent<AudioSource>();

        CurrentASource = ASourceA;
        // Music must hold at least one clip.
        CurrentASource.clip = Music[CurrentTrack];
        CurrentASource.Play();
    }

    private void Update()
    {
        // Switches 0.1 s before the end, since a clip that has finished would reset its time and
        // never reach the clip length; a frame that skips past the end finds the clip stopped.
        if (CurrentASource.time >= CurrentASource.clip.length - 0.1f || !CurrentASource.isPlaying)
        {
            if (CurrentTrack == Music.Count - 1)
            {
                CurrentTrack = 0;
            }
            else
            {
                CurrentTrack += 1;
            }

            // Alternating between two sources lets the next track start while the previous one
            // finishes its tail.
            if (CurrentASource == ASourceA)
            {
                CurrentASource = ASourceB;
            }
            else if (CurrentASource == ASourceB)
            {
                CurrentASource = ASourceA;
            }

            CurrentASource.clip = Music[CurrentTrack];
            CurrentASource.Play();
        }
    }
}
