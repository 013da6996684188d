/*
 * Plays a random clip from Sounds at a random pitch between PitchRange.x and PitchRange.y, 0.5 to
 * 1.5 by default. Calls made while a clip is still playing are ignored.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class ItemAudio : MonoBehaviour
{
    public List<AudioClip> Sounds = new List<AudioClip>();

    public Vector2 PitchRange = new Vector2(0.5f, 1.5f); //X = Min, Y = Max

    private AudioSource AudioS;

    private void Start()
    {
        AudioS = GetComponent<AudioSource>();
    }

    public void PlayAudio()
    {
        if (!AudioS.isPlaying)
        {
            AudioS.clip = Sounds[Random.Range(0, Sounds.Count)];
            AudioS.pitch = Random.Range(PitchRange.x, PitchRange.y);
            AudioS.Play();
        }
    }
}
