/*
 * Exercises the home menu, the coin-and-ball exchange, upgrades, ball choice, settings,
 * investments and the shop by building object trees by hand and advancing a stub engine with
 * EngineHost.Step and Run. The handlers keep much of their state in static fields, so the
 * constructor restores those before each test, and assertions read the statics as well as the UI.
 * Build sets up the shared UI tree and a MainControl. Settings, Invest and Shop each build one
 * standalone panel. The handlers find their parts by child index, so the order in which children
 * are added decides what each handler finds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// xUnit creates a new instance for each test, so the constructor runs before every test and these
/// fields only hold what the current test built.
/// </summary>
public class MenuTests
{
    /// <summary>
    /// Set by Build; tests built only from Settings, Invest or Shop leave them null.
    /// </summary>
    GameObject ui;
    UIhandler uih;
    MainControl mc;
    homeMenuHandler home;
    ballchoiceHandler choice;
    /// <summary>
    /// Lets expected strings come from the loaded text table rather than literals, so assertions
    /// follow whatever the English resource contains.
    /// </summary>
    static Languages L => adjustments.languageMessages;

    /// <summary>
    /// Statics keep their values between tests, so each one a menu reads or changes is put back to
    /// a known start; without this, money, ball counts, charges or flags left by one test would
    /// change the outcome of the next.
    /// </summary>
    public MenuTests()
    {
        EngineHost.Reset();
        // FromJsonOverwrite fills the existing languageMessages object in place, so L and anything
        // else holding that object see the English values again, even after a test has switched
        // language.
        JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>("English").text, adjustments.languageMessages);
        MainControl.transit = MainControl.pendingTransit = MainControl.gateClosed = MainControl.homemenu = MainControl.close = false;
        MainControl.wheelgame = MainControl.touchDown = MainControl.startAds = false;
        // -1 is what the tests treat as no deferred call; MenuButtonOpensDefersOrWaits expects it
        // to stay -1 when the menu opens at once and to be 1 when the call is held.
        MainControl.uicalled = MainControl.noticeOn = -1;
        MainControl.gameMode = MainControl.ballmode = MainControl.transitMode = MainControl.addball = 0;
        // These stats come back to the adjustments defaults, so the upgrade test can read Stat
        // before buying and expect exactly one step added.
        MainControl.spawnTime = adjustments.pachinkoSpawnTime; MainControl.pachinkoMultiplier = MainControl.shootingMultipler = 1;
        MainControl.UFOchance = adjustments.initalUfoChance; MainControl.UfoJP = adjustments.UFOjackpot;
        MainControl.cannonrate = adjustments.initialCannonRate; MainControl.pinballAmount = adjustments.initialPinballChance;
        MainControl.pinBallJP = adjustments.pinballJP; MainControl.bonusBallAmount = adjustments.intialBonusChance; MainControl.bonusJp = adjustments.bonusJP;
        MainControl.doublegunCharge = adjustments.doubgunCharge; TriggerSlot.slottrickCharge = adjustments.slotTrickCharge;
        bumperRepel.sesameOpenCharge = adjustments.seasameopenCharge; eventTrigger.gameStealCharge = adjustments.gameStealCharge;
        // Four entries, one per ability, matching the four ability sliders Build gives the home
        // menu.
        abilityHandler.abilityCharge = new float[4]; abilityHandler.abilityLevel = new int[4];
        homeMenuHandler.money = homeMenuHandler.level = 0; homeMenuHandler.discount = 1;
        // One rate per ball type. The exchange tests depend on these values: selling 500 type-0
        // balls at 0.1 yields 50 coins, and spending 275 coins at 1 buys 275 type-1 balls.
        homeMenuHandler.exchangeRate = new[] { 0.1f, 1f, 10f };
        // Only the first ball type starts with a stock, 1000 balls, which is the figure the
        // exchange previews start from.
        ballCounter.ballcount = new long[] { 1000, 0, 0 };
        adjustments.volume = adjustments.volume2 = 1;
        playFab.UserName = "Ann"; playFab.loggedIn = false; playFab.timePassed = 0;
        // A nonzero current time lets owned investments count down. Ago subtracts from this value,
        // and one test sets it to 0 to get the label shown when no time is available.
        friendScroll.currentTime = 45000; friendScroll.numberOfFriend = 0;
        investmentHander.investments = new int[15]; investmentHander.investmentTime = new double[15];
        // Five visible investment rows that start out showing investments 0 to 4 in order.
        investmentHander.currentHolding = new[] { 0, 1, 2, 3, 4 };
        // -1 marks a shop slot as empty, so the first opening of the shop draws offers; zero times
        // leave every slot's timer at its start.
        shophandler.shopitems = new[] { -1, -1, -1, -1 }; shophandler.shopTime = new double[4]; shophandler.discount = 1;
        Adshandler.adsOn = false;
        // A fixed seed makes shop draws and any other Random use repeat from run to run, which the
        // draw-range test depends on.
        UnityEngine.Random.InitState(7);
    }

    /// <summary>
    /// Appends a new child as the last child of p, so the order of calls fixes the sibling indexes
    /// that the handlers and the Get paths rely on.
    /// </summary>
    static GameObject Kid(GameObject p, params Type[] t) { var g = new GameObject("k", t); g.transform.SetParent(p.transform); return g; }
    /// <summary>
    /// Adds n empty placeholders so that the next child lands at a given index; it returns the
    /// parent so calls can be chained.
    /// </summary>
    static GameObject Kids(GameObject p, int n) { for (int i = 0; i < n; i++) Kid(p); return p; }
    /// <summary>
    /// Puts the component on a fresh child of p, never on p itself, which shifts p's later child
    /// indexes by one.
    /// </summary>
    static T Add<T>(GameObject p) where T : Component => Kid(p).AddComponent<T>();
    /// <summary>
    /// Walks child indexes from g in order and reads the component at the end; an empty path reads
    /// g itself.
    /// </summary>
    static T Get<T>(GameObject g, params int[] path) { var t = g.transform; foreach (int i in path) t = t.GetChild(i); return t.GetComponent<T>(); }
    static string Say(GameObject g, params int[] path) => Get<Text>(g, path).text;
    /// <summary>
    /// Created inactive so components added later don't wake until the object is activated, which
    /// lets fields be wired first.
    /// </summary>
    static GameObject Hidden(string n) { var g = new GameObject(n); g.SetActive(false); return g; }
    /// <summary>
    /// The notice's Text sits at child 0, which is where Say(notice, 0) reads it.
    /// </summary>
    static GameObject Notice() { var n = Hidden("notice"); Add<Text>(n); return n; }
    static T New<T>() where T : Component => new GameObject("c", typeof(T)).GetComponent<T>();
    /// <summary>
    /// Calls f once per element, so each entry is a separate object rather than one shared
    /// instance.
    /// </summary>
    static T[] Many<T>(int n, Func<T> f) => Enumerable.Range(0, n).Select(_ => f()).ToArray();
    /// <summary>
    /// Puts a Scrollbar at child 0 and a Text at child 1 of each row, matching the (row, 0) bar
    /// paths and (row, 1) label paths used by Bar, Pick and Preview.
    /// </summary>
    static void Row(GameObject p) { var r = Kid(p); Add<Scrollbar>(r); Add<Text>(r); }

    // UI children 4 home menu, 5 profile, 6 exchange, 13 ball choice; MainControl with gates, music and what ResetGame touches.
    void Build()
    {
        ui = new GameObject("UI", typeof(RectTransform));
        // Placeholders 0 to 3, so the home menu becomes child 4.
        Kids(ui, 4);
        // Kept inactive so the menu's own start-up code waits until a test opens it.
        var hm = Kid(ui); hm.SetActive(false); home = hm.AddComponent<homeMenuHandler>();
        // Children 0 and 1 start fully transparent (alpha 0).
        for (int i = 0; i < 2; i++) Add<Image>(hm).color = new Color(0, 0, 0, 0);
        // Child 2 starts low at y -87.4; the home-menu test expects it to have risen to at least
        // -21.4 once the menu has slid in.
        Kid(hm).transform.localPosition = new Vector3(0, -87.4f, 0);
        // Children 3 to 9 are seven popping buttons, hidden and sized to reach scale 1 in 0.1 s;
        // the home-menu test checks each ends near scale 1.
        for (int i = 3; i < 10; i++)
        {
            var p = Kid(hm, typeof(RectTransform), typeof(buttonPop)).GetComponent<buttonPop>();
            p.gameObject.SetActive(false); p.endScale = Vector3.one; p.poptime = p.downtime = 0.1f;
        }
        // Profile at index 5: placeholders 0 to 2; child 3 holds the name and level texts; child 4
        // holds a placeholder then the money text at 1; children 5 to 8 are placeholders, and 5
        // and 6 are the pair the sign-in test toggles.
        var prof = Kids(Kid(ui), 3); var names = Kid(prof); Add<Text>(names); Add<Text>(names); Add<Text>(Kids(Kid(prof), 1)); Kids(prof, 4);
        // Exchange at index 6: child 3 holds the money text at its child 0, and children 4 to 6
        // are the three bar rows that Bar(i) reads at 4 + i.
        var ex = Kids(Kid(ui), 3); Add<Text>(Kid(ex)); for (int i = 0; i < 3; i++) Row(ex);
        // Placeholders 7 to 12, so the ball choice becomes child 13.
        Kids(ui, 6);
        // Ball choice at index 13: child 0 is a placeholder and children 1 to 3 are rows, so
        // Pick(i) and the count labels use the ball number as the child index.
        var bc = Kid(ui); bc.SetActive(false); choice = bc.AddComponent<ballchoiceHandler>(); Kid(bc); for (int i = 0; i < 3; i++) Row(bc);
        // Hides panels 5 to 13 so they only appear when a menu call shows them; the home menu at 4
        // is already inactive.
        for (int i = 5; i < 14; i++) ui.transform.GetChild(i).gameObject.SetActive(false);
        // Added last so the handler wakes with the whole tree in place.
        uih = ui.AddComponent<UIhandler>();

        // The main object stays hidden while its fields are filled, and both handlers are given
        // the same MainControl.
        var mg = Hidden("main"); mc = mg.AddComponent<MainControl>(); choice.mainControl = home.mainControl = mc;
        mc.ball = new GameObject("ball", typeof(MeshRenderer), typeof(Rigidbody)); EngineHost.MarkPrefab(mc.ball);
        // One material per ball mode; after choosing ball 2 (ball mode 1), the ball-choice test
        // expects every pooled ball to carry material 1.
        mc.ballMaterial = Many(3, () => new Material());
        // One object serves both booster fields.
        mc.booster1 = mc.booster2 = new GameObject("booster");
        mc.pachinkoMode = new GameObject("pachinko");
        mc.sg1 = Hidden("sg1").transform; mc.sg2 = Hidden("sg2").transform;
        mc.sg1.localPosition = new Vector3(38.8f, 0, 0); mc.sg1.localRotation = Quaternion.Euler(0, 180, 0);
        mc.black = Hidden("black").AddComponent<SpriteRenderer>();
        var m = Many(5, () => New<AudioSource>());
        mc.bgm = m[0]; mc.homebgm = m[1]; mc.actionbgm = m[2]; mc.dobBgm = m[3]; mc.transitionSound = m[4];
        // Only the game music starts audible, at 0.5; the home-menu test expects that level back
        // after it returns from the menu.
        mc.bgm.volume = 0.5f; mc.homebgm.volume = mc.actionbgm.volume = mc.dobBgm.volume = 0;
        mc.powerbar = New<Slider>(); mc.gameInfo = New<Text>();
        mc.slot = new GameObject("slot").transform; mc.slot.localPosition = new Vector3(0, 40, 0);
        mc.UI = ui.transform;
        // The ability handler's object gets eight placeholder children before the handler is
        // added.
        mc.ability = Kids(Hidden("ability"), 8).AddComponent<abilityHandler>();
        var bonus = Kids(Hidden("bonus"), 2); var b2 = Kid(bonus);
        // Gives the bonus object's child 2 eight children, each with a placeholder at 0 and a
        // SpriteRenderer at 1.
        for (int i = 0; i < 8; i++) Kid(Kids(Kid(b2), 1), typeof(SpriteRenderer));
        // Four more children go onto the first of those eight, then the bonusTrigger child, which
        // gets a placeholder and a TextMesh at 1.
        var jp = Add<bonusTrigger>(Kids(b2.transform.GetChild(0).gameObject, 4)).gameObject; Kid(Kids(jp, 1), typeof(TextMesh));
        mc.bonusmode = bonus; bonus.AddComponent<bonusMechanism>();
        var pin = Kids(Hidden("pinball"), 8); var lights = Kid(pin);
        // Twenty-eight lights, then the pinballJP object at index 28 of the same parent.
        for (int i = 0; i < 28; i++) Add<lightUp>(lights);
        Add<pinballJP>(lights); mc.pinballmode = pin; pin.AddComponent<pinballMechanism>();
        // Under the UFO object, child 0 gets a placeholder and then a child holding sixteen
        // children, and that child 0 is handed to the mechanism as leftD.
        mc.ufomode = Hidden("ufo"); var leftD = Kids(Kid(mc.ufomode), 1); Kids(Kid(leftD), 16);
        mc.ufomode.AddComponent<UFOmechanism>().leftD = leftD.transform;
        // Activated only once every field above is set.
        mg.SetActive(true);

        home.uisounds = New<playSound>(); home.uisounds.sounds = Many(5, () => New<AudioSource>());
        home.notice = Notice(); home.noticeMenu = Notice();
        home.lock1 = new GameObject("lock1"); home.lock2 = new GameObject("lock2");
        // Both start non-interactable; the lock test expects ball1 to become interactable only
        // above level 2.
        home.ball1 = New<Scrollbar>(); home.ball2 = New<Scrollbar>(); home.ball1.interactable = home.ball2.interactable = false;
        home.ability = Many(4, () => New<Slider>()); home.gameUpgarde = Many(10, () => New<Slider>());
        home.exchangetext1 = New<Text>(); home.exchangetext2 = New<Text>(); home.exchangetext3 = New<Text>();
        // Runs one frame so components that act on their first frame have done so before the test
        // continues.
        EngineHost.Step();
    }

    // Opens the home menu directly; its Start keeps the player's money (issue 17 item 7).
    void Open(long money, int level = 0)
    {
        // Money and level are set after Build and before the menu is activated and stepped, so the
        // menu's first frame sees these values.
        Build(); homeMenuHandler.money = money; homeMenuHandler.level = level;
        home.gameObject.SetActive(true); EngineHost.Step();
    }

    // Job 13: the menu waits out a held transit, opens behind the gates, slides in; profile; back returns game and music.
    [Fact]
    public void HomeMenuWaitsForHeldTransitShowsProfileAndClosesBackToGameMusic()
    {
        Build();
        // A held transit keeps the menu shut; the call is recorded as code 1 instead.
        MainControl.pendingTransit = true;
        uih.HomeMenuUP();
        EngineHost.Run(50);
        Assert.Equal((false, 1), (home.gameObject.activeSelf, MainControl.uicalled));
        // Releasing the hold lets the recorded call go through: the menu opens, the board is
        // hidden and the code goes back to -1.
        MainControl.pendingTransit = false;
        EngineHost.Run(100);
        Assert.Equal((true, false, -1), (home.gameObject.activeSelf, mc.pachinkoMode.activeSelf, MainControl.uicalled));
        // After 350 frames the slide and the button pops are expected to be done and the home
        // music to have replaced the game music.
        EngineHost.Run(350);
        Assert.True(home.transform.GetChild(2).localPosition.y >= -21.4f);
        for (int i = 3; i < 10; i++) Assert.Equal(1f, home.transform.GetChild(i).localScale.x, 1);
        Assert.Equal((true, false), (mc.homebgm.isPlaying, mc.bgm.isPlaying));

        homeMenuHandler.money = 2345678; homeMenuHandler.level = 3;
        home.setMenu(1);
        var prof = ui.transform.GetChild(5).gameObject;
        // 2345678 shows as "2M", so the shortened figure drops the fraction (2.3M) instead of
        // rounding it.
        Assert.Equal(("Ann", "LVL3:" + L.levelname[3], "2M"), (Say(prof, 3, 0), Say(prof, 3, 1), Say(prof, 4, 1)));
        home.offMenu(1);
        EngineHost.Run(100);
        Assert.False(prof.activeSelf);

        home.setBackGame();
        EngineHost.Run(550);
        // After 550 frames the board is back, the menu is gone and the transit is over.
        Assert.Equal((false, true, false), (home.gameObject.activeSelf, mc.pachinkoMode.activeSelf, MainControl.transit));
        Assert.Equal((true, false), (mc.bgm.isPlaying, mc.homebgm.isPlaying));
        Assert.Equal(0.5f, mc.bgm.volume, 1);
    }

    // Rule: the menu opens at once, records code 1 during a held transit or while the gates open (issue 17).
    [Theory]
    [InlineData(false, false, true, -1)]
    [InlineData(true, false, false, 1)]
    [InlineData(false, true, false, 1)]
    public void MenuButtonOpensDefersOrWaits(bool pending, bool gateClosed, bool opens, int code)
    {
        Build();
        MainControl.pendingTransit = pending; MainControl.gateClosed = gateClosed;
        uih.HomeMenuUP();
        // The menu flag is set in all three cases, and only the case with neither hold opens the
        // menu at once.
        Assert.Equal((true, opens, code), (MainControl.homemenu, home.gameObject.activeSelf, MainControl.uicalled));
    }

    // Job 13, issue 17: Home tapped while a reset's gates are shut before the board loads, or while they open again,
    // opens the menu behind shut gates; back returns the game.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void HomeTappedDuringAResetOpensBehindShutGates(bool opening)
    {
        Build();
        mc.ResetGame();
        // Steps until the flag chosen by the case flips, capped at 500 frames so a flag that never
        // changes can't hang the test.
        for (int i = 0; i < 500 && !(opening ? MainControl.gateClosed : MainControl.close); i++) EngineHost.Step();
        uih.HomeMenuUP();
        EngineHost.Run(200);
        // The menu is open while the board is hidden and the transit is still running, which means
        // the gates stay shut behind it.
        Assert.Equal((true, false, true), (home.gameObject.activeSelf, mc.pachinkoMode.activeSelf, MainControl.transit));
        home.setBackGame();
        EngineHost.Run(600);
        Assert.Equal((false, true, false), (home.gameObject.activeSelf, mc.pachinkoMode.activeSelf, MainControl.transit));
    }

    // Rule: the profile shortens money to K or M and offers sign-in only to a guest.
    [Theory]
    [InlineData(12500, "12K", true)]
    [InlineData(9999, "9999", false)]
    [InlineData(1000000, "1M", true)]
    public void ProfileShortensMoneyAndOffersSignInToGuests(long money, string shown, bool signedIn)
    {
        Open(money);
        playFab.loggedIn = signedIn;
        home.setMenu(1);
        var prof = ui.transform.GetChild(5);
        // 12500 shows as "12K" (the fraction dropped) and 9999 is shown in full. Child 5 is active
        // for a guest and child 6 for a signed-in player.
        Assert.Equal((shown, !signedIn, signedIn), (Say(prof.gameObject, 4, 1), prof.GetChild(5).gameObject.activeSelf, prof.GetChild(6).gameObject.activeSelf));
    }

    GameObject Exchange => ui.transform.GetChild(6).gameObject;
    Scrollbar Bar(int i) => Get<Scrollbar>(Exchange, 4 + i, 0);
    (string, string) Preview(int i, float bar) { Bar(i).value = bar; home.ExchangeBall(i); return (Say(Exchange, 4 + i, 1), Say(Exchange, 3, 0)); }

    // Job 14: selling and buying preview on the bars (not while the menu grows); confirm applies both, once (issue 17 item 2).
    [Fact]
    public void ExchangePreviewsSaleAndPurchaseThenConfirmApplies()
    {
        Open(500);
        home.setMenu(2);
        // On opening, the money reads 500, the sell bar sits at its middle (0.5, no trade) and the
        // buy bar at 0 (nothing spent).
        Assert.Equal(("500", 0.5f, 0f), (Say(Exchange, 3, 0), Bar(0).value, Bar(1).value));
        // While the menu is still growing, moving the bar leaves the preview at the unchanged 1000
        // balls and 500 coins.
        Assert.Equal(("X1000", "500"), Preview(0, 0.25f));
        EngineHost.Run(100);
        // Bar 0.25 keeps half of 1000 balls; selling 500 at rate 0.1 adds 50, so 500 becomes 550.
        Assert.Equal(("X500", "550"), Preview(0, 0.25f));
        // The buy bar at 0.5 spends half of 550, which is 275 coins; at rate 1 that buys 275 balls
        // and leaves 275 coins.
        Assert.Equal(("X275", "275"), Preview(1, 0.5f));
        home.confirmExchange();
        // Both previews apply together: 500 type-0 balls, 275 type-1 balls and 275 coins.
        Assert.Equal(new long[] { 500, 275, 0 }, ballCounter.ballcount);
        Assert.Equal((275L, true, L.noticeString[1]), (homeMenuHandler.money, home.notice.activeSelf, Say(home.notice, 0)));
        // A second confirm with nothing new previewed must not spend or sell again.
        home.confirmExchange();
        Assert.Equal((275L, 500L), (homeMenuHandler.money, ballCounter.ballcount[0]));
    }

    // Rule: the bar's ends sell every ball or spend every coin, and the locks open by level.
    [Theory]
    [InlineData(0f, 2, "X0", "600", true)]
    [InlineData(1f, 3, "X6000", "0", true)]
    [InlineData(0.75f, 6, "X3500", "250", false)]
    public void ExchangeBarEndsAndLocksByLevel(float bar, int level, string balls, string money, bool locked2)
    {
        Open(500, level);
        home.setMenu(2);
        EngineHost.Run(100);
        // Bar 0 sells all 1000 balls for 100 (600 coins); bar 1 spends all 500 for 5000 balls
        // (6000); bar 0.75 spends half, 250 coins for 2500 balls (3500).
        Assert.Equal((balls, money), Preview(0, bar));
        // lock1 shows at level 2 and below; lock2 shows at levels 2 and 3 but not at 6.
        Assert.Equal((level <= 2, locked2, level > 2), (home.lock1.activeSelf, home.lock2.activeSelf, home.ball1.interactable));
    }

    // Rule: a trade that would leave money below zero shows notice 2 and changes nothing.
    [Fact]
    public void ImpossibleTradeShowsNoticeAndChangesNothing()
    {
        Open(500);
        home.setMenu(2);
        EngineHost.Run(100);
        // Selling half (+50, so 550) and then spending all 550 leaves 0 coins; moving the sell bar
        // back to 0.5 removes the +50, which leaves -50.
        Preview(0, 0.25f); Preview(1, 1f);
        Assert.Equal(("X1000", "-50"), Preview(0, 0.5f));
        home.confirmExchange();
        // The confirm with a negative result leaves balls and money exactly as they were at
        // opening.
        Assert.Equal(new long[] { 1000, 0, 0 }, ballCounter.ballcount);
        Assert.Equal((500L, L.noticeString[2]), (homeMenuHandler.money, Say(home.notice, 0)));
    }

    /// <summary>
    /// Maps upgrade indexes 1 to 14 to the static each one changes; any other index falls through
    /// to bonusJp.
    /// </summary>
    static double Stat(int i) => i switch
    {
        1 => MainControl.doublegunCharge, 2 => TriggerSlot.slottrickCharge, 3 => bumperRepel.sesameOpenCharge, 4 => eventTrigger.gameStealCharge,
        5 => MainControl.spawnTime, 6 => MainControl.pachinkoMultiplier, 7 => MainControl.UFOchance, 8 => MainControl.UfoJP,
        9 => MainControl.cannonrate, 10 => MainControl.shootingMultipler, 11 => MainControl.pinballAmount, 12 => MainControl.pinBallJP,
        13 => MainControl.bonusBallAmount, _ => MainControl.bonusJp
    };

    // Job 15: abilities 1-4 and upgrades 5-14 show cost and effect; buying moves stat and bar; bars rebuild from the stats.
    [Theory]
    [InlineData(1, 0, 0.0005, "+10%")]
    [InlineData(2, 2, 0.005, "+10%")]
    [InlineData(3, 4, 0.0005, "+10%")]
    [InlineData(4, 6, 0.005, "+10%")]
    [InlineData(5, 0, -0.05, "+5%")]
    [InlineData(6, 2, 0.5, "+50%")]
    [InlineData(7, 4, 1, "+1\n")]
    [InlineData(8, 5, 200, "+40%")]
    [InlineData(9, 6, -0.05, "+5%")]
    [InlineData(10, 8, 0.5, "+50%")]
    [InlineData(11, 9, 1, "+1\n")]
    [InlineData(12, 10, 200, "+40%")]
    [InlineData(13, 11, 1, "+1\n")]
    [InlineData(14, 12, 500, "+100%")]
    public void UpgradeShowsCostAndEffectAndBuyingMovesStatAndBar(int index, int label, double step, string effect)
    {
        Open(1000);
        // Abilities (1 to 4) use menu 4 and cost twice the listed price; upgrades (5 to 14) use
        // menu 3 at the listed price.
        home.setMenu(index < 5 ? 4 : 3);
        // The first purchase costs upgradesCost[0], doubled for abilities, and the second costs
        // upgradesCost[1] with the same doubling.
        int twice = index < 5 ? 2 : 1, cost = adjustments.upgradesCost[0] * twice;
        double before = Stat(index);
        home.bringOutUpgradeMenu(index);
        string text = Say(home.noticeMenu, 0);
        Assert.True(home.noticeMenu.activeSelf);
        // label picks the text entry each index's popup must start with; for example, index 6
        // (pachinkoMultiplier) starts with upgradeString[2].
        Assert.StartsWith(index < 5 ? L.abilityString[label] : L.upgradeString[label], text);
        Assert.Contains(effect, text);
        Assert.EndsWith(L.abilityString[7] + ":     X" + cost, text);
        home.addUpgrade();
        Assert.Equal((false, 1000L - cost), (home.noticeMenu.activeSelf, homeMenuHandler.money));
        // One purchase adds exactly the step, for example pachinkoMultiplier going from 1 to 1.5.
        Assert.Equal(before + step, Stat(index), 5);
        var bar = index < 5 ? home.ability[index - 1] : home.gameUpgarde[index - 5];
        // The bar shows the first level bought (0.1). Clearing it and calling GetLevel must
        // rebuild the same value from the stats alone.
        Assert.Equal(0.1f, bar.value, 3);
        bar.value = 0;
        home.GetLevel();
        Assert.Equal(0.1f, bar.value, 3);
        home.bringOutUpgradeMenu(index);
        // Asking again after a purchase shows the next tier's price.
        Assert.EndsWith("X" + adjustments.upgradesCost[1] * twice, Say(home.noticeMenu, 0));
    }

    // Rule: the discount cuts the cost; too little money shows notice 3 and buys nothing.
    [Fact]
    public void DiscountedUpgradeWithTooLittleMoney()
    {
        Open(10);
        homeMenuHandler.discount = 0.8f;
        home.setMenu(3);
        home.bringOutUpgradeMenu(6);
        // The popup shows the discounted price, X40, which is still more than the 10 coins held.
        Assert.EndsWith("X40", Say(home.noticeMenu, 0));
        home.addUpgrade();
        Assert.Equal((true, L.noticeString[3]), (home.notice.activeSelf, Say(home.notice, 0)));
        // The failed purchase leaves the stat, the money and the bar untouched.
        Assert.Equal((1f, 10L, 0f), (MainControl.pachinkoMultiplier, homeMenuHandler.money, home.gameUpgarde[1].value));
    }

    /// <summary>
    /// Scrollbar of row i in the ball-choice panel; row numbers are the ball numbers 1 to 3.
    /// </summary>
    Scrollbar Pick(int i) => Get<Scrollbar>(choice.gameObject, i, 0);

    // Job 16: choosing another ball resets the game in that ball mode; closing repaints the pooled balls.
    [Fact]
    public void ChoosingAnotherBallResetsGameAndClosingRepaintsBalls()
    {
        Build();
        ballCounter.ballcount = new long[] { 120, 30, 0 };
        // A partly charged ability, a raised jackpot multiplier and an active ball let the test
        // see what choosing a new ball resets.
        abilityHandler.abilityCharge[0] = 0.5f; MainControl.jpMultipler = 3;
        mc.balls[0].SetActive(true);
        uih.ballUp();
        // Row labels show each type's stock, and ball 1, the current one, starts marked.
        Assert.Equal(("X120", "X30", 1f), (Say(choice.gameObject, 1, 1), Say(choice.gameObject, 2, 1), Pick(1).value));
        EngineHost.Run(60);
        // Picking ball 2 sets ball mode 1; the other bars clear, so only one ball stays marked.
        Pick(2).value = 1; choice.chooseBall(2);
        Assert.Equal((1, 0f, 0f), (MainControl.ballmode, Pick(1).value, Pick(3).value));
        // Choosing the new ball restarts the game: the multiplier goes back to 1, the ball in play
        // is removed and ability charge is cleared.
        Assert.Equal((1, false, 0f), (MainControl.jpMultipler, mc.balls[0].activeSelf, abilityHandler.abilityCharge[0]));
        choice.backgame();
        // The repaint happens when backgame is called, before any frame runs; the panel only
        // closes after the following frames.
        Assert.All(mc.balls, b => Assert.Same(mc.ballMaterial[1], b.GetComponent<MeshRenderer>().material));
        EngineHost.Run(100);
        Assert.False(choice.gameObject.activeSelf);
    }

    // Rule: the current ball can't be tapped off and re-picking it resets nothing; outside pachinko the panel stays shut.
    [Fact]
    public void CurrentBallStaysOnWithoutResetAndPanelOnlyOpensInPachinko()
    {
        Build();
        // Outside game mode 0 the ball button doesn't open the panel.
        MainControl.gameMode = 1;
        uih.ballUp();
        Assert.False(choice.gameObject.activeSelf);
        MainControl.gameMode = 0;
        uih.ballUp();
        mc.balls[0].SetActive(true);
        // Clearing the current ball's bar and tapping it marks it again.
        Pick(1).value = 0; choice.chooseBall(1);
        Assert.Equal(1f, Pick(1).value);
        choice.chooseBall(1);
        // Re-picking the current ball leaves the mode and the ball in play as they were.
        Assert.Equal((0, true), (MainControl.ballmode, mc.balls[0].activeSelf));
    }

    static settingHandler Settings(out AudioSource[] music, out AudioSource[] effects)
    {
        // Two placeholders first, so the music and effect scrollbars become children 2 and 3.
        var g = Kids(Hidden("settings"), 2); var s = g.AddComponent<settingHandler>();
        Add<Scrollbar>(g); Add<Scrollbar>(g);
        // The label arrays are sized 4, 5, 13 and 17, and the language test checks every entry.
        s.accountText = Many(4, New<Text>); s.buttonText = Many(5, New<Text>); s.signinText = Many(13, New<Text>); s.TutText = Many(17, New<Text>);
        var snd = new GameObject("sounds"); s.sounds = snd.AddComponent<adjustments>();
        // Both music sources sit on the sounds object itself; the four effect sources sit on its
        // children.
        music = new[] { snd.AddComponent<AudioSource>(), snd.AddComponent<AudioSource>() };
        effects = Many(4, () => Add<AudioSource>(snd));
        return s;
    }

    // Job 17: the volume bars set music (at half) and effect sources; the reopened panel shows them.
    [Fact]
    public void VolumeBarsSetMusicAndEffects()
    {
        adjustments.volume = 0.8f;
        var s = Settings(out var music, out var effects);
        s.gameObject.SetActive(true);
        // On opening, the music bar shows the stored 0.8 and the effect bar the default 1.
        Assert.Equal((0.8f, 1f), (Get<Scrollbar>(s.gameObject, 2).value, Get<Scrollbar>(s.gameObject, 3).value));
        s.setVolumeSong(0.6f);
        s.setVolumeSound(0.4f);
        // Music sources get half the bar value (0.6 becomes 0.3); effects get the value unchanged
        // (0.4).
        Assert.All(music, a => Assert.Equal(0.3f, a.volume, 4));
        Assert.All(effects, a => Assert.Equal(0.4f, a.volume, 4));
        s.gameObject.SetActive(false); s.gameObject.SetActive(true);
        // Reopening shows the bar values, 0.6 and 0.4, not the halved music volume.
        Assert.Equal((0.6f, 0.4f), (Get<Scrollbar>(s.gameObject, 2).value, Get<Scrollbar>(s.gameObject, 3).value));
        s.backgame();
        EngineHost.Run(100);
        Assert.False(s.gameObject.activeSelf);
    }

    // Job 17: each of the four languages fills every label with its own text.
    [Fact]
    public void EachLanguageFillsTheLabels()
    {
        var s = Settings(out _, out _);
        var seen = new HashSet<string>();
        // Ends on language 0, so the final check compares a button label against L after all four
        // switches.
        foreach (int lang in new[] { 1, 2, 3, 0 })
        {
            s.setlanguage(lang);
            var labels = s.accountText.Concat(s.buttonText).Concat(s.signinText).Concat(s.TutText).Select(t => t.text).ToList();
            Assert.All(labels, t => Assert.False(string.IsNullOrWhiteSpace(t)));
            Assert.Equal((lang, L.SigninString[0]), (adjustments.language, s.signinText[7].text));
            // Each language must yield a joined label set not seen before, so no two languages
            // fill the labels identically.
            Assert.True(seen.Add(string.Join("|", labels)));
        }
        Assert.Equal(L.buttonText[0], s.buttonText[0].text);
    }

    static investmentHander Invest()
    {
        var g = Hidden("investments"); var h = g.AddComponent<investmentHander>();
        // Five rows, 9.75 apart from y 19.5 down to -19.5; each has its Text at child 0 and its
        // Image under child 1.
        for (int i = 0; i < 5; i++)
        {
            var r = Kid(g); Add<Text>(r); Add<Image>(Kid(r));
            r.transform.localPosition = new Vector3(0, 19.5f - 9.75f * i, 0); h.allbar[i] = r.transform;
        }
        // Sixteen sprites; the tests check which one each row shows.
        h.investmentSpirites = Many(16, () => new Sprite());
        h.screenImage = New<Image>(); h.screenText = New<Text>(); h.nametext = New<Text>(); h.quantitytext = New<Text>();
        h.notice = Notice();
        h.gameObject.SetActive(true);
        EngineHost.Step();
        return h;
    }
    static string Label(investmentHander h, int row) => Say(h.allbar[row].gameObject, 0);
    static Sprite Icon(investmentHander h, int row) => Get<Image>(h.allbar[row].gameObject, 1, 0).sprite;
    /// <summary>
    /// Turns seconds back from the current time by a factor of 0.000012, so Ago(700) is 45000 -
    /// 0.0084.
    /// </summary>
    static double Ago(double seconds) => friendScroll.currentTime - seconds * 0.000012;

    // Job 18: owned ones count down, a ready one pays return x quantity x boost and restarts, others show labels.
    [Fact]
    public void InvestmentsCountDownAndReadyOnePaysAndRestarts()
    {
        var inv = investmentHander.investments;
        // Investment 6 is owned but not among the five rows shown, so the test only sees the first
        // three.
        inv[0] = 2; inv[1] = 1; inv[6] = 1;
        investmentHander.investmentTime[0] = Ago(700); investmentHander.investmentTime[1] = Ago(400);
        var h = Invest();
        // Row 0 (owned two, 700 s ago) reads as ready, row 1 counts down from 83:20 and row 2, not
        // owned, shows the not-owned label.
        Assert.Equal((0L, L.investmentMenuString[0], "83:20", L.investmentMenuString[2]), (homeMenuHandler.money, Label(h, 0), Label(h, 1), Label(h, 2)));
        Assert.Same(h.investmentSpirites[1], Icon(h, 1));
        // Setting timePassed to 20 moves row 1's countdown down by 20 s, from 83:20 to 83:00.
        playFab.timePassed = 20;
        EngineHost.Step();
        Assert.Equal("83:00", Label(h, 1));
        h.setInfo(0);
        // Two units pay 40, while a single unit pays 10 in the next test; the details show the
        // return of 20 with a +100% bonus.
        Assert.Equal((40L, "+$40"), (homeMenuHandler.money, Say(h.notice, 0)));
        Assert.Equal((L.investmentname[0], L.investmentMenuString[7] + ":2"), (h.nametext.text, h.quantitytext.text));
        Assert.StartsWith(L.investmentMenuString[3] + ": 20(+100%)", h.screenText.text);
        EngineHost.Step();
        // After paying, the row restarts with a fresh 10:00 countdown.
        Assert.Equal("10:00", Label(h, 0));
    }

    // Rule: a payout waits while a notice is open; without server time owned rows say so.
    [Fact]
    public void InvestmentPayoutWaitsForNoticeAndNeedsServerTime()
    {
        investmentHander.investments[0] = 1; investmentHander.investmentTime[0] = Ago(700);
        var h = Invest();
        h.notice.SetActive(true);
        // With a notice already open, setInfo pays nothing.
        h.setInfo(0);
        Assert.Equal(0, homeMenuHandler.money);
        h.notice.SetActive(false);
        // Once the notice closes, the next frame pays 10 and shows a new notice.
        EngineHost.Step();
        Assert.Equal((10L, true), (homeMenuHandler.money, h.notice.activeSelf));
        // With the current time at 0, an owned row shows the no-time label instead of a countdown.
        friendScroll.currentTime = 0;
        EngineHost.Step();
        Assert.Equal(L.investmentMenuString[1], Label(h, 0));
    }

    // Job 18, issue 8 items 1-2: down, a row at y=-20 shrinks to 0.5, then wraps to the top with the previous one's countdown; up wraps back.
    [Fact]
    public void InvestmentListScrollsShrinksAndWraps()
    {
        // Rows start on investments 5 to 9, so wrapping has earlier and later investments to bring
        // in.
        investmentHander.currentHolding = new[] { 5, 6, 7, 8, 9 };
        investmentHander.investments[4] = 1; investmentHander.investmentTime[4] = Ago(200);
        playFab.timePassed = 100;
        var h = Invest();
        // Moving down by 0.005 brings the bottom row to y -20, where it is half size but still
        // shows investment 9.
        h.moveQueue(-0.005f);
        EngineHost.Step();
        Assert.Equal(-20f, h.allbar[4].localPosition.y, 3);
        Assert.Equal(0.5f, h.allbar[4].localScale.x, 3);
        Assert.Equal(9, investmentHander.currentHolding[4]);
        // Moving further wraps that row to the top; it now shows investment 4, the one before 5,
        // along with 4's countdown and sprite.
        h.moveQueue(-0.015f);
        EngineHost.Step();
        Assert.Equal(27.75f, h.allbar[4].localPosition.y, 2);
        Assert.Equal((4, "15:00"), (investmentHander.currentHolding[4], Label(h, 4)));
        Assert.Same(h.investmentSpirites[4], Icon(h, 4));
        // Moving back up by 0.02 wraps the row to the bottom again at investment 9; the top row is
        // now the half-sized one.
        h.moveQueue(0.02f);
        EngineHost.Step();
        Assert.Equal(-17.5f, h.allbar[4].localPosition.y, 2);
        Assert.Equal(0.5f, h.allbar[0].localScale.x, 3);
        Assert.Equal((9, h.investmentSpirites[15]), (investmentHander.currentHolding[4], Icon(h, 4)));
    }

    static shophandler Shop()
    {
        var g = Hidden("shop"); var s = g.AddComponent<shophandler>();
        // Each slot: price Text under child 0, countdown at 1, Image at 2, name at 3 and amount at
        // 4; Slot paths use these indexes.
        s.allbar = Many(4, () => { var r = Kid(g); Add<Text>(Kid(r)); Add<Text>(r); Add<Image>(r); Add<Text>(r); Add<Text>(r); return r.transform; });
        // A separate hidden investment handler provides the sixteen sprites that the shop's images
        // are compared against.
        s.invest = Hidden("inv").AddComponent<investmentHander>(); s.invest.investmentSpirites = Many(16, () => new Sprite());
        s.notice = Notice();
        s.purchaser = New<Purchaser>();
        return s;
    }
    static string Slot(shophandler s, int slot, params int[] path) => Say(s.allbar[slot].gameObject, path);

    // Job 19: offers drawn by level, buying with enough / too little money, the real-money offer is declined by the store.
    [Fact]
    public void ShopDrawsOffersSellsInvestmentsAndSendsRealMoneyOfferToStore()
    {
        var s = Shop();
        // Two frames run before the shop opens.
        EngineHost.Run(2);
        s.gameObject.SetActive(true);
        EngineHost.Step();
        // Level 0 draws items 0 to 3; this table is the expected price text for each.
        string[] prices = { "50", "150", "300", "1K" };
        for (int i = 0; i < 3; i++)
        {
            int item = shophandler.shopitems[i];
            Assert.InRange(item, 0, 3);
            Assert.Equal((prices[item], L.investmentname[item], "05:00"), (Slot(s, i, 0, 0), Slot(s, i, 3), Slot(s, i, 1)));
            Assert.Same(s.invest.investmentSpirites[item], Get<Image>(s.allbar[i].gameObject, 2).sprite);
        }
        // Slot 3 is the real-money offer: 250 coins at level 0, priced with the first real-money
        // label.
        Assert.Equal((250, "x250", adjustments.realmoney[0]), (shophandler.shopitems[3], Slot(s, 3, 4), Slot(s, 3, 0, 0)));

        int bought = shophandler.shopitems[0];
        homeMenuHandler.money = 5000;
        s.buy(0);
        // Buying slot 0 takes the item's price, adds one unit, starts its time at the current time
        // and shows notice 4.
        Assert.Equal((5000L - adjustments.investmentPrice[bought], 1, L.noticeString[4]), (homeMenuHandler.money, investmentHander.investments[bought], Say(s.notice, 0)));
        Assert.Equal(friendScroll.currentTime, investmentHander.investmentTime[bought]);
        EngineHost.Step();
        // The next frame draws a new offer into the sold slot.
        Assert.NotEqual(-1, shophandler.shopitems[0]);

        homeMenuHandler.money = 0;
        int other = shophandler.shopitems[1], owned = investmentHander.investments[other];
        s.buy(1);
        // With no money, notice 3 shows and the slot and holdings stay as they were.
        Assert.Equal((L.noticeString[3], other, owned), (Say(s.notice, 0), shophandler.shopitems[1], investmentHander.investments[other]));

        // Console output is captured to check the store's log; finally puts the console back even
        // if the purchase throws.
        var log = new StringWriter(); var was = Console.Out; Console.SetOut(log);
        try { s.buy(3); EngineHost.Run(2); } finally { Console.SetOut(was); }
        Assert.Contains("Purchasing product asychronously: 'level1'", log.ToString());
        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'level1'", log.ToString());
        // The declined store purchase grants no coins and leaves ads off.
        Assert.Equal((0L, false), (homeMenuHandler.money, Adshandler.adsOn));
    }

    // Rule: the level widens the draw (4, 9, 15) and sets the real-money offer (always made while ads are off).
    [Theory]
    [InlineData(0, 4, 250)]
    [InlineData(3, 9, 25000)]
    [InlineData(6, 15, 500000)]
    public void ShopDrawRangeFollowsLevel(int level, int range, int offer)
    {
        homeMenuHandler.level = level;
        var s = Shop();
        var drawn = new List<int>();
        for (int n = 0; n < 60; n++)
        {
            // Clearing the slots before each activation forces a fresh draw every time.
            shophandler.shopitems = new[] { -1, -1, -1, -1 };
            s.gameObject.SetActive(true);
            drawn.AddRange(shophandler.shopitems.Take(3));
            Assert.Equal(offer, shophandler.shopitems[3]);
            s.gameObject.SetActive(false);
        }
        Assert.All(drawn, d => Assert.InRange(d, 0, range - 1));
        // With the fixed seed, sixty draws must include the highest allowed item, showing the
        // range is as wide as expected.
        Assert.Contains(range - 1, drawn);
    }

    // Job 19, issue 8 item 7, issue 11 item 1: the open shop counts whole seconds; a purchase (a second later by the wall clock) leaves the other countdowns; after five minutes offers expire and are redrawn.
    [Fact]
    public void ShopCountsWholeSecondsAndOffersExpire()
    {
        var s = Shop();
        s.gameObject.SetActive(true);
        double first = shophandler.shopTime[1];
        // Ten steps at 1f each take a five-minute timer from 05:00 to 04:50.
        EngineHost.Run(10, 1f);
        Assert.Equal(("04:50", "04:50"), (Slot(s, 1, 1), Slot(s, 3, 1)));
        homeMenuHandler.money = 5000;
        // A real second passes before the purchase, so restarting only the bought slot is
        // separated by wall-clock time from the others.
        System.Threading.Thread.Sleep(1000);
        s.buy(0);
        EngineHost.Step(0f);
        // A zero step after the purchase leaves slots 1 and 3 at 04:50.
        Assert.Equal(("04:50", "04:50"), (Slot(s, 1, 1), Slot(s, 3, 1)));
        // 291 more steps bring the total to 301, past 300, so the offers expire, get later times
        // and show 04:59 after one more second.
        EngineHost.Run(291, 1f);
        Assert.True(shophandler.shopTime[1] > first && shophandler.shopTime[3] > first);
        Assert.Equal("04:59", Slot(s, 1, 1));
    }

    // Issue 8 item 8: opening the shop refreshes the real-money slot too (coin offer or no-ads offer).
    [Theory]
    [InlineData(250, "x250", true)]
    [InlineData(-10, " ", false)]
    public void OpeningShopRefreshesRealMoneySlot(int offer, string amount, bool coins)
    {
        shophandler.shopitems = new[] { 0, 1, 2, offer };
        double now = DateTime.Now.ToOADate();
        // All times are set to now, so the offers haven't expired and opening shows them without a
        // redraw.
        shophandler.shopTime = new[] { now, now, now, now };
        var s = Shop();
        // Stale text in the amount label shows that opening the shop rewrites slot 3.
        Get<Text>(s.allbar[3].gameObject, 4).text = "stale";
        s.gameObject.SetActive(true);
        var slot = s.allbar[3];
        Assert.Equal((amount, adjustments.realmoney[0]), (Slot(s, 3, 4), Slot(s, 3, 0, 0)));
        // A coin offer shows slot child 2 and hides 3; the -10 offer does the reverse and shows a
        // blank amount.
        Assert.Equal((coins, !coins), (slot.GetChild(2).gameObject.activeSelf, slot.GetChild(3).gameObject.activeSelf));
    }
}
