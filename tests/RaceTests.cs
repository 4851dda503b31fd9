/*
 * Checks a racing scene through a text command interface: Play loads the "race" scene and runs
 * commands such as set, wait, key, swipe and hit, and each test checks the returned screen lines
 * by substring or regular expression. Some tests also step Engine.Frame directly until the
 * GrandParent mover reaches a waypoint index, then inspect components found by name or tag.
 * Parallel runs are turned off for the whole assembly because every test reloads and reads the
 * same static Program and Engine state.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test loads a scene the way the example does and reads its screen lines and objects.</summary>
public class RaceTests
{
    /// <summary>Loads the scene and runs the lines; returns the screen line after each, null where skipped.</summary>
    internal static string[] Play(string scene, params string[] lines)
    {
        Program.Load(scene);
        // Select is lazy, so ToArray makes every line run here, in order, after the load; index i
        // of the result is the screen after lines[i].
        return lines.Select(Program.Do).ToArray();
    }

    /// <summary>
    /// The name must exist in the loaded scene; the result is that object's component of type T.
    /// </summary>
    internal static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    /// <summary>
    /// Returns capture group 1 as an int: speed="100 Mph" with speed="(\d+) gives 100, and
    /// fuel=0.71 with fuel=0\.(\d+) gives 71, so fuel differences are in hundredths.
    /// </summary>
    static int Number(string line, string pattern) => int.Parse(Regex.Match(line, pattern).Groups[1].Value);

    /// <summary>
    /// Only objects that are active in the hierarchy count, so a collected pickup drops out until
    /// it comes back.
    /// </summary>
    static GameObject[] Active(string tag) => Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();

    [Fact]
    public void Drive_IsHeldFiveSecondsThenSpeedsUpWithTurningWheelsAndSlowsInABrakingStretch()
    {
        // screen[1] is taken 4.9 seconds in, while the car is still held at 0 Mph with the wheel's
        // Translate off; 13 seconds later it reads 100 Mph and the wheel has turned.
        string[] screen = Play("race", "set Tutorial 1", "wait 4.9");
        Translate wheel = Find<Translate>("Left_Rear");
        Assert.Contains("speed=\"0 Mph\"", screen[1]);
        Assert.False(wheel.enabled);
        Assert.Contains("speed=\"100 Mph\"", Program.Do("wait 13"));
        Assert.True(wheel.enabled && wheel.transform.eulerAngles.x > 0);
        hoMove mover = Find<hoMove>("GrandParent");
        while (mover.currentPoint < 110) Engine.Frame();
        Assert.InRange(mover.speed, 40, 90);
        while (mover.currentPoint < 559) Engine.Frame();
        float entering = mover.speed;
        while (mover.currentPoint < 570) Engine.Frame();
        Assert.InRange(mover.speed, 40, entering - 5);
    }

    [Fact]
    public void Lanes_SwipeOrArrowMovesOneLane()
    {
        // The 5.1 second wait clears the start hold; the right arrow then gives lane 1, and an 80
        // unit left swipe brings it back to lane 0, which the animator's CarLine shows as 0.
        Play("race", "set Tutorial 1", "wait 5.1");
        Assert.Contains("lane=1", Program.Do("key Right"));
        Assert.Contains("lane=0", Program.Do("swipe -80 0"));
        Assert.Equal(0, Find<Animator>("L200-FBX").GetInteger("CarLine"));
    }

    [Fact]
    public void Lanes_AreLockedAtStartStopAtTheEdgesAndIgnoreShortDrags()
    {
        // Screens by index: [2] is the left key pressed at 1 s, still lane 0; [5] is a second left
        // press at the edge, still -1; [7] comes after a 50 unit sideways drag and a vertical
        // drag, still -1.
        string[] screen = Play("race", "set Tutorial 1", "wait 1", "key Left", "wait 4.1", "key Left", "key Left", "swipe 50 0", "swipe 0 50");
        Assert.Contains("lane=0", screen[2]);
        Assert.Contains("lane=-1", screen[5]);
        Assert.Contains("lane=-1", screen[7]);
        // From lane -1, three right presses give 0, 1 and 1, so the third shows the right edge.
        Assert.Contains("lane=1", new[] { "key Right", "key Right", "key Right" }.Select(Program.Do).ToArray()[2]);
    }

    [Fact]
    public void Boost_SpendsOneForTopSpeed150ForFiveSeconds()
    {
        // [3] is the Up key at 17 s, [4] is 4.8 s later at 150 Mph, and [5] is 7.8 s after the
        // press with the effect gone and speed back to 100–140; fuel may drop by at most 0.30
        // between [2] and [5].
        string[] screen = Play("race", "set Tutorial 4", "set Boost_PickUNum 1", "wait 17", "key Up", "wait 4.8", "wait 3");
        Assert.Contains("boost=0", screen[3]);
        Assert.Contains("BoostEffect", screen[3]);
        Assert.Contains("speed=\"150 Mph\"", screen[4]);
        Assert.DoesNotContain("BoostEffect", screen[5]);
        Assert.InRange(Number(screen[5], "speed=\"(\\d+)"), 100, 140);
        Assert.InRange(Number(screen[2], "fuel=0\\.(\\d+)") - Number(screen[5], "fuel=0\\.(\\d+)"), 0, 30);
    }

    [Fact]
    public void Boost_WithNoneLeftStillLocksInputFiveSeconds()
    {
        // With no boost left, Up shows no effect, yet the Down right after it still leaves slow=1;
        // only after 5 s does Down spend it.
        string[] screen = Play("race", "set Tutorial 4", "set Slow_PickUpNum 1", "wait 5.1", "key Up", "key Down", "wait 5", "key Down");
        Assert.DoesNotContain("BoostEffect", screen[3]);
        Assert.Contains("slow=1", screen[4]);
        Assert.Contains("slow=0", screen[6]);
    }

    [Fact]
    public void SlowMotion_SpendsOneForHalfTimeScaleForFiveSecondsOfGameTime()
    {
        // Five seconds of game time at scale 0.5 take ten seconds of waiting: 9.8 s after the
        // press the scale is still 0.5, and at 10.2 s it is back to 1.
        string[] screen = Play("race", "set Tutorial 4", "set Slow_PickUpNum 1", "wait 5.1", "key Down", "wait 9.8", "wait 0.4");
        Assert.Contains("slow=0", screen[3]);
        Assert.Contains("scale=0.5 on=[SlowMotionEffect]", screen[3]);
        Assert.Contains("scale=0.5", screen[4]);
        Assert.Contains("scale=1 on=[]", screen[5]);
    }

    [Fact]
    public void PickUps_ArePlacedOnTheTrackCollectedAndComeBack()
    {
        string[] screen = Play("race", "set Tutorial 4", "wait 6");
        // The first cash pickup sits on child 20 of the MID-LINE waypoints.
        Assert.Equal(GameObject.Find("Waypoint Manager/MID-LINE").transform.GetChild(20).position, Active("CashPickUp")[0].transform.position);
        Assert.Contains("cash=10", Program.Do("hit CashPickUp"));
        // Exactly one cash pickup is left active after the hit, so there were two.
        Assert.Single(Active("CashPickUp"));
        // [2] follows the boost, motion and revive hits, with one of each and both Plus1 markers
        // shown; the markers are gone by [3], and by [4] the collected cash pickup is active
        // again.
        screen = new[] { "hit BoostPickUp", "hit MotionPickUp", "hit RevivePickUp", "wait 3.1", "wait 2" }.Select(Program.Do).ToArray();
        Assert.Contains("boost=1 slow=1 revive=1", screen[2]);
        Assert.Contains("on=[BoostPlus1,MotionPlus1]", screen[2]);
        Assert.Contains("on=[]", screen[3]);
        Assert.Equal(2, Active("CashPickUp").Length);
    }

    [Fact]
    public void PickUps_FuelRefillsAndHealthRestoresOneStepOrFillsWhenLessIsMissing()
    {
        // [1] is fuel after 25 s, and the pickup must add 0.17 to 0.20; two opponent hits take
        // health from 1.00 to 0.60, and the health pickups then give 0.80 and 1.00.
        string[] screen = Play("race", "set Tutorial 4", "wait 25", "hit FuelPickUp", "wait 0.1", "hit Opponent", "hit Opponent", "hit HealthPickUp", "hit HealthPickUp");
        Assert.InRange(Number(screen[1], "fuel=0\\.(\\d+)"), 30, 70);
        Assert.InRange(Number(screen[3], "fuel=0\\.(\\d+)") - Number(screen[1], "fuel=0\\.(\\d+)"), 17, 20);
        Assert.Contains("health=0.60", screen[5]);
        Assert.Contains("health=0.80", screen[6]);
        Assert.Contains("health=1.00", screen[7]);
    }

    [Fact]
    public void Opponents_RunHiddenToTheirStartWaitInLaneAndRaceOnceThePlayerPasses()
    {
        // No Tutorial value is set here.
        Play("race", "wait 0.5");
        OpponentCars_AI[] opponents = Engine.objects.Select(o => o.GetComponent<OpponentCars_AI>()).Where(o => o != null).ToArray();
        Assert.All(opponents, o => Assert.False(o.myCar_1.activeSelf || o.myCar_2.activeSelf));
        Assert.Equal(200, opponents[0].myHomove.speed);
        Program.Do("wait 3");
        // The opponents travel hidden at speed 200 and 3 seconds later wait within 2 waypoints of
        // their start at speed 5.
        Assert.All(opponents, o => Assert.InRange(o.myHomove.currentPoint - o.startingPoint, 0, 2));
        Assert.All(opponents, o => Assert.Equal(5, o.myHomove.speed));
        // Four x positions, two cars per opponent, means exactly two opponents, with their cars in
        // lanes 3.8/0 and -3.8/3.8.
        Assert.Equal(new[] { 3.8f, 0, -3.8f, 3.8f }, opponents.SelectMany(o => new[] { o.myCar_1, o.myCar_2 }).Select(c => c.transform.localPosition.x));
        Program.Do("hit TakePosition");
        Assert.All(opponents, o => Assert.Equal(25, o.myHomove.speed));
    }

    [Fact]
    public void Hits_PlayACrashSoundAndTheLaneHitAnimationAndTheOpponentComesBack()
    {
        string[] screen = Play("race", "set Tutorial 4", "set SOUND 1", "wait 8", "hit Opponent");
        Assert.Matches("heard=\\[crash_[1-4]\\]", screen[3]);
        Assert.Contains("health=0.80", screen[3]);
        GameObject car = Engine.objects.First(o => o.tag == "Opponent");
        Animation hit = car.GetComponent<Animation>();
        // The hit clip is one of two names, so the check accepts either one that is playing.
        string clip = hit.IsPlaying("CarHit_Right") ? "CarHit_Right" : "CarHit_Right 1";
        Assert.True(hit.IsPlaying(clip));
        // The clip speed follows the player's speed: a mover speed of 100 gives 2.0, checked to
        // one decimal place.
        Assert.Equal(Find<hoMove>("GrandParent").speed / 50, hit[clip].speed, 1);
        Assert.False(car.GetComponent<BoxCollider>().enabled || car.transform.FindChild("OPShadow").gameObject.activeSelf);
        // Collider and shadow are off just after the hit and back on 3.1 s later, with the car in
        // lane 3.8.
        Program.Do("wait 3.1");
        Assert.True(car.GetComponent<BoxCollider>().enabled && car.transform.FindChild("OPShadow").gameObject.activeSelf);
        Assert.Equal(3.8f, car.transform.localPosition.x);
    }

    [Fact]
    public void Hits_CostAStepEachWarnLowAndTheFifthCrashes()
    {
        // Each 3.1 s wait lets the opponent that was hit come back before the next pair of hits.
        // [4] is the second hit with lowHealth, [7] the fourth hit at 0.20, [9] the fifth hit at
        // 0.00 and crashed, and LevelFailed is missing 4.8 s later but shown at 5.1 s with the car
        // at 0 Mph.
        string[] screen = Play("race", "set Tutorial 4", "set SOUND 1", "wait 6", "hit Opponent", "hit Opponent", "wait 3.1",
            "hit Opponent", "hit Opponent", "wait 3.1", "hit Opponent", "wait 4.8", "wait 0.3");
        Assert.Contains("lowHealth", screen[4]);
        Assert.Contains("health=0.20", screen[7]);
        Assert.Contains("playerCrashed", screen[9]);
        Assert.Contains("health=0.00", screen[9]);
        Assert.Equal(2, Find<Animator>("L200-FBX").GetInteger("CarLine"));
        Assert.DoesNotContain("LevelFailed", screen[10]);
        Assert.Contains("speed=\"0 Mph\"", screen[11]);
        Assert.Contains("LevelFailed", screen[11]);
    }

    [Fact]
    public void Hits_DuringBoostOrSlowMotionCostNothing()
    {
        // The 5 s wait clears the input lock that Up starts, so Down is accepted; health stays at
        // 1.00 after both hits.
        string[] screen = Play("race", "set Tutorial 4", "set Boost_PickUNum 1", "set Slow_PickUpNum 1", "wait 6", "key Up", "hit Opponent", "wait 5", "key Down", "hit Opponent");
        Assert.Contains("health=1.00", screen[5]);
        Assert.Contains("health=1.00", screen[8]);
    }

    [Fact]
    public void Fuel_FallsWithDistanceWarnsLowThenStopsTheCarAndFailsTheLevel()
    {
        // Times add up over the waits: fuel is 0.71 at 20 s, low is warned at 32 s, fuel is empty
        // at 35 s, and by 43 s the car is stopped and the level has failed.
        string[] screen = Play("race", "set Tutorial 4", "set SOUND 1", "wait 20", "wait 12", "wait 3", "wait 8");
        Assert.Contains("fuel=0.71", screen[2]);
        Assert.Contains("lowFuel", screen[3]);
        Assert.Contains("fuel=0.00", screen[4]);
        Assert.Contains("speed=\"0 Mph\"", screen[5]);
        Assert.Contains("LevelFailed", screen[5]);
    }

    [Fact]
    public void Laps_CountOnePassPerFiveSecondsShowTheFinalCameraOnTheLastLapAndCompleteTheLevel()
    {
        // [2] counts lap 1; the second pass at once returns null because it comes within 5 s, and
        // after a 5 s wait [5] counts lap 2.
        string[] screen = Play("race", "set Tutorial 1", "wait 5.1", "hit FinishLine", "hit FinishLine", "wait 5", "hit FinishLine");
        Assert.Contains("lap=1/3", screen[2]);
        Assert.Null(screen[3]);
        Assert.Contains("lap=2/3", screen[5]);
        hoMove mover = Find<hoMove>("GrandParent");
        while (mover.currentPoint != 590) Engine.Frame();
        Assert.Null(GameObject.Find("LevelComplete Cam"));
        Assert.Contains("lap=3/3", Program.Do("hit FinishLine"));
        while (mover.currentPoint != 590) Engine.Frame();
        Assert.NotNull(GameObject.Find("LevelComplete Cam"));
        screen = new[] { "wait 5", "hit FinishLine", "wait 4.9", "wait 0.2" }.Select(Program.Do).ToArray();
        Assert.Contains("lap=3/3", screen[1]);
        // The closing bracket in the pattern needs LevelComplete to end a bracketed list, so a
        // longer name that starts with it does not match; it shows between 4.9 and 5.1 s after the
        // last pass.
        Assert.DoesNotContain("LevelComplete]", screen[2]);
        Assert.Contains("LevelComplete]", screen[3]);
    }

    [Fact]
    public void Tutorial_LeadsANewPlayerThroughLanesBoostAndSlowMotion()
    {
        // With no Tutorial value set, the tutorial starts at step 0 with LaneHelp.
        string[] screen = Play("race", "wait 5.2");
        Assert.Contains("tutorial=0 scale=1 on=[LaneHelp]", screen[0]);
        Transform hand = GameObject.Find("LaneHelp/Hand").transform;
        float handX = hand.position.x;
        // The sideways swipe changes lane and moves to step 2, an up swipe with one boost gives
        // step 3 with the boost, and after the 5.1 s lock a down swipe spends slow motion at step
        // 4 with scale 0.5.
        screen = new[] { "swipe 80 0", "set Boost_PickUNum 1", "swipe 0 80", "wait 5.1", "set Slow_PickUpNum 1", "swipe 0 -80" }.Select(Program.Do).ToArray();
        Assert.NotEqual(handX, hand.position.x);
        Assert.Contains("lane=1", screen[0]);
        Assert.Contains("tutorial=2 scale=1 on=[UpHelp]", screen[0]);
        Assert.Contains("tutorial=3 scale=1 on=[DownHelp,BoostEffect]", screen[2]);
        Assert.Contains("tutorial=4 scale=0.5 on=[SlowMotionEffect]", screen[5]);
    }

    [Fact]
    public void Sound_OnePlaysZeroMutesAndTheEngineFollowsTheSpeed()
    {
        string[] screen = Play("race", "set SOUND 1", "wait 8", "hit FinishLine");
        Assert.Contains("crowedCheering", screen[1]);
        Assert.Contains("lapComplete", screen[2]);
        Assert.False(Engine.objects.First(o => o.tag == "Opponent").GetComponent<AudioSource>().mute);
        // The engine value must be 0 to 120 above 1000 + 10000 * speed / 120 in integer math; at
        // 60 Mph that is 6000, so 6000–6120 passes.
        Assert.InRange(Number(screen[2], "engine=(\\d+)") - (1000 + 10000 * Number(screen[2], "speed=\"(\\d+)") / 120), 0, 120);
        Find<PlayerSound>("PlayerSound").PauseEvent();
        Assert.Contains(",muted", Program.Do("wait 0.1"));
        Find<PlayerSound>("PlayerSound").PlayEvent();
        Assert.DoesNotContain(",muted", Program.Do("wait 0.1"));
        // The last created FMOD event instance is taken as the engine sound, so it can be checked
        // after the reload.
        FMOD.Studio.EventInstance engine = FMODUnity.RuntimeManager.created.Last();

        // Reloading without set SOUND 1 must stop that old instance and drop it from the created
        // list, and the new scene runs muted, with nothing heard and the opponent's audio muted.
        screen = Play("race", "wait 8", "hit FinishLine");
        engine.getPlaybackState(out FMOD.Studio.PLAYBACK_STATE state);
        Assert.Equal(FMOD.Studio.PLAYBACK_STATE.STOPPED, state);
        Assert.DoesNotContain(engine, FMODUnity.RuntimeManager.created);
        Assert.Contains("muted heard=[]", screen[0]);
        Assert.Contains("heard=[]", screen[1]);
        Assert.True(Engine.objects.First(o => o.tag == "Opponent").GetComponent<AudioSource>().mute);
    }
}
