/*
 * Checks character sounds, player materials and music sequencing in the seeded Scene by running
 * frames and reading AudioSource state and renderer materials.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LookAndSoundTests : Scene
{
    [Fact]
    public void CharacterSoundsPlayAClipOfThePoolAtAPitchInRangeOneAtATime()
    {
        var audio = Of<CharacterAudio>(p1);
        var source = Of<AudioSource>(p1);
        // Drop then PickUp in one frame leaves the clip on "drop", so a playing sound blocks the
        // next one; after 20 frames PickUp plays.
        audio.PlayAudio(audio.Drop);
        audio.PlayAudio(audio.PickUp);
        Assert.Equal("drop", source.clip.name);
        Assert.InRange(source.pitch, 0.8f, 1.2f);
        Frames(20);
        audio.PlayAudio(audio.PickUp);
        Assert.Equal("pick up", source.clip.name);
    }

    [Fact]
    public void PlayersPaintTheirSlotsOrOnlyTheListedOnesAndOnlyInPlayMode()
    {
        // Only the first material slot of players 1 and 2 is read here.
        Assert.Equal(("Red", "Blue"), (Of<Renderer>(p1).sharedMaterials[0].name, Of<Renderer>(p2).sharedMaterials[0].name));

        var listed = Program.Player(Vector3.zero);
        var renderer = Of<Renderer>(listed);
        // The new player gets two slots with the same material, and the extra RendererSpec lists
        // only index 1, so slot 1 is painted and slot 0 stays White.
        renderer.sharedMaterials = new[] { renderer.sharedMaterials[0], renderer.sharedMaterials[0] };
        Of<CharacterVisual>(listed).rendererSpecs.Add(new CharacterVisual.RendererSpec { renderer = renderer, materialIndices = new List<int> { 1 } });
        Frames(1);
        Assert.Equal(("White", "Red"), (renderer.sharedMaterials[0].name, renderer.sharedMaterials[1].name));

        Application.isPlaying = false;
        var editing = Program.Player(Vector3.zero);
        Frames(1);
        Assert.Equal("White", Of<Renderer>(editing).sharedMaterials[0].name);
    }

    [Fact]
    public void MusicPlaysTheTracksInOrderOnAlternateSourcesAndLoops()
    {
        var sources = Resources.FindObjectsOfTypeAll<MusicManager>()[0].GetComponentsInChildren<AudioSource>();
        Assert.Equal("track 1", sources[0].clip.name);
        // After 150 frames track 1 has ended on source 0 and track 2 plays on source 1. After 100
        // more, track 1 plays on source 0 again from near its start, which is the loop.
        Frames(150);
        Assert.Equal((false, true, "track 2"), (sources[0].isPlaying, sources[1].isPlaying, sources[1].clip.name));
        Frames(100);
        Assert.Equal((true, "track 1"), (sources[0].isPlaying, sources[0].clip.name));
        Assert.InRange(sources[0].time, 0f, 0.3f);
        // Jumping Time.time 3 seconds in one step checks that the switch still happens when a
        // single frame overshoots the end of a track.
        Time.time += 3f; // a hitch, such as a load, outlasts the rest of track 1
        Frames(1);
        Assert.Equal((true, "track 2"), (sources[1].isPlaying, sources[1].clip.name));
    }
}
