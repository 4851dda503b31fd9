// The start: does the engine's part for the scripts in src/. It builds a scene's objects in code,
// as the scene file would hold them, sets the fields the Inspector would set, runs the frames and
// turns typed input into keys, swipes and trigger contacts.
// Usage: dotnet run --project example -- [race|classic|shop] < input.txt
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using static System.FormattableString;

/// <summary>
/// Keeps one scene loaded at a time. Load empties the world and builds a scene, Do turns one typed
/// line into an action and runs it, then renders the result with the screen function that the scene
/// builder returned.
/// </summary>
public static class Program
{
    /// <summary>
    /// Renderer closure returned by Race, Classic or Shop. It captures that scene's components, so
    /// every Load must replace it.
    /// </summary>
    static Func<string> screen;
    /// <summary>
    /// Set by the Application.quitting handler. Main then stops reading input, and Do appends "
    /// quit" to the screen line.
    /// </summary>
    static bool quit;

    /// <summary>
    /// The handler is subscribed once, in the static constructor, so reloading scenes never adds a
    /// second one; Load only clears the flag.
    /// </summary>
    static Program() => Application.quitting += () => quit = true;

    public static void Main(string[] args)
    {
        // With no argument the race scene is loaded.
        Load(args.Length > 0 ? args[0] : "race");
        // Reading stops at the end of input or as soon as a script has called Application.Quit.
        for (string line; !quit && (line = Console.ReadLine()) != null;)
        {
            string shown = Do(line);
            // A skipped line prints nothing here; Do has already written the reason to standard
            // error.
            if (shown != null) Console.WriteLine(shown);
        }
    }

    /// <summary>Builds the scene's objects as its scene file would hold them; no frame has run yet.</summary>
    public static void Load(string scene)
    {
        // Reset runs OnDestroy on the previous scene's woken scripts before the world is emptied,
        // so they still find their objects and prefs in place.
        Engine.Reset();
        // PlayerPrefs live in a static dictionary. Clearing them makes every load start as a fresh
        // install, for example at Tutorial stage 0.
        PlayerPrefs.DeleteAll();
        quit = false;
        // Any name other than classic or shop builds the race scene.
        screen = scene == "classic" ? Classic() : scene == "shop" ? Shop() : Race();
    }

    /// <summary>Runs one input line and returns what the screen then shows, or null when the line is skipped.</summary>
    public static string Do(string line)
    {
        Action command;
        // Parsing happens before anything runs, so a bad line is rejected without running a frame.
        // Splitting drops empty entries, so repeated spaces do no harm.
        try { command = Parse(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)); }
        catch (Exception e) when (e is FormatException or ArgumentException or OverflowException)
        {
            // Only these three parse failures are caught; an exception raised while the command
            // runs is not handled here.
            Console.Error.WriteLine($"skipped '{line}': {e.Message}");
            return null;
        }
        command();
        // The screen is read after the command has run, so it shows the state after the last
        // frame. Time is formatted with the invariant culture.
        string shown = Invariant($"t={Time.time:0.00} ") + screen() + (quit ? " quit" : "");
        // heard collects clips across frames. Clearing it after rendering means each output line
        // lists only the clips heard during its own command.
        AudioSource.heard.Clear();
        return shown;
    }

    /// <summary>
    /// Each case checks the word count and parses its numbers at once, then returns a closure that
    /// does the work later. A wrong count falls through to "unknown command".
    /// </summary>
    static Action Parse(string[] words)
    {
        switch (words.FirstOrDefault())
        {
            case "set" when words.Length == 3:
                // int.Parse throws FormatException or OverflowException, which Do catches.
                int value = int.Parse(words[2]);
                return () => PlayerPrefs.SetInt(words[1], value);
            case "wait" when words.Length == 2:
                // Seconds become whole frames of 1/30 s, so "wait 0.1" gives 3 frames and "wait
                // 10" gives 300. The count ignores timeScale, so slow motion advances game time
                // less. Anything under half a frame rounds to 0 frames.
                int frames = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Engine.FrameTime);
                return () => { for (int i = 0; i < frames; i++) Engine.Frame(); };
            case "key" when words.Length == 2:
                // Arrow keys are typed without the suffix, so "key Left" becomes LeftArrow; only
                // Escape is used as typed. An unknown name makes Enum.Parse throw
                // ArgumentException.
                KeyCode key = Enum.Parse<KeyCode>(words[1] == "Escape" ? words[1] : words[1] + "Arrow");
                // Frame clears Input.key at its end, so the key counts as pressed and released in
                // exactly one frame.
                return () => { Input.key = key; Engine.Frame(); };
            case "swipe" when words.Length == 3:
                float dx = float.Parse(words[1], CultureInfo.InvariantCulture), dy = float.Parse(words[2], CultureInfo.InvariantCulture);
                // A swipe spans three frames: it begins at the centre, moves to the offset, then
                // ends at that same offset.
                return () => { Touch(TouchPhase.Began, 0, 0); Touch(TouchPhase.Moved, dx, dy); Touch(TouchPhase.Ended, dx, dy); };
            case "hit" when words.Length == 2:
                // The player and the target are looked up at parse time, so a missing one rejects
                // the line before anything runs. Only the first active match is used.
                GameObject player = Engine.objects.FirstOrDefault(o => o.tag == "Player" && o.activeInHierarchy) ?? throw new FormatException("no player");
                // The target may match by tag or by name, and it needs an enabled collider; an
                // object without a collider can't be hit.
                GameObject other = Engine.objects.FirstOrDefault(o => (o.tag == words[1] || o.name == words[1]) && o.activeInHierarchy && o.GetComponent<Collider>() is { enabled: true })
                    ?? throw new FormatException("nothing to hit");
                return () =>
                {
                    // Each side gets OnTriggerEnter with the other's collider, the target first. A
                    // frame then runs, so reactions made in Update show on the screen.
                    other.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
                    player.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
                    Engine.Frame();
                };
        }
        throw new FormatException("unknown command");
    }

    static void Touch(TouchPhase phase, float dx, float dy)
    {
        // One touch at a time, placed at (500, 500) plus the offset. Frame clears the touches
        // again afterwards.
        Input.touches = new[] { new UnityEngine.Touch { phase = phase, position = new Vector2(500 + dx, 500 + dy) } };
        Engine.Frame();
    }

    static Func<string> Race()
    {
        Transform track = Track();
        // GrandParent is the object that follows the track. The car sits three levels below it, so
        // it rides along.
        GameObject grandParent = Obj("GrandParent");
        hoMove mover = Mover(grandParent, track);
        GameObject car = Obj("L200-FBX", Obj("PlayerCars", Obj("PlayerObjects", grandParent)));
        car.tag = "Player";
        PlayerCar_AI player = Add<PlayerCar_AI>(car);
        Add<Animator>(car);
        Add<AudioSource>(car);
        Add<BoxCollider>(car);
        Obj("Shadow", car);
        Add<ParticleSystem>(Obj("Dust", car));
        // Each path builds nested objects. "Left Pivot/Left_Front" makes Left Pivot under the car
        // and Left_Front under that; Aggregate returns the last one, which gets the Translate.
        foreach (string path in new[] { "Left Pivot/Left_Front", "Right Pivot/Right_Front", "Right_Rear", "Left_Rear" })
            Add<Translate>(path.Split('/').Aggregate(car, (parent, part) => Obj(part, parent)));
        // The break-point pairs are the same values that Classic gives its speed manager.
        player.maxAllowHit = 5;
        player.speedBreakPointA = new[] { 100, 130 };
        player.speedBreakPointB = new[] { 300, 330 };
        player.speedBreakPointC = new[] { 450, 460 };
        player.speedBreakPointD = new[] { 520, 530 };
        player.speedBreakPointE = new[] { 560, 570 };
        Obj("Main Camera");
        GameObject finalCam = Obj("LevelComplete Cam");

        GameObject opponents = Obj("OppnentCars");
        // With i = 0 and 1, the opponents get startingPoint 30 and 60, setLine 1 and -1, and
        // setLinePos 0 and 3.8.
        for (int i = 0; i < 2; i++)
        {
            GameObject opponent = Obj("Opponent " + i, opponents);
            OpponentCars_AI ai = Add<OpponentCars_AI>(opponent);
            ai.myHomove = Mover(opponent, track);
            ai.startingPoint = 30 + 30 * i;
            ai.myCar_1 = Obj("Car", opponent);
            ai.myCar_1.tag = "Opponent";
            OpponenetCrash crash = Add<OpponenetCrash>(ai.myCar_1);
            crash.setLine = 1 - 2 * i;
            crash.playerMover = mover;
            Add<Animation>(ai.myCar_1);
            Add<AudioSource>(ai.myCar_1);
            Add<BoxCollider>(ai.myCar_1);
            Obj("OPShadow", ai.myCar_1);
            ai.myCar_2 = Obj("Traffic", opponent);
            Add<SetCarLine>(ai.myCar_2).setLinePos = 3.8f * i;
        }
        // TakePosition gets a collider so that "hit TakePosition" can find it, because hit needs
        // an enabled collider.
        Add<BoxCollider>(Obj("TakePosition")).gameObject.AddComponent<TakePosition>();

        GM gm = Add<GM>(Obj("GM"));
        // Both end screens start inactive; GM only ever switches them on.
        gm.LevelCompleteObjects = Obj("LevelComplete", null, false);
        gm.LevelFailedObjects = Obj("LevelFailed", null, false);
        player.GameManager = gm;
        GameObject finish = Obj("FinishLine");
        LapsManager laps = Add<LapsManager>(finish);
        Add<BoxCollider>(finish);
        Add<AudioSource>(finish);
        laps.totalLaps = 3;
        laps.lapText = Add<Text>(Obj("LapText"));
        laps.GameManager = gm;
        laps.myCarSpeed = player;

        // The Prefabs root is inactive, so the templates under it never wake. Copies made by
        // Instantiate have no parent and start active.
        GameObject prefabs = Obj("Prefabs", null, false);
        // Each template is tagged with its own name, so "hit CashPickUp" matches it by tag.
        GameObject Prefab(string tag)
        {
            GameObject prefab = Obj(tag, prefabs);
            prefab.tag = tag;
            Add<BoxCollider>(prefab);
            Add<OnPlayerPass>(prefab);
            return prefab;
        }
        PickUpManager pickUps = Add<PickUpManager>(Obj("PickUpManager"));
        pickUps.Cash = Prefab("CashPickUp");
        pickUps.Fuel = Prefab("FuelPickUp");
        pickUps.HealthPack = Prefab("HealthPickUp");
        pickUps.SlowMotion = Prefab("MotionPickUp");
        pickUps.Boost = Prefab("BoostPickUp");
        pickUps.Revive = Prefab("RevivePickUp");
        pickUps.CashPoints = new[] { 20, 220 };
        pickUps.FuelPoints = new[] { 60 };
        pickUps.HealthPoints = new[] { 80, 280 };
        pickUps.SlowMPoints = new[] { 140 };
        pickUps.BoostPoints = new[] { 160 };
        pickUps.RevivePoints = new[] { 180 };

        TutorialManager tutorial = Add<TutorialManager>(Obj("TutorialManager"));
        tutorial.player = player;
        // The help objects start hidden; TutorialManager turns LaneHelp on at stage 0.
        tutorial.LaneHelp = Obj("LaneHelp", null, false);
        Add<LerpFunc>(Obj("Hand", tutorial.LaneHelp));
        tutorial.UpHelp = Obj("UpHelp", null, false);
        tutorial.DownHelp = Obj("DownHelp", null, false);
        player.Tutorial = tutorial;

        player.CarSpeedText = Add<Text>(Obj("SpeedText"));
        player.fuelTank = Add<Image>(Obj("FuelTank"));
        player.repairImg = Add<Image>(Obj("Repair"));
        Add<Animator>(player.fuelTank.gameObject);
        Add<Animator>(player.repairImg.gameObject);
        player.HealthBarImg = Add<Image>(Obj("HealthBar"));
        player.playerFuelBar = Add<Image>(Obj("FuelBar"));
        player.BoostPlus1Obj = Add<SetFalseMe>(Obj("BoostPlus1", null, false)).gameObject;
        player.MotionPlus1Obj = Add<SetFalseMe>(Obj("MotionPlus1", null, false)).gameObject;
        player.boostObj = Obj("BoostEffect", null, false);
        player.slowMotionObj = Obj("SlowMotionEffect", null, false);
        // EngineSound reads the last event instance that FMODUnity.RuntimeManager created.
        Add<PlayerSound>(Obj("PlayerSound")).engineSound = "event:/Car/Engine";

        // Only these objects can appear in on=[...], in this order, and only while they are active
        // in the hierarchy.
        GameObject[] shown = { tutorial.LaneHelp, tutorial.UpHelp, tutorial.DownHelp, player.BoostPlus1Obj, player.MotionPlus1Obj,
            player.boostObj, player.slowMotionObj, finalCam, gm.LevelCompleteObjects, gm.LevelFailedObjects };
        // Fuel and health are bar fill amounts shown to two decimals. Missing PlayerPrefs counters
        // show as 0.
        return () => Invariant($"speed=\"{player.CarSpeedText.text}\" lap={laps.lapText.text} lane={player.myLine} fuel={player.playerFuelBar.fillAmount:0.00} health={player.HealthBarImg.fillAmount:0.00} ")
            + $"cash={Pref("CURRENT_CASH")} boost={Pref("Boost_PickUNum")} slow={Pref("Slow_PickUpNum")} revive={Pref("REVIVE_PICKUP_NUMBERS")} tutorial={Pref("Tutorial")} "
            + Invariant($"scale={Time.timeScale} on=[{string.Join(",", shown.Where(o => o.activeInHierarchy).Select(o => o.name))}] engine={EngineSound()} heard=[{Heard()}]");
    }

    static Func<string> Classic()
    {
        GameObject grandParent = Obj("GrandParent");
        PlayerCarSpeedManager speed = Add<PlayerCarSpeedManager>(grandParent);
        speed.playerCar = Mover(grandParent, Track());
        speed.speedBreakPointA = new[] { 100, 130 };
        speed.speedBreakPointB = new[] { 300, 330 };
        speed.speedBreakPointC = new[] { 450, 460 };
        speed.speedBreakPointD = new[] { 520, 530 };
        speed.speedBreakPointE = new[] { 560, 570 };
        speed.CarSpeedText = Add<Text>(Obj("SpeedText"));
        Image bar = Add<Image>(Obj("FuelBar"));
        // PlayerFuel sits on the fuel bar's own object.
        PlayerFuel fuel = Add<PlayerFuel>(bar.gameObject);
        fuel.ReviveObjects = Obj("ReviveObjects", null, false);
        // AllSkidSounds starts active; a test checks that it can no longer be found once the fuel
        // has run out.
        fuel.AllSkidSounds = Obj("AllSkidSounds");
        fuel.ReviveInAppDialog = Obj("ReviveInAppDialog", null, false);
        return () => Invariant($"speed=\"{speed.CarSpeedText.text}\" fuel={bar.fillAmount:0.00} FUEL_ENDED={Pref("FUEL_ENDED")} ")
            + $"reason=\"{PlayerPrefs.GetString("LEVEL_FAILED_REASON", "No Reason")}\" failBox={(fuel.ReviveObjects.activeSelf ? "on" : "off")}";
    }

    static Func<string> Shop()
    {
        GameObject shopCar = Obj("ShopCar");
        Add<AudioSource>(shopCar);
        Add<ShopCarSoundManager>(shopCar);
        Add<StartAppBackPlugin>(Obj("StartAppBackPlugin"));
        // adRequested is static, so it is reset here to show only this scene's request.
        StartApp.StartAppWrapper.adRequested = false;
        return () => $"ad={(StartApp.StartAppWrapper.adRequested ? "requested" : "none")} heard=[{Heard()}]";
    }

    /// <summary>A closed track of 600 waypoints 10 units apart, starting at the origin.</summary>
    static Transform Track()
    {
        GameObject line = Obj("MID-LINE", Obj("Waypoint Manager"));
        // A radius of 6000/(2π), about 954.9, gives a circumference of 6000. The 600 points,
        // placed at steps of π/300, therefore lie about 10 units apart.
        float radius = 6000 / (2 * MathF.PI);
        for (int i = 0; i < 600; i++)
            Obj("Waypoint " + i, line).transform.localPosition = new Vector3(radius * MathF.Sin(i * MathF.PI / 300), 0, radius * (1 - MathF.Cos(i * MathF.PI / 300)));
        return line.transform;
    }

    static hoMove Mover(GameObject mover, Transform track)
    {
        // The path is set before any frame runs, because hoMove's Update reads it.
        hoMove move = Add<hoMove>(mover);
        move.path = track;
        return move;
    }

    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        // The constructor also registers the object in Engine.objects.
        GameObject made = new GameObject(name);
        made.transform.SetParent(parent?.transform);
        // SetActive runs before any script is added, so no OnEnable or OnDisable reaches scripts
        // added later.
        made.SetActive(active);
        return made;
    }

    /// <summary>Adds the component with a clip named after each of its AudioClip fields.</summary>
    static T Add<T>(GameObject target) where T : Component, new()
    {
        T component = target.AddComponent<T>();
        // Every public AudioClip field gets a clip named after the field, so heard=[...] shows
        // field names.
        foreach (FieldInfo field in typeof(T).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            field.SetValue(component, new AudioClip(field.Name));
        return component;
    }

    /// <summary>
    /// A key that is not set reads as 0.
    /// </summary>
    static int Pref(string key) => PlayerPrefs.GetInt(key, 0);

    /// <summary>
    /// Repeats collapse in first-heard order, so Crash, Crash, Coin renders as "Crashx2,Coin".
    /// </summary>
    static string Heard() => string.Join(",", AudioSource.heard.GroupBy(n => n).Select(g => g.Count() > 1 ? $"{g.Key}x{g.Count()}" : g.Key));

    /// <summary>The engine event's Rpm, and "muted" while its volume is 0.</summary>
    static string EngineSound()
    {
        // The last created instance is the one read; before any exists, "-" is shown.
        FMOD.Studio.EventInstance engine = FMODUnity.RuntimeManager.created.LastOrDefault();
        if (engine == null) return "-";
        engine.getParameter("Rpm", out FMOD.Studio.ParameterInstance rpm);
        rpm.getValue(out float value);
        engine.getVolume(out float volume);
        // Muted is reported only when the volume is exactly 0.
        return Invariant($"{value:0}{(volume == 0 ? ",muted" : "")}");
    }
}
