/*
 * Drives Program through the classic and shop scenes using RaceTests' Play and Find helpers. The
 * tests check text on the screen lines, and one steps Engine.Frame directly to watch the mover's
 * waypoint index.
 */
using UnityEngine;
using Xunit;
using static RaceTests;

public class OtherSceneTests
{
    [Fact]
    public void SpeedManager_SpeedsUpEachFrameAndSlowsInABrakingStretch()
    {
        // "wait 10" runs 300 frames.
        Assert.Contains("speed=\"29 Mph\"", Play("classic", "wait 10")[0]);
        hoMove mover = Find<hoMove>("GrandParent");
        foreach (int stretch in new[] { 100, 560 })
        {
            while (mover.currentPoint < stretch) Engine.Frame();
            float entering = mover.speed;
            while (mover.currentPoint < stretch + 10) Engine.Frame();
            // Ten waypoints into each stretch, the speed must have fallen at least 5 below the
            // entering speed and still be at least 5.
            Assert.InRange(mover.speed, 5, entering - 5);
        }
    }

    [Fact]
    public void TimedFuel_DrainsRefillsAndShowsTheFailBoxThreeSecondsAfterEmpty()
    {
        Assert.Contains("fuel=0.50", Play("classic", "wait 10")[0]);
        Find<PlayerFuel>("FuelBar").REFILL = true;
        // "wait 0.1" is three frames, during which a refill raises the fill from 0.50 to 0.60.
        Assert.Contains("fuel=0.60", Program.Do("wait 0.1"));
        // After 13 more seconds the fuel has ended but the fail box is still off; it shows only
        // after 3 further seconds.
        string[] screen = { Program.Do("wait 13"), Program.Do("wait 3") };
        Assert.Contains("FUEL_ENDED=1 reason=\"Fuel Ended\" failBox=off", screen[0]);
        Assert.Contains("failBox=on", screen[1]);
        Assert.Null(GameObject.Find("AllSkidSounds"));
    }

    [Fact]
    public void TimedFuel_KeepsAnEarlierFailReason()
    {
        Program.Load("classic");
        PlayerPrefs.SetString("LEVEL_FAILED_REASON", "Crashed");
        // The wait goes well past empty, and the reason already stored is kept.
        Assert.Contains("FUEL_ENDED=1 reason=\"Crashed\"", Program.Do("wait 21"));
    }

    [Fact]
    public void ShopCarSound_PlaysOneCopyAtATimeWhileSoundIsOn()
    {
        string[] screen = Play("shop", "wait 1", "set SOUND 1", "wait 1");
        Assert.Contains("heard=[]", screen[0]);
        // screen[1] is the "set SOUND 1" line. After it, a whole second of frames yields a single
        // ShopCarSound, not one per frame.
        Assert.Contains("heard=[ShopCarSound]", screen[2]);
    }

    [Fact]
    public void Back_LoadsAnAdAtStartAndQuitsWhenTheAdDoesNotTakeIt()
    {
        string[] screen = Play("shop", "wait 0.1", "key Escape");
        Assert.Contains("ad=requested", screen[0]);
        Assert.DoesNotContain("quit", screen[0]);
        Assert.EndsWith(" quit", screen[1]);
    }
}
