using UnityEngine;
using Xunit;

public class CharacterTests : Scene
{
    [Fact]
    public void IdsWrapOverTheSpecsAndSpecFollowsTheManager()
    {
        var manager = Manager(2);
        var ids = new CharacterId[3];
        for (var i = 0; i < ids.Length; ++i)
        {
            ids[i] = new GameObject("player").AddComponent<CharacterId>();
            ids[i].gameObject.SendMessage("Start");
        }
        Assert.Equal(new[] { 1, 2, 1 }, new[] { ids[0].id, ids[1].id, ids[2].id });
        Assert.Same(manager.specs[1], ids[1].spec);

        manager.specs[1] = ScriptableObject.CreateInstance<CharacterSpec>();
        ids[1].gameObject.SendMessage("Update");
        Assert.Same(manager.specs[1], ids[1].spec);
    }
}
