/*
 * Plays one randomly chosen clip at a random pitch on the required AudioSource. CharacterPickUp
 * calls PlayAudio with either the PickUp list or the Drop list.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class CharacterAudio : MonoBehaviour
{
    public List<AudioClip> PickUp = new List<AudioClip>();
    public List<AudioClip> Drop = new List<AudioClip>();

    public Vector2 PitchRange; //X = Min, Y = Max

    private AudioSource AudioSource;

    private void Start()
    {
        AudioSource = GetComponent<AudioSource>();
    }

    public void PlayAudio(List<AudioClip> AudioClips)
    {
        // A call that arrives while a clip is still playing is ignored, so the current sound
        // finishes instead of being cut off.
        if (!AudioSource.isPlaying)
        {
            AudioSource.clip = AudioClips[Random.Range(0, AudioClips.Count)];
            AudioSource.pitch = Random.Range(PitchRange.x, PitchRange.y);
            AudioSource.Play();
        }
    }
}
