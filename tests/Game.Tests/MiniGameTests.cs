/*
 * Builds small scenes of empty GameObjects and components through the EngineHost test engine, then
 * drives the game's five mini-games, ability bar and tutorial one frame at a time. The constructor
 * puts every static flag and counter the game classes share back to a known start, because static
 * fields keep their values from one test to the next. Each test first builds the pieces it needs:
 * Board before any mode builder, and the camera before any Hold. It then enters a mode through the
 * same transit flags a pocket sets and feeds touches and SendMessage trigger or collision calls.
 * Last, it checks the counters and objects left once the game is back home.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Random = UnityEngine.Random;

public class MiniGameTests
{
    /// <summary>
    /// Set only by Board; the ability and tutorial tests never call Board, so mc stays null there
    /// and Enter and Home can't be used in them.
    /// </summary>
    MainControl mc;

    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before every test. The seed of 3
    /// makes the random draws the asserts depend on, such as bear HP, rewards and the stolen mode,
    /// repeat on each run.
    /// </summary>
    public MiniGameTests()
    {
        EngineHost.Reset();
        Random.InitState(3);
        // Seen.all is what Shown and the notice counts search, so objects from earlier tests are
        // cleared out of it.
        Seen.all.Clear();
        MainControl.transit = MainControl.pendingTransit = MainControl.close = MainControl.gateClosed = MainControl.startAds = false;
        MainControl.wheelgame = MainControl.doubegun = MainControl.homemenu = MainControl.touchDown = false;
        MainControl.gameMode = MainControl.ballmode = MainControl.transitMode = MainControl.addball = 0;
        // A tutorialProgression of -1 is the value the skip test relies on, since it never sets
        // the progression itself.
        MainControl.noticeOn = MainControl.uicalled = MainControl.tutorialProgression = -1;
        // A new queue, so a mode queued by the game-steal test can't reach a later test.
        MainControl.waitingTransit = new Queue<int>();
        MainControl.weekbonus = new[] { 1, 1, 1, 1, 1, 1, 1, 1, 1 };
        // These amounts feed the expected numbers below: bonusJp 1000 becomes the "+1000" notice,
        // pinBallJP 500 the pinball jackpot score, and cannondamage 1 takes a bear from 2 HP to 1
        // on the first shot.
        MainControl.UfoJP = 50; MainControl.UFOchance = 3; MainControl.cannondamage = 1; MainControl.cannonrate = 0.5f;
        MainControl.shootingMultipler = 3; MainControl.bonusJp = 1000; MainControl.bonusBallAmount = 4;
        MainControl.pinballAmount = 3; MainControl.pinBallJP = 500;
        // Every test starts with 100 in slot 0, and the final totals are worked from that, e.g.
        // 100 - 2 + 503 for pinball.
        ballCounter.ballcount = new long[] { 100, 0, 0 };
        UFOmechanism.touch = UFOmechanism.resetC = UFOmechanism.down = UFOmechanism.gamestart = false;
        UFOmechanism.ballout = UFOmechanism.balloutPos = UFOmechanism.sucking = UFOmechanism.allend = false;
        UFOmechanism.clawDirection = ufoTrigger.checking = true; ufoTrigger.sucking = false;
        // Sixteen cells, read as a 4 by 4 card in row-major order.
        UFOmechanism.bingo = new bool[16]; UFOmechanism.showcheck = new bool[16];
        shootingMechanism.gameEnd = shootingMechanism.cannonReady = false;
        bonusMechanism.back = bonusMechanism.jptaken = bonusMechanism.ballout = bonusMechanism.down = false;
        bonusMechanism.lightUp = 0; bonusMechanism.lights = new bool[7]; bonusMechanism.topPrice = 4;
        pinballMechanism.lightUp = pinballMechanism.score = 0; pinballMechanism.lights = new bool[28]; pinballMechanism.multipler = 1;
        pinballMechanism.ballout = pinballMechanism.moveshooter = true;
        pinballMechanism.ballpos = pinballMechanism.back = pinballMechanism.gameend = pinballMechanism.gamestart = false;
        abilityHandler.abilityCharge = new float[4]; abilityHandler.abilityLevel = new int[4]; slotMechanism.slotrick = false;
        TutorialHandler.initiate = false; TutorialHandler.tutorialLevel = 0; TutorialHandler.direction = true;
    }

    /// <summary>
    /// SetParent with worldPositionStays false keeps the new object's identity local transform, so
    /// a child sits at its parent's origin until a builder moves it.
    /// </summary>
    static GameObject Go(string name, Transform parent = null, params Type[] types)
    {
        var g = new GameObject(name, types);
        if (parent != null) g.transform.SetParent(parent, false);
        return g;
    }
    static Transform Tr(string name, Transform parent = null) => Go(name, parent).transform;
    static T Add<T>(string name, Transform parent = null) where T : Component => Go(name, parent, typeof(T)).GetComponent<T>();
    static AudioSource Au() => Add<AudioSource>("audio");
    /// <summary>
    /// Seen is added to the prefab itself, so any copy the game makes of it carries Seen too, which
    /// is how the tests find those copies by name.
    /// </summary>
    static GameObject Prefab(string name, params Type[] types)
    {
        var g = Go(name, null, types);
        EngineHost.MarkPrefab(g);
        g.AddComponent<Seen>();
        return g;
    }
    /// <summary>
    /// Takes the newest tracked object whose name starts with the prefix; Unity clone names begin
    /// with the prefab's name. It throws if there is none or it has no TextMesh.
    /// </summary>
    static string Shown(string name) => Seen.all.Last(g => g.name.StartsWith(name)).GetComponent<TextMesh>().text;
    /// <summary>
    /// Looks at direct children only, and the `c &amp;&amp;` check uses Unity's bool conversion to
    /// skip objects that have been destroyed.
    /// </summary>
    static List<GameObject> Kids(GameObject g, string name) => Enumerable.Range(0, g.transform.childCount)
        .Select(i => g.transform.GetChild(i).gameObject).Where(c => c && c.name.StartsWith(name)).ToList();
    static void Near(float expected, float actual, float tolerance) => Assert.InRange(actual, expected - tolerance, expected + tolerance);
    static void Hit(Component target, string message, Component by) => target.gameObject.SendMessage(message, by.GetComponent<Collider>());

    // Frames; no ad handler is built here (ads are another job), so ad offers are dropped.
    static void Run(int frames)
    {
        // startAds is cleared after each step, not once at the end, so an offer raised in any
        // frame is gone before the next one runs.
        for (int i = 0; i < frames; i++) { EngineHost.Step(); MainControl.startAds = false; }
    }
    static void Until(Func<bool> done, int max = 4000)
    {
        // Checks done before stepping, so a condition that already holds costs no frames. After
        // max frames the final Assert turns a stall into a failure, so the loop can't hang.
        for (int i = 0; i < max && !done(); i++) Run(1);
        Assert.True(done());
    }
    // A touch at world (x, y) in the board plane, the pivot being at the origin.
    static void Hold(float x, float y, int frames)
    {
        var c = Camera.main;
        // Maps the world point to pixels for an orthographic camera centred on the origin, where
        // half the visible width is orthographicSize * aspect. For example x = 0 gives
        // Screen.width / 2, and x equal to that half-width gives the right edge.
        var at = new Vector2((x / (c.orthographicSize * c.aspect) + 1) * Screen.width / 2, (y / c.orthographicSize + 1) * Screen.height / 2);
        // The touch lasts exactly frames frames: one Began frame, then frames - 1 Moved frames, so
        // frames must be at least 1.
        EngineHost.SetTouch(TouchPhase.Began, at); Run(1);
        EngineHost.SetTouch(TouchPhase.Moved, at); Run(frames - 1);
    }
    static void Release()
    {
        // One Ended frame lets the game see the lift, and the next frame has no touch at all, so
        // the next Hold starts fresh.
        EngineHost.SetTouch(TouchPhase.Ended, Vector2.zero); Run(1);
        EngineHost.ClearTouch(); Run(1);
    }

    // The centre pivot with MainControl at the origin, a camera on it, gates, music and the five modes.
    void Board()
    {
        // The MainCamera tag is what makes Camera.main, and so Hold, find this camera. At z = -10
        // it faces the board plane at z = 0.
        var cam = Go("camera", null, typeof(Camera));
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        mc = Go("centre").AddComponent<MainControl>();
        mc.transform.rotation = Quaternion.Euler(MainControl.wheelResetPos);
        mc.ball = Prefab("ball", typeof(MeshRenderer), typeof(Rigidbody));
        mc.pachinkoMode = Go("pachinko"); mc.booster1 = Go("booster1"); mc.booster2 = Go("booster2");
        mc.bgm = Au(); mc.actionbgm = Au(); mc.dobBgm = Au(); mc.homebgm = Au(); mc.transitionSound = Au();
        mc.flippersound = Au(); mc.minigamesOutput = Au(); mc.ufoMoveSound = Au();
        mc.smoke = Add<ParticleSystem>("smoke");
        mc.gameInfo = Go("info", null, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        mc.powerbar = Go("power", null, typeof(RectTransform), typeof(Slider)).GetComponent<Slider>();
        mc.sg1 = Tr("gate1"); mc.sg2 = Tr("gate2"); mc.black = Add<SpriteRenderer>("black");
        // The two gates mirror each other across the origin, 38.8 units out, with the right one
        // turned half a turn.
        mc.sg1.localRotation = Quaternion.Euler(0, 0, 180);
        mc.sg1.localPosition = new Vector3(38.8f, 0, 0); mc.sg2.localPosition = new Vector3(-38.8f, 0, 0);
        mc.slot = Tr("slot"); mc.slot.localPosition = new Vector3(0, 40, 0);
        mc.ufomode = Go("ufo"); mc.shootingmode = Go("cannon"); mc.bonusmode = Go("bonus"); mc.pinballmode = Go("pinball");
        // Gates, fade and all four mode roots start inactive, so entering a mode has to show them.
        // Tests later assert that the mode root is inactive again.
        foreach (var g in new[] { mc.sg1.gameObject, mc.sg2.gameObject, mc.black.gameObject, mc.ufomode, mc.shootingmode, mc.bonusmode, mc.pinballmode })
            g.SetActive(false);
    }

    // A mode pocket's request as eventTrigger makes it; waits until the gates have opened on that mode.
    static void Enter(int mode)
    {
        MainControl.transit = true; MainControl.transitMode = mode;
        // Waits for both conditions, so a test goes on only once the gate animation has finished
        // on the requested mode.
        Until(() => MainControl.gameMode == mode && !MainControl.transit);
    }
    /// <summary>
    /// Also waits for addball to reach 0 and pachinko to be shown again, so the payout asserts
    /// after Home read the settled ball count.
    /// </summary>
    void Home(int max = 4000) =>
        Until(() => MainControl.gameMode == 0 && !MainControl.transit && MainControl.addball == 0 && mc.pachinkoMode.activeSelf, max);

    // UFO machine: claw (baseUfo: [0] beam, [1] grab trigger), dispensers (leftD: [0] door, [1] card of 16 cells), 16 prize prefabs.
    UFOmechanism Ufo()
    {
        var m = mc.ufomode.transform;
        var u = mc.ufomode.AddComponent<UFOmechanism>();
        u.tryagain = Au(); u.movedownsound = Au(); u.sucksound = Au(); u.bingoSound = Au();
        u.leftFipper = Tr("flapL", m); u.rightFlipper = Tr("flapR", m);
        // MainControl and UFOmechanism share one claw transform. Its local position here is the
        // home point asserted again at the end of the test.
        mc.UFOmachine = u.baseUfo = Tr("claw", m);
        u.baseUfo.localPosition = new Vector3(-4.9f, 40.1f, -2.2f);
        // Child order matters: the beam is child 0 and the grab trigger child 1, which the test
        // reads with GetChild(1).
        Go("beam", u.baseUfo); Go("grab", u.baseUfo, typeof(ufoTrigger));
        u.leftD = Tr("dispenserL", m); u.rightD = Tr("dispenserR", m);
        Go("door", u.leftD);
        var card = Tr("card", u.leftD);
        // The 16 cells start at zero scale under a hidden card.
        for (int i = 0; i < 16; i++) Tr("cell", card).localScale = Vector3.zero;
        card.gameObject.SetActive(false);
        u.sp1 = Tr("sp1", m); u.sp2 = Tr("sp2", m);
        u.rewardNotice = Prefab("bingo", typeof(TextMesh));
        for (int i = 0; i < 16; i++)
            (u.ufoball[i] = Prefab("prize", typeof(Rigidbody), typeof(BoxCollider), typeof(ufoIndex))).GetComponent<ufoIndex>().index = i + 1;
        // A short spawn time keeps the ball-out phase within Until's frame limit.
        u.spawnTime = 0.1f;
        return u;
    }

    [Fact] // job 7: balls come out, the claw follows the touch, drops, rises; a sucked prize marks its cell; a drag at once gets its own suction window (issue 11); held at the edge it comes back (issue 17); the last attempt pays full lines
    public void Ufo_ClawCatchesPrizeAndFullLinesPayWhenAttemptsRunOut()
    {
        Board();
        var u = Ufo();
        var claw = u.baseUfo;
        var grab = claw.GetChild(1);
        Enter(1);
        // Entering the machine is expected to give two claw attempts.
        Assert.Equal(2, UFOmechanism.gamechance);
        Until(() => UFOmechanism.ballout && !UFOmechanism.balloutPos);
        var balls = Kids(mc.ufomode, "prize").Where(b => b.activeSelf).Select(b => b.GetComponent<ufoIndex>()).ToList();
        // Twenty active prizes are expected even though there are only 16 prefabs, so the machine
        // makes more copies than there are kinds.
        Assert.Equal(20, balls.Count);
        var home = claw.localPosition;

        Hold(3, 3, 25);
        // Holding at world x = 3, right of the pivot, should drag the claw more than a unit right
        // of home.
        Assert.True(claw.position.x > home.x + 1);
        Release();
        Run(30);
        Assert.True(claw.localPosition.y < home.y - 1);
        // With the claw lowered, the grab trigger meets the first prize, and the claw should then
        // rise back to its home x.
        Hit(grab, "OnTriggerEnter", balls[0]);
        Until(() => ufoTrigger.sucking);
        Near(home.x, claw.localPosition.x, 0.5f);
        Assert.True(claw.localPosition.y >= home.y);
        // Worked example: index 6 gives cell 5, row 1, col 1, other = 4*2 + 2 = 10. Shifting both
        // row and column by one keeps the other cell out of that row and that column.
        int cell = balls[0].index - 1, row = cell / 4, col = cell % 4, other = 4 * ((row + 1) % 4) + (col + 1) % 4;
        // The loop fills the prize's row and column, and the cell itself is then cleared. Marking
        // that cell completes two lines at once, while the other cell stays a lone mark.
        for (int j = 0; j < 4; j++) UFOmechanism.bingo[4 * row + j] = UFOmechanism.bingo[4 * j + col] = true;
        UFOmechanism.bingo[cell] = false; UFOmechanism.bingo[other] = true;
        Hit(grab, "OnTriggerStay", balls[0]);
        Hit(grab, "OnTriggerExit", balls[0]);
        Assert.True(UFOmechanism.bingo[cell]);
        Run(2);
        // Two frames after the trigger exit, the caught prize copy should be destroyed, and one
        // attempt should have been used.
        Assert.True(balls[0] == null);
        Assert.Equal(1, UFOmechanism.gamechance);

        // Holding right for 300 frames pins the claw at its right limit. A short hold to the left
        // must still pull it back at least half a unit.
        Hold(3, 3, 300);
        float edge = claw.position.x;
        Hold(-3, 3, 10);
        Assert.True(claw.position.x < edge - 0.5f);
        Release();
        Hit(grab, "OnTriggerEnter", balls[1]);
        Until(() => ufoTrigger.sucking);
        // After the last attempt's prize is sucked in, the try-again sound plays within 55 frames
        // and the attempts reach zero.
        Run(55);
        Assert.True(u.tryagain.isPlaying);
        Assert.Equal(0, UFOmechanism.gamechance);

        Home(6000);
        // 200 is the starting 100 plus the 100 shown on the bingo notice.
        Assert.Equal(200, ballCounter.ballcount[0]);
        Assert.Equal("+100", Shown("bingo"));
        // After the payout, both completed lines are cleared, but the lone cell that was in no
        // full line stays marked.
        for (int j = 0; j < 4; j++) Assert.False(UFOmechanism.bingo[4 * row + j] || UFOmechanism.bingo[4 * j + col]);
        Assert.True(UFOmechanism.bingo[other]);
        Assert.True(claw.localPosition == new Vector3(-4.9f, 40.1f, -2.2f));
        Assert.False(mc.ufomode.activeSelf || UFOmechanism.ballout);
        Assert.Empty(Kids(mc.ufomode, "prize"));
    }

    // Cannon game: the cannon (with its muzzle) is MainControl's and shootingMechanism's; bear prefab with two hit marks and four sounds.
    void Cannon()
    {
        var s = mc.shootingmode.AddComponent<shootingMechanism>();
        // The same cannon transform is used by both MainControl and shootingMechanism. The
        // position below is the rest position asserted after the round.
        mc.cannon = s.cannon = Tr("cannon", mc.shootingmode.transform);
        s.cannon.localPosition = new Vector3(-17.02f, -25.8f, 0);
        mc.cannonspawn = Tr("muzzle", s.cannon);
        mc.cannonball = Prefab("shot", typeof(Rigidbody), typeof(BoxCollider));
        // The "ball" tag is what lets a shot hurt a bear; the second cannon test hits with an
        // untagged object and expects no damage.
        mc.cannonball.tag = "ball";
        s.bear = Prefab("bear", typeof(Rigidbody), typeof(BoxCollider), typeof(Animator));
        s.bear.tag = "bear";
        s.bear.GetComponent<Rigidbody>().useGravity = false;
        Go("spark", s.bear.transform); Go("star", s.bear.transform);
        var b = s.bear.AddComponent<bearMechnism>();
        // Four AudioSources are added to the bear object itself, since hits takes them from the
        // bear.
        b.hits = Enumerable.Range(0, 4).Select(i => s.bear.AddComponent<AudioSource>()).ToArray();
        b.coin = Prefab("coin"); b.reward = Prefab("bearReward", typeof(TextMesh));
    }
    List<bearMechnism> Bears => Kids(mc.shootingmode, "bear").Select(g => g.GetComponent<bearMechnism>()).ToList();
    /// <summary>
    /// Builds a Collision by hand with one contact at the bear's own position, then delivers it as
    /// if the physics engine had reported it.
    /// </summary>
    static void Shoot(Component bear, GameObject by) => bear.gameObject.SendMessage("OnCollisionEnter",
        new Collision { gameObject = by, contacts = new[] { new ContactPoint { point = bear.transform.position } } });

    [Fact] // job 8: the cannon rises, a held touch aims and fires a ball a shot; bears spawn, turn at the sides, pay when killed; the end trigger resets
    public void Cannon_AimsFiresAndBearsPayUntilTheEndTrigger()
    {
        Board();
        Cannon();
        float y0 = mc.cannon.localPosition.y;
        Enter(2);
        Until(() => shootingMechanism.cannonReady);
        // Once ready, the cannon is expected to have risen 15 units above its starting local y.
        Near(y0 + 15, mc.cannon.localPosition.y, 0.2f);
        Until(() => Bears.Count == 1);
        var bear = Bears[0];
        Assert.Equal(2, bear.HP);
        Assert.Equal(6, bear.rewardAmount);

        // The point (-2, 2) lies up and to the left at 45 degrees. Holding for 61 frames should
        // aim there and fire two shots, taking the count from 100 to 98.
        Hold(-2, 2, 61);
        Near(45, mc.cannon.eulerAngles.z, 0.5f);
        Assert.Equal(98, ballCounter.ballcount[0]);
        var shots = Kids(mc.shootingmode, "shot");
        Assert.Equal(2, shots.Count);
        var v = shots[1].GetComponent<Rigidbody>().velocity;
        // The newer shot should fly the way the cannon points: left and up.
        Assert.True(v.x < 0 && v.y > 0);
        Release();

        // A side trigger with direction 2 should move the bear 0.6 units to -x over 10 frames, and
        // direction 1 should move it 0.6 units to +x.
        foreach (int side in new[] { 2, 1 })
        {
            var turn = Add<shootingLeftRight>("side");
            turn.direction = side;
            Hit(turn, "OnTriggerEnter", bear);
            float x = bear.transform.position.x;
            Run(10);
            Near(x + (side == 1 ? 0.6f : -0.6f), bear.transform.position.x, 0.05f);
        }

        Shoot(bear, shots[0]);
        Assert.Equal(1, bear.HP);
        // The first hit leaves 1 HP and the bear's mass is expected at 0.01.
        Assert.Equal(0.01f, bear.GetComponent<Rigidbody>().mass);
        Shoot(bear, shots[1]);
        // The second hit kills the bear: its collider turns off and "+6" is shown, and ten frames
        // later the count reads 98 + 6 = 104.
        Assert.False(bear.GetComponent<Collider>().enabled);
        Assert.Equal("+6", Shown("bearReward"));
        Run(10);
        Assert.Equal(104, ballCounter.ballcount[0]);

        var end = Add<bearGameend>("end");
        end.gameendSound = Au();
        // The end trigger is hit by a newer bear, since the first one has died.
        Until(() => Bears.Count > 1);
        Hit(end, "OnTriggerEnter", Bears.Last());
        Home();
        Assert.False(shootingMechanism.cannonReady || shootingMechanism.gameEnd);
        Assert.True(mc.cannon.localPosition == new Vector3(-17.02f, -25.8f, 0));
        // The reset turns the cannon back to no local rotation, and every bear copy is expected to
        // be destroyed.
        Assert.Equal(0f, Quaternion.Angle(Quaternion.identity, mc.cannon.localRotation));
        Assert.True(bear == null);
        Assert.Empty(Bears);
    }

    [Fact] // job 8 rules: no balls, no shot; bears gain an HP every five; one the cannon kills at a hit spawns light; only balls hurt
    public void Cannon_NeedsBallsAndBearsScaleWithLevel()
    {
        Board();
        Cannon();
        // Damage is raised to 2 so that a blow counted as damage would kill a 2 HP bear. That
        // makes the rock check below meaningful.
        MainControl.cannondamage = 2;
        ballCounter.ballcount[0] = 0;
        Enter(2);
        Until(() => shootingMechanism.cannonReady);
        // With zero balls, holding and releasing must not create any shot.
        Hold(0, 3, 60);
        Release();
        Assert.Empty(Kids(mc.shootingmode, "shot"));
        Until(() => Bears.Count == 6);
        Assert.Equal(0.01f, Bears[0].GetComponent<Rigidbody>().mass);
        // The sixth bear should have one HP more than the first's 2, with mass 1 and a reward of 6
        // or 9.
        Assert.Equal(3, Bears[5].HP);
        Assert.Equal(1f, Bears[5].GetComponent<Rigidbody>().mass);
        Assert.Contains(Bears[5].rewardAmount, new[] { 6, 9 });
        // An untagged object is not a ball, so the bear's HP must stay at 2.
        Shoot(Bears[0], Go("rock"));
        Assert.Equal(2, Bears[0].HP);
    }

    // Bonus machine: [2] holds [0] seven pockets (6 = jackpot) and [1..7] seven lights, [3] 18 rotators; the shooter; the mouth's exit trigger.
    bonusMechanism Bonus()
    {
        var m = mc.bonusmode.transform;
        Go("base", m); Go("frame", m);
        // Children of the bonus root are base 0, frame 1, machine 2 and backs 3. Inside machine,
        // the pockets group is created first (child 0), so the seven lights become children 1 to
        // 7.
        var machine = Tr("machine", m);
        var backs = Tr("backs", m);
        var pockets = Tr("pockets", machine);
        var note = Prefab("prize", typeof(TextMesh));
        for (int i = 0; i < 14; i++)
        {
            var p = Go(i < 7 ? "pocket" : "light", i < 7 ? pockets : machine);
            Go("glow", p.transform); Go("label", p.transform, i < 7 ? typeof(TextMesh) : typeof(SpriteRenderer));
            var t = p.AddComponent<bonusTrigger>();
            // Mode 1 marks a pocket and mode 0 a light, and i % 7 gives both groups the indexes 0
            // to 6.
            t.mode = i < 7 ? 1 : 0; t.index = i % 7; t.rewardNotice = note;
            t.gameSound = Au(); t.jpSound = Au(); t.starEffect = p.AddComponent<ParticleSystem>();
        }
        // The jackpot pocket starts with the label "X", which it is expected to show again after
        // paying.
        Pocket(6).GetChild(1).GetComponent<TextMesh>().text = "X";
        for (int i = 0; i < 18; i++) Go("back", backs, typeof(rotateBody));
        var b = mc.bonusmode.AddComponent<bonusMechanism>();
        b.shooter = Tr("shooter", m);
        // This is the shooter's rest position, checked after the round.
        b.shooter.localPosition = new Vector3(0.615f, -19.3f, -22.71f);
        mc.bonusMouth = Tr("mouth"); mc.bonusSpawn1 = Tr("spawn1"); mc.bonusSpawn2 = Tr("spawn2");
        mc.bonusBall = Prefab("bball", typeof(Rigidbody), typeof(BoxCollider));
        exit = Add<bonusShooter>("exit");
        exit.outputSound = Au();
        return b;
    }
    bonusShooter exit;
    Transform Pocket(int i) => mc.bonusmode.transform.GetChild(2).GetChild(0).GetChild(i);
    /// <summary>
    /// Reads the alpha of a light's child 1 sprite, used as the lamp brightness.
    /// </summary>
    float Lamp(int i) => mc.bonusmode.transform.GetChild(2).GetChild(1 + i).GetChild(1).GetComponent<SpriteRenderer>().color.a;
    int Reward(int i) => Pocket(i).GetComponent<bonusTrigger>().reward;
    string Label(int i) => Pocket(i).GetChild(1).GetComponent<TextMesh>().text;
    void Prizes()
    {
        // Each of the six plain pockets should hold a reward of 10, 20 or 30 and show it as its
        // label.
        for (int i = 0; i < 6; i++) { Assert.Contains(Reward(i), new[] { 10, 20, 30 }); Assert.Equal("" + Reward(i), Label(i)); }
    }
    Rigidbody Drop()
    {
        // A short tap straight up drops a ball. The newest ball copy is taken, and the exit
        // trigger is fired so the machine counts it as out.
        Hold(0, 3, 5);
        Release();
        var ball = Kids(mc.bonusmode, "bball").Last().GetComponent<Rigidbody>();
        Hit(exit, "OnTriggerExit", ball);
        return ball;
    }

    [Fact] // job 9: prizes drawn and redrawn; aim and release drop a ball, one at a time; seven lights arm the jackpot; pockets pay; the last ball returns
    public void Bonus_DropsBallsLightsArmJackpotPocketsPayAndLastBallReturns()
    {
        Board();
        var b = Bonus();
        Enter(3);
        Assert.True(bonusMechanism.ballCount == 3 && bonusMechanism.ballin == 3);
        Prizes();
        // Once the shooter has lowered, all six rewards are zeroed. Passing Prizes again after 155
        // frames shows the machine drew new ones.
        Until(() => b.shooter.localPosition.y <= -42.8f);
        for (int i = 0; i < 6; i++) Pocket(i).GetComponent<bonusTrigger>().reward = 0;
        Run(155);
        Prizes();

        // The point (1, 1.732) lies 30 degrees off vertical, since 1 / 1.732 is tan 30, so the
        // mouth's z angle should read 30.
        Hold(1, 1.732f, 10);
        Near(30, mc.bonusMouth.eulerAngles.z, 0.5f);
        Release();
        // A second aim and release while the first ball is still out drops nothing, so only one
        // ball exists and ballCount has gone from 3 to 2.
        Hold(1, 1.732f, 10);
        Release();
        var ball = Kids(mc.bonusmode, "bball").Single().GetComponent<Rigidbody>();
        Assert.Equal(2, bonusMechanism.ballCount);
        Assert.True(bonusMechanism.ballout);
        Hit(exit, "OnTriggerExit", ball);
        Assert.False(bonusMechanism.ballout);

        for (int i = 0; i < 7; i++)
        {
            var light = mc.bonusmode.transform.GetChild(2).GetChild(1 + i);
            // Each light is hit twice, yet lightUp rises by one, so a lit lamp doesn't count
            // again.
            Hit(light, "OnTriggerEnter", ball);
            Hit(light, "OnTriggerEnter", ball);
            Assert.Equal(i + 1, bonusMechanism.lightUp);
            Assert.Equal(1f, Lamp(i));
        }
        // One frame after the seventh light, the jackpot pocket is armed at bonusJp 1000 and
        // labelled "JP".
        Run(1);
        Assert.Equal(1000, Reward(6));
        Assert.Equal("JP", Label(6));
        Hit(Pocket(6), "OnTriggerEnter", ball);
        Assert.Equal(2, bonusMechanism.ballin);
        Assert.Equal("+1000", Shown("prize"));
        Run(1);
        // The next frame clears all lights, sets the pocket back to "X" with reward 0, and dims
        // the lamps to alpha 100/255.
        Assert.Equal(0, bonusMechanism.lightUp);
        Assert.DoesNotContain(true, bonusMechanism.lights);
        Assert.Equal("X", Label(6));
        Assert.Equal(0, Reward(6));
        Near(100f / 255f, Lamp(3), 0.001f);

        ball = Drop();
        // paid is the earlier 1000 jackpot plus pocket 0's reward. The last ball falls into the
        // disarmed jackpot pocket and adds nothing.
        int paid = 1000 + Reward(0);
        Hit(Pocket(0), "OnTriggerEnter", ball);
        Hit(Pocket(6), "OnTriggerEnter", Drop());
        Assert.Equal(0, bonusMechanism.ballin);
        Home();
        Assert.Equal(100 + paid, ballCounter.ballcount[0]);
        // Only two prize notices are expected: the jackpot one and pocket 0's.
        Assert.Equal(2, Seen.all.Count(g => g.name.StartsWith("prize")));
        Assert.True(b.shooter.localPosition == new Vector3(0.615f, -19.3f, -22.71f));
        Assert.False(bonusMechanism.back);
    }

    // Pinball: [0] shooter, [1..7] parts, [8] 28 lane lights then the jackpot target, [9] bumper; flippers, launch and drain triggers.
    pinballMechanism Pinball()
    {
        var m = mc.pinballmode.transform;
        // The shooter is child 0 at y = 0.9, the height it must return to after a launch.
        Tr("shooter", m).localPosition = new Vector3(0, 0.9f, 0);
        for (int i = 1; i < 8; i++) Go("part", m);
        var lanes = Tr("lanes", m);
        // There are 29 lanes: indexes 0 to 27 carry lightUp, and the last one, 28, carries the
        // jackpot target.
        for (int i = 0; i <= 28; i++)
        {
            var g = Go("lane", lanes);
            Go("glow", g.transform, typeof(SpriteRenderer));
            if (i < 28) { var l = g.AddComponent<lightUp>(); l.index = i; l.lighupSound = Au(); }
            else g.AddComponent<pinballJP>().pinballsound = Au();
        }
        var p = mc.pinballmode.AddComponent<pinballMechanism>();
        p.bumper = Go("bumper", m, typeof(bumperRepel)).transform;
        p.scoreboard = Go("score", null, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        mc.pball = Prefab("pball", typeof(Rigidbody), typeof(BoxCollider));
        mc.pSpawn1 = Tr("pspawn1"); mc.pSpawn2 = Tr("pspawn2");
        mc.flippepL = Go("flipperL", null, typeof(Rigidbody)).transform;
        mc.flipperR = Go("flipperR", null, typeof(Rigidbody)).transform;
        // The left flipper far off: a push taken at its place would turn the right one the wrong way.
        mc.flippepL.position = new Vector3(-120, -20, 0); mc.flipperR.position = new Vector3(0, -20, 0);
        mc.flippepL.GetComponent<Rigidbody>().useGravity = mc.flipperR.GetComponent<Rigidbody>().useGravity = false;
        return p;
    }
    Transform Lane(int i) => mc.pinballmode.transform.GetChild(8).GetChild(i);
    Rigidbody Pball => Kids(mc.pinballmode, "pball").Single().GetComponent<Rigidbody>();

    [Fact] // job 10 (+ issue 8 item 5): balls offered and shot in turn; lit lanes count once, all 28 arm the jackpot; bumpers score; the last lost ball pays out
    public void Pinball_RoundShootsBallsScoresAndLastLostBallPaysOut()
    {
        Board();
        var p = Pinball();
        var shooter = mc.pinballmode.transform.GetChild(0);
        var launch = Add<bonusShooter>("launch");
        var drain = Add<ballPooling>("drain");
        launch.outputSound = drain.diesound = Au();
        // Three lanes are lit before entering, and the round is expected to keep them, so lightUp
        // reads 3.
        for (int i = 0; i < 3; i++) pinballMechanism.lights[i] = true;
        Enter(4);
        Assert.Equal(2, pinballMechanism.ballcount);
        Assert.Equal(2, pinballMechanism.balldie);
        Assert.Equal(3, pinballMechanism.lightUp);
        // Waits for the first ball to be offered. It costs one ball (100 to 99) and pulls the
        // shooter down to -14.3 or lower.
        Until(() => pinballMechanism.ballcount == 1);
        var ball = Pball;
        Assert.Equal(99, ballCounter.ballcount[0]);
        Assert.True(shooter.localPosition.y <= -14.3f);
        // Once the ball leaves the launch trigger, the shooter should travel back up and stop.
        Hit(launch, "OnTriggerExit", ball);
        Until(() => !pinballMechanism.moveshooter);
        Assert.True(shooter.localPosition.y >= 0.9f);

        // The touch at (-2, 0) is on the left half, yet the right flipper is expected to spin
        // while the far-off left one stays still.
        Hold(-2, 0, 3);
        Assert.True(mc.flipperR.GetComponent<Rigidbody>().angularVelocity.z > 0);
        Assert.True(mc.flippepL.GetComponent<Rigidbody>().angularVelocity == Vector3.zero);
        Release();

        // Hitting lanes 0 to 26 gives lightUp 27, not 30, because lanes 0 to 2 were already lit
        // and don't count twice.
        for (int i = 0; i < 27; i++) Hit(Lane(i), "OnTriggerEnter", ball);
        Assert.Equal(27, pinballMechanism.lightUp);
        Run(2);
        // The jackpot hit before the 28th light pays nothing. Lane 27 then lights the last lamp,
        // and after five frames the jackpot glow shows.
        Hit(Lane(28), "OnTriggerEnter", ball);
        Hit(Lane(27), "OnTriggerEnter", ball);
        Assert.Equal(0, pinballMechanism.score);
        Run(5);
        Assert.True(Lane(28).GetChild(0).GetComponent<SpriteRenderer>().color.a > 0);
        Hit(Lane(28), "OnTriggerEnter", ball);
        // The armed jackpot pays pinBallJP 500 and clears every lane light.
        Assert.Equal(500, pinballMechanism.score);
        Assert.Equal(0, pinballMechanism.lightUp);
        Assert.False(Lane(7).GetComponent<lightUp>().passed);
        pinballMechanism.multipler = 1.6f;
        // With multipler 1.6, one bumper hit takes the score from 500 to 503, shown as six
        // zero-padded digits.
        Hit(p.bumper, "OnTriggerEnter", ball);
        Run(1);
        Assert.Equal("000503", p.scoreboard.text);

        // Losing the first ball lowers balldie to 1 without ending the game. The second loss,
        // after the last ball is offered, ends it.
        Hit(drain, "OnTriggerEnter", ball);
        Assert.Equal(1, pinballMechanism.balldie);
        Assert.False(pinballMechanism.gameend);
        Until(() => pinballMechanism.ballcount == 0);
        Hit(drain, "OnTriggerEnter", Pball);
        Assert.True(pinballMechanism.gameend);
        Home();
        // The start of 100, minus the 2 balls offered, plus the 503 score.
        Assert.Equal(100 - 2 + 503, ballCounter.ballcount[0]);
        Assert.Equal(0, pinballMechanism.score);
        Assert.False(p.scoreboard.gameObject.activeSelf);
    }

    // Ability bar: [0..3] sliders, [4..7] icons; the bumper gate that sesame open shrinks; a notice prefab per ability.
    static abilityHandler Abilities()
    {
        var g = Go("abilities", null, typeof(RectTransform));
        // Children 0 to 3 are the charge sliders, and 4 to 7 the icons the reset test rotates.
        for (int i = 0; i < 8; i++) Go("bar", g.transform, typeof(RectTransform), i < 4 ? typeof(Slider) : typeof(Image));
        var a = g.AddComponent<abilityHandler>();
        a.bumper = Tr("gate"); a.charged = Au();
        // One notice prefab per ability, so four firings leave four tracked notices.
        for (int i = 0; i < 4; i++) a.abilityNotices[i] = Prefab("ability");
        return a;
    }

    [Fact] // job 11: bars follow the charges; full charges fire in pachinko and each timed one ends after its level's seconds
    public void Abilities_FullChargesFireAndEndAfterTheirSeconds()
    {
        var a = Abilities();
        abilityHandler.abilityLevel = new[] { 2, 3, 4, 0 };
        abilityHandler.abilityCharge = new[] { 0.25f, 1, 1, 1 };
        Run(1);
        Assert.Equal(0.25f, a.transform.GetChild(0).GetComponent<Slider>().value);
        // The charged sound plays as soon as any charge is full; slot 0 alone at 0.25 can't fire.
        Assert.True(a.charged.isPlaying);
        a.checkAbility(0);
        Assert.False(MainControl.doubegun);
        abilityHandler.abilityCharge[0] = 1;
        // All four fire at once: doubegun, slotrick, and a transit to a random mode from 1 to 4.
        // Every charge is cleared and four notices appear.
        for (int i = 0; i < 4; i++) a.checkAbility(i);
        Assert.True(MainControl.doubegun && slotMechanism.slotrick && MainControl.transit);
        Assert.InRange(MainControl.transitMode, 1, 4);
        Assert.Equal(new float[4], abilityHandler.abilityCharge);
        Assert.Equal(4, Seen.all.Count);
        Run(50);
        // The timed effects end in level order: doubegun (level 2) between frames 51 and 105,
        // slotrick (level 3) between frames 106 and 155, and the gate shrunk by sesame (level 4)
        // back above 0.95 scale by frame 255.
        Assert.True(a.bumper.localScale.x < 0.05f);
        Assert.Equal(0f, a.transform.GetChild(1).GetComponent<Slider>().value);
        Run(55);
        Assert.False(MainControl.doubegun);
        Assert.True(slotMechanism.slotrick);
        Run(50);
        Assert.False(slotMechanism.slotrick);
        Assert.True(a.bumper.localScale.x < 0.05f);
        Run(100);
        Assert.True(a.bumper.localScale.x > 0.95f);
    }

    [Fact] // job 11 rules: nothing fires outside pachinko; a running ability keeps a new full charge; a game steal during a transit waits in the queue
    public void Abilities_FireOnlyInPachinkoOncePerChargeAndGameStealQueues()
    {
        var a = Abilities();
        abilityHandler.abilityLevel[0] = 5;
        abilityHandler.abilityCharge = new float[] { 1, 1, 1, 1 };
        MainControl.gameMode = 2;
        // Outside pachinko (gameMode 2), a full charge must not fire.
        a.checkAbility(0);
        Assert.False(MainControl.doubegun);
        MainControl.gameMode = 0;
        a.checkAbility(0);
        // While ability 0 still runs, a refilled charge is neither spent nor shown again: the
        // charge stays 1 and there is only one notice.
        abilityHandler.abilityCharge[0] = 1;
        a.checkAbility(0);
        Assert.Equal(1f, abilityHandler.abilityCharge[0]);
        Assert.Single(Seen.all);
        // During a transit, the game-steal ability puts its random mode into waitingTransit
        // instead of starting it, and still spends its charge.
        MainControl.transit = true;
        a.checkAbility(3);
        Assert.InRange(MainControl.waitingTransit.Single(), 1, 4);
        Assert.Equal(0f, abilityHandler.abilityCharge[3]);
    }

    [Fact] // issue 8 items 3-4: a reset straightens the swinging icons; an ability ending on the backward swing re-arms the charged sound
    public void Abilities_ResetStraightensIconsAndNextFullChargeSoundsAgain()
    {
        var a = Abilities();
        var icon = a.transform.GetChild(4);
        abilityHandler.abilityLevel[0] = 5;
        abilityHandler.abilityCharge[0] = 1;
        Run(10);
        // With a full charge, the icon is expected to have swung off straight within ten frames.
        Assert.True(Quaternion.Angle(Quaternion.identity, icon.localRotation) > 1);
        a.abilityPositionReset();
        Assert.Equal(0f, Quaternion.Angle(Quaternion.identity, icon.localRotation));
        a.checkAbility(0);
        // 55 frames after firing, the ability is over and the icon must stay still. Refilling the
        // charge afterwards should start the charged sound again.
        Run(55);
        var rest = icon.localRotation;
        Run(5);
        Assert.True(icon.localRotation == rest);
        a.charged.Stop();
        abilityHandler.abilityCharge[0] = 1;
        Run(1);
        Assert.True(a.charged.isPlaying);
    }

    // Tutorial panels, scaled to nothing and hidden, each with a text child.
    static TutorialHandler Tutorial()
    {
        var t = Go("tutorial", null, typeof(RectTransform)).AddComponent<TutorialHandler>();
        var p = new Transform[14];
        for (int i = 0; i < 14; i++)
        {
            p[i] = Go("panel", t.transform, typeof(RectTransform)).transform;
            Go("text", p[i], typeof(RectTransform), typeof(Text));
            p[i].localScale = Vector3.zero;
            p[i].gameObject.SetActive(false);
        }
        // The 14 panels are handed out in creation order, so p[10] and p[11] are the two mode
        // panels the theory reads.
        t.controlTutorial = p[0]; t.target = p[1]; t.power = p[2]; t.level1 = p[3]; t.level2 = p[4]; t.level3 = p[5]; t.slot1 = p[6];
        t.slot2 = p[7]; t.ability = p[8]; t.wheel = p[9]; t.minigame1 = p[10]; t.minigame2 = p[11]; t.sadP = p[12]; t.sadNotice = p[13];
        return t;
    }

    [Fact] // job 12: the opening chain (steps 0-3) advances step by step and records its digit
    public void Tutorial_OpeningChainAdvancesAndRecordsItsDigit()
    {
        var t = Tutorial();
        MainControl.tutorialProgression = 0;
        TutorialHandler.initiate = true;
        // With nothing pressed for 300 frames, the handler is expected to wait on step 0 with the
        // control panel fully shown.
        Run(300);
        Assert.Equal(0, TutorialHandler.tutorialLevel);
        Assert.True(t.controlTutorial.gameObject.activeSelf && t.controlTutorial.localScale.x > 0.9f);
        t.okStart();
        Until(() => TutorialHandler.tutorialLevel == 1);
        Run(1);
        // `== null` uses Unity's destroyed-object equality: finished panels are destroyed, not
        // just hidden.
        Assert.True(t.controlTutorial == null && t.target.gameObject.activeSelf);
        Until(() => TutorialHandler.tutorialLevel == 2);
        Until(() => TutorialHandler.tutorialLevel == 3);
        Until(() => !TutorialHandler.initiate);
        Run(1);
        // The opening chain records the ones digit, taking progression from 0 to 1.
        Assert.Equal(1, MainControl.tutorialProgression);
        Assert.True(t.target == null && t.level1 == null && t.slot1 == null && t.slot2 == null);
    }

    [Fact] // job 12, issue 17 items 5 and 8: a new player's sad step leads into the opening chain; the wheel's step arriving mid-chain clears that step's panels
    public void Tutorial_SadStepLeadsIntoTheChainAndAnotherStepClearsItsPanels()
    {
        var t = Tutorial();
        MainControl.tutorialProgression = 0;
        // Step 12 is the sad step. Confirming it destroys its panel and starts the opening chain
        // with the control panel.
        TutorialHandler.tutorialLevel = 12;
        TutorialHandler.initiate = true;
        Run(60);
        Assert.True(t.sadNotice.gameObject.activeSelf);
        t.okStart();
        Until(() => t.sadP == null);
        Run(1);
        Assert.True(TutorialHandler.initiate && t.controlTutorial.gameObject.activeSelf);
        t.okStart();
        Until(() => TutorialHandler.tutorialLevel == 1);
        Run(1);
        // Jumping to step 5 in the middle of the chain should destroy that step's panels and show
        // the wheel panel.
        TutorialHandler.tutorialLevel = 5;
        Run(1);
        Assert.True(t.target == null && t.power == null && t.wheel.gameObject.activeSelf);
    }

    [Theory] // job 12 (+ issue 8 item 9): each mode's step shows its own text and records its own digit
    [InlineData(8, 9, 10000)]
    [InlineData(9, 18, 100000)]
    [InlineData(10, 10, 1000000)]
    [InlineData(6, 17, 1000)]
    public void Tutorial_ModeStepShowsItsTextAndRecordsItsDigit(int level, int text, int digit)
    {
        var lang = adjustments.languageMessages;
        // Loads the English strings from Resources into the shared languageMessages object.
        JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>("English").text, lang);
        // The four candidate texts must differ, so a matching panel text proves the right index
        // was used.
        Assert.Equal(4, new[] { 9, 10, 17, 18 }.Select(i => lang.tutorialString[i]).Distinct().Count());
        var t = Tutorial();
        MainControl.tutorialProgression = 1;
        TutorialHandler.tutorialLevel = level;
        TutorialHandler.initiate = true;
        Run(5);
        Assert.Equal(lang.tutorialString[text], t.minigame1.GetChild(0).GetComponent<Text>().text);
        Until(() => !TutorialHandler.initiate);
        // Each mode step adds its own power of ten to the starting 1, e.g. level 8 gives 1 +
        // 10000.
        Assert.Equal(1 + digit, MainControl.tutorialProgression);
        Assert.False(t.minigame1.gameObject.activeSelf || t.minigame2.gameObject.activeSelf);
    }

    [Fact] // job 12 rules: -1 skips the tutorial; a full charge opens the ability step once, using the ability closes it and records its digit
    public void Tutorial_MinusOneSkipsAndAbilityStepClosesWhenUsed()
    {
        var t = Tutorial();
        TutorialHandler.initiate = true;
        // With progression left at -1 by the constructor, the handler is expected to destroy
        // itself within 500 frames.
        Until(() => t == null, 500);
        Assert.Equal(-1, MainControl.tutorialProgression);

        t = Tutorial();
        var a = Abilities();
        MainControl.tutorialProgression = 1;
        TutorialHandler.initiate = false; TutorialHandler.direction = true;
        abilityHandler.abilityCharge[1] = 1;
        Run(30);
        // A full charge in slot 1 opens step 4 within 30 frames. Using it closes the step and adds
        // 10, giving 11.
        Assert.Equal(4, TutorialHandler.tutorialLevel);
        Assert.True(TutorialHandler.initiate && t.ability.gameObject.activeSelf);
        a.checkAbility(1);
        Until(() => !TutorialHandler.initiate);
        Assert.Equal(11, MainControl.tutorialProgression);
        Run(1);
        Assert.True(t.ability == null);
        // A later full charge must not open the step again once its panel is gone.
        abilityHandler.abilityCharge[2] = 1;
        Run(1);
        Assert.False(TutorialHandler.initiate);
    }
}
