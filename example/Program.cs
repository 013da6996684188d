// Does the engine's part, and no more: makes the assets and the scene as the editor would, runs the
// frames in the engine's order, feeds the gamepads from standard input and reports the contacts
// that the physics engine would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Holds every object already sent Start. The set is never cleared, so each object gets Start
    /// once however often StartScripts runs, and a copy made by Instantiate, being a new object, is
    /// started on its first pass.
    /// </summary>
    static readonly HashSet<GameObject> started = new HashSet<GameObject>();
    /// <summary>
    /// The collider handed to the feet as their contact whenever a body rests on the floor. Its
    /// layer 9 sets it apart from item layer 10 and player layer 11.
    /// </summary>
    static Collider floor;

    /// <summary>
    /// Reads lines of "frames pad lx ly rx ry [buttons]", stick values as the gamepad gives them.
    /// </summary>
    public static void Main(string[] args)
    {
        // An optional integer seed makes the random stub repeat the same sequence from run to run.
        if (args.Length > 0) UnityEngine.Random.InitState(int.Parse(args[0]));
        var players = BuildScene();
        // Start runs before the first report, so the ids, materials and items printed are those
        // left by each script's Start.
        StartScripts();
        foreach (var player in players)
        {
            var id = player.GetComponent<CharacterId>();
            Console.WriteLine($"player {id.id} material {id.spec.material.name}");
        }
        // Lists only active item objects, leaving out the templates that Item builds inactive.
        foreach (var item in Resources.FindObjectsOfTypeAll<ItemOwnerId>().Where(i => i.gameObject.activeSelf))
        {
            Console.WriteLine($"item {item.gameObject.name} at {item.transform.position} owner {item.ownerId} material {item.GetComponentInChildren<Renderer>().sharedMaterials[0].name}");
        }
        string[] axes = { "L_XAxis_", "L_YAxis_", "R_XAxis_", "R_YAxis_" };
        for (string line; (line = Console.ReadLine()) != null;)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith('#')) continue;
            for (var pad = 1; pad <= 2; ++pad)
            {
                // The second word picks the pad, and the other pad gets zero axes and no buttons.
                // For example, "25 1 0 -1 0 0 A" runs 25 frames with pad 1's left stick at y -1
                // and A held, while pad 2 is released.
                var used = words[1] == pad.ToString();
                for (var i = 0; i < axes.Length; ++i)
                {
                    // Axis names join the prefix and the pad number, as in "L_YAxis_2". The
                    // invariant culture reads "0.5" the same in every locale.
                    Input.axes[axes[i] + pad] = used ? float.Parse(words[2 + i], CultureInfo.InvariantCulture) : 0;
                }
                foreach (var button in "ABX")
                {
                    // The sixth word is optional, and each of the letters A, B and X in it holds
                    // that button. SetButton keeps a held button's first press time, so repeating
                    // a letter on the next line does not start a new press.
                    Input.SetButton($"{button}_{pad}", used && words.Length > 6 && words[6].Contains(button));
                }
            }
            // A frame count of zero or less runs no frame but still prints the state.
            for (var frames = int.Parse(words[0]); frames > 0; --frames) Frame();
            Console.WriteLine($"t {Time.time:F2}");
            foreach (var player in players)
            {
                var c = player.GetComponent<CharacterController>();
                var anim = player.GetComponent<Animator>();
                Console.WriteLine($"  player {c.id.id} at {player.transform.position} facing {player.transform.forward} velocity {c.rb.velocity} grounded {c.groundDetector.touchesAnything} carrying {(c.pickUp.CarryingItem ? c.pickUp.CarryingItem.gameObject.name : "nothing")} speed {anim.GetFloat("Speed"):F2} direction {anim.GetFloat("Direction")}");
            }
            // Only the first MusicManager is read. A source counts as playing until its clip's
            // length has passed in Time.time since Play.
            var music = Resources.FindObjectsOfTypeAll<MusicManager>()[0].GetComponentsInChildren<AudioSource>();
            Console.WriteLine($"  music {string.Join(", ", music.Where(s => s.isPlaying).Select(s => s.clip.name))}");
        }
        Send("OnDrawGizmos");
    }

    /// <summary>
    /// The assets and the scene; returns the two players.
    /// </summary>
    public static GameObject[] BuildScene()
    {
        // Creating the managers as ScriptableObjects puts them among the loaded objects, where
        // SingletonScriptableObject.instance looks them up.
        var characters = ScriptableObject.CreateInstance<CharacterManager>();
        characters.specs = new List<CharacterSpec> { Spec("Red"), Spec("Blue") };
        var items = ScriptableObject.CreateInstance<ItemManager>();
        items.smallItems = new List<ItemId> { Item("cup", 0.5f), Item("book", 0.8f) };
        items.largeItems = new List<ItemId> { Item("crate", 3) };

        var camera = new GameObject("camera").AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 5, -10);
        camera.transform.rotation = Quaternion.AngleAxis(20, Vector3.right);
        floor = new GameObject("floor") { layer = 9 }.AddComponent<Collider>();
        // The arguments are position, small item count, large item count and owner id. This
        // spawner asks for three small items and one large item for owner 0.
        Spawner(new Vector3(0, -0.5f, 3), 3, 1, 0);
        Spawner(new Vector3(4, -0.5f, 1.5f), 1, 0, 2);
        new GameObject("music").AddComponent<MusicManager>().Music = new List<AudioClip> { Clip("track 1", 3), Clip("track 2", 2) };
        return new[] { Player(Vector3.zero), Player(new Vector3(4, 0, 0)) };
    }

    static CharacterSpec Spec(string material)
    {
        var spec = ScriptableObject.CreateInstance<CharacterSpec>();
        spec.material = new Material { name = material };
        spec.GripOffset = new Vector3(0, 0, 0.3f);
        spec.GripLift = 0.5f;
        return spec;
    }

    /// <summary>
    /// The sample count is seconds times 44100, and the stub's AudioClip divides it by the
    /// frequency again. For example, 0.3 s gives 13230 samples and a length of 0.3.
    /// </summary>
    static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        var child = new GameObject(name);
        // The parent is set first because the stub's parent setter keeps the world position; the
        // local position set after it then becomes an offset from the parent.
        child.transform.parent = parent.transform;
        child.transform.localPosition = localPosition;
        return child;
    }

    static void Model(GameObject parent)
    {
        Child(parent, "model", Vector3.zero).AddComponent<Renderer>().sharedMaterials = new[] { new Material { name = "White" } };
    }

    /// <summary>
    /// A template, kept inactive so that only its copies run.
    /// </summary>
    static ItemId Item(string name, float mass)
    {
        var item = new GameObject(name) { layer = 10 };
        // The template is deactivated before its components exist. Active filters on activeSelf,
        // so the template never receives Start, FixedUpdate or Update, and Contacts skips it.
        item.SetActive(false);
        item.AddComponent<Rigidbody>().mass = mass;
        item.AddComponent<Collider>();
        var id = item.AddComponent<ItemId>();
        item.AddComponent<ItemOwnerId>();
        item.AddComponent<ItemVisual>().rendererSpecs = new List<ItemVisual.RendererSpec>();
        item.AddComponent<AudioSource>();
        item.AddComponent<ItemAudio>().Sounds.Add(Clip(name + " knock", 0.2f));
        Model(item);
        return id;
    }

    static void Spawner(Vector3 position, int small, int large, int owner)
    {
        var spawner = new GameObject("spawner").AddComponent<ItemSpawner>();
        spawner.transform.position = position;
        spawner.transform.localScale = new Vector3(1, 0.5f, 1);
        (spawner.smallItemCount, spawner.largeItemCount, spawner.ownerId) = (small, large, owner);
    }

    public static GameObject Player(Vector3 position)
    {
        var body = new GameObject("player") { layer = 11 };
        body.AddComponent<Rigidbody>();
        body.AddComponent<CharacterId>();
        body.AddComponent<CharacterInput>();
        var controller = body.AddComponent<CharacterController>();
        body.AddComponent<AudioSource>();
        var audio = body.AddComponent<CharacterAudio>();
        audio.PickUp.Add(Clip("pick up", 0.3f));
        audio.Drop.Add(Clip("drop", 0.3f));
        audio.PitchRange = new Vector2(0.8f, 1.2f);
        body.AddComponent<CharacterVisual>().rendererSpecs = new List<CharacterVisual.RendererSpec>();
        body.AddComponent<Animator>();
        Model(body);
        // The hands sit 0.5 up and 0.6 ahead of the body's origin. Contacts measures item
        // distances from here, not from the body.
        var hands = Child(body, "hands", new Vector3(0, 0.5f, 0.6f));
        hands.AddComponent<CharacterPickUp>();
        hands.AddComponent<Collider>();
        var feet = Child(body, "feet", Vector3.zero);
        controller.groundDetector = feet.AddComponent<Detector>();
        feet.AddComponent<Collider>();
        // The body is placed last. Hands and feet keep their local offsets, so their world
        // positions follow the body through the parent.
        body.transform.position = position;
        return body;
    }

    /// <summary>
    /// Start once for each object not yet started, those that a Start copies in included; then
    /// FixedUpdate, the physics step, the contacts and Update; then time advances.
    /// </summary>
    public static void Frame()
    {
        // This runs every frame, so objects made or activated in the last frame's Update are
        // started before their first FixedUpdate.
        StartScripts();
        Send("FixedUpdate");
        // The step moves bodies before Contacts runs, so a body carried below the floor is put
        // back before Update reads its position.
        Physics.Simulate(Time.fixedDeltaTime);
        Contacts();
        Send("Update");
        // Time advances last. A button set between frames therefore carries the Time.time of the
        // next frame, and GetButtonDown reads true during that frame only.
        Time.time += Time.fixedDeltaTime;
    }

    static void StartScripts()
    {
        // Where(started.Add) adds while it filters, so an object appears in fresh only once. The
        // loop repeats until a pass finds nothing new, which means copies made by a Start are
        // started within the same call.
        for (GameObject[] fresh; (fresh = Active().Where(started.Add).ToArray()).Length > 0;)
        {
            foreach (var o in fresh) o.SendMessage("Start");
        }
    }

    static IEnumerable<GameObject> Active() => Resources.FindObjectsOfTypeAll<GameObject>().Where(o => o.activeSelf);

    static void Send(string message)
    {
        // Active takes its snapshot of live objects when the loop begins, so objects made while
        // the message runs first receive it on a later Send.
        foreach (var o in Active()) o.SendMessage(message);
    }

    /// <summary>
    /// The floor is a 20 x 20 square at y = 0 that holds up the bodies over it and touches their
    /// feet; hands touch each item within 1.5 units.
    /// </summary>
    static void Contacts()
    {
        foreach (var body in Resources.FindObjectsOfTypeAll<Rigidbody>().Where(b => b.gameObject.activeSelf))
        {
            var p = body.transform.position;
            // Only bodies inside the 20 x 20 square and at or below y 0 are held. A body at (0,
            // -0.3, 0) snaps to y 0, while one at (0, 0.01, 0) or at x 11 gets no contact.
            if (Math.Abs(p.x) > 10 || Math.Abs(p.z) > 10 || p.y > 0) continue;
            body.transform.position = new Vector3(p.x, 0, p.z);
            // Downward speed is cancelled and upward speed kept, so a jump begun on the floor
            // still leaves it.
            body.velocity.y = Math.Max(body.velocity.y, 0);
            // Every Detector under the body, such as the player's feet, is told it touches the
            // floor.
            foreach (var feet in body.GetComponentsInChildren<Detector>()) feet.gameObject.SendMessage("OnTriggerStay", floor);
        }
        var items = Resources.FindObjectsOfTypeAll<Collider>().Where(c => c.gameObject.layer == 10 && c.gameObject.activeSelf).ToArray();
        foreach (var hands in Resources.FindObjectsOfTypeAll<CharacterPickUp>())
        {
            foreach (var item in items)
            {
                // Each hands gets OnTriggerStay for every item within 1.5 units and OnTriggerExit
                // for every other item, on every frame. An item 2 units away is therefore reported
                // as left again each frame.
                var near = (item.transform.position - hands.transform.position).magnitude <= 1.5f;
                hands.gameObject.SendMessage(near ? "OnTriggerStay" : "OnTriggerExit", item);
            }
        }
    }
}
