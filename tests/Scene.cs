using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in's statics (live objects, time, gamepad) are shared, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from the example's scene, seeded, after its first frame, with idle gamepads;
/// what the stand-in prints (sounds, gizmos) is kept in output.
/// </summary>
public abstract class Scene
{
    protected readonly StringWriter output = new StringWriter();
    protected readonly GameObject p1, p2;

    protected Scene()
    {
        foreach (var o in Resources.FindObjectsOfTypeAll<Object>()) Object.Destroy(o);
        CharacterId.nextId = 0;
        Time.time = 0;
        Input.axes.Clear();
        Input.held.Clear();
        Application.isPlaying = true;
        Random.InitState(1);
        System.Console.SetOut(output);
        var players = Program.BuildScene();
        (p1, p2) = (players[0], players[1]);
        Program.Frame();
    }

    protected static void Frames(int count)
    {
        while (count-- > 0) Program.Frame();
    }

    protected static void Stick(string stick, int pad, float x, float y)
    {
        Input.axes[$"{stick}_XAxis_{pad}"] = x;
        Input.axes[$"{stick}_YAxis_{pad}"] = y;
    }

    protected static T Of<T>(GameObject o) => o.transform.GetComponentInChildren<T>();

    protected static CharacterSpec Spec(int id) => CharacterManager.instance.specs[id - 1];

    /// <summary>
    /// The spawned items of a template.
    /// </summary>
    protected static Rigidbody[] Items(string name) =>
        Resources.FindObjectsOfTypeAll<Rigidbody>().Where(b => b.gameObject.activeSelf && b.gameObject.name == name).ToArray();
}
