using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The stand-in's statics (live objects, time, gamepad) are shared, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty scene at time 0 with an idle gamepad and a seeded Random.
/// </summary>
public abstract class Scene
{
    protected Scene()
    {
        foreach (var o in Resources.FindObjectsOfTypeAll<Object>()) Object.Destroy(o);
        CharacterId.nextId = 0;
        Time.time = 0;
        Input.axes.Clear();
        Input.held.Clear();
        Application.isPlaying = true;
        Random.InitState(1);
    }

    protected static CharacterManager Manager(int players)
    {
        var manager = ScriptableObject.CreateInstance<CharacterManager>();
        manager.specs = new List<CharacterSpec>();
        for (var i = 0; i < players; ++i)
        {
            var spec = ScriptableObject.CreateInstance<CharacterSpec>();
            spec.material = new Material { name = "M" + (i + 1) };
            manager.specs.Add(spec);
        }
        return manager;
    }
}
