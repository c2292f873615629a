// The host's part that Unity's scenes and prefabs do: builds the Menu and SampleScene objects from
// the game's scripts, then plays a frame a line typed on standard input: the KeyCode names held
// ("W D", "LeftShift", "" for none) or "click NAME".
using System;
using System.Linq;
using UnityEngine;

public static class Game
{
    /// <summary>
    /// Set by Yard and read by Show and the tests. They keep pointing at the last yard's objects
    /// after a scene change, so Show uses them only while the scene is SampleScene.
    /// </summary>
    public static movement dog;
    public static launcherLook launcher;

    /// <summary>
    /// Register must run before Host.Load, because Load looks the builder up by name. The loop
    /// plays one frame per input line and prints a status line after it. It stops at end of input
    /// or once Application.Quit has raised quitting.
    /// </summary>
    public static void Main()
    {
        Register();
        bool quit = false;
        // Quit is raised inside a frame, so that frame's status line is still printed before the
        // loop condition sees quit.
        Application.quitting += () => { Console.WriteLine("The game quits."); quit = true; };
        Host.Load("Menu");
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // "click Play" holds no keys and clicks Play. A bare "click" passes null, so the frame
            // runs with nothing clicked.
            if (words.FirstOrDefault() == "click") Host.Frame(new KeyCode[0], words.ElementAtOrDefault(1));
            else Host.Frame(words.Select(w => Enum.TryParse(w, out KeyCode key) ? key : (KeyCode?)null).OfType<KeyCode>());
            Console.WriteLine(Show());
        }
    }

    static string Show()
    {
        var line = $"{Time.time:F2} {Host.scene}";
        // The Menu has no dog, so the Menu line is only the time and the scene name, e.g. "0.02
        // Menu".
        if (Host.scene != "SampleScene") return line;
        line += $" | dog {dog.transform.position} facing {dog.transform.forward} velocity {dog.GetComponent<Rigidbody>().velocity}"
            + $" running {dog.running} spook {dog.spook} anim {dog.animator.last}" + (dog.bark.isPlaying ? $" clip {dog.bark.clip.name}" : "")
            + $" | launcher facing {launcher.transform.forward}";
        // Prefabs never enter Host.objects, so only live clones (names ending "(Clone)") and the
        // scene's Person are listed.
        foreach (var o in Host.objects.Where(o => o.name == "Person" || o.name.EndsWith("(Clone)")))
            line += $" | {o.name} {o.transform.position}";
        return line;
    }

    /// <summary>
    /// The tests call this too. Assigning by key means calling it again replaces the builders
    /// instead of failing.
    /// </summary>
    public static void Register()
    {
        Host.scenes["Menu"] = () =>
        {
            Box(Thing("Play", 0, 1, 0), 2, 1, 0.1f).gameObject.AddComponent<play>();
            Box(Thing("Exit", 0, -1, 0), 2, 1, 0.1f).gameObject.AddComponent<exit>();
        };
        Host.scenes["SampleScene"] = Yard;
    }

    // Ground up to x 3, then a ditch too deep for CanJump's ray; the fence is at z 5, the street
    // at z 7.
    static void Yard()
    {
        // Center x -13.5 with width 33 spans x -30..3, with its top at y 0. The ditch spans x
        // 3..30 with its top at y -1.
        Box(Thing("Ground", -13.5f, -0.5f, -9), 33, 1, 42);
        Box(Thing("Ditch", 16.5f, -1.5f, -9), 27, 1, 42);
        // A trigger spanning x -4..4 and z 4..6. The dog, whose box reaches z 2.5, only enters it
        // by walking forward.
        Box(Thing("Fence", 0, 0.5f, 5), 8, 2, 2, true, "Barker");

        var doggo = Thing("Doggo", 0, 0.5f, 2);
        Box(doggo, 1, 1, 1);
        dog = doggo.AddComponent<movement>();
        doggo.AddComponent<characterAnimator>();
        doggo.AddComponent<Rigidbody>();
        dog.animator = doggo.AddComponent<Animator>();
        dog.bark = doggo.AddComponent<AudioSource>();
        dog.bark1 = new AudioClip { name = "bark1", length = 0.4f };
        dog.bark2 = new AudioClip { name = "bark2", length = 0.5f };
        dog.bark3 = new AudioClip { name = "bark3", length = 0.6f };
        // Parented anchors move and turn with the dog: spawnBZ sits 1.5 ahead of it along its
        // local z, pooped sits 0.8 behind.
        dog.spawnBZ = Child("spawnBZ", doggo, 1.5f);
        dog.pooped = Child("pooped", doggo, -0.8f);
        // Prefab objects stay out of Host.objects, so they get no Start, Update or contact
        // messages until Instantiate clones them.
        dog.BarkZone = Thing("BarkZone", 0, 0, 0, true);
        dog.BarkZone.AddComponent<barkZone>();
        Box(dog.BarkZone, 6, 2, 6, true, "Barker");
        dog.poop = Thing("poop", 0, 0, 0, true);

        var spawn = Thing("People", 0, 0, 0).AddComponent<peopleSpawn>();
        spawn.spawnerR = Thing("spawnerR", 15, 0.5f, 7);
        // Yaw -90 turns spawnerR's forward from +z to -x, toward the yard. spawnerL's +90 turns it
        // to +x.
        spawn.spawnerR.transform.rotation = Quaternion.Euler(0, -90, 0);
        spawn.spawnerL = Thing("spawnerL", -15, 0.5f, 7);
        spawn.spawnerL.transform.rotation = Quaternion.Euler(0, 90, 0);
        spawn.ringer = Walker("ringer", "Ringer");
        spawn.passer = Walker("passer", "Passer");
        // At x ±17 these sit just past the spawners at ±15 on the street line z 7, so a walker
        // from either side reaches the far destroyer.
        Box(Thing("DestroyerR", 17, 0.5f, 7), 1, 3, 3, true, "Destroyer");
        Box(Thing("DestroyerL", -17, 0.5f, 7), 1, 3, 3, true, "Destroyer");
        Box(Thing("RingBox", 4, 0.5f, 7), 1, 2, 2, true, "RingBox");

        launcher = Thing("Launcher", 0, 4, 9).AddComponent<launcherLook>();
        launcher.player = doggo;
        var lanza = Thing("lanza", 0, 0, 0, true);
        lanza.AddComponent<chanclaVuelo>();
        Box(lanza, 0.5f, 0.5f, 0.5f);
        // Storing the Rigidbody means Instantiate on it returns the clone's Rigidbody.
        launcher.lanza = lanza.AddComponent<Rigidbody>();

        var check = Thing("checkPasserby", 0, 0.5f, 7).AddComponent<checkPasserby>();
        // Box sets the tag too, so this checker is left "Untagged". It covers x -1..1 across the
        // street at z 7.
        Box(check.gameObject, 2, 2, 2, true);
        check.launcher = launcher;
        check.p = spawn.passer.GetComponent<passerBy>();
        check.doggo = dog;

        var person = Thing("Person", -10, 0.5f, 10).AddComponent<Person>();
        person.person = person.gameObject.AddComponent<Rigidbody>();
    }

    static GameObject Thing(string name, float x, float y, float z, bool prefab = false)
    {
        var thing = new GameObject(name, prefab);
        thing.transform.position = new Vector3(x, y, z);
        return thing;
    }

    /// <summary>
    /// Every call overwrites the object's tag, including with the "Untagged" default.
    /// </summary>
    static BoxCollider Box(GameObject thing, float x, float y, float z, bool trigger = false, string tag = "Untagged")
    {
        thing.tag = tag;
        var box = thing.AddComponent<BoxCollider>();
        box.size = new Vector3(x, y, z);
        box.isTrigger = trigger;
        return box;
    }

    static GameObject Child(string name, GameObject parent, float ahead)
    {
        var child = Thing(name, 0, 0, 0);
        child.transform.parent = parent.transform;
        // Set after parenting, so the offset is in the dog's local space, not the world's.
        child.transform.localPosition = new Vector3(0, 0, ahead);
        return child;
    }

    static GameObject Walker(string name, string tag)
    {
        // Walkers are prefabs with solid (non-trigger) boxes. Their tag, Ringer or Passer, is how
        // other code tells them apart.
        var walker = Thing(name, 0, 0, 0, true);
        walker.AddComponent<passerBy>();
        walker.AddComponent<Rigidbody>();
        Box(walker, 1, 1, 1, false, tag);
        return walker;
    }
}
