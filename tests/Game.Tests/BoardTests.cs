using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Random = UnityEngine.Random;

public class BoardTests
{
    /// <summary>
    /// Set by Board. Tests that never call Board leave these null.
    /// </summary>
    MainControl mc;
    slotMechanism slot;
    Transform body;

    /// <summary>
    /// xUnit makes a new instance for each test, so this runs before every test. Every static the
    /// game reads must be reset here, since a pending transit, queued balls or a fever left by an
    /// earlier test would change the next outcome.
    /// </summary>
    public BoardTests()
    {
        EngineHost.Reset();
        MainControl.transit = MainControl.pendingTransit = MainControl.close = MainControl.gateClosed = false;
        MainControl.wheelgame = MainControl.doubegun = MainControl.homemenu = MainControl.touchDown = MainControl.startAds = false;
        MainControl.gameMode = MainControl.ballmode = MainControl.transitMode = MainControl.addball = 0;
        MainControl.noticeOn = MainControl.uicalled = MainControl.tutorialProgression = -1;
        MainControl.spawnTime = 1.5f; MainControl.slotBonusChance = 1f; MainControl.pachinkoMultiplier = 1;
        MainControl.jpMultipler = 1; MainControl.jpReward = 1000; MainControl.doublegunCharge = 0.01f;
        // Nine week-bonus factors, all 1. Tests that read index 0, 6, 7 or 8 raise only that one
        // to change a payout or charge.
        MainControl.bonusBallAmount = 5; MainControl.weekbonus = new[] { 1, 1, 1, 1, 1, 1, 1, 1, 1 };
        // These are fresh arrays, so nothing carries over between tests. Going by the tests below,
        // ballcount[0] is the paid-ball counter, and abilityCharge 0 to 3 are the double gun, slot
        // trick, sesame open and game steal charges.
        ballCounter.ballcount = new long[3]; abilityHandler.abilityCharge = new float[4];
        slotMechanism.slotchance = 0; slotMechanism.fever = slotMechanism.slotrick = slotMechanism.willHaveNotice = false;
        eventTrigger.multipler = 1; eventTrigger.gameStealCharge = 0.1f;
        TriggerSlot.slottrickCharge = 0.05f; bumperRepel.sesameOpenCharge = 0.02f;
        wheelMechanism.turning = wheelMechanism.down = wheelMechanism.finish = wheelMechanism.inPosition = false;
        wheelMechanism.chance = 0; wheelMechanism.special = 1;
        TutorialHandler.initiate = false; TutorialHandler.tutorialLevel = 0; TutorialHandler.direction = true;
        Adshandler.adsOn = false; Adshandler.time = 0; shootingMechanism.gameEnd = shootingMechanism.cannonReady = false;
        pinballMechanism.ballpos = false;
        adjustments.volume = adjustments.volume2 = 1; adjustments.slot222Duration = 300; adjustments.slot777duration = 200;
        adjustments.slotReward111 = 50; adjustments.slotReward444 = 100;
        // Emptied here as well as in Board, for tests that never build the board.
        Seen.all.Clear();
    }

    /// <summary>
    /// With a parent, the object is placed through SetParent's default, which keeps its world
    /// position.
    /// </summary>
    static GameObject Go(string name, Transform parent = null, params Type[] types)
    {
        var g = new GameObject(name, types);
        if (parent != null) g.transform.SetParent(parent);
        return g;
    }
    static AudioSource Au() => Go("audio").AddComponent<AudioSource>();
    /// <summary>
    /// Marks the object as a prefab with EngineHost and gives it a Seen component, which the Shown
    /// and LastText checks rely on.
    /// </summary>
    static GameObject Prefab(string name, params Type[] types)
    {
        var g = Go(name, null, types);
        g.AddComponent<Seen>();
        EngineHost.MarkPrefab(g);
        return g;
    }
    /// <summary>
    /// A popUp prefab with short timings: 0.1 s to grow and to shrink, 0.2 s to stay. This lets
    /// notices finish quickly.
    /// </summary>
    static GameObject Notice(string name)
    {
        var p = Prefab(name, typeof(popUp)).GetComponent<popUp>();
        p.endScale = Vector3.one; p.poptime = p.downtime = 0.1f; p.timeToStay = 0.2f;
        return p.gameObject;
    }
    /// <summary>
    /// A loose ball whose Rigidbody keeps the stub's default gravity. GetComponent&lt;Collider&gt;
    /// returns its BoxCollider, ready to pass in trigger messages.
    /// </summary>
    static Collider Ball() => Go("ball", null, typeof(Rigidbody), typeof(BoxCollider)).GetComponent<Collider>();
    /// <summary>
    /// Matches by name prefix, not by the full name.
    /// </summary>
    static bool Shown(string name) => Seen.all.Any(g => g.name.StartsWith(name));
    /// <summary>
    /// Throws when Seen.all is empty or its last entry has no TextMesh. Read it only right after
    /// something with text was shown.
    /// </summary>
    static string LastText => Seen.all.Last().GetComponent<TextMesh>().text;
    /// <summary>
    /// A condition that never comes true fails the assert after max steps instead of hanging the
    /// run.
    /// </summary>
    static void RunUntil(Func<bool> done, int max = 3000)
    {
        for (int i = 0; i < max && !done(); i++) EngineHost.Step();
        Assert.True(done());
    }
    /// <summary>
    /// Tries seeds 0, 1, 2 and so on, running ok on each freshly seeded generator. It then reseeds
    /// with the first seed that passes, so the game's next draws repeat what ok saw. For example,
    /// SeedWhere(() =&gt; R7() == 1) makes the game's first Random.Range(0, 7) give 1. ok must draw
    /// in the game's order and ranges, and the loop never returns if no seed fits.
    /// </summary>
    static void SeedWhere(Func<bool> ok)
    {
        int s = 0;
        for (; ; s++) { Random.InitState(s); if (ok()) break; }
        Random.InitState(s);
    }
    /// <summary>
    /// The int overload of Random.Range excludes the upper bound, so this gives 0 to 6, one of the
    /// seven slot symbols.
    /// </summary>
    static int R7() => Random.Range(0, 7);
    /// <summary>
    /// A touch at the left edge, halfway up (y 960 on the stub screen). Tests end it with
    /// ClearTouch.
    /// </summary>
    static void Hold() => EngineHost.SetTouch(TouchPhase.Began, new Vector2(0, Screen.height / 2));
    /// <summary>
    /// A touch at the bottom left corner that lasts exactly one step.
    /// </summary>
    static void Tap() { EngineHost.SetTouch(TouchPhase.Began, Vector2.zero); EngineHost.Step(); EngineHost.ClearTouch(); }
    /// <summary>
    /// Counts balls whether or not they have moved from pending addball into the counter yet, so a
    /// payout can be checked before counting finishes.
    /// </summary>
    long Paid => MainControl.addball + ballCounter.ballcount[0];
    int Active => mc.balls.Count(b => b.activeSelf);

    // MainControl's board; a root holds [0] the wheel (body: 16 sensors, 16 labels) and [1] the slot.
    void Board(bool enabled = true)
    {
        // Tagged so the stub's Camera.main, which looks up MainCamera, finds it.
        Go("camera", null, typeof(Camera)).tag = "MainCamera";
        var centre = Go("centre");
        // The opening test uses this starting rotation as its rest pose.
        centre.transform.rotation = Quaternion.Euler(MainControl.wheelResetPos);
        mc = centre.AddComponent<MainControl>();
        // Disabled only for tests that expect something else, such as opening_loading, to switch
        // MainControl on.
        mc.enabled = enabled;
        mc.ball = Go("ball", null, typeof(MeshRenderer), typeof(Rigidbody), typeof(BoxCollider));
        // Gravity is off on the ball template. This keeps the booster check in the held-touch test
        // at exactly one step of force.
        mc.ball.GetComponent<Rigidbody>().useGravity = false;
        EngineHost.MarkPrefab(mc.ball);
        mc.pachinkoMode = Go("pachinko");
        mc.booster1 = Go("booster1", null, typeof(boostball));
        mc.booster2 = Go("booster2", null, typeof(boostball));
        mc.bgm = Au(); mc.actionbgm = Au(); mc.dobBgm = Au(); mc.homebgm = Au(); mc.transitionSound = Au();
        mc.flippersound = Au(); mc.minigamesOutput = Au(); mc.ufoMoveSound = Au();
        mc.gameInfo = Go("info", null, typeof(RectTransform)).AddComponent<Text>();
        mc.powerbar = Go("power", null, typeof(RectTransform)).AddComponent<Slider>();
        mc.spawnpoint = Go("spawn1").transform; mc.spawnpoint2 = Go("spawn2").transform;
        mc.sg1 = Go("gate1").transform; mc.sg2 = Go("gate2").transform;
        // gate1 sits at x 38.8, turned 180° about z. Both gates start hidden, and the tests read
        // gate1 being active as the gates being closed.
        mc.sg1.localRotation = Quaternion.Euler(0, 0, 180);
        mc.sg1.localPosition = new Vector3(38.8f, 0, 0);
        mc.black = Go("black", null, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        mc.ufomode = Go("ufo"); mc.shootingmode = Go("cannon"); mc.bonusmode = Go("bonus"); mc.pinballmode = Go("pinball");
        foreach (var g in new[] { mc.sg1.gameObject, mc.sg2.gameObject, mc.black.gameObject, mc.ufomode, mc.shootingmode, mc.bonusmode, mc.pinballmode })
            g.SetActive(false);
        mc.notice1 = Notice("notice1"); mc.notice2 = Notice("notice2"); mc.notice3 = Notice("notice3"); mc.notice4 = Notice("notice4");
        mc.UI = Go("ui", null, typeof(RectTransform), typeof(UIhandler)).transform;
        // Fourteen hidden panels, UI children 0 to 13. The ball-panel test expects child 13 to
        // open and child 12 to stay shut.
        for (int i = 0; i < 14; i++) Go("panel" + i, mc.UI, typeof(RectTransform)).SetActive(false);

        var root = Go("board").transform;
        var wheel = Go("wheel", root);
        // body is both mc.wheel and the test field. Sensors are added first, so children 0 to 15
        // are sensors and 16 to 31 are their labels; for example, GetChild(18) is label2, which
        // belongs to sensor2.
        body = mc.wheel = Go("body", wheel.transform, typeof(Rigidbody)).transform;
        var rb = body.GetComponent<Rigidbody>();
        // With no gravity and angular drag 2, the stub's Integrate scales a free spin by 1/(1 +
        // 2·dt) on each step.
        rb.useGravity = false; rb.angularDrag = 2;
        var note = Prefab("wheelnote", typeof(TextMesh));
        // All 16 sensors share the one wheelnote prefab as their notice.
        for (int i = 0; i < 16; i++) Go("sensor" + i, body, typeof(BoxCollider), typeof(wheelTrigger)).GetComponent<wheelTrigger>().notice = note;
        for (int i = 0; i < 16; i++) Go("label" + i, body, typeof(TextMesh));
        wheel.SetActive(false);
        wheel.AddComponent<wheelMechanism>();
        wheel.transform.localPosition = new Vector3(0, 30, 0);

        var s = Go("slot", root);
        s.transform.localPosition = new Vector3(0, 8, 0);
        // pop0 to pop2 are added before the reels, so they are the slot's children 0 to 2. The
        // near-match test reads pop0 and pop2.
        for (int i = 0; i < 3; i++) Go("pop" + i, s.transform).SetActive(false);
        mc.slot = s.transform;
        slot = s.AddComponent<slotMechanism>();
        // The tests read a stop on symbol n as a rotation of n × 360/7 about x.
        slot.rolls = new[] { Go("reel0", s.transform).transform, Go("reel1", s.transform).transform, Go("reel2", s.transform).transform };
        slot.slotSound = Au(); slot.slotstopSound = Au(); slot.slotchancesound = Au(); slot.slotfever = Au();
        slot.wheelSound = Au(); slot.x2Sound = Au(); slot.tryagain = Au();
        slot.reward = Prefab("reward", typeof(TextMesh)); slot.heart = Prefab("heart"); slot.wheelChance = Prefab("wheelChance");
        slot.JP = Prefab("JP"); slot.DOB = Prefab("DOB"); slot.feverNotice = Prefab("fever");
        slot.maincontrol = mc;
        // Emptied after setup so that only what the test itself brings up counts.
        Seen.all.Clear();
    }

    /// <summary>
    /// gameMode picks the pocket's effect. The tests use 3, 8 and 9 as reward pockets, 10 as the
    /// jackpot, and 4 to 7 as mode pockets.
    /// </summary>
    static eventTrigger Pocket(int mode)
    {
        var p = Go("pocket" + mode, null, typeof(ParticleSystem), typeof(eventTrigger)).GetComponent<eventTrigger>();
        p.gameMode = mode; p.sound = Au(); p.starEffect = p.GetComponent<ParticleSystem>();
        p.reward = Prefab("text", typeof(TextMesh));
        return p;
    }

    [Fact] // job 1: the opening spins, waits for a tap, opens the doors, then MainControl runs and the slot shows
    public void Opening_SpinsWaitsForTapAndHandsOverToMainControl()
    {
        // MainControl starts disabled and the slot hidden. opening_loading is expected to turn
        // both on when it finishes.
        Board(enabled: false);
        mc.slot.gameObject.SetActive(false);
        var op = Go("opening");
        Go("door1", op.transform); Go("door2", op.transform);
        var start = Go("start", op.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        Go("title", op.transform, typeof(SpriteRenderer)); Go("black", op.transform, typeof(SpriteRenderer));
        var o = op.AddComponent<opening_loading>();
        o.centerWheel = mc.transform; o.slot = mc.slot; o.wheelmoving = Au(); o.doorOpen = Au(); o.playstart = Au();
        var rest = mc.transform.rotation;
        EngineHost.Run(40);
        // 40 steps of the idle spin must turn the centre more than 90° from its rest pose.
        Assert.True(Quaternion.Angle(rest, mc.transform.rotation) > 90);
        Tap();
        EngineHost.Run(200);
        // The first tap must bring the centre back to a z angle of 0 and fade in the start sprite,
        // while MainControl stays off.
        Assert.Equal(0f, mc.transform.localRotation.eulerAngles.z);
        Assert.True(start.color.a > 0);
        Assert.False(mc.enabled);
        Tap();
        Assert.True(o.doorOpen.isPlaying);
        // The second tap opens the doors. RunUntil then waits for op to compare equal to null,
        // which marks its destruction.
        RunUntil(() => op == null, 1000);
        // By then the centre has moved down to a local y of −16.4 or lower.
        Assert.True(mc.transform.localPosition.y <= -16.4f);
        Assert.True(mc.enabled);
        Assert.True(mc.slot.gameObject.activeSelf);
        // One more step lets the now enabled MainControl fill its pool of poolamount balls and
        // start the music.
        EngineHost.Step();
        Assert.Equal(MainControl.poolamount, mc.balls.Count);
        Assert.True(mc.bgm.isPlaying);
    }

    [Fact] // job 2: a held touch aims (power bar, boosters) and fires a pooled ball every spawnTime while balls last
    public void HeldTouch_AimsAndFiresPooledBallsWhileBallsLast()
    {
        Board(); MainControl.spawnTime = 0.5f;
        ballCounter.ballcount[0] = 3;
        EngineHost.Run(30);
        Hold(); EngineHost.Run(3);
        var b1 = mc.booster1.GetComponent<boostball>();
        // A held touch at mid height gives power 0.75, and booster1's 225 is that share of the 300
        // seen on booster2.
        Assert.Equal(0.75f, mc.powerbar.value, 3);
        Assert.Equal(225f, b1.force, 2);
        Assert.Equal(300f, mc.booster2.GetComponent<boostball>().force, 2);
        // The first ball fires at once and comes off the counter, moving with negative x.
        Assert.Equal(1, Active);
        Assert.Equal(2, ballCounter.ballcount[0]);
        var shot = mc.balls.Single(b => b.activeSelf).GetComponent<Rigidbody>();
        Assert.True(shot.velocity.x < 0);
        EngineHost.Run(20);
        // The next 20 steps keep one ball in play, and the 10 after that bring the second ball,
        // spaced by the 0.5 s spawnTime.
        Assert.Equal(1, Active);
        EngineHost.Run(10);
        Assert.Equal(2, Active);
        EngineHost.Run(100);
        Assert.Equal(3, Active);
        Assert.Equal(0, ballCounter.ballcount[0]);
        // Three shots at doublegunCharge 0.01 each leave the double-gun charge at 0.03.
        Assert.Equal(0.03f, abilityHandler.abilityCharge[0], 4);
        b1.direction = Vector3.up;
        b1.SendMessage("OnTriggerStay", shot.GetComponent<Collider>());
        EngineHost.Step();
        // Pointed straight up, booster1 must leave the shot with x at 0. Its y must be one fixed
        // step of the 225 force over the mass, as the stub's Integrate gives with no gravity or
        // drag.
        Assert.Equal(0f, shot.velocity.x, 3);
        Assert.Equal(225f * Time.fixedDeltaTime / shot.mass, shot.velocity.y, 2);
        EngineHost.ClearTouch();
        EngineHost.Run(100);
        // After release the power bar must fall back to 0 within 100 steps.
        Assert.Equal(0f, mc.powerbar.value, 3);
    }

    [Fact] // job 2 rule: the double gun splits shots between both spawn points; the charge stops at 1
    public void DoubleGun_SplitsShotsBetweenBothSides()
    {
        // spawnTime 0 lets a ball fire on every step, so 40 held steps use up all 20 balls.
        Board(); MainControl.spawnTime = 0; MainControl.doubegun = true;
        ballCounter.ballcount[0] = 20;
        // 0.95 plus 20 shots at 0.01 would pass 1, so the charge must stop at 1.
        abilityHandler.abilityCharge[0] = 0.95f;
        // A fixed seed makes the split between spawn points repeat, and both signs of x must
        // appear.
        Random.InitState(7);
        EngineHost.Run(2);
        Hold(); EngineHost.Run(40);
        var vx = mc.balls.Where(b => b.activeSelf).Select(b => b.GetComponent<Rigidbody>().velocity.x).ToList();
        Assert.Equal(20, vx.Count);
        Assert.Contains(vx, x => x < 0);
        Assert.Contains(vx, x => x > 0);
        Assert.Equal(1f, abilityHandler.abilityCharge[0]);
    }

    [Fact] // job 3: the jackpot pocket pays jpReward x multiplier x week bonus, resets the multiplier; the counter counts it in steps
    public void JackpotPocket_PaysAndCountsIntoTheCounterInSteps()
    {
        Board(); EngineHost.Run(2);
        // 5000 × 2 × 3 gives the 30000 expected after exit.
        MainControl.jpReward = 5000; MainControl.jpMultipler = 2; MainControl.weekbonus[0] = 3;
        var ball = Ball();
        var pocket = Pocket(10);
        pocket.SendMessage("OnTriggerEnter", ball);
        // Entering pays nothing. The payout, the ball's removal and the reset of the multiplier to
        // 1 all come on exit.
        Assert.Equal(0, MainControl.addball);
        pocket.SendMessage("OnTriggerExit", ball);
        Assert.False(ball.gameObject.activeSelf);
        Assert.Equal(30000, MainControl.addball);
        Assert.Equal(1, MainControl.jpMultipler);
        EngineHost.Step();
        // The first step moves 1000 of the 30000 into the counter.
        Assert.Equal(1000, ballCounter.ballcount[0]);
        int frames = 1;
        for (; MainControl.addball > 0; frames++) EngineHost.Step();
        Assert.Equal(30000, ballCounter.ballcount[0]);
        // frames counts every step since the payout. Under the strict thresholds shown in the
        // AddBall theory, 30000 moves in 1000s for 20 steps down to 10000. It then moves in 100s
        // for 90 steps to 1000, in 10s for 90 steps to 100, and in 1s for the last 100.
        Assert.Equal(20 + 90 + 90 + 100, frames);
    }

    [Theory] // job 3 rule: reward pockets pay 10/25/50 x multiplier x pachinkoMultiplier on exit and charge game steal up to 1
    [InlineData(3, 30)]
    [InlineData(8, 75)]
    [InlineData(9, 150)]
    public void RewardPocket_PaysOnExitAndChargesGameSteal(int mode, int paid)
    {
        // Multiplier 2 × pachinkoMultiplier 1.5 turns the base 10, 25 and 50 of pockets 3, 8 and 9
        // into 30, 75 and 150.
        eventTrigger.multipler = 2; MainControl.pachinkoMultiplier = 1.5f; MainControl.weekbonus[6] = 2;
        abilityHandler.abilityCharge[3] = 0.5f;
        var ball = Ball();
        var pocket = Pocket(mode);
        pocket.SendMessage("OnTriggerExit", ball);
        Assert.Equal(paid, MainControl.addball);
        Assert.Equal("+" + paid, LastText);
        // 0.5 rises to 0.7, a step of gameStealCharge 0.1 × weekbonus[6] 2.
        Assert.Equal(0.7f, abilityHandler.abilityCharge[3], 4);
        Assert.False(ball.gameObject.activeSelf);
        abilityHandler.abilityCharge[3] = 0.9f;
        pocket.SendMessage("OnTriggerExit", ball);
        // From 0.9, another 0.2 would reach 1.1, so the charge must stop at 1.
        Assert.Equal(1f, abilityHandler.abilityCharge[3]);
    }

    [Theory] // job 3 rule: the slot pocket adds one spin with slotBonusChance, else two, and charges the slot trick up to 1
    [InlineData(1f, 1)]
    [InlineData(0f, 2)]
    public void SlotPocket_AddsSpinsByBonusChanceAndChargesSlotTrick(float chance, int spins)
    {
        // weekbonus[8] 2 doubles slottrickCharge 0.05 into the 0.1 expected.
        MainControl.slotBonusChance = chance; MainControl.weekbonus[8] = 2;
        var pocket = Go("slotpocket", null, typeof(ParticleSystem), typeof(TriggerSlot)).GetComponent<TriggerSlot>();
        pocket.sound = Au(); pocket.starEffect = pocket.GetComponent<ParticleSystem>();
        var ball = Ball();
        // Seeded so the bonus-chance draw repeats. Chance 1 must add one spin and chance 0 must
        // add two.
        Random.InitState(1);
        pocket.SendMessage("OnTriggerEnter", ball);
        Assert.Equal(spins, slotMechanism.slotchance);
        Assert.Equal(0.1f, abilityHandler.abilityCharge[1], 4);
        Assert.False(ball.gameObject.activeSelf);
        abilityHandler.abilityCharge[1] = 0.95f;
        pocket.SendMessage("OnTriggerEnter", ball);
        // 0.95 plus 0.1 must stop at 1.
        Assert.Equal(1f, abilityHandler.abilityCharge[1]);
    }

    [Fact] // job 3 rule: the drain returns a pachinko ball to the pool at rest for the next shot (destroys it in other modes); bumpers charge sesame open
    public void DrainRecyclesBallsAndBumpersCharge()
    {
        Board(); MainControl.spawnTime = 0;
        ballCounter.ballcount[0] = 1;
        EngineHost.Run(2);
        // One ball is fired and then sent into the drain in gameMode 0.
        Hold(); EngineHost.Run(3);
        var ball = mc.balls.Single(b => b.activeSelf);
        var drain = Go("drain").AddComponent<ballPooling>();
        drain.SendMessage("OnTriggerEnter", ball.GetComponent<Collider>());
        Assert.False(ball.activeSelf);
        // The drained ball must be hidden and at rest, not destroyed.
        Assert.Equal(Vector3.zero, ball.GetComponent<Rigidbody>().velocity);
        ballCounter.ballcount[0] = 1;
        EngineHost.Run(3);
        // With a ball back in the counter, the still-held touch fires that same object again.
        Assert.True(ball.activeSelf);
        EngineHost.ClearTouch();
        var other = Ball();
        MainControl.gameMode = 2;
        drain.SendMessage("OnTriggerEnter", other);
        EngineHost.Step();
        // In gameMode 2 the drain destroys the ball instead. The extra step lets the destruction
        // finish before other compares equal to null.
        Assert.True(other == null);
        MainControl.gameMode = 0; MainControl.weekbonus[7] = 2;
        var bumper = Go("bumper").AddComponent<bumperRepel>();
        bumper.SendMessage("OnTriggerEnter", Ball());
        // Each bumper hit adds sesameOpenCharge 0.02 × weekbonus[7] 2, which is 0.04.
        Assert.Equal(0.04f, abilityHandler.abilityCharge[2], 4);
        abilityHandler.abilityCharge[2] = 0.97f;
        bumper.SendMessage("OnTriggerEnter", Ball());
        // 0.97 plus 0.04 must stop at 1.
        Assert.Equal(1f, abilityHandler.abilityCharge[2]);
    }

    [Theory] // job 3 rule: the step that moves pending addball into the counter follows strict thresholds
    [InlineData(1000001, 100000)]
    [InlineData(1000000, 10000)]
    [InlineData(100, 1)]
    public void AddBall_StepFollowsStrictThresholds(int pending, int step)
    {
        Board(); EngineHost.Run(2);
        MainControl.addball = pending;
        EngineHost.Step();
        Assert.Equal(step, ballCounter.ballcount[0]);
        Assert.Equal(pending - step, MainControl.addball);
    }

    [Fact] // job 4: a spin runs, the reels stop on their symbol and a full match pays by symbol (1: slotReward444 x multiplier)
    public void SlotSpin_RunsStopsAndPaysItsSymbol()
    {
        Board(); MainControl.pachinkoMultiplier = 2;
        // The seed fixes only the first draw to symbol 1, yet with slotrick set all three reels
        // are expected on it.
        slotMechanism.slotrick = true; slotMechanism.slotchance = 1;
        SeedWhere(() => R7() == 1);
        EngineHost.Run(100);
        Assert.Equal(0, slotMechanism.slotchance);
        Assert.True(MainControl.pendingTransit);
        Assert.True(slotMechanism.willHaveNotice);
        // Within 100 steps the spin is used up, the transit is held and a notice is due, while the
        // middle reel is still visibly turned.
        Assert.True(Quaternion.Angle(Quaternion.identity, slot.rolls[1].rotation) > 10);
        RunUntil(() => Shown("heart"));
        // Symbol 1 stops every reel at 360/7 about x, to within 5°.
        Assert.All(slot.rolls, r => Assert.True(Quaternion.Angle(r.rotation, Quaternion.Euler(360f / 7, 0, 0)) < 5));
        // slotReward444 100 × pachinkoMultiplier 2 gives 200.
        Assert.Equal(200, Paid);
        Assert.Contains(Seen.all, g => g.GetComponent<TextMesh>()?.text == "+200");
        Assert.False(slotMechanism.willHaveNotice);
    }

    [Theory] // job 4 rule: outside fever each symbol's full match gives its own prize
    [InlineData(0)]
    [InlineData(2)]
    [InlineData(3)]
    [InlineData(4)]
    [InlineData(5)]
    [InlineData(6)]
    public void FullMatch_EachSymbolGivesItsPrize(int symbol)
    {
        Board();
        // Durations of 1 make the DOB and fever periods end inside the following Run(60).
        adjustments.slot222Duration = adjustments.slot777duration = 1;
        slotMechanism.slotrick = true; slotMechanism.slotchance = 1;
        SeedWhere(() => R7() == symbol);
        RunUntil(() => Shown("heart"));
        switch (symbol)
        {
            case 0:
            // Symbols 0 and 4 both give a wheel chance and start the wheel game. Symbol 0 sets
            // special to 2, while 4 leaves it at 1.
            case 4:
                Assert.True(Shown("wheelChance"));
                Assert.Equal(1, wheelMechanism.chance);
                Assert.Equal(symbol == 0 ? 2 : 1, wheelMechanism.special);
                Assert.True(MainControl.wheelgame);
                break;
            case 2:
                // With every multiplier at 1, symbol 2 pays 50.
                Assert.Equal(50, Paid);
                break;
            case 3:
                Assert.True(Shown("DOB"));
                // DOB doubles eventTrigger.multipler and plays dobBgm until its duration runs out.
                Assert.Equal(2, eventTrigger.multipler);
                Assert.True(mc.dobBgm.isPlaying);
                EngineHost.Run(60);
                Assert.Equal(1, eventTrigger.multipler);
                break;
            case 5:
                Assert.True(Shown("fever"));
                Assert.True(slotMechanism.fever);
                Assert.True(mc.actionbgm.isPlaying);
                EngineHost.Run(60);
                Assert.False(slotMechanism.fever);
                break;
            case 6:
                Assert.True(Shown("JP"));
                // JP raises jpMultipler from 1 to 2.
                Assert.Equal(2, MainControl.jpMultipler);
                break;
        }
    }

    [Theory] // job 4 rule: during fever every roll matches and pays the fever table x multiplier
    [InlineData(0, 50)]
    [InlineData(1, 40)]
    [InlineData(2, 10)]
    [InlineData(3, 20)]
    [InlineData(4, 30)]
    [InlineData(5, 70)]
    [InlineData(6, 60)]
    public void Fever_PaysItsTable(int symbol, int balls)
    {
        Board(); MainControl.pachinkoMultiplier = 2;
        slotMechanism.fever = true;
        slotMechanism.slotchance = 1;
        SeedWhere(() => R7() == symbol);
        RunUntil(() => Shown("heart"));
        // pachinkoMultiplier 2 doubles each table value. No wheel game starts, even for symbols 0
        // and 4, which start one outside fever.
        Assert.Equal(2 * balls, Paid);
        Assert.False(MainControl.wheelgame);
    }

    [Fact] // job 4 rule: no spin starts during a transit; a roll without a match pays nothing and releases the transit hold
    public void NoMatch_ReleasesTransitHold()
    {
        // MainControl stays disabled, so only slotMechanism acts on the queued spin.
        Board(enabled: false);
        slotMechanism.slotchance = 1;
        MainControl.transit = true;
        EngineHost.Run(10);
        // While transit is set, 10 steps must leave the queued spin untouched.
        Assert.Equal(1, slotMechanism.slotchance);
        MainControl.transit = false;
        MainControl.pendingTransit = true;
        // The first and third draws differ, so there is neither a full match nor a pair of
        // matching outer reels. The second draw only keeps the order.
        SeedWhere(() => { int a = R7(); R7(); return a != R7(); });
        EngineHost.Run(1000);
        Assert.Equal(0, slotMechanism.slotchance);
        Assert.False(MainControl.pendingTransit);
        Assert.Equal(0, MainControl.addball);
        // After the roll the spin is used up, nothing is paid, no heart shows, and the
        // pendingTransit hold set above is released.
        Assert.False(Shown("heart"));
    }

    [Theory] // job 4 rule: matching outer reels hold the middle one for the bonus roll (symbol 2, difficulty 1); won it pays, lost it stops one past
    [InlineData(true)]
    [InlineData(false)]
    public void NearMatch_RunsTheBonusRoll(bool win)
    {
        Board(); slotMechanism.slotchance = 1;
        // The outer reels land on 2 and the middle elsewhere. A fourth draw of Random.Range(0, 8)
        // wins on 1 to 7 and loses only on 0.
        SeedWhere(() => { int a = R7(), b = R7(), c = R7(); return a == 2 && c == 2 && b != 2 && (Random.Range(0, 8) >= 1) == win; });
        var boost = slot.transform.GetChild(0).gameObject;
        RunUntil(() => boost.activeSelf);
        // pop0 and pop2 are shown while the bonus roll runs.
        Assert.True(slot.transform.GetChild(2).gameObject.activeSelf);
        Assert.True(MainControl.pendingTransit);
        EngineHost.Run(2000);
        // A won roll leaves the middle reel at 2 × 360/7, and a lost one at 3 × 360/7, one symbol
        // past.
        Assert.True(Quaternion.Angle(slot.rolls[1].rotation, Quaternion.Euler((win ? 2 : 3) * 360f / 7, 0, 0)) < 5);
        Assert.Equal(win, Shown("heart"));
        Assert.Equal(win ? 50 : 0, Paid);
        Assert.Equal(!win, slot.tryagain.isPlaying);
        // Only a win keeps pendingTransit set. A loss plays tryagain and releases the hold.
        Assert.Equal(win, MainControl.pendingTransit);
        Assert.False(boost.activeSelf);
    }

    [Fact] // job 5: the wheel comes down, a held touch turns it, release spins it, it stops, the sensor pays x special, then it leaves
    public void PrizeWheel_TurnsSpinsPaysAndLeaves()
    {
        Board(); EngineHost.Run(2);
        // One chance at special 2, with wheelgame set, brings the wheel down.
        wheelMechanism.chance = 1; wheelMechanism.special = 2; MainControl.wheelgame = true;
        RunUntil(() => wheelMechanism.inPosition);
        Assert.False(mc.slot.gameObject.activeSelf);
        Assert.True(MainControl.pendingTransit);
        // label2 shows 300 × special 2.
        Assert.Equal("+600", body.GetChild(18).GetComponent<TextMesh>().text);
        var rb = body.GetComponent<Rigidbody>();
        var before = body.rotation;
        Hold(); EngineHost.Run(25);
        Assert.True(Quaternion.Angle(before, body.rotation) > 5);
        EngineHost.ClearTouch(); EngineHost.Run(3);
        Assert.True(wheelMechanism.turning);
        // Holding turns the wheel more than 5° in 25 steps, and release leaves it spinning faster
        // than 1 rad/s.
        Assert.True(rb.angularVelocity.magnitude > 1);
        var sensor = body.GetChild(2).gameObject;
        RunUntil(() => sensor.activeSelf);
        // sensor2 becomes active only once the wheel has stopped with zero angular velocity.
        Assert.Equal(Vector3.zero, rb.angularVelocity);
        sensor.SendMessage("OnTriggerStay", Ball());
        Assert.Equal(600, MainControl.addball);
        Assert.Equal("+600", LastText);
        Assert.Equal(0, wheelMechanism.chance);
        // A ball on sensor2 pays 600, uses up the chance and hides the sensor.
        Assert.False(sensor.activeSelf);
        RunUntil(() => !MainControl.wheelgame);
        Assert.False(body.parent.gameObject.activeSelf);
        Assert.True(mc.slot.gameObject.activeSelf);
        Assert.False(MainControl.pendingTransit);
        // With no chance left, the wheel game ends: the wheel hides, the slot returns and the
        // transit hold is released.
        Assert.Equal(600, Paid);
    }

    [Fact] // job 5 rule: a chance sensor gives +2 for the one used (net +1) and the wheel stays; the wheel flags its tutorial
    public void PrizeWheel_ChanceSensorAndTutorialFlag()
    {
        // tutorialProgression 0 means no tutorial is done yet, so the wheel must flag tutorial
        // level 5.
        Board(); MainControl.tutorialProgression = 0;
        EngineHost.Run(2);
        wheelMechanism.chance = 1; MainControl.wheelgame = true;
        RunUntil(() => wheelMechanism.inPosition);
        Assert.True(TutorialHandler.initiate);
        Assert.Equal(5, TutorialHandler.tutorialLevel);
        // With special 1, label0 shows chanceX2 and label2 shows +300.
        Assert.Equal("chanceX2", body.GetChild(16).GetComponent<TextMesh>().text);
        Assert.Equal("+300", body.GetChild(18).GetComponent<TextMesh>().text);
        Hold(); EngineHost.Run(5);
        EngineHost.ClearTouch(); EngineHost.Run(3);
        Assert.False(TutorialHandler.direction);
        var sensor = body.GetChild(0).gameObject;
        RunUntil(() => sensor.activeSelf);
        sensor.SendMessage("OnTriggerStay", Ball());
        Assert.Equal(2, wheelMechanism.chance);
        // sensor0 gives 2 chances for the one used, so chance goes from 1 to 2.
        Assert.Equal("CHANCE+2", LastText);
        EngineHost.Run(100);
        Assert.False(wheelMechanism.turning);
        Assert.False(sensor.activeSelf);
        Assert.True(body.parent.gameObject.activeSelf);
        Assert.True(MainControl.wheelgame);
        // The wheel stays down with nothing paid, because a chance remains.
        Assert.Equal(0, MainControl.addball);
    }

    [Fact] // job 6: a mode pocket shows its notice, the gates close, the mode opens with its tutorial flag, the gates open; a second request waits; the game returns
    public void ModePocket_NoticeGatesModeQueueAndReturn()
    {
        Board(); MainControl.tutorialProgression = 0;
        EngineHost.Run(2);
        Pocket(6).SendMessage("OnTriggerExit", Ball());
        // Pocket 6 asks for mode 2 and sets transit at once.
        Assert.True(MainControl.transit);
        EngineHost.Run(3);
        Assert.True(Shown("notice2"));
        Assert.True(MainControl.pendingTransit);
        Assert.False(mc.sg1.gameObject.activeSelf);
        Pocket(7).SendMessage("OnTriggerExit", Ball());
        // A second request during the transit is queued as mode 3.
        Assert.Equal(new[] { 3 }, MainControl.waitingTransit.ToArray());
        RunUntil(() => mc.sg1.gameObject.activeSelf);
        // gate1 shown means the gates have closed. Then shootingmode opens in place of pachinko
        // and the slot.
        RunUntil(() => mc.shootingmode.activeSelf);
        Assert.False(mc.pachinkoMode.activeSelf);
        Assert.False(mc.slot.gameObject.activeSelf);
        Assert.True(TutorialHandler.initiate);
        Assert.Equal(9, TutorialHandler.tutorialLevel);
        // Mode 2 flags tutorial level 9 and makes layers 8 and 9 ignore each other.
        Assert.True(Physics.GetIgnoreLayerCollision(9, 8));
        RunUntil(() => !MainControl.transit);
        // When transit ends, gate1 is hidden again, meaning the gates are open.
        Assert.False(mc.sg1.gameObject.activeSelf);
        EngineHost.Run(50);
        Assert.Equal(2, MainControl.gameMode);
        // The queued mode waits while mode 2 runs.
        Assert.Single(MainControl.waitingTransit);
        var end = Go("end").AddComponent<bearGameend>();
        end.gameendSound = Au();
        // bearGameend ends mode 2. Pachinko comes back and the layer ignore is lifted, then the
        // queued mode 3 opens with notice3.
        end.SendMessage("OnTriggerEnter", Ball());
        RunUntil(() => mc.pachinkoMode.activeSelf);
        Assert.Equal(0, MainControl.gameMode);
        Assert.False(mc.shootingmode.activeSelf);
        Assert.False(Physics.GetIgnoreLayerCollision(9, 8));
        RunUntil(() => mc.slot.gameObject.activeSelf);
        RunUntil(() => mc.bonusmode.activeSelf);
        Assert.True(Shown("notice3"));
        Assert.Equal(3, MainControl.gameMode);
        Assert.Empty(MainControl.waitingTransit);
    }

    [Theory] // job 6 rule: each mode pocket opens its mode and flags its tutorial unless its digit is done or tutorials are off
    [InlineData(4, 1, 0, 8)]
    [InlineData(5, 4, 0, 6)]
    [InlineData(7, 3, 1000000, 0)]
    [InlineData(6, 2, -1, 0)]
    public void ModePocket_OpensItsModeAndTutorial(int pocket, int mode, int progression, int level)
    {
        Board(); MainControl.tutorialProgression = progression;
        EngineHost.Run(2);
        Pocket(pocket).SendMessage("OnTriggerExit", Ball());
        RunUntil(() => MainControl.gameMode == mode && !MainControl.transit);
        Assert.Equal(level != 0, TutorialHandler.initiate);
        Assert.Equal(level, TutorialHandler.tutorialLevel);
    }

    [Fact] // issue 8 item 5: in pinball a touch left of centre pushes the right flipper at a point right of that flipper
    public void Pinball_LeftTouchTurnsTheRightFlipperUp()
    {
        Board();
        // flipperL is moved far left to x −300, and flipperR stays at the origin.
        mc.flippepL = Go("flipperL", null, typeof(Rigidbody)).transform;
        mc.flippepL.position = new Vector3(-300, 0, 0);
        mc.flipperR = Go("flipperR", null, typeof(Rigidbody)).transform;
        EngineHost.Run(2);
        MainControl.gameMode = 4;
        pinballMechanism.ballcount = 0;
        Hold(); EngineHost.Run(2);
        // In gameMode 4, with pinballMechanism.ballcount at 0, a held touch at the left edge must
        // spin the right flipper with positive z and leave the left one still.
        Assert.True(mc.flipperR.GetComponent<Rigidbody>().angularVelocity.z > 0);
        Assert.Equal(Vector3.zero, mc.flippepL.GetComponent<Rigidbody>().angularVelocity);
    }

    [Fact] // issue 8 item 6: the ball panel asked for during a held transit opens (UI child 13) once the gates close
    public void BallPanelDuringHeldTransit_OpensWhenGatesClose()
    {
        Board(); EngineHost.Run(2);
        var panels = mc.UI;
        MainControl.pendingTransit = true;
        panels.GetComponent<UIhandler>().ballUp();
        Assert.Equal(5, MainControl.uicalled);
        // While the transit is held, ballUp only records request 5 in uicalled, and panel 13 stays
        // shut.
        Assert.False(panels.GetChild(13).gameObject.activeSelf);
        EngineHost.Run(20);
        Assert.True(MainControl.transit);
        // The gates close within 20 steps while the hold lasts.
        Assert.False(mc.sg1.gameObject.activeSelf);
        MainControl.pendingTransit = false;
        RunUntil(() => panels.GetChild(13).gameObject.activeSelf);
        Assert.Equal(-1, MainControl.uicalled);
        Assert.False(panels.GetChild(12).gameObject.activeSelf);
        // Releasing the hold opens panel 13 and clears uicalled to −1, while panel 12 stays shut
        // and pachinko is hidden.
        Assert.False(mc.pachinkoMode.activeSelf);
        EngineHost.Run(100);
        Assert.False(MainControl.gateClosed);
        // Another 100 steps open the gates again, with the game still in mode 0.
        Assert.Equal(0, MainControl.gameMode);
    }

    [Fact] // issue 17 item 3: a moving piece sent back to its centre stops there and swaps to moving along y
    public void MovingPiece_ReturnsToItsCentreAndSwapsAxes()
    {
        var piece = Go("piece").transform;
        // Turned −90° about x and 180° about y, while the asserts read world x and y.
        piece.rotation = Quaternion.Euler(-90, 180, 0);
        var m = piece.gameObject.AddComponent<movingBody>();
        // Speed 3 and range 4, moving along its first axis, and allowed to change axis.
        m.speed = 3; m.range = 4; m.direction = m.willchange = true; m.bumper = false;
        EngineHost.Run(30);
        // After 30 steps the piece is more than 1.5 along world x.
        Assert.True(piece.position.x > 1.5f);
        m.changeDirection = true;
        EngineHost.Run(60);
        Assert.False(m.direction || m.changeDirection);
        // changeDirection sends the piece back to its centre. Within 60 steps both flags are off
        // and x is within 0.061 of 0.
        Assert.Equal(0, piece.position.x, 0.061);
        EngineHost.Run(20);
        Assert.Equal(0, piece.position.x, 0.061);
        // 20 steps later x still holds near 0 while y has moved more than 1, so the piece now
        // moves along y.
        Assert.True(Mathf.Abs(piece.position.y) > 1f);
    }
}
