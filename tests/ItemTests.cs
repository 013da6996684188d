/*
 * Checks item behaviour in the seeded scene that Scene builds: random and preset owners with their
 * specs, owner materials, spawner placement and owner hand-off, and item sounds. Each test copies
 * the first small template of ItemManager and runs frames so that the copy sets itself up. It then
 * reads components and the printed output.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ItemTests : Scene
{
    /// <summary>
    /// The copy is placed at the origin, and callers run Frames(1) before reading what it sets up
    /// on its own.
    /// </summary>
    static ItemOwnerId Copy() =>
        Object.Instantiate(ItemManager.instance.smallItems[0].gameObject, Vector3.zero, Quaternion.identity).GetComponent<ItemOwnerId>();

    /// <summary>
    /// Of searches children too, so this reads the first shared material of the first renderer
    /// under the item.
    /// </summary>
    static string Material(Component item) => Of<Renderer>(item.gameObject).sharedMaterials[0].name;

    [Fact]
    public void UnsetOwnersArePickedAtRandomFromThePlayersASetOwnerIsKeptAndOwnerSpecFollows()
    {
        // The seed fixed in Scene makes the random picks repeatable, and twenty unset copies cover
        // both player ids 1 and 2.
        var items = Enumerable.Range(0, 20).Select(_ => Copy()).ToList();
        var set = Copy();
        // Setting ownerId before the first frame runs checks that a preset owner is kept rather
        // than replaced by a random pick.
        set.ownerId = 2;
        Frames(1);
        Assert.Equal(new[] { 1, 2 }, items.Select(i => i.ownerId).Distinct().OrderBy(o => o));
        Assert.All(items, i => Assert.Same(Spec(i.ownerId), i.ownerSpec));
        Assert.Equal(2, set.ownerId);

        // Spec maps id to index id - 1, so this replaces player 1's spec; after a frame the item
        // owned by player 2 must still hold player 2's spec.
        CharacterManager.instance.specs[1] = ScriptableObject.CreateInstance<CharacterSpec>();
        Frames(1);
        Assert.Same(Spec(2), set.ownerSpec);
    }

    [Fact]
    public void ItemsTakeTheirOwnersMaterialOnlyInPlayMode()
    {
        // The activeSelf filter leaves out inactive objects, which FindObjectsOfTypeAll also
        // returns.
        Assert.All(Resources.FindObjectsOfTypeAll<ItemOwnerId>().Where(i => i.gameObject.activeSelf),
            i => Assert.Equal(i.ownerSpec.material.name, Material(i)));

        // Outside play mode a new copy keeps its default White material, and its ItemVisual has a
        // single renderer spec.
        Application.isPlaying = false;
        var item = Copy();
        Frames(1);
        Assert.Single(item.GetComponent<ItemVisual>().rendererSpecs);
        Assert.Equal("White", Material(item));
    }

    [Fact]
    public void SpawnersCopyTemplatesOfTheManagerOnTheirTopFaceAndPassTheirOwnerOn()
    {
        var spawners = Resources.FindObjectsOfTypeAll<ItemSpawner>();
        // Counts come in small-then-large pairs per spawner, so the first spawner holds 3 small
        // and 1 large item, and the second 1 small and none large.
        Assert.Equal(new[] { 3, 1, 1, 0 }, spawners.SelectMany(s => new[] { s.smallItems.Count, s.largeItems.Count }));
        Assert.All(spawners[0].smallItems, i => Assert.Contains(i.gameObject.name, new[] { "cup", "book" }));
        Assert.Equal("crate", spawners[0].largeItems[0].gameObject.name);
        // Each item of the first spawner rests at y 0, inside a one-unit square centred on x 0, z
        // 3.
        Assert.All(spawners[0].smallItems.Concat(spawners[0].largeItems), i =>
        {
            var p = i.transform.position;
            Assert.Equal(0f, p.y, 4);
            Assert.InRange(p.x, -0.5f, 0.5f);
            Assert.InRange(p.z, 2.5f, 3.5f);
        });

        // Re-sending Start after setting ownerId to 2 makes the spawner pass owner 2 to every item
        // in its lists.
        spawners[0].ownerId = 2;
        spawners[0].gameObject.SendMessage("Start");
        Frames(1);
        Assert.All(spawners[0].smallItems.Concat(spawners[0].largeItems), i => Assert.Equal(2, i.GetComponent<ItemOwnerId>().ownerId));
    }

    [Fact]
    public void ItemSoundsPlayAClipOfTheirOwnAtAPitchInRangeOneAtATime()
    {
        var item = Copy();
        Frames(1);
        var source = item.GetComponent<AudioSource>();
        // Two calls in the same frame must print one "sound cup knock" line, so the second call
        // adds nothing.
        item.GetComponent<ItemAudio>().PlayAudio();
        item.GetComponent<ItemAudio>().PlayAudio();
        Assert.Equal("cup knock", source.clip.name);
        Assert.InRange(source.pitch, 0.5f, 1.5f);
        Assert.Single(output.ToString().Split('\n'), l => l.StartsWith("sound cup knock"));
    }
}
