// Plays the scenes that the start builds, frame by frame, as a player would.
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Random = UnityEngine.Random;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Host, Time, Input and Random are static, which is why parallel runs are disabled. Time.time is
/// never reset, so timing checks use differences.
/// </summary>
public class GameTests
{
    static movement Dog => Game.dog;

    public GameTests()
    {
        // Register must precede Load, which indexes the builder dictionary.
        Game.Register();
        Random.InitState(1);
        Host.Load("SampleScene");
        // Frame is where Start first runs on the new behaviours, so every test begins after one
        // frame.
        Play(1);
    }

    static void Play(int frames, params KeyCode[] keys)
    {
        for (int i = 0; i < frames; i++) Host.Frame(keys);
    }

    static void Until(Func<bool> done)
    {
        // Gives up silently after 2000 frames (40 s of game time). Callers assert the outcome
        // themselves.
        for (int i = 0; i < 2000 && !done(); i++) Play(1);
    }

    static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.01f, $"{expected} != {actual}");

    // Loads the yard with this seed, walks the dog up for some frames, then waits for a person.
    static GameObject Arrival(int seed, int walk)
    {
        Random.InitState(seed);
        Host.Load("SampleScene");
        Play(walk, KeyCode.W);
        Until(() => GameObject.Find("passer(Clone)") || GameObject.Find("ringer(Clone)"));
        // Instantiate appends each clone to Host.objects, so with no bark or poop in between, the
        // arrival is the last object.
        return Host.objects.Last();
    }

    [Fact]
    public void MenuPlayLoadsTheYard()
    {
        Host.Load("Menu");
        Host.Frame(new KeyCode[0], "Play");
        Assert.Equal("SampleScene", Host.scene);
    }

    [Fact]
    public void MenuExitQuits()
    {
        bool quit = false;
        Action quitting = () => quit = true;
        Application.quitting += quitting;
        Host.Load("Menu");
        Host.Frame(new KeyCode[0], "Exit");
        Application.quitting -= quitting;
        Assert.True(quit);
    }

    [Fact]
    public void DogWalksTurnsAndIdles()
    {
        Play(10, KeyCode.W);
        // 10 frames moving 0.6 means 0.06 per frame, a speed of 3 at deltaTime 0.02.
        Near(new Vector3(0, 0.5f, 2.6f), Dog.transform.position);
        Assert.Equal("DoggoWalk", Dog.animator.last);
        Play(10, KeyCode.D);
        Near(new Vector3(0.6f, 0.5f, 2.6f), Dog.transform.position);
        Assert.True(Dog.transform.forward.x > 0.2f);
        Play(1);
        Assert.Equal("DoggoIdle", Dog.animator.last);
        Time.deltaTime = 0.04f;
        Play(1, KeyCode.D);
        Time.deltaTime = 0.02f;
        // One frame at 0.04 moves 3 × 0.04 = 0.12, from x 0.6 to 0.72. deltaTime is restored
        // before the assertion so a failure cannot leak 0.04 into other tests.
        Near(new Vector3(0.72f, 0.5f, 2.6f), Dog.transform.position);
    }

    [Fact]
    public void EachDiagonalPairStepsOnBothAxes()
    {
        foreach (var (keys, x, z) in new[] { (new[] { KeyCode.W, KeyCode.A }, -1, 1), (new[] { KeyCode.W, KeyCode.D }, 1, 1), (new[] { KeyCode.S, KeyCode.A }, -1, -1), (new[] { KeyCode.S, KeyCode.D }, 1, -1) })
        {
            var before = Dog.transform.position;
            Play(1, keys);
            // Both axes move the full 0.06, so a diagonal step is about 0.085 long, not
            // normalized.
            Near(before + new Vector3(x, 0, z) * 0.06f, Dog.transform.position);
        }
    }

    [Fact]
    public void ShiftFlipsRunningForSpeedAndJump()
    {
        Play(1, KeyCode.LeftShift);
        Play(10, KeyCode.W);
        // 10 frames moving 1.0 gives 5 per second while running, and the jump velocity rises from
        // 6 to 8. After the second Shift, 10 frames of S move back only 0.6.
        Near(new Vector3(0, 0.5f, 3), Dog.transform.position);
        Play(1, KeyCode.Space);
        Near(new Vector3(0, 8, 0), Dog.GetComponent<Rigidbody>().velocity);
        Play(1, KeyCode.LeftShift);
        Play(1);
        Play(10, KeyCode.S);
        Near(new Vector3(0, 0.5f, 2.4f), Dog.transform.position);
    }

    [Fact]
    public void JumpNeedsGroundUnderTheDog()
    {
        Play(1, KeyCode.Space);
        Near(new Vector3(0, 6, 0), Dog.GetComponent<Rigidbody>().velocity);
        Assert.Equal("jumpAnim", Dog.animator.last);
        // 60 frames of D at 0.06 bring x to 3.6. The box's left edge at 3.1 is then past the
        // ground's end at x 3. The velocity from the first jump persists because the stub has no
        // gravity.
        Play(60, KeyCode.D);
        Play(1, KeyCode.Space);
        Near(new Vector3(0, 6, 0), Dog.GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void PoopDropsAtTheAnchorBehindTheDog()
    {
        Play(10, KeyCode.W);
        Play(1, KeyCode.E);
        // The dog stands at z 2.6 after walking, and the pooped anchor is 0.8 behind it.
        Near(new Vector3(0, 0.5f, 1.8f), GameObject.Find("poop(Clone)").transform.position);
    }

    [Fact]
    public void BarkPlaysOneOfTheThreeClips()
    {
        Play(1, KeyCode.Q);
        Assert.Equal("DogIHeadBark", Dog.animator.last);
        Assert.Contains(Dog.bark.clip.name, new[] { "bark1", "bark2", "bark3" });
        Assert.True(Dog.bark.isPlaying);
        Assert.Null(GameObject.Find("BarkZone(Clone)"));
    }

    [Fact]
    public void SpookedBarkLeavesAZoneForATenthOfASecond()
    {
        // 30 frames bring the dog to z 3.8, with its front at z 4.3, inside the fence trigger that
        // starts at z 4.
        Play(30, KeyCode.W);
        Assert.True(Dog.spook);
        Play(1, KeyCode.Q);
        Assert.False(Dog.spook);
        Near(Dog.spawnBZ.transform.position, GameObject.Find("BarkZone(Clone)").transform.position);
        // At 0.02 s a frame, 0.1 s is 5 frames: the zone is still there after 4 frames and gone
        // after the 5th.
        Play(4);
        Assert.NotNull(GameObject.Find("BarkZone(Clone)"));
        Play(1);
        Assert.Null(GameObject.Find("BarkZone(Clone)"));
    }

    [Fact]
    public void EscapeGoesBackToTheMenu()
    {
        Play(1, KeyCode.Escape);
        Assert.Equal("Menu", Host.scene);
    }

    [Fact]
    public void PeopleSpawnAfterALoggedDelayAtASpawner()
    {
        var log = new System.IO.StringWriter();
        Console.SetOut(log);
        float start = Time.time;
        var person = Arrival(2, 0);
        // The upper bound allows one extra frame of 0.02 beyond 20 s.
        Assert.InRange(Time.time - start, 5, 20.02f);
        Assert.Contains("Next object spawn in", log.ToString());
        var spawner = new[] { "spawnerR", "spawnerL" }.Select(GameObject.Find).Single(s => (s.transform.position - person.transform.position).magnitude < 0.1f);
        Near(spawner.transform.forward, person.transform.forward);
    }

    [Fact]
    public void NoSecondSpawnWhileAPersonWalks()
    {
        var seen = new System.Collections.Generic.HashSet<GameObject>();
        Random.InitState(5);
        Host.Load("SampleScene");
        for (int i = 0; i < 3000; i++)
        {
            Play(1);
            var people = Host.objects.Where(o => o.name == "passer(Clone)" || o.name == "ringer(Clone)").ToList();
            Assert.True(people.Count <= 1);
            seen.UnionWith(people);
        }
        Assert.True(seen.Count >= 2);
    }

    [Fact]
    public void PasserWalksItsForwardUntilADestroyer()
    {
        var passer = Arrival(3, 0);
        var start = passer.transform.position;
        Play(10);
        // 0.8 over 10 frames is 0.08 per frame, a walking speed of 4.
        Near(start + new Vector3(0.8f, 0, 0), passer.transform.position);
        Until(() => !passer);
        Assert.False(passer);
        // A destroyed object's fields stay readable. The overlap with the destroyer (half-width
        // 0.5 at x 17) starts once the passer's center passes x 16.
        Assert.InRange(passer.transform.position.x, 16, 16.2f);
    }

    [Fact]
    public void EachBarkerEntrySpeedsAPasserUp()
    {
        var passer = Arrival(3, 30).GetComponent<passerBy>();
        Until(() => passer.transform.position.x > -3);
        Play(1, KeyCode.Q);
        Play(1);
        // Each entry multiplies the speed by 1.5: 10 → 15 → 22.5. Play(8) outlasts the 5-frame
        // zone so the second bark is a new entry.
        Assert.Equal(15, passer.baseSpeed);
        Play(8);
        Play(1, KeyCode.Q);
        Play(1);
        Assert.Equal(22.5f, passer.baseSpeed);
    }

    [Fact]
    public void PersonWalksAlongX()
    {
        var person = GameObject.Find("Person");
        var start = person.transform.position;
        Play(10);
        Near(start + new Vector3(0.6f, 0, 0), person.transform.position);
    }

    [Fact]
    public void LauncherAimsAtTheDogTiltedUp()
    {
        // The straight line from (0, 4, 9) to the dog at (0, 0.5, 2) has y -0.447, so -0.285 is
        // aimed above the dog.
        Near(new Vector3(-0.017f, -0.285f, -0.958f), Game.launcher.transform.forward);
        Play(30, KeyCode.W);
        Assert.Equal(-0.406f, Game.launcher.transform.forward.y, 0.01f);
    }

    [Fact]
    public void LKeyThrowsASlipperThatFliesUntilItHits()
    {
        Play(1, KeyCode.L);
        var slipper = GameObject.Find("lanza(Clone)").transform;
        Near(Game.launcher.transform.position, slipper.position);
        Near(Game.launcher.transform.forward, slipper.forward);
        Play(1);
        // The clone moves 0.8 along its forward per frame.
        Near(Game.launcher.transform.position + slipper.forward * 0.8f, slipper.position);
        Play(30);
        var landed = slipper.position;
        Assert.InRange(landed.y, -0.25f, 0.25f);
        Play(10);
        Near(landed, slipper.position);
    }

    [Fact]
    public void OnlyAPasserWhileTheDogIsSpookedIsLaunchedAt()
    {
        // Only seed 3 with a 30-frame walk launches. Without the walk the dog isn't spooked, and
        // seed 1's arrival with the same walk draws no launch.
        Assert.True(Launched(3, 30));
        Assert.False(Launched(3, 0));
        Assert.False(Launched(1, 30));
    }

    static bool Launched(int seed, int walk)
    {
        var person = Arrival(seed, walk);
        Until(() => !person || GameObject.Find("lanza(Clone)"));
        return GameObject.Find("lanza(Clone)");
    }
}
